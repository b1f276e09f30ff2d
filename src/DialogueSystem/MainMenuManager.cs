/*
 * Drives the main menu by switching GameObjects on and off for the main menu, tutorials and
 * settings views in response to button clicks. Awake loads the tutorial assets from the archive
 * and makes the tutorials button unclickable when there are none. Each time the tutorials panel
 * opens, its buttons are rebuilt, one per archived tutorial, and the previous set is destroyed
 * first so repeated openings do not stack duplicates. Clicking a tutorial button hands that asset
 * to the DialogueManager. The tutorials panel hides while the DialogueManager reports a tutorial
 * window as open and reappears when it closes.
 */
using System;
using System.Collections.Generic;
using DialogueSystem.Tutorials;
using DG.Tweening;
using TMPro;
using Tutorials;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DialogueSystem
{
    public class MainMenuManager : MonoBehaviour
    {
        [Header("Buttons")]
        public Button startButton;
        public Button tutorialsButton;
        public Button settingsButton;
        public Button closeSettingsButton;
        public Button tutorialsBackButton;
        public Button quitGameButton;

        [Header("Prefabs")]
        public GameObject tutorialsLayoutGroup;
        public Button tutorialButtonPrefab;

        [Header("Panels")]
        public GameObject tutorialsPanel;
        public GameObject mainMenuPanel;

        public DialogueManager dialogueManager;
        public GameObject settingsPanel;

        /// <summary>
        /// Buttons created by OnTutorialsOpen, kept so that DeleteAllButtons can destroy them
        /// before the next rebuild.
        /// </summary>
        private List<Button> tutorialButtons = new List<Button>();
        /// <summary>
        /// Filled in Awake by AddTutorialsFromArchive and used only to decide whether the tutorials
        /// button is interactable.
        /// </summary>
        private List<TutorialScriptableObject> tutorialsToShow;

        private void Awake()
        {
            tutorialsButton.onClick.AddListener(() =>
            {
                OpenPanel(PanelType.Tutorials);
            });

            tutorialsBackButton.onClick.AddListener(() =>
            {
                OpenPanel(PanelType.MainMenu);
            });

            settingsButton.onClick.AddListener(() =>
            {
                OpenSettings();
            });
            closeSettingsButton.onClick.AddListener(() =>
            {
                CloseSettings();
            });
            
            // Must run before the Count check at the end of Awake, because tutorialsToShow is null
            // until this assigns it.
            AddTutorialsFromArchive();

            //Animate buttons in LOOP
            startButton.transform.DOScale(2.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true);
            tutorialsButton.transform.DOScale(2.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true);
            settingsButton.transform.DOScale(2.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true);
            quitGameButton.transform.DOScale(2.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine).SetUpdate(true);

            // With an empty archive the tutorials button stays visible but cannot be clicked.
            if (tutorialsToShow.Count == 0)
            {
                tutorialsButton.interactable = false;
            }
        }

        private void OpenSettings()
        {
            settingsPanel.SetActive(true);
            startButton.gameObject.SetActive(false);
            settingsButton.gameObject.SetActive(false);
            tutorialsButton.gameObject.SetActive(false);
            quitGameButton.gameObject.SetActive(false);
        }
        
        private void CloseSettings()
        {
            settingsPanel.SetActive(false);
            startButton.gameObject.SetActive(true);
            settingsButton.gameObject.SetActive(true);
            tutorialsButton.gameObject.SetActive(true);
            quitGameButton.gameObject.SetActive(true);
        }

        private void Start()
        {
            // Skip(1) drops the current value that the reactive property replays on subscription,
            // so only later changes toggle the panel.
            dialogueManager.tutorialIsOpen.Skip(1).Subscribe(tutorialOpen =>
            {
                if (tutorialOpen)
                {
                    tutorialsPanel.SetActive(false);
                }
                else
                {
                    tutorialsPanel.SetActive(true);
                }
            });
        }

        /// <summary>
        /// MainMenu is handled in the switch and Tutorials in the if that follows it, so each of
        /// the two enum values shows one panel and hides the other.
        /// </summary>
        public void OpenPanel(PanelType panelType)
        {
            switch (panelType)
            {
                case PanelType.MainMenu:
                    mainMenuPanel.SetActive(true);
                    tutorialsPanel.SetActive(false);
                    break;
            }

            if (panelType == PanelType.Tutorials)
            {
                mainMenuPanel.SetActive(false);
                tutorialsPanel.SetActive(true);

                OnTutorialsOpen();
            }
        }

        private void OnTutorialsOpen()
        {
            DialogueManager.Instance.tutorialContentUI.InstantiateUI();
            var archive =
                GenericScriptableObjectArchive.GetArchivedItems<TutorialScriptableObject>("Tutorial", "Tutorials");

            DeleteAllButtons();

            for (int i = 0; i < archive.Count; i++)
            {
                var archivedItem = archive[i];

                // Passing true as the third argument keeps the prefab's world-space position when
                // the button is parented under the layout group.
                var instanceButton = Instantiate(tutorialButtonPrefab, tutorialsLayoutGroup.transform, true);
                instanceButton.GetComponentInChildren<TextMeshProUGUI>().text = archivedItem.headerText;

                tutorialButtons.Add(instanceButton);

                // archivedItem is declared inside the loop body, so each lambda captures its own
                // tutorial rather than the last one in the list.
                instanceButton.onClick.AddListener(() => { TutorialButtonAction(archivedItem); });
            }
        }

        private void DeleteAllButtons()
        {
            foreach (var tutorialButton in tutorialButtons)
            {
                // DestroyImmediate removes the old buttons at once instead of at the end of the
                // frame, so they are gone before the replacements are instantiated.
                DestroyImmediate(tutorialButton.gameObject);
            }

            tutorialButtons.Clear();
        }

        private void TutorialButtonAction(TutorialScriptableObject tutorialScriptableObject)
        {
            Debug.Log("TODO: call the window to show the tutorial");
            dialogueManager.OpenTutorialWindow(tutorialScriptableObject);
        }

        private void AddTutorialsFromArchive()
        {
            tutorialsToShow =
                GenericScriptableObjectArchive.GetArchivedItems<TutorialScriptableObject>("Tutorial", "Tutorials");
        }

        [Serializable]
        public enum PanelType
        {
            MainMenu,
            Tutorials,
        }
    }
}
