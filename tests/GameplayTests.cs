/*
 * Drives whole levels through the host's text commands (wait, mouse, down, up, key, click, scroll,
 * axis, hover, dialogue) and checks grandma's station visits, the cat's needs, HUD hearts and
 * sanity, the timer, pause, win and lose flows and the camera. LevelTest adds name-based lookups
 * over the Get and Find it inherits, and every Fact starts a fresh scene. Some Facts overwrite a
 * need or a HUD field right after Start, before the first update reads it. Each Fact then advances
 * simulated time and reads the printed log through Count and Printed. Many waits land just past a
 * threshold, so changing a scene's durations or speeds changes which asserts hold.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the level tests read: grandma, the cat, the HUD icons (Full counts the full Heart or Sanity icons),
    /// the action queue and the printed sounds.
    /// </summary>
    public abstract class LevelTest : SceneTest
    {
        /// <summary>
        /// Looked up by name on every access, so a reloaded scene returns its own instance.
        /// </summary>
        protected static GrandmaAI Grandma => Get<GrandmaAI>("Grandma");
        protected static CatAI Cat => Get<CatAI>("Cat");
        /// <summary>
        /// First throws when the AI has no need with that name. The returned Need is the live
        /// object, so tests assign its value to set up a state.
        /// </summary>
        protected static Need NeedOf(UtilityAI ai, string name) => ai.needs.First(n => n.name == name);
        protected static string Icon(string name) => Get<Image>(name).sprite.name;
        /// <summary>
        /// Full("Heart") reads Heart1, Heart2 and Heart3 and counts sprites whose name ends in
        /// "Full", so the result is always between 0 and 3.
        /// </summary>
        protected static int Full(string icons) => Enumerable.Range(1, 3).Count(i => Icon(icons + i).EndsWith("Full"));
        /// <summary>
        /// Returns null, not an exception, when the renderer has no sprite assigned.
        /// </summary>
        protected static string SpriteOf(string name) => Get<SpriteRenderer>(name).sprite?.name;
        protected static bool Exists(string name) => Simulation.Find(name) != null;
        /// <summary>
        /// Compares exact names, so instantiated copies must be asked for with their "(Clone)"
        /// suffix.
        /// </summary>
        protected static int CountNamed(string name) => Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).Count(t => t.name == name);

        /// <summary>
        /// Keeps the child order of QueueContainer, and the asserts compare whole arrays, so the
        /// queue's order matters as well as its contents.
        /// </summary>
        protected static string[] QueueIcons() =>
            Find("QueueContainer").transform.Cast<Transform>().Select(t => t.Find("Icon").GetComponent<Image>().sprite.name).ToArray();

        /// <summary>
        /// Escaping keeps "[" and "]" in "[audio] …" literal. The count covers the whole log since
        /// the scene started.
        /// </summary>
        protected int Count(string text) => Regex.Matches(Printed, Regex.Escape(text)).Count;

        /// <summary>
        /// Presses at a world point and moves the held pointer to another in steps the spring can follow.
        /// </summary>
        protected void Drag(float x0, float y0, float x1, float y1)
        {
            // Leaves the pointer held at the end; callers send "up" themselves.
            Run($"mouse {x0} {y0}", "down");
            // Each step covers at most 1.2 units. Drag(-6, 4.5, 0, 4.5) spans 6 units, giving 5
            // steps of 1.2 units with 0.4 s each, about 2 s in all.
            int steps = (int)System.Math.Ceiling(Vector2.Distance(new Vector2(x0, y0), new Vector2(x1, y1)) / 1.2f);
            for (int i = 1; i <= steps; i++)
            {
                // t runs from 1/steps to exactly 1, so the last move lands on the target point.
                float t = (float)i / steps;
                Run($"mouse {x0 + (x1 - x0) * t} {y0 + (y1 - y0) * t}", "wait 0.4");
            }
        }
    }

    public class GameplayTests : LevelTest
    {
        [Fact]
        public void GrandmaWalksToHerNeediestStationWaitsItsBarsAndRestoresTheNeed()
        {
            // After 4.1 s she stands at the couch, which is the only entry in the queue, and the
            // TV shows a channel.
            Start("Level1");
            Run("wait 4.1");
            var ring = Get<UltimateCircularHealthBar>("ProgressRing");
            Assert.Equal(new Vector3(-8f, 0f, 0f), Find("Grandma").transform.position);
            Assert.Equal(new[] { "CouchIcon" }, QueueIcons());
            Assert.StartsWith("Channel", SpriteOf("TvScreen"));
            Assert.True(ring.gameObject.activeSelf);
            // The ring starts with all three segments removed; after 2 s one remains removed, and
            // after 2 more the ring is hidden.
            Assert.Equal((3, 3), (ring.SegmentCount, ring.RemovedSegments));

            Run("wait 2");
            Assert.Equal(1, ring.RemovedSegments);
            Run("wait 2");
            Assert.False(ring.gameObject.activeSelf);
            // Using the couch raises Fun to between 90 and 93 and costs no heart.
            Assert.InRange(NeedOf(Grandma, "Fun").value, 90f, 93f);
            Assert.Equal(3, Full("Heart"));
        }

        [Fact]
        public void ATvThatNeedsRepairCostsAHeart()
        {
            Start("Level2");
            // In Level2 the TV stays off and one heart is gone by the time she reaches it.
            Run("wait 4.1");
            Assert.Equal("TvOff", SpriteOf("TvScreen"));
            Assert.Equal(2, Full("Heart"));
        }

        [Fact]
        public void TheScenesNeedsSendHerToSeveralStationsWithTheirSounds()
        {
            Start("Level1");
            // 28 s is long enough for each of these stations' one-shot sounds to play exactly
            // once.
            Run("wait 28");
            Assert.All(new[] { "stove", "toilet", "bathtub" }, clip => Assert.Equal(1, Count($"[audio] Sfx plays once {clip}")));
        }

        [Fact]
        public void GrandmaResolvesTheBananaSheSawDraggedOnce()
        {
            Start("Level1");
            NeedOf(Grandma, "Energy").value = 0f;
            // Grabs the banana at (-2, 4.5) and moves it to x = -1.4 while keeping the button
            // held.
            Run("wait 1", "mouse -2 4.5", "down", "mouse -1.4 4.5");
            // Polls in 0.02 s steps for at most 1 s until a sanity icon empties, so the rest is
            // timed from the penalty frame, whatever frame it falls on.
            for (int i = 0; i < 50 && Full("Sanity") == 3; i++) Run("wait 0.02");
            // Release, then 5.5 s for her to walk over and remove the banana, which costs one
            // heart.
            Run("wait 1", "up", "wait 5.5");
            Assert.False(Exists("Banana"));
            Assert.Equal(2, Full("Heart"));
            // Her cone does not queue again what she has just removed.
            Run("wait 4");
            // If the removed banana were queued again, her arrival at the empty spot would print
            // this message.
            Assert.DoesNotContain("No interactable found", Printed);
        }

        [Fact]
        public void ABananaResolvedWhileHeldTakesItsTetherAlong()
        {
            Start("Level1");
            NeedOf(Grandma, "Energy").value = 0f;
            // The banana is still held while she resolves it.
            Run("wait 1", "mouse -2 4.5", "down", "mouse -0.5 4.5", "wait 6");
            var line = Find("SpringAnchor").GetComponent<LineRenderer>();
            // After 6 s the tether is still drawn; 1.5 s later the banana is gone and the line is
            // disabled with it.
            Assert.True(line.enabled);
            Run("wait 1.5");
            Assert.False(Exists("Banana"));
            Assert.False(line.enabled);
        }

        [Fact]
        public void StarvingWithAnEmptyBowlKillsTheCatWhereItStandsAndGrandmaFindsIt()
        {
            Start("Level1");
            // Food at zero and one frame, then Eat empties the bowl; within 3 s the cat dies where
            // it stands.
            NeedOf(Cat, "Food").value = 0f;
            Run("wait 0.02");
            Get<Bowl>("Bowl").Eat();
            Run("wait 3");
            Assert.True(Find("DeadCat").activeInHierarchy);
            // The corpse is placed at BowlSpot's position, and the live cat is hidden and its AI
            // disabled.
            Assert.Equal(Get<ActionAdvertiser>("BowlSpot").transform.position, Find("DeadCat").transform.position);
            Assert.False(Get<SpriteRenderer>("Cat").enabled);
            Assert.False(Cat.enabled);
            Assert.Equal(1, Count("[audio] Sfx plays once catDeath"));

            // She sees it from her walking line when she leaves the couch.
            Run("wait 5.5");
            // Seeing the corpse costs one sanity.
            Assert.Equal(2, Full("Sanity"));
            Run("wait 3.5");
            // Reaching it removes DeadCat; by then only one heart is left.
            Assert.Contains("Grandma found a dead cat!", Printed);
            Assert.False(Exists("DeadCat"));
            Assert.Equal(1, Full("Heart"));
        }

        [Fact]
        public void FindingNothingAtTheQueuedSpotCostsSanity()
        {
            Start("Level1");
            Run("wait 4.2");
            var banana = Find("Banana");
            // Queues the banana at its current position directly, without a drag in her view.
            Grandma.NotifyInteractableSeen(banana.transform.position, banana.GetComponent<ActionAdvertiser>());
            // Dragging it to x = 2 destroys it. Sanity is unchanged on release, and no sanity drop
            // is asserted for the drag itself.
            Drag(-2f, 4.5f, 2f, 4.5f);
            Run("up");
            Assert.False(Exists("Banana"));
            Assert.Equal(3, Full("Sanity"));
            Run("wait 8");
            // About 8 s later she reaches the emptied spot: one sanity lost, no heart lost.
            Assert.Equal(2, Full("Sanity"));
            Assert.Equal(3, Full("Heart"));
        }

        [Fact]
        public void TheTimerCountsDownAndAtZeroSendsGrandmaAndTheCatToBed()
        {
            Start("Level1");
            // Set before the first frame so the countdown starts from 2 s.
            Get<HUDManager>("HUD").startTimeSeconds = 2;
            Run("wait 1.02");
            Assert.Equal("00:01", Get<TMPro.TextMeshProUGUI>("TimerText").text);
            // At one second left the final action has not fired yet.
            Assert.False(Grandma.finalActionTriggered);
            Run("wait 1");
            Assert.Equal("00:00", Get<TMPro.TextMeshProUGUI>("TimerText").text);
            Assert.True(Grandma.finalActionTriggered);
            // At 00:00 the final action has fired, and CatBed's progressDuration reads 100.
            Assert.Equal(100, Get<ActionAdvertiser>("CatBed").progressDuration);
        }

        [Fact]
        public void SanityRecoversAPointEverySanityRecoveryTime()
        {
            Start("Level1");
            // With a 2 s recovery time, a point lost right after start is still missing at 1.9 s
            // and back at 2.1 s.
            Get<HUDManager>("HUD").sanityRecoveryTime = 2;
            Run("wait 0.02");
            HUDManager.Instance.AddSanity(-1);
            Assert.Equal(2, Full("Sanity"));
            Run("wait 1.9");
            Assert.Equal(2, Full("Sanity"));
            Run("wait 0.2");
            Assert.Equal(3, Full("Sanity"));
        }

        [Fact]
        public void ZeroSanityDrainsAHeartEveryHeartDrainTimeFillsTheBlendAndEndsInTheLoseScreen()
        {
            Start("Level1");
            // A 1 s drain interval: the first heart goes at about 1 s after sanity hits zero, and
            // all three are gone by about 3.1 s.
            Get<HUDManager>("HUD").heartDrainTime = 1;
            Run("wait 0.02");
            HUDManager.Instance.AddSanity(-3);
            Run("wait 1.04");
            Assert.Equal(2, Full("Heart"));
            Assert.False(Find("LoseScreen").activeSelf);
            Run("wait 2.1");
            Assert.Equal(0, Full("Heart"));
            Assert.True(Find("LoseScreen").activeSelf);
            // The lose screen stops time and plays loseMusic.
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[audio] Music plays loseMusic", Printed);
            // The fullscreen blend is asserted to lie between 0.04 and 0.05.
            Assert.InRange(Get<HUDManager>("HUD").fullscreenMaterial.GetFloat("_Blend"), 0.04f, 0.05f);
        }

        [Fact]
        public void AnInfiniteLevelScramblesTheClockAndShakesTheIcons()
        {
            // Level4 has no fixed timer. Ten samples 0.06 s apart must show more than one clock
            // text and more than five positions for Heart1.
            Start("Level4");
            var shown = new HashSet<string>();
            var heart = new HashSet<Vector3>();
            for (int i = 0; i < 10; i++)
            {
                Run("wait 0.06");
                shown.Add(Get<TMPro.TextMeshProUGUI>("TimerText").text);
                heart.Add(Find("Heart1").transform.localPosition);
            }
            Assert.True(shown.Count > 1);
            // Every scrambled text still has the form minutes:seconds with seconds 00 to 59.
            Assert.All(shown, text => Assert.Matches(@"^\d+:[0-5]\d$", text));
            Assert.True(heart.Count > 5);
        }

        [Fact]
        public void TheTooltipShowsItsMessageAndFollowsTheMouse()
        {
            Start("Level1");
            // Hovering Heart1 opens the tooltip with its message.
            Run("wait 0.02", "hover Heart1");
            Assert.True(Find("TooltipPanel").activeSelf);
            Assert.Equal("Grandma's health", Get<TMPro.TextMeshProUGUI>("TooltipText").text);
            Run("mouse 1 1");
            var first = Find("TooltipPanel").GetComponent<RectTransform>().anchoredPosition;
            Run("mouse 2 1");
            // Moving the pointer one world unit to the right moves the panel 90 anchored units;
            // the comparison is rounded to one decimal place.
            Assert.Equal(90f, Find("TooltipPanel").GetComponent<RectTransform>().anchoredPosition.x - first.x, 1);
        }

        [Fact]
        public void ThePaintingFinalePansTheCameraAtThreeSecondsLeft()
        {
            Start("Level3");
            // With 5 s on the clock, Sparks is off at about 4 s left and on at about 3 s left.
            Get<HUDManager>("HUD").startTimeSeconds = 5;
            Run("wait 1.02");
            Assert.False(Find("Sparks").activeSelf);
            Run("wait 1");
            Assert.True(Find("Sparks").activeSelf);
            // The finale disables CameraMovement and moves the camera to (0, 2.5, -10) about 2 s
            // later.
            Assert.False(Get<CameraMovement>("Main Camera").enabled);
            Run("wait 2.1");
            Assert.Equal(new Vector3(0f, 2.5f, -10f), Find("Main Camera").transform.position);
        }

        // The timer ends during her 2 s wait at a queued banana: the banana stays.
        [Fact]
        public void TheFinalActionToBedSavesTheLevelAndShowsTheWinScreen()
        {
            Start("Level1");
            // A 12 s level; the banana is queued at 4.2 s, and the 11 s wait runs past the end.
            Get<HUDManager>("HUD").startTimeSeconds = 12;
            Run("wait 4.2");
            var banana = Find("Banana");
            Grandma.NotifyInteractableSeen(banana.transform.position, banana.GetComponent<ActionAdvertiser>());
            Run("wait 11");
            // Singleline lets ".*" cross newlines, so this only requires DISTANCE to be printed
            // somewhere before "Trigger Final Action".
            Assert.Matches(new Regex("DISTANCE.*Trigger Final Action", RegexOptions.Singleline), Printed);
            Assert.True(Exists("Banana"));
            Assert.True(Find("WinScreen").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(1, Managers.GlobalData.lastCompletedLevel);
            // The win is also written to globaldata.json in the save folder. The pattern accepts
            // any number of spaces after the colon.
            Assert.Matches("\"lastCompletedLevel\": *1", File.ReadAllText(Path.Combine(saveFolder, "globaldata.json")));
        }

        [Fact]
        public void ThePaintingStopsTheMusicAndTheOutroChoiceLoadsItsScene()
        {
            Start("Level3");
            Get<HUDManager>("HUD").startTimeSeconds = 1;
            // A choice sent before the outro dialogue runs loads no scene.
            Run("wait 0.1", "dialogue choiceMade let_her_go");
            Assert.Equal("Level3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.DoesNotContain("Scene OutroPresentScene loaded", Printed);
            Run("wait 3");
            Assert.Contains("[audio] Music stops", Printed);
            // After 3 s the music stops and the dialogue is running, so the same choice now loads
            // OutroPresentScene.
            Assert.True(Find("LinePresenter").activeSelf);
            Assert.True(Get<Yarn.Unity.DialogueRunner>("OutroDialogue").IsDialogueRunning);
            Run("dialogue choiceMade let_her_go");
            Assert.Contains("Scene OutroPresentScene loaded", Printed);
        }

        [Fact]
        public void InSceneLoseModeLosingLoadsTheLoseScene()
        {
            Start("Level1");
            // With loseMode "Scene", losing all three health loads the Outro scene instead of a
            // lose screen.
            Get<UIManager>("UIManager").loseMode = "Scene";
            Run("wait 0.02");
            HUDManager.Instance.AddHealth(-3);
            Run("wait 0.02");
            Assert.Contains("Scene Outro loaded", Printed);
        }

        [Fact]
        public void EscapePausesTheLevelAndRestartResetsTime()
        {
            Start("Level3");
            // Escape opens the pause menu and sets timeScale to 0, so grandma does not move during
            // the next second.
            Run("wait 0.5", "key Escape");
            Assert.True(Find("PauseMenu").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            var position = Find("Grandma").transform.position;
            Run("wait 1");
            Assert.Equal(position, Find("Grandma").transform.position);
            Run("key Escape");
            Assert.False(Find("PauseMenu").activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Restart sets timeScale back to 1, loads Level3 a second time and plays its music
            // again.
            Run("key Escape", "click Restart");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(2, Count("Scene Level3 loaded"));
            Assert.Contains("[audio] Music plays Level3Music", Printed);
        }

        [Fact]
        public void EscapeIsIgnoredOnTheWinScreen()
        {
            Start("Level3");
            Run("wait 0.1");
            // After ShowWin, Escape opens no pause menu and time stays stopped.
            Get<UIManager>("UIManager").ShowWin();
            Run("key Escape");
            Assert.False(Find("PauseMenu").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // NextLevel sets timeScale back to 1 and loads IntroScene.
            Run("click NextLevel");
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains("Scene IntroScene loaded", Printed);
        }

        [Fact]
        public void FromTheMainMenuOnlyTheLevelsPauseMenuAnswersEscape()
        {
            Start("MainMenu");
            // Goes from the main menu into Level1 and presses Escape there.
            Run("click Start", "wait 0.1", "click Continue", "wait 2.2", "click Level1Button", "wait 0.1", "key Escape");
            Assert.True(Find("PauseMenu").activeSelf);
            Assert.False(Find("IntroPauseMenu").activeSelf);
            Assert.Equal(1f, Time.timeScale);
            var position = Find("Grandma").transform.position;
            Run("wait 0.5");
            // Time keeps running here, so grandma moves during the half second.
            Assert.NotEqual(position, Find("Grandma").transform.position);

            Get<UIManager>("UIManager").ShowWin();
            // On the win screen two presses of Escape neither open the intro pause menu nor
            // restart time.
            Run("key Escape", "key Escape");
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Find("IntroPauseMenu").activeSelf);

            // Returns to the main menu, enters the intro and leaves it again through
            // IntroMainMenu.
            Run("click WinMainMenu", "click Start", "wait 0.1", "key Escape", "click IntroMainMenu");
            Assert.False(Find("IntroPauseMenu").activeSelf);
            // Entered a second time, the intro's own pause menu opens on Escape and stops time.
            Run("click Start", "wait 0.1", "key Escape");
            Assert.True(Find("IntroPauseMenu").activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void TheCatAsksForPetsAndAClickGivesAHeart()
        {
            Start("Level1");
            // By 1.2 s the cat sits at (-1.5, -1.2) asking for pets.
            Run("wait 1.2");
            Assert.Equal(new Vector3(-1.5f, -1.2f, 0f), Find("Cat").transform.position);
            Assert.Contains("[audio] Sfx plays once catWantsPets", Printed);
            Assert.Equal("WaitingForPets", SpriteOf("CatReaction"));
            // A click turns the reaction into a heart, and no pee follows in the next 6 s.
            Run("click Cat");
            Assert.Equal("Heart", SpriteOf("CatReaction"));
            Assert.Contains("[audio] Sfx plays once catSatisfied", Printed);
            Run("wait 6");
            Assert.DoesNotContain("catPee", Printed);
        }

        [Fact]
        public void AnUnpettedCatPeesAPuddle()
        {
            Start("Level1");
            // Left unpetted, by 7.3 s the cat pees: a heartbreak reaction and a spawned spill.
            Run("wait 7.3");
            Assert.Contains("[audio] Sfx plays once catPee", Printed);
            Assert.Equal("Heartbreak", SpriteOf("CatReaction"));
            Assert.True(Exists("WaterSpill(Clone)"));
        }

        [Fact]
        public void AnEmptyBowlSoundsHungryOncePulsesAndAClickRefillsIt()
        {
            Start("Level1");
            // Food at 10, then the bowl is emptied one frame later.
            NeedOf(Cat, "Food").value = 10f;
            Run("wait 0.02");
            Get<Bowl>("Bowl").Eat();
            Run("wait 5.75");
            // After 5.75 s the hungry sound has played exactly once, and the empty bowl is scaled
            // between 1.05 and 1.2.
            Assert.Equal(1, Count("catHungry"));
            Assert.Equal("BowlEmpty", SpriteOf("Bowl"));
            Assert.InRange(Find("Bowl").transform.localScale.x, 1.05f, 1.2f);
            Run("click Bowl");
            // A click refills the bowl and puts its scale back to exactly one.
            Assert.Equal("BowlFull", SpriteOf("Bowl"));
            Assert.Equal(Vector3.one, Find("Bowl").transform.localScale);
        }

        [Fact]
        public void ADirtyLitterboxSpawnsTwoTrashAndASpillAndIsCleanOnceTheSpillIsScrubbed()
        {
            Start("Level1");
            // Litter at zero and Pleasure at 100. Within 4 s the box is dirty and a spill exists;
            // 9 s later two trash copies exist.
            NeedOf(Cat, "Litter").value = 0f;
            NeedOf(Cat, "Pleasure").value = 100f;
            Run("wait 4");
            Assert.Equal("LitterboxDirty", SpriteOf("BoxNoCat"));
            Assert.True(Exists("WaterSpill(Clone)"));
            Run("wait 9");
            Assert.Equal(2, CountNamed("Trash(Clone)"));
            // Scrubbing the spill at (2, -1.2) for 2.5 s removes it, and the box then reads clean.
            Run("mouse 2 -1.2", "down", "axis Mouse X 1", "wait 2.5");
            Assert.False(Exists("WaterSpill(Clone)"));
            Assert.Equal("LitterboxClean", SpriteOf("BoxNoCat"));
        }

        [Fact]
        public void TheFinalActionPutsTheCatToSleepInItsBed()
        {
            Start("Level1");
            Run("wait 0.1");
            // Called directly; within 3.5 s the cat reaches (4.5, -1.2), shows its sleeping sprite
            // and its AI is disabled.
            Cat.TriggerFinalAction();
            Run("wait 3.5");
            Assert.Equal(new Vector3(4.5f, -1.2f, 0f), Find("Cat").transform.position);
            Assert.Equal("CatSleeping", SpriteOf("Cat"));
            Assert.False(Cat.enabled);
        }

        [Fact]
        public void KeysAndEdgesPanAndTheWheelZoomsWithinTheBounds()
        {
            Start("Level1");
            var cam = Find("Main Camera");
            // Full horizontal input moves the camera about 5 units in 0.5 s; another second stops
            // it at x = 10.
            Run("axis Horizontal 1", "wait 0.5");
            Assert.Equal(5f, cam.transform.position.x, 1);
            Run("wait 1");
            Assert.Equal(10f, cam.transform.position.x);
            // Resting the pointer at the bottom edge pans the camera to y = -5.2.
            Run("axis Horizontal 0", "mouse 10 -6.6", "wait 0.5");
            Assert.Equal(-5.2f, cam.transform.position.y, 2);
            // One scroll notch zooms to size 5; ten notches stop at size 2.5.
            Run("scroll 1", "wait 1");
            Assert.Equal(5f, cam.GetComponent<Camera>().orthographicSize, 1);
            Run("scroll 10", "wait 2");
            Assert.Equal(2.5f, cam.GetComponent<Camera>().orthographicSize, 1);
        }

        [Fact]
        public void AtZeroSanityCameraInputIsInverted()
        {
            Start("Level1");
            Run("wait 0.02");
            // With sanity at zero, the same inputs move the camera to x = -5 and one scroll notch
            // grows the size to 7.
            HUDManager.Instance.AddSanity(-3);
            Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "scroll 1", "wait 1");
            Assert.Equal(-5f, Find("Main Camera").transform.position.x, 1);
            Assert.Equal(7f, Get<Camera>("Main Camera").orthographicSize, 1);
        }
    }
}
