/*
 * Drives the game's scenes through the host's text commands (load, click, wait, key, mouse, hover,
 * select) and checks scene names, active objects, button states, the static GlobalData and printed
 * audio lines. Most tests run inside the test process through SceneTest's Start and Run. One test
 * also starts the program as a separate dotnet process that shares the same save folder, so what
 * one run writes to disk is read back by the next. Static progress such as lastCompletedLevel is
 * set before Start wherever the scene reads it on load.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using DialogueSystem;
using DialogueSystem.Diary;
using DialogueSystem.Notes;
using DialogueSystem.Tutorials;
using Host;
using Managers;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : SceneTest
    {
        /// <summary>
        /// Runs the assembly that holds Commands as its own dotnet process, feeds it command lines
        /// on standard input and returns everything it printed.
        /// </summary>
        private string RunProgram(string input)
        {
            var start = new ProcessStartInfo("dotnet", typeof(Commands).Assembly.Location)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            // Points the child at this test's temporary save folder, the same one SceneTest gives
            // the in-process runs, so both read and write the same files.
            start.Environment["GAME_PERSISTENT_DATA_PATH"] = saveFolder;
            using var process = Process.Start(start);
            process.StandardInput.Write(input);
            // Closing standard input marks the end of the commands; otherwise a child that reads
            // until end of input would keep waiting.
            process.StandardInput.Close();
            // Output is read to the end before WaitForExit, because a child blocked on a full
            // output pipe would never exit while the parent waits on it.
            string printed = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return printed;
        }

        [Fact]
        public void SaveIsWrittenAtOnceAndReadBackByANewRun()
        {
            // The first process only loads IntroTextScene and then ends, so finding the flag in
            // globaldata.json shows it was written as soon as the scene loaded.
            RunProgram("load IntroTextScene\n");
            Assert.Contains("\"doorIntroAlreadyPlayed\": true", File.ReadAllText(Path.Combine(saveFolder, "globaldata.json")));

            // A fresh process starts with a false flag in memory, so landing on IntroScene instead
            // of IntroTextScene proves the flag was read back from the file.
            string second = RunProgram("click Start\nwait 0.1\n");
            Assert.Contains("Scene IntroScene loaded", second);
        }

        [Fact]
        public void ResetDeletesBothFilesEmptiesTheArchiveAndForgetsTheProgress()
        {
            // Progress is set before Start so that Level1 loads with it, and after 0.1 seconds in
            // Level1 archive.json exists on disk.
            GlobalData.doorIntroAlreadyPlayed = true;
            GlobalData.lastCompletedLevel = 2;
            Start("Level1");
            Run("wait 0.1");
            Assert.True(File.Exists(Path.Combine(saveFolder, "archive.json")));
            Run("load MainMenu", "click Settings", "click ResetGame");

            Assert.False(File.Exists(Path.Combine(saveFolder, "archive.json")));
            Assert.False(File.Exists(Path.Combine(saveFolder, "globaldata.json")));
            Assert.Empty(GenericScriptableObjectArchive.GetArchivedItems<Tutorials.TutorialScriptableObject>("Tutorial", "Tutorials"));

            // Start leading to IntroTextScene again shows that reset cleared
            // doorIntroAlreadyPlayed in memory as well as on disk.
            Run("click CloseSettings", "click Start", "wait 0.1");
            Assert.Equal("IntroTextScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // Continue leads to IntroScene, and 2.2 seconds outlasts the hub's locking period;
            // Level2 and Level3 staying locked shows lastCompletedLevel fell back to 0.
            Run("click Continue", "wait 2.2");
            Assert.False(Get<Button>("Level2Button").interactable || Get<Button>("Level3Button").interactable);
        }

        [Fact]
        public void MainMenuStartSettingsQuitAndPulse()
        {
            Start("MainMenu");
            Run("click Start", "wait 0.1");
            Assert.Equal("IntroTextScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            GlobalData.doorIntroAlreadyPlayed = true;
            Run("load MainMenu", "click Start");
            Assert.Equal("IntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            Run("load MainMenu", "click Settings");
            Assert.True(Find("SettingsPanel").activeSelf);
            Assert.All(new[] { "Start", "Tutorials", "Settings", "Quit" }, b => Assert.False(Find(b).activeSelf));
            Run("click CloseSettings");
            Assert.False(Find("SettingsPanel").activeSelf);
            Assert.All(new[] { "Start", "Tutorials", "Settings", "Quit" }, b => Assert.True(Find(b).activeSelf));

            // With the time scale at zero, the Start button's scale still grows past 1.2 within
            // 0.25 seconds, so the pulse must advance on unscaled time.
            Time.timeScale = 0f;
            Run("wait 0.25");
            Assert.True(Find("Start").transform.localScale.x > 1.2f);

            Run("click Quit");
            // Simulation records the quit request rather than ending the process, so the test can
            // observe it.
            Assert.True(Simulation.QuitRequested);
        }

        [Fact]
        public void TutorialsListArchivedTutorialsAndPageThroughThem()
        {
            Start("MainMenu");
            // The archive was reset in the constructor and holds no tutorials, so the Tutorials
            // button starts disabled.
            Assert.False(Get<Button>("Tutorials").interactable);

            // Level1 opens a tutorial by itself after loading; pressing Escape while it is open
            // shows PauseMenu, but the time scale stays at 1.
            Run("load Level1", "wait 0.1", "key Escape");
            Assert.True(DialogueManager.Instance.tutorialIsOpen.Value);
            Assert.True(Find("PauseMenu").activeSelf);
            Assert.Equal(1f, Time.timeScale);

            Run("load MainMenu", "click Tutorials");
            // Only the one tutorial archived in Level1 is listed, as a single cloned button
            // labelled with its title.
            var listed = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).Where(b => b.name == "TutorialButton(Clone)").ToList();
            Assert.Single(listed);
            Assert.Equal("The Basics", listed[0].GetComponentInChildren<TextMeshProUGUI>().text);

            Run("click TutorialButton(Clone)");
            var ui = Get<TutorialContentUI>("TutorialWindow");
            Assert.True(ui.gameObject.activeSelf);
            Assert.False(Find("TutorialsPanel").activeSelf);
            Assert.Equal(0, ui.currentTutorialNumber.Value);
            Assert.False(ui.previousVideoButton.interactable);

            // Each NextVideo advances one page: index 1 plays the clip named Basics_Page2 with
            // both arrows enabled, and index 2 is the last page, so Next is disabled there.
            Run("click NextVideo");
            Assert.Equal("Basics_Page2", ui.videoPlayer.clip.name);
            Assert.True(ui.previousVideoButton.interactable && ui.nextVideoButton.interactable);
            Run("click NextVideo");
            Assert.Equal(ui.currentTutorial.contentText[2], ui.contentText.text);
            Assert.False(ui.nextVideoButton.interactable);
            Run("click PreviousVideo", "click PreviousVideo");
            Assert.Equal(0, ui.currentTutorialNumber.Value);
            Assert.False(ui.previousVideoButton.interactable);

            // Closing the window clears tutorialIsOpen and shows the list again.
            Run("click CloseTutorial");
            Assert.False(DialogueManager.Instance.tutorialIsOpen.Value);
            Assert.True(Find("TutorialsPanel").activeSelf);
        }

        [Fact]
        public void IntroSavesFlagPlaysTimelineAndEscapePauses()
        {
            // Loading IntroTextScene sets the flag straight away. The director starts paused and
            // is playing within 0.04 seconds, still at time 0.
            Start("IntroTextScene");
            Assert.True(GlobalData.doorIntroAlreadyPlayed);
            var director = Find("Timeline").GetComponent<PlayableDirector>();
            Assert.Equal(PlayState.Paused, director.state);
            Run("wait 0.04");
            Assert.Equal(PlayState.Playing, director.state);
            Assert.Equal(0, director.time);

            Run("key Escape");
            Assert.True(Find("IntroPauseMenu").activeSelf);
            Assert.Equal(0f, Time.timeScale);
            // After resuming and continuing to IntroScene, Escape there opens the same
            // IntroPauseMenu and again stops time.
            Run("click IntroResume", "click Continue", "wait 0.1", "key Escape");
            Assert.Equal("IntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.True(Find("IntroPauseMenu").activeSelf);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void HubLocksButtonsThenUnlocksReachedLevels()
        {
            Start("IntroScene");
            // Calling the handler directly skips the button's interactable check. During the first
            // second it changes no scene, and every button is still locked.
            Get<LevelSelectionController>("LevelSelectionController").OnLevelTwoButton();
            Run("wait 1");
            Assert.Equal("IntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.All(new[] { "Level1Button", "Level2Button", "MainMenuButton" }, b => Assert.False(Get<Button>(b).interactable));

            // After 1 + 1.1 seconds the buttons unlock up to lastCompletedLevel + 1; with 1 that
            // means Level1 and Level2 but not Level3.
            GlobalData.lastCompletedLevel = 1;
            Run("wait 1.1");
            Assert.True(Get<Button>("Level1Button").interactable);
            Assert.True(Get<Button>("Level2Button").interactable);
            Assert.True(Get<Button>("IntroButton").interactable);
            Assert.False(Get<Button>("Level3Button").interactable);

            // A direct call for a locked level still leaves the scene unchanged.
            Get<LevelSelectionController>("LevelSelectionController").OnLevelThreeButton();
            Run("wait 0.02");
            Assert.Equal("IntroScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Run("click Level2Button");
            Assert.Equal("Level2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

            GlobalData.lastCompletedLevel = 2;
            // Each reload restarts the lock, so 2.1 seconds is waited before clicking; with
            // lastCompletedLevel at 2, Level3 opens.
            Run("load IntroScene", "wait 2.1", "click Level3Button");
            Assert.Equal("Level3", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Run("load IntroScene", "wait 2.1", "click IntroButton");
            Assert.Equal("IntroTextScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Run("load IntroScene", "wait 2.1", "click MainMenuButton");
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void DiarySplitsPagesAndCrossesDays()
        {
            Start("Level3");
            // Level3 offers three diary days.
            Assert.Equal(3, DiaryManager.Instance.diaryDaysToShow.Count);
            Run("wait 0.1", "click Diary");
            var ui = Get<DiaryContentUI>("DiaryWindow");
            Assert.True(ui.gameObject.activeSelf);
            Assert.Equal(DiaryManager.Instance.diaryDaysToShow[0].headerText, ui.headerText.text);
            // The left page of the first day holds exactly 20 words, and the right page is not
            // empty.
            Assert.Equal(20, ui.contentTextLeft.text.Split(' ').Length);
            Assert.NotEqual("", ui.contentTextRight.text);
            Assert.False(ui.previousPageButton.interactable);

            // Two NextPage clicks from the first spread reach day 1, and two PreviousPage clicks
            // from there return to day 0 with its contentTexts[1] on the left page.
            Run("click NextPage", "click NextPage");
            Assert.Equal(1, DiaryManager.Instance.currentDayNumber.Value);
            Assert.Equal(DiaryManager.Instance.diaryDaysToShow[1].headerText, ui.headerText.text);
            Assert.True(ui.previousPageButton.interactable);
            Run("click NextPage");
            Assert.False(ui.nextPageButton.interactable);
            Run("click PreviousPage", "click PreviousPage");
            Assert.Equal(0, DiaryManager.Instance.currentDayNumber.Value);
            Assert.Equal(DiaryManager.Instance.diaryDaysToShow[0].contentTexts[1], ui.contentTextLeft.text);

            // Read to the end, closed and reopened, it pages again from the first day.
            for (int i = 0; i < 10 && ui.nextPageButton.interactable; i++) Run("click NextPage");
            // Reopening the diary enables Next again, and two clicks reach day 1 as they did the
            // first time.
            Run("click CloseDiary", "click Diary");
            Assert.True(ui.nextPageButton.interactable);
            Run("click NextPage", "click NextPage");
            Assert.Equal(DiaryManager.Instance.diaryDaysToShow[1].headerText, ui.headerText.text);
        }

        [Fact]
        public void LoadModePicksThePastDays()
        {
            Start("Level1");
            // Level1 shows only the past page of day 1, and loading Level2 adds day 2 after it.
            Assert.Equal(new[] { "DiaryPage_Day1_Past" }, DiaryManager.Instance.diaryDaysToShow.Select(d => d.name));
            Run("load Level2");
            Assert.Equal(new[] { "DiaryPage_Day1_Past", "DiaryPage_Day2_Past" }, DiaryManager.Instance.diaryDaysToShow.Select(d => d.name));
        }

        [Fact]
        public void NoteFollowsLastCompletedLevelAndSwapsOnHover()
        {
            // Set before Start, so the scene picks Note2 when it loads.
            GlobalData.lastCompletedLevel = 2;
            Start("IntroScene");
            // With the pointer over the note, the animated version shows; after the pointer moves
            // away, the still one does.
            Run("wait 0.1", "mouse 3 2");
            Assert.True(Find("NoteAnimated").activeSelf);
            Assert.False(Find("NoteStill").activeSelf);

            Run("click Note", "mouse -5 -3");
            Assert.True(Find("NoteStill").activeSelf);
            var note = Get<Note>("Note").noteSO;
            Assert.Equal("Note2", note.name);
            Assert.True(Find("NoteWindow").activeSelf);
            Assert.Equal(note.header, Get<TextMeshProUGUI>("NoteHeader").text);
            Assert.Equal(note.contentText, Get<TextMeshProUGUI>("NoteText").text);
            // Exactly one of the two layouts is active, the one that matches the note's noteType.
            Assert.Equal(note.noteType == NoteContentUI.NoteType.Handwritten, Find("HandwrittenLayout").activeSelf);
            Assert.Equal(note.noteType == NoteContentUI.NoteType.Printed, Find("PrintedLayout").activeSelf);
        }

        [Fact]
        public void ButtonsAndPagesPlayTheirSoundsAndEachSceneItsMusic()
        {
            Start("MainMenu");
            Run("hover Settings", "click Settings");
            Assert.Contains("[audio] Sfx plays once hover", Printed);
            Assert.Contains("[audio] Sfx plays once click", Printed);
            Assert.Contains("[audio] Music plays MainMenuMusic", Printed);

            Run("load Level3", "wait 0.1", "click Diary", "hover NextPage", "click NextPage");
            // The whole output has only one hover line, so hovering NextPage in the diary plays no
            // hover sound, while turning the page plays turnPage.
            Assert.Single(Printed.Split("\n"), l => l.Contains("plays once hover"));
            Assert.Contains("[audio] Sfx plays once turnPage", Printed);
            Assert.Contains("[audio] Music plays Level3Music", Printed);
            // After the scene change there is still exactly one AudioManager.
            Assert.Single(Object.FindObjectsByType<AudioManager>(FindObjectsSortMode.None));
        }

        [Fact]
        public void DropdownSampleWritesValuesOrTheError()
        {
            Start("MainMenu");
            Run("click DropdownButton");
            // Clicking before any selection writes the error text.
            Assert.Equal("Error: Please make a selection", Get<TextMeshProUGUI>("DropdownText").text);

            Run("select DropdownWithPlaceholder 2", "click DropdownButton");
            // After option 2 is selected, the text reads "Selected values:" followed by the line
            // "0 - 2".
            Assert.Equal("Selected values:\n0 - 2", Get<TextMeshProUGUI>("DropdownText").text);
        }
    }
}
