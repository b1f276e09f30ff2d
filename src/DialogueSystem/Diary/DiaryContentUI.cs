/*
 * Shows the diary days that DiaryManager loaded as a two-column book page with next and previous
 * buttons. Each time it is enabled it hooks up the buttons and opens day 0, page 0. Paging moves
 * through a day's contentTexts and then crosses into the next or previous day, keeping
 * DiaryManager.currentDayNumber and currentPageInDay in step. Each page's text is split by word
 * count between the left and right text fields. InstantiateTweens must run before the first
 * enable, because OnEnable restarts and pauses the tweens it creates.
 */
using System;
using System.Linq;
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DialogueSystem.Diary
{
    public class DiaryContentUI : MonoBehaviour
    {
        public DiaryDayScriptableObject currentDay;
        public Button nextPageButton;
        public Button previousPageButton;
        public TextMeshProUGUI headerText;
        public TextMeshProUGUI contentTextLeft;
        public TextMeshProUGUI contentTextRight;

        private Tween nextButtonTween;
        private Tween previousButtonTween;

        [Header("Animation")] public float moveDistance;
        public float moveDuration;

        /// <summary>
        /// Number of words that go on the left column before the rest of the page moves to the
        /// right column.
        /// </summary>
        public int wordCountToSplit;

        /// <summary>
        /// Index into currentDay.contentTexts of the page being shown.
        /// </summary>
        public IntReactiveProperty currentPageInDay = new IntReactiveProperty(0);
        public bool ignoreDiaryScript = false;

        public void InstantiateTweens()
        {
            // Each tween nudges its button by moveDistance and back forever. AutoKill is off so
            // the tween survives to be restarted. SetUpdate(true) runs it on unscaled time, so it
            // keeps moving while the game is paused.
            previousButtonTween = previousPageButton.transform
                .DOLocalMoveX(previousPageButton.transform.localPosition.x + moveDistance, moveDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutQuad)
                .SetAutoKill(false)
                .SetUpdate(true);

            nextButtonTween = nextPageButton.transform.DOLocalMoveX(
                    nextPageButton.transform.localPosition.x + moveDistance, moveDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.InOutQuad)
                .SetAutoKill(false)
                .SetUpdate(true);
        }

        private void OnEnable()
        {
            // With this flag set, the diary is not set up at all: no listeners, no content.
            if (ignoreDiaryScript)
            {
                return;
            }

            // These listeners are removed in OnDisable, so repeated enabling does not stack
            // handlers.
            nextPageButton.onClick.AddListener(GoToNextPage);
            previousPageButton.onClick.AddListener(GoToPreviousPage);
            nextButtonTween.Restart();
            previousButtonTween.Pause();
            // set and display ui
            currentDay = DiaryManager.Instance.diaryDaysToShow[0];
            DiaryManager.Instance.currentDayNumber.Value = 0;

            headerText.text = currentDay.headerText;

            // initial diary page left side
            if (currentDay.contentTexts.Count > 1)
            {
                EnableNextAndPreviousButton();
                currentPageInDay.Value = 0;
                UpdateButtonStates();
                SetInputTextOnCanvas(currentDay.contentTexts[0]);
            }
            else if (DiaryManager.Instance.diaryDaysToShow.Count > 1)
            {
                EnableNextAndPreviousButton();
                currentPageInDay.Value = 0;
                UpdateButtonStates();
                SetInputTextOnCanvas(currentDay.contentTexts[0]);
            }
            else
            {
                DisableNextAndPreviousButton();
                if (currentDay.contentTexts.Count > 0)
                {
                    SetInputTextOnCanvas(currentDay.contentTexts[0]);
                }
            }
        }

        private void GoToNextPage()
        {
            // On the last page the next click moves to the following day, and the header is
            // refreshed after that move. On the last day nothing changes.
            if (currentPageInDay.Value == currentDay.contentTexts.Count - 1)
            {
                // Last page of current day, try to move to next day
                OnDayEndReached();
                headerText.text = currentDay.headerText;
                return;
            }

            currentPageInDay.Value++;
            SetInputTextOnCanvas(currentDay.contentTexts[currentPageInDay.Value]);
            UpdateButtonStates();
        }

        private void OnDayEndReached()
        {
            // Check if there is a next day available
            if (!DiaryManager.Instance.ReachedLastDayInDiary())
            {
                // The shared day number is advanced first, and the new day is read from that
                // index.
                DiaryManager.Instance.currentDayNumber.Value++;
                int index = DiaryManager.Instance.currentDayNumber.Value;
                DiaryDayScriptableObject nextDay = DiaryManager.Instance.diaryDaysToShow[index];
                currentDay = nextDay;
                currentPageInDay.Value = 0;

                string nextPageContent = currentDay.contentTexts[currentPageInDay.Value];
                SetInputTextOnCanvas(nextPageContent);
                UpdateButtonStates();
            }
        }

        private void GoToPreviousPage()
        {
            // On page 0 the click moves to the last page of the previous day, if there is one.
            if (currentPageInDay.Value == 0)
            {
                OnDayStartReached();
                headerText.text = currentDay.headerText;
                return;
            }

            currentPageInDay.Value--;
            SetInputTextOnCanvas(currentDay.contentTexts[currentPageInDay.Value]);
            UpdateButtonStates();
        }

        private void OnDayStartReached()
        {
            // Check if there is a previous day available
            if (DiaryManager.Instance.currentDayNumber.Value > 0)
            {
                DiaryManager.Instance.currentDayNumber.Value--;
                int index = DiaryManager.Instance.currentDayNumber.Value;
                DiaryDayScriptableObject previousDay = DiaryManager.Instance.diaryDaysToShow[index];
                currentDay = previousDay;

                // Update UI texts for previous day
                headerText.text = currentDay.headerText;
                // Opens the previous day at its last page, so going backward reads pages in
                // reverse order.
                currentPageInDay.Value = currentDay.contentTexts.Count - 1;

                string lastPageContent = currentDay.contentTexts[currentPageInDay.Value];
                SetInputTextOnCanvas(lastPageContent);
                UpdateButtonStates();
            }
        }

        private void SetInputTextOnCanvas(string input)
        {
            contentTextLeft.text = SplitLargeText(input).Item1;
            contentTextRight.text = SplitLargeText(input).Item2;
        }

        private (string, string) SplitLargeText(string input)
        {
            // Null, empty or whitespace-only input leaves both columns empty.
            if (string.IsNullOrWhiteSpace(input))
            {
                return (string.Empty, string.Empty);
            }

            // A null separator array splits on any whitespace. Removing empty entries makes runs
            // of spaces or newlines count as a single break.
            string[] words = input.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            // Text short enough for one column is returned unchanged, with its original line
            // breaks.
            if (words.Length <= wordCountToSplit)
            {
                // If the string has fewer than or exactly the specified number of words, return the original string
                return (input, string.Empty);
            }

            // Get the first N words for the left side and the remaining words for the right side
            var leftSideWords = words.Take(wordCountToSplit);
            var rightSideWords = words.Skip(wordCountToSplit);

            // Join the words back together to form the left and right side strings
            string leftSide = string.Join(" ", leftSideWords);
            string rightSide = string.Join(" ", rightSideWords);

            return (leftSide, rightSide);
        }

        private void UpdateButtonStates()
        {
            // set previousActive to false when no previous day and previous page of the current day
            if (DiaryManager.Instance.currentDayNumber.Value == 0 && currentPageInDay.Value == 0)
            {
                previousPageButton.interactable = false;
            }
            else
            {
                previousPageButton.interactable = true;
            }

            // set nextActive to false when last day and last page ot the current day
            if (DiaryManager.Instance.ReachedLastDayInDiary() &&
                currentPageInDay.Value == currentDay.contentTexts.Count - 1)
            {
                nextPageButton.interactable = false;
            }
            else
            {
                nextPageButton.interactable = true;
            }
        }

        private void EnableNextAndPreviousButton()
        {
            nextPageButton.gameObject.SetActive(true);
            previousPageButton.gameObject.SetActive(true);
        }

        private void DisableNextAndPreviousButton()
        {
            nextPageButton.gameObject.SetActive(false);
            previousPageButton.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            nextPageButton.onClick.RemoveListener(GoToNextPage);
            previousPageButton.onClick.RemoveListener(GoToPreviousPage);
        }
    }
}
