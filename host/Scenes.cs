using System;
using System.Collections.Generic;
using DialogueSystem;
using DialogueSystem.Notes;
using DialogueSystem.Tutorials;
using Managers;
using TMPro;
using Tutorials;
using UI_and_Audio;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Video;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Builds each scene in code with the objects and inspector values a designer would set.
    /// </summary>
    public static partial class Scenes
    {
        public static void Build(string sceneName)
        {
            switch (sceneName)
            {
                case "MainMenu": MainMenu(); break;
                case "IntroTextScene": IntroText(); break;
                case "IntroScene": Hub(); break;
                case "Level1": Level(1); break;
                case "Level2": Level(2); break;
                case "Level3": Level(3); break;
                case "Level4": Level(4); break;
                default: Obj(sceneName); break;
            }
            Console.WriteLine($"Scene {sceneName} loaded");
        }

        /// <summary>
        /// The main camera, the audio manager with its sources, and the scene's music.
        /// </summary>
        private static GameObject Common(string music)
        {
            var cam = Obj("Main Camera", null, 0f, 0f, -10f);
            cam.tag = "MainCamera";
            cam.Add<Camera>(("orthographicSize", 6f));

            var audio = Obj("AudioManager");
            AudioSource Source(string name, string clip = null) =>
                Obj(name, audio.transform).Add<AudioSource>(("clip", clip == null ? null : Clip(clip)));
            var clips = new List<(string, object)>
            {
                ("musicSource", Source("Music")), ("fireSfxSource", Source("FireLoop", "fireLoop")),
                ("sfxSource", Source("Sfx")), ("cleanPuddleSource", Source("CleanPuddle", "cleanPuddle")),
            };
            foreach (var field in new[] { "loseMusic", "stoveClip", "toiletClip", "bathtubClip", "exclamationClip", "catHungryClip",
                         "catWantsPetsClip", "catSatisfiedClip", "catPeeClip", "catDeathClip", "springSnapClip", "insertClip",
                         "hoverClip", "clickClip", "turnPageClip" })
            {
                clips.Add((field, Clip(field.Replace("Clip", ""))));
            }
            audio.Add<AudioManager>(clips.ToArray());
            Obj("SceneMusic").Add<SceneMusic>(("musicClip", Clip(music)));
            return cam;
        }

        private static TutorialContentUI TutorialWindow(Transform canvas, out GameObject window, out Button close)
        {
            window = Panel("TutorialWindow", canvas, false);
            var video = Obj("VideoPlayer", window.transform).Add<VideoPlayer>();
            var ui = window.Add<TutorialContentUI>(
                ("currentTutorial", Load<TutorialScriptableObject>("Tutorials/Tutorial_Basics")),
                ("nextVideoButton", Button("NextVideo", window.transform, null, 300f)),
                ("previousVideoButton", Button("PreviousVideo", window.transform, null, -300f)),
                ("videoPlayer", video), ("videoRenderImage", Image("VideoImage", window.transform).gameObject.Add<RawImage>()),
                ("headerText", Text("TutorialHeader", window.transform)), ("contentText", Text("TutorialText", window.transform)),
                ("moveDistance", 10f), ("moveDuration", 0.5f));
            close = Button("CloseTutorial", window.transform);
            return ui;
        }

        private static void MainMenu()
        {
            Common("MainMenuMusic");
            var canvas = Canvas();
            var controller = Obj("MainMenuController").Add<MainMenuController>();
            Obj("Archive").Add<GenericScriptableObjectArchive>();

            var menuPanel = Panel("MainMenuPanel", canvas.transform);
            var title = Text("Title", menuPanel.transform, "Title");
            var subtitle = Text("Subtitle", menuPanel.transform, "Press Start");
            var start = Button("Start", menuPanel.transform, controller.OnStartButton);
            var tutorials = Button("Tutorials", menuPanel.transform);
            var settings = Button("Settings", menuPanel.transform, controller.OnSettingsButton);
            var quit = Button("Quit", menuPanel.transform, controller.OnExitButton);

            var settingsPanel = Panel("SettingsPanel", canvas.transform, false);
            var closeSettings = Button("CloseSettings", settingsPanel.transform);
            var resetButton = Button("ResetGame", settingsPanel.transform);
            var reset = resetButton.gameObject.Add<ResetGameSafe>();
            resetButton.onClick.AddListener(reset.ResetGameSafeData);

            var tutorialsPanel = Panel("TutorialsPanel", canvas.transform, false);
            var layout = Panel("TutorialsLayoutGroup", tutorialsPanel.transform);
            var back = Button("TutorialsBack", tutorialsPanel.transform);
            var buttonPrefab = Prefab("TutorialButton");
            buttonPrefab.AddComponent<RectTransform>();
            buttonPrefab.Add<UIAudioTrigger>(("uiType", UIAudioTrigger.UIType.Button));
            var prefabButton = buttonPrefab.AddComponent<Button>();
            Text("Text", buttonPrefab.transform);

            var tutorialUi = TutorialWindow(canvas.transform, out var window, out var close);
            var dialogue = Obj("DialogueManager").Add<DialogueManager>(("tutorialContentUI", tutorialUi),
                ("tutorialWindow", window), ("closeTutorialButton", close));

            Obj("MainMenuManager").Add<MainMenuManager>(("startButton", start), ("tutorialsButton", tutorials),
                ("settingsButton", settings), ("closeSettingsButton", closeSettings), ("tutorialsBackButton", back),
                ("quitGameButton", quit), ("tutorialsLayoutGroup", layout), ("tutorialButtonPrefab", prefabButton),
                ("tutorialsPanel", tutorialsPanel), ("mainMenuPanel", menuPanel), ("dialogueManager", dialogue),
                ("settingsPanel", settingsPanel));

            Obj("UIAnimationManager").Add<UIAnimationManager>(
                ("scalePulsingGameObjects", new List<GameObject> { title.gameObject }), ("endScalePulseValue", 2.1f),
                ("scalePulseDuration", 1f), ("colorPulsingGameObjects", new List<GameObject> { subtitle.gameObject }),
                ("destinationColor", new Color(1f, 0.8f, 0.2f)), ("colorPulseDuration", 1f));

            var dropdowns = Panel("DropdownSample", canvas.transform);
            var sample = dropdowns.Add<DropdownSample>(("text", Text("DropdownText", dropdowns.transform)),
                ("dropdownWithoutPlaceholder", Obj("Dropdown", dropdowns.transform).Add<TMP_Dropdown>(("value", 0))),
                ("dropdownWithPlaceholder", Obj("DropdownWithPlaceholder", dropdowns.transform).Add<TMP_Dropdown>(("value", -1))));
            Button("DropdownButton", dropdowns.transform, sample.OnButtonClick);
        }

        /// <summary>
        /// The intro's pause canvas; its manager keeps itself, and so its menu, across scene loads.
        /// </summary>
        private static void IntroPause()
        {
            var canvas = Canvas("UIManagerIntro");
            var pause = Panel("IntroPauseMenu", canvas.transform, false);
            var manager = canvas.Add<UIManagerIntro>(("pauseMenu", pause));
            Button("IntroResume", pause.transform, manager.OnUnpauseButton);
            Button("IntroMainMenu", pause.transform, () => manager.OnMainMenuButton("MainMenu"));
        }

        private static void IntroText()
        {
            Common("IntroMusic");
            var canvas = Canvas();
            Obj("DoorIntroManager").Add<DoorIntroManager>();
            var directory = Obj("DirectoryManager");
            directory.Add<DirectoryManager>();
            var timeline = Obj("Timeline", directory.transform);
            timeline.Add<PlayableDirector>();
            timeline.SetActive(false);
            IntroPause();
            var levels = Obj("LevelSelectionController").Add<LevelSelectionController>();
            Button("Continue", canvas.transform, levels.OnIntroSceneButton);
        }

        private static void Hub()
        {
            Common("HubMusic");
            var canvas = Canvas();
            var levels = Obj("LevelSelectionController").Add<LevelSelectionController>(("introSceneName", "IntroTextScene"));
            var level1 = Button("Level1Button", canvas.transform, levels.OnLevelOneButton);
            var level2 = Button("Level2Button", canvas.transform, levels.OnLevelTwoButton);
            var level3 = Button("Level3Button", canvas.transform, levels.OnLevelThreeButton);
            Button("MainMenuButton", canvas.transform, levels.OnMainMenuButton);
            Button("IntroButton", canvas.transform, levels.OnIntroSceneButton);
            Obj("InputBuffer").Add<InputBufferOnSceneLoad>(("levelButtons", new[] { level1, level2, level3 }), ("delayInSeconds", 2f));
            IntroPause();

            var dialogue = Obj("DialogueManager").AddComponent<DialogueManager>();
            NoteWindow(canvas.transform, dialogue);

            var note = Obj("Note", null, 3f, 2f);
            note.Add<BoxCollider2D>(("size", new Vector2(1.5f, 1.5f)));
            var still = Obj("NoteStill", note.transform);
            still.Renderer("NoteStill");
            var animated = Obj("NoteAnimated", note.transform);
            animated.Renderer("NoteAnimated");
            animated.SetActive(false);
            var notes = new List<NoteScriptableObject>();
            for (int i = 0; i < 4; i++) notes.Add(Load<NoteScriptableObject>($"Notes/Note{i}"));
            note.Add<Note>(("allNotes", notes), ("noteWithoutAnimation", still), ("noteWithAnimation", animated));
        }

        private static void NoteWindow(Transform canvas, DialogueManager dialogue)
        {
            var window = Panel("NoteWindow", canvas, false);
            var ui = window.Add<NoteContentUI>(("headerText", Text("NoteHeader", window.transform)),
                ("contentText", Text("NoteText", window.transform)),
                ("handwrittenLayout", Panel("HandwrittenLayout", window.transform, false)),
                ("printedLayout", Panel("PrintedLayout", window.transform, false)));
            dialogue.Set("noteContentUI", ui).Set("noteWindow", window).Set("closeNoteButton", Button("CloseNote", window.transform));
        }
    }
}
