using DialogueSystem.Diary;
using DialogueSystem.Notes;
using DialogueSystem.Tutorials;
using Tutorials;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DialogueSystem
{
    /// <summary>
    /// One per scene. Opens the tutorial, note and diary windows, and each window's button closes
    /// it. An opened tutorial is archived, so the main menu lists it in later runs.
    /// </summary>
    public class DialogueManager : MonoBehaviour
    {
        public static DialogueManager Instance { get; private set; }

        public BoolReactiveProperty tutorialIsOpen = new BoolReactiveProperty(false);

        [Header("Content")]
        public TutorialContentUI tutorialContentUI;
        public NoteContentUI noteContentUI;
        public DiaryContentUI diaryContentUI;

        [Header("Windows")]
        [SerializeField] private GameObject tutorialWindow;
        [SerializeField] private GameObject noteWindow;
        [SerializeField] private GameObject diaryWindow;

        [Header("Close Buttons")]
        [SerializeField] private Button closeTutorialButton;
        [SerializeField] private Button closeNoteButton;
        [SerializeField] private Button closeDiaryButton;

        [Header("Level Start")]
        [Tooltip("Opened when the scene starts, if set.")]
        [SerializeField] private TutorialScriptableObject tutorialOnStart;

        private void Awake()
        {
            Instance = this;

            // The content UIs restart and pause these tweens in OnEnable, so they are created
            // here, before any window is first shown.
            if (tutorialContentUI != null)
            {
                tutorialContentUI.InstantiateTweens();
            }
            if (diaryContentUI != null)
            {
                diaryContentUI.InstantiateTweens();
            }

            if (closeTutorialButton != null)
            {
                closeTutorialButton.onClick.AddListener(CloseTutorialWindow);
            }
            if (closeNoteButton != null)
            {
                closeNoteButton.onClick.AddListener(CloseNoteWindow);
            }
            if (closeDiaryButton != null)
            {
                closeDiaryButton.onClick.AddListener(CloseDiaryWindow);
            }
        }

        private void Start()
        {
            if (tutorialOnStart != null)
            {
                OpenTutorialWindow(tutorialOnStart);
            }
        }

        /// <summary>
        /// currentTutorial is set before the window is enabled, because its OnEnable reads it.
        /// The page is reset to 0 as well, since OnEnable only does that for tutorials with more
        /// than one clip.
        /// </summary>
        public void OpenTutorialWindow(TutorialScriptableObject tutorial)
        {
            Debug.Log($"Open tutorial: {tutorial.name}");
            tutorialContentUI.currentTutorial = tutorial;
            tutorialWindow.SetActive(true);
            tutorialContentUI.currentTutorialNumber.Value = 0;
            tutorialContentUI.SetCurrentTutorialZero(tutorial);
            tutorialIsOpen.Value = true;

            GenericScriptableObjectArchive.ArchiveItem("Tutorial", tutorial);
        }

        public void OpenNoteWindow(NoteScriptableObject note)
        {
            Debug.Log($"Open note: {note.name}");
            noteWindow.SetActive(true);
            noteContentUI.ShowNote(note);
        }

        public void OpenDiaryWindow()
        {
            Debug.Log("Open diary");
            diaryWindow.SetActive(true);
        }

        private void CloseTutorialWindow()
        {
            tutorialWindow.SetActive(false);
            tutorialIsOpen.Value = false;
        }

        private void CloseNoteWindow()
        {
            noteWindow.SetActive(false);
        }

        private void CloseDiaryWindow()
        {
            diaryWindow.SetActive(false);
        }
    }
}
