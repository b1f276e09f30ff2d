/*
 * Shows one tutorial asset as a series of pages, where each page pairs a video clip with the
 * content string at the same index, and lets the player step through them with next and previous
 * buttons. currentTutorialNumber holds the page index. GoToNextVideo and GoToPreviousVideo move
 * that index, then set which buttons are clickable and which looping nudge tween plays.
 * InstantiateUI and SetCurrentTutorialZero restart and pause the tweens that InstantiateTweens
 * builds. Tutorials with a single clip hide both buttons.
 */
using Tutorials;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;

using DG.Tweening;
using UnityEngine.Serialization;

namespace DialogueSystem.Tutorials
{
    public class TutorialContentUI : MonoBehaviour
    {
        public TutorialScriptableObject currentTutorial;
        /// <summary>
        /// Zero-based page index; each page reads the same index from both tutorialClips and
        /// contentText.
        /// </summary>
        public IntReactiveProperty currentTutorialNumber;

        public Button nextVideoButton;
        public Button previousVideoButton;

        [Header("UI Elements")]
        public VideoPlayer videoPlayer;
        public RawImage videoRenderImage;
    
        public TextMeshProUGUI headerText;
        public TextMeshProUGUI contentText;

        /// <summary>
        /// Looping horizontal nudges for the two buttons; SetAutoKill(false) keeps them alive after
        /// they finish, so they can be paused and restarted as the pages change.
        /// </summary>
        Tween nextButtonTween;
        Tween previousButtonTween;
        
        [Header("Animation")] 
        public float moveDistance;
        public float moveDuration;

        
        public void InstantiateTweens()
        {
            // Each tween moves its button by moveDistance from the local x it has when this runs,
            // then back, on unscaled time and without end.
            previousButtonTween = previousVideoButton.transform.DOLocalMoveX(
                    previousVideoButton.transform.localPosition.x + moveDistance, moveDuration).SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine).SetAutoKill(false).SetUpdate(true);
            nextButtonTween = nextVideoButton.transform.DOLocalMoveX(
                    nextVideoButton.transform.localPosition.x + moveDistance, moveDuration).SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutSine).SetAutoKill(false).SetUpdate(true);
        }
        
        private void OnEnable() // Called upon scene start/obj creation/recreation
        {
            InstantiateUI();
        }

        public void InstantiateUI()
        {
            Debug.Log("OnEnable");
            // Removing each listener before adding it keeps exactly one listener per button,
            // however many times this method runs.
            nextVideoButton.onClick.RemoveListener(GoToNextVideo);
            previousVideoButton.onClick.RemoveListener(GoToPreviousVideo);
            nextVideoButton.onClick.AddListener(GoToNextVideo);
            previousVideoButton.onClick.AddListener(GoToPreviousVideo);
            
            // The starting state is page zero, where only the next button animates.
            nextButtonTween.Restart();
            previousButtonTween.Pause();

            // A tutorial with several clips is reset to page 0. With a single clip the index and
            // the shown clip are left as they were, and both buttons are hidden.
            if (currentTutorial.tutorialClips.Count > 1)
            {
                EnableNextAndPreviousButton();
                
                currentTutorialNumber.Value = 0;
                previousVideoButton.interactable = false;
                videoPlayer.clip = currentTutorial.tutorialClips[0];
                contentText.text = currentTutorial.contentText[0];
            }
            else
            {
                DisableNextAndPreviousButton();
            }
        }

        private void GoToNextVideo()
        {
            // There is no bounds check here; the index stays inside the list only because the next
            // button is made non-interactable on the last page.
            currentTutorialNumber.Value += 1;

            videoPlayer.clip = currentTutorial.tutorialClips[currentTutorialNumber.Value];
            contentText.text = currentTutorial.contentText[currentTutorialNumber.Value];

            // Example: with 3 clips, moving from page 1 to page 2 matches Count - 1 and disables
            // next, while moving from page 0 to page 1 takes the middle-page branch.
            if (currentTutorialNumber.Value == currentTutorial.tutorialClips.Count - 1)
            {
                OnTutorialEndPageReached();
            }
            else
            {
                OnNextPageReached();
            }
        }

        private void GoToPreviousVideo()
        {
            currentTutorialNumber.Value -= 1;

            videoPlayer.clip = currentTutorial.tutorialClips[currentTutorialNumber.Value];
            contentText.text = currentTutorial.contentText[currentTutorialNumber.Value];
            if (currentTutorialNumber.Value == 0)
            {
                OnTutorialStartPageReached();
            }
            else
            {
                // Any page other than the first gets the middle-page state, in which both buttons
                // are active.
                OnNextPageReached();
            }
        }

        private void OnTutorialStartPageReached()
        {
            previousVideoButton.interactable = false;
            nextVideoButton.interactable = true;
            
            nextButtonTween.Restart();
            previousButtonTween.Pause();
        }

        private void OnNextPageReached()
        {
            previousVideoButton.interactable = true;
            nextVideoButton.interactable = true;

            // The IsPlaying checks resume a tween that was paused at an end page and leave one
            // that is already running alone.
            if (!nextButtonTween.IsPlaying())
            {
                nextButtonTween.Play();
            }

            if (!previousButtonTween.IsPlaying())
            {
                previousButtonTween.Play();
            }
        }

        private void OnTutorialEndPageReached()
        {
            nextVideoButton.interactable = false;
            previousVideoButton.interactable = true;
            
            previousButtonTween.Restart();
            nextButtonTween.Pause();
        }

        /// <summary>
        /// Shows the new tutorial at the current value of currentTutorialNumber; this method does
        /// not reset the index.
        /// </summary>
        public void SetCurrentTutorialZero(TutorialScriptableObject current)
        {
            currentTutorial = current;

            headerText.text = currentTutorial.headerText;
            contentText.text = currentTutorial.contentText[currentTutorialNumber.Value];

            // A null clip at this page hides both the video player and its render image, which
            // leaves a text-only page.
            if (currentTutorial.tutorialClips[currentTutorialNumber.Value] != null)
            {
                videoPlayer.gameObject.SetActive(true);
                videoRenderImage.gameObject.SetActive(true);
                videoPlayer.clip = currentTutorial.tutorialClips[currentTutorialNumber.Value];
            }
            else
            {
                videoRenderImage.gameObject.SetActive(false);
                videoPlayer.gameObject.SetActive(false);
            }

            if (currentTutorial.tutorialClips.Count > 1)
            {
                EnableNextAndPreviousButton();
            }
            else
            {
                DisableNextAndPreviousButton();
            }
            nextButtonTween.Restart();
            // Always ends in the first-page button state: previous is disabled, and next is
            // enabled and animating.
            OnTutorialStartPageReached();
        }

        private void DisableNextAndPreviousButton()
        {
            nextVideoButton.gameObject.SetActive(false);
            previousVideoButton.gameObject.SetActive(false);
        }
        
        private void EnableNextAndPreviousButton()
        {
            nextVideoButton.gameObject.SetActive(true);
            previousVideoButton.gameObject.SetActive(true);
        }
    }
}
