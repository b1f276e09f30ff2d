using System.Collections.Generic;
using Cat;
using DialogueSystem;
using DialogueSystem.Diary;
using Hazards;
using SpillMechanic;
using SpringConstrainedPickup;
using Tutorials;
using UI_and_Audio;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Yarn.Unity;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// One builder for the levels, with per-level values: grandma's stations along y = 0, the player's
    /// hazards along y = 4.5, and the carpet and the cat's things beside her line, where her cone reaches.
    /// </summary>
    public static partial class Scenes
    {
        private static ActionAdvertiser Advertiser(string name, float x, float y, string action, string need, int duration)
        {
            var go = Obj(name, null, x, y);
            go.Renderer(name);
            return go.Add<ActionAdvertiser>(("actionName", action), ("needName", need), ("icon", Sprite(name + "Icon")),
                ("progressDuration", duration));
        }

        private static Need Need(string name, float value, float decay, Need.NeedType type) =>
            new Need { name = name, value = value, decayRate = decay, scoringType = type };

        /// <summary>
        /// A hazard the player can see and grandma can notice: tagged and on the hazard layer.
        /// </summary>
        private static GameObject HazardObject(string name, string tag, GameObject go = null)
        {
            go ??= Prefab(name);
            go.tag = tag;
            go.layer = HazardLayer;
            go.Renderer(name);
            return go;
        }

        private static GameObject Draggable(GameObject go, float radius, bool trigger = false)
        {
            go.Add<Rigidbody2D>();
            go.Add<CircleCollider2D>(("radius", radius), ("isTrigger", trigger));
            go.Add<Pickup>();
            return go;
        }

        private static void Level(int level)
        {
            var cam = Common($"Level{level}Music");
            cam.Add<CameraMovement>(("minBounds", new Vector2(-10f, -8f)), ("maxBounds", new Vector2(10f, 8f)));
            var canvas = Canvas();

            Obj("PlayerInteraction").Add<PlayerInteraction>();
            Obj("SpawnHazards").Add<SpawnHazards>();
            Obj("HandleLevelCompletion").Add<HandleLevelCompletion>(("levelNumber", level));

            // Windows: tutorial, note and diary.
            var tutorialUi = TutorialWindow(canvas.transform, out var tutorialWindow, out var closeTutorial);
            var diaryWindow = Panel("DiaryWindow", canvas.transform, false);
            var nextPage = Button("NextPage", diaryWindow.transform, null, 300f);
            var previousPage = Button("PreviousPage", diaryWindow.transform, null, -300f);
            nextPage.GetComponent<UIAudioTrigger>().uiType = UIAudioTrigger.UIType.Page;
            previousPage.GetComponent<UIAudioTrigger>().uiType = UIAudioTrigger.UIType.Page;
            var diaryUi = diaryWindow.Add<DiaryContentUI>(("nextPageButton", nextPage), ("previousPageButton", previousPage),
                ("headerText", Text("DiaryHeader", diaryWindow.transform)), ("contentTextLeft", Text("DiaryLeft", diaryWindow.transform)),
                ("contentTextRight", Text("DiaryRight", diaryWindow.transform)), ("moveDistance", 10f), ("moveDuration", 0.5f),
                ("wordCountToSplit", 20));
            string tutorial = level == 1 ? "Tutorials/Tutorial_Basics" : level == 2 ? "Tutorials/Tutorial_Cat" : null;
            var dialogue = Obj("DialogueManager").Add<DialogueManager>(("tutorialContentUI", tutorialUi), ("tutorialWindow", tutorialWindow),
                ("closeTutorialButton", closeTutorial), ("diaryContentUI", diaryUi), ("diaryWindow", diaryWindow),
                ("closeDiaryButton", Button("CloseDiary", diaryWindow.transform)),
                ("tutorialOnStart", tutorial == null ? null : Load<TutorialScriptableObject>(tutorial)));
            NoteWindow(canvas.transform, dialogue);
            Obj("DiaryManager").Add<DiaryManager>(("loadMode", level switch
            {
                1 => DiaryLoadMode.Level1,
                2 => DiaryLoadMode.Level2,
                _ => DiaryLoadMode.Level3
            }));
            var diary = Obj("Diary", null, -8f, -3f);
            diary.Renderer("Diary");
            diary.Add<BoxCollider2D>();
            diary.Add<Diary>();

            // Menus, progress ring and action queue.
            var pause = Panel("PauseMenu", canvas.transform);
            var win = Panel("WinScreen", canvas.transform);
            var lose = Panel("LoseScreen", canvas.transform);
            var ui = Obj("UIManager").Add<UIManager>(("pauseMenu", pause), ("winScreen", win), ("loseScreen", lose));
            Button("Resume", pause.transform, ui.OnUnpauseButton);
            Button("Restart", pause.transform, ui.OnRestartButton);
            Button("PauseMainMenu", pause.transform, () => ui.OnMainMenuButton("MainMenu"));
            Button("NextLevel", win.transform, () => ui.OnSceneLoad("IntroScene"));
            Button("WinMainMenu", win.transform, () => ui.OnMainMenuButton("MainMenu"));
            Button("TryAgain", lose.transform, ui.OnRestartButton);
            Button("LoseMainMenu", lose.transform, () => ui.OnMainMenuButton("MainMenu"));

            var ring = Panel("ProgressRing", canvas.transform).Add<UltimateCircularHealthBar>();
            var ringBackground = Panel("ProgressBackground", canvas.transform).Add<UltimateCircularHealthBar>();
            Obj("ActionProgress").Add<ActionProgress>(("progressUI", ring), ("backgroundUI", ringBackground));
            var bubble = Prefab("ActionBubble");
            bubble.AddComponent<RectTransform>();
            Image("Icon", bubble.transform, "BubbleIcon");
            Obj("ActionQueue").Add<UIActionQueueDisplay>(("container", Panel("QueueContainer", canvas.transform).transform),
                ("actionBubblePrefab", bubble));

            // Grandma's stations.
            var couch = Advertiser("Couch", -8f, 0f, "Couch", "Fun", 3);
            var screen = Obj("TvScreen", couch.transform, 0f, 1f).Renderer("TvOff");
            Obj("TV", couch.transform).Add<TvHandler>(("needsRepair", level == 2), ("screenRenderer", screen),
                ("channelSprites", new[] { Sprite("ChannelNews"), Sprite("ChannelCooking"), Sprite("ChannelNature") }));
            Advertiser("Cooking", -4f, 0f, "Cooking", "Hunger", 3);
            Advertiser("Toilet", 4f, 0f, "Toilet", "Bladder", 2);
            Advertiser("Bathtub", 8f, 0f, "Bathtub", "Hygiene", 3);
            var bed = Advertiser("Bed", 0f, 1.5f, "Bed", "Energy", 3);
            var final = level == 3 ? Advertiser("Painting", 0f, 2.5f, "Painting", "", 3) : bed;

            // Grandma and her view cone.
            var grandma = Obj("Grandma");
            grandma.layer = GrandmaLayer;
            grandma.Renderer("Grandma");
            grandma.Add<Animator>();
            grandma.Add<CircleCollider2D>(("radius", 0.4f));
            var reaction = Obj("GrandmaReaction", grandma.transform, 0f, 1f).Add<SpriteRenderer>(("enabled", false));
            var reactionVisual = reaction.gameObject.Add<GrandmaReactionVisual>(("reactionRenderer", reaction),
                ("exclamationSprite", Sprite("Exclamation")));
            var fovObject = Obj("FieldOfView");
            fovObject.Add<MeshFilter>();
            fovObject.Add<MeshRenderer>();
            var grandmaAI = grandma.AddComponent<GrandmaAI>();
            var fov = fovObject.Add<FieldOfView>(("layerMask", (LayerMask)(1 << HazardLayer)),
                ("fovMaterial", new Material(Shader.Find("FieldOfView")) { color = new Color(1f, 1f, 0.6f, 0.35f) }),
                ("player", grandma.transform), ("grandma", grandmaAI));
            grandma.Add<GrandmaMovement>(("speed", 2f), ("fieldOfView", fov));
            grandmaAI.needs = new List<Need>
            {
                Need("Hunger", 70f, 0.8f, global::Need.NeedType.Linear),
                Need("Bladder", 60f, 1f, global::Need.NeedType.Exponential),
                Need("Hygiene", 70f, 0.5f, global::Need.NeedType.Linear),
                Need("Fun", 60f, 1f, global::Need.NeedType.Linear),
                Need("Energy", 100f, 0.3f, global::Need.NeedType.Linear),
            };
            grandmaAI.finalActionAdvertiser = final;
            grandmaAI.resolveLayerMask = 1 << HazardLayer;
            grandmaAI.uiManager = ui;
            grandmaAI.showActionProgress = true;

            // The cat and its things.
            var bowlObject = Obj("Bowl", null, -4f, -1.2f);
            var bowlRenderer = bowlObject.Renderer("BowlFull");
            bowlObject.Add<BoxCollider2D>();
            var bowl = bowlObject.Add<Bowl>(("renderer", bowlRenderer), ("fullSprite", bowlRenderer.sprite),
                ("emptySprite", Sprite("BowlEmpty")), ("loopingScale", bowlObject.Add<LoopingScale>()));
            // The cat eats standing just above its bowl, so the bowl itself stays clickable.
            Obj("BowlSpot", null, -4f, -0.6f).Add<ActionAdvertiser>(("actionName", "Bowl"), ("needName", "Food"),
                ("icon", Sprite("BowlIcon")), ("progressDuration", 2));
            var petting = Advertiser("PettingSpot", -1.5f, -1.2f, "Petting", "Pleasure", 1);
            var catBed = Advertiser("CatBed", 4.5f, -1.2f, "CatBed", "Sleep", 3);

            var cat = Obj("Cat", null, 0f, -1.2f);
            var catRenderer = cat.Renderer("Cat");
            cat.Add<Animator>();
            cat.Add<CircleCollider2D>(("radius", 0.4f));
            cat.Add<GrandmaMovement>(("speed", 1.5f));
            cat.Add<CatPet>();
            var catReaction = Obj("CatReaction", cat.transform, 0f, 0.8f).Add<SpriteRenderer>(("enabled", false));

            var spill = HazardObject("WaterSpill", "Interactable");
            spill.Add<WaterSpill>(("waterSpillAnimationSpeedMultiplier", 0.5f), ("fastSpeedThreshold", 0.2f));
            spill.GetComponent<WaterSpill>().Set("waterSpillAnimator", spill.GetComponent<Animator>());
            spill.Add<ActionAdvertiser>(("actionName", "Spill"));
            var bubbles = Obj("NormalBubble_DiscreteSizeChange");
            Obj("BubblesSmall", bubbles.transform).Add<ParticleSystem>();
            Obj("BubblesLarge", bubbles.transform).Add<ParticleSystem>();

            var litterObject = Obj("Litterbox", null, 2f, -1.2f);
            var boxNoCat = Obj("BoxNoCat", litterObject.transform);
            var boxWithCat = Obj("BoxWithCat", litterObject.transform);
            boxWithCat.Renderer("LitterboxWithCat");
            boxWithCat.SetActive(false);
            var litterbox = litterObject.Add<Litterbox>(("cleanSprite", Sprite("LitterboxClean")), ("dirtySprite", Sprite("LitterboxDirty")),
                ("spriteRendererNoCat", boxNoCat.Renderer("LitterboxClean")), ("boxNoCat", boxNoCat), ("boxWithCat", boxWithCat),
                ("cat", cat), ("waterSpillPrefab", spill));
            var litterAdvertiser = litterObject.Add<ActionAdvertiser>(("actionName", "Litterbox"), ("needName", "Litter"),
                ("icon", Sprite("LitterboxIcon")), ("progressDuration", 2));

            // A child of the cat, so it shows where the cat starved.
            var deadCat = HazardObject("DeadCat", "Interactable", Obj("DeadCat", cat.transform));
            deadCat.Add<CircleCollider2D>(("radius", 0.4f));
            deadCat.Add<ActionAdvertiser>(("actionName", "DeadCat"));
            deadCat.SetActive(false);

            var catAI = cat.Add<CatAI>(("petTimeWindow", 6f), ("pleasureAdvertiser", petting), ("litterbox", litterbox),
                ("litterboxAdvertiser", litterAdvertiser), ("sleepSprite", Sprite("CatSleeping")), ("catRenderer", catRenderer),
                ("bowl", bowl), ("catBedAdvertiser", catBed), ("deadCat", deadCat), ("reactionRenderer", catReaction),
                ("heartSprite", Sprite("Heart")), ("heartbreakSprite", Sprite("Heartbreak")), ("dirtyLitterboxSprite", Sprite("DirtyLitterbox")),
                ("waitingForPetsSprite", Sprite("WaitingForPets")), ("deadCatSprite", Sprite("DeadCatIcon")));
            catAI.needs = new List<Need>
            {
                Need("Food", 70f, 1.5f, global::Need.NeedType.Linear),
                Need("Litter", 80f, 1f, global::Need.NeedType.Linear),
                Need("Pleasure", 50f, 1.2f, global::Need.NeedType.Linear),
                Need("Sleep", 100f, 0.4f, global::Need.NeedType.Linear),
            };

            Obj("PuddleSpawner").Add<PuddleSpawner>(("waterSpillPrefab", spill));
            var trash = Draggable(HazardObject("Trash", "Interactable"), 0.3f);
            trash.Add<ActionAdvertiser>(("actionName", "Trash"));
            Obj("CatTrashSpawner").Add<CatTrashSpawner>(("trashPrefab", trash));

            // Fire: ignitables over the carpet, a candle to start one, the extinguisher and its house.
            var fire = HazardObject("Fire", "Fire");
            fire.Add<CircleCollider2D>(("radius", 0.4f), ("isTrigger", true));
            fire.Add<Fire>(("fireMaxValue", 2f));
            fire.Add<ActionAdvertiser>(("actionName", "Fire"));
            var ignitable = Prefab("Ignitable");
            ignitable.tag = "Ignitable";
            ignitable.layer = IgnitableLayer;
            ignitable.Add<CircleCollider2D>(("isTrigger", true));
            ignitable.Add<Ignitable>(("firePrefab", fire), ("spreadDelay", 6f));
            var carpet = Obj("Carpet", null, 6f, 1.5f);
            carpet.tag = "IgnitableArea";
            carpet.Add<TilemapRenderer>().bounds = new Bounds(new Vector3(6f, 1.5f, 0f), new Vector3(3f, 2f, 0f));
            Obj("IgnitableManager").Add<IgnitableManager>(("ignitableRadius", 0.5f), ("ignitablePrefab", ignitable));
            Draggable(HazardObject("Candle", "Fire", Obj("Candle", null, 3f, 3f)), 0.3f, true);

            var extinguisher = HazardObject("FireExtinguisher", "Extinguisher", Obj("FireExtinguisher", null, -6f, 4.5f, -0.5f));
            Draggable(extinguisher, 0.3f, true);
            var spray = Obj("Spray", extinguisher.transform);
            spray.Add<ParticleSystem>();
            spray.SetActive(false);
            extinguisher.Add<FireExtinguisher>(("extinguish_PS", spray));
            Obj("ExtinguisherHouse", null, -6f, 4.5f).Add<ExtinguisherHouse>(("target", extinguisher.transform));
            var cue = Obj("ExtinguisherCue", null, -6f, 5.6f);
            cue.Add<FireExtinguisherVisualCue>(("fireExtinguisherIcon", Obj("CueIcon", cue.transform).Renderer("ExtinguisherIcon")),
                ("background", Obj("CueBackground", cue.transform).Renderer("CueBackground")), ("pulseDuration", 0.5f),
                ("fireExtinguisherIconIntialColor", new Color(1f, 0.2f, 0.2f, 1f)), ("innerSquareInitialColor", new Color(1f, 1f, 1f, 0.6f)));

            // Dragging: the spring anchor, a banana and the trash bin.
            var anchor = Obj("SpringAnchor");
            anchor.Add<Rigidbody2D>(("isKinematic", true));
            var breakParticles = Obj("SpringBreakParticles", anchor.transform).Add<ParticleSystem>();
            // Before SpringUtil, whose RequireComponent would otherwise add a second, unconfigured joint.
            anchor.Add<SpringJoint2D>(("frequency", 1f), ("dampingRatio", 0.5f), ("breakForce", 100f));
            anchor.Add<SpringUtil>(("dampingValueOnBreak", 3f), ("rigidbody2D", anchor.GetComponent<Rigidbody2D>()),
                ("defaultColor", Color.white), ("breakColor", Color.red), ("lineMinWidth", 0.02f), ("lineMaxWidth", 0.1f),
                ("springBrokePS", breakParticles));
            anchor.SetActive(false);
            Obj("PickupManager").Add<PickupManager>(("springAnchor", anchor));
            var banana = Draggable(HazardObject("Banana", "Interactable", Obj("Banana", null, -2f, 4.5f)), 0.3f);
            banana.Add<ActionAdvertiser>(("actionName", "Banana"));
            var bin = Obj("Trash Bin", null, 2f, 4.5f);
            bin.tag = "Trash Bin";
            bin.Renderer("TrashBin");
            bin.Add<BoxCollider2D>(("isTrigger", true));

            // HUD.
            var hud = Obj("HUD");
            var hearts = new Image[3];
            var sanity = new Image[3];
            var tooltip = Panel("TooltipPanel", canvas.transform);
            var tooltipText = Text("TooltipText", tooltip.transform);
            for (int i = 0; i < 3; i++)
            {
                hearts[i] = Image($"Heart{i + 1}", canvas.transform, "HeartFull");
                sanity[i] = Image($"Sanity{i + 1}", canvas.transform, "SanityFull");
            }
            var hudManager = hud.Add<HUDManager>(("startTimeSeconds", 60), ("uiManager", ui), ("grandmaAI", grandmaAI), ("CatAI", catAI),
                ("heartIcons", hearts), ("heartFull", Sprite("HeartFull")), ("heartEmpty", Sprite("HeartEmpty")),
                ("sanityIcons", sanity), ("sanityFull", Sprite("SanityFull")), ("sanityEmpty", Sprite("SanityEmpty")),
                ("timerText", Text("TimerText", canvas.transform)), ("infiniteLevel", level == 4), ("tooltipPanel", tooltip),
                ("tooltipText", tooltipText), ("fullscreenMaterial", new Material(Shader.Find("Fullscreen"))),
                ("mainCamera", cam.GetComponent<Camera>()), ("grandmaReaction", reactionVisual));
            foreach (var icon in hearts) icon.gameObject.Add<UIHoverTooltip>(("hud", hudManager), ("message", "Grandma's health"));
            foreach (var icon in sanity) icon.gameObject.Add<UIHoverTooltip>(("hud", hudManager), ("message", "Grandma's calm"));

            if (level == 3)
            {
                var sparks = Obj("Sparks", final.transform);
                sparks.Add<ParticleSystem>();
                sparks.SetActive(false);
                hudManager.Set("usePaintingFinale", true).Set("Sparks", sparks)
                    .Set("paintingCameraPoint", Obj("PaintingCameraPoint", null, 0f, 2.5f).transform);
                var outro = Obj("OutroDialogue");
                var runner = outro.Add<DialogueRunner>();
                outro.Add<OutroDialogue>(("dialogueRunner", runner), ("linePresenter", Panel("LinePresenter", canvas.transform)));
            }
        }
    }
}
