/*
 * Singleton that picks which diary day assets are available, based on the serialized load mode. It
 * loads them from Resources, and holds the shared current-day index that the diary UI reads and
 * changes.
 */
using System.Collections.Generic;
using Managers;
using UniRx;
using UnityEngine;

namespace DialogueSystem.Diary
{
    public class DiaryManager : MonoBehaviour
    {
        public static DiaryManager Instance { get; private set; }

        public IntReactiveProperty currentDayNumber = new IntReactiveProperty();

        public List<DiaryDayScriptableObject> diaryDaysToShow;
        [SerializeField] private DiaryLoadMode loadMode;

        private void Awake()
        {
            // A duplicate removes only this component. The first instance stays registered.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }

            Instance = this;

            // Before loading pages it resets to the first day and refreshes GlobalData.
            currentDayNumber.Value = 0;
            GlobalData.LoadData();
            int lastCompletedLevel = GlobalData.lastCompletedLevel;
            LoadDiaryPages(lastCompletedLevel);
        }

        private void LoadDiaryPages(int lastCompletedLevel)
        {
            diaryDaysToShow = new List<DiaryDayScriptableObject>();
            Debug.Log($"loadMode: {loadMode}");
            // Each mode loads an increasing prefix of the day assets. None loads the same single
            // day as Level1.
            if (loadMode == DiaryLoadMode.None)
            {
                LoadPage("DiaryPage_Day1_Past");
            }
            else if (loadMode == DiaryLoadMode.Level1)
            {
                LoadPage("DiaryPage_Day1_Past");
            }
            else if (loadMode == DiaryLoadMode.Level2)
            {
                LoadPage("DiaryPage_Day1_Past");
                LoadPage("DiaryPage_Day2_Past");
            }
            else if (loadMode == DiaryLoadMode.Level3)
            {
                LoadPage("DiaryPage_Day1_Past");
                LoadPage("DiaryPage_Day2_Past");
                LoadPage("DiaryPage_Day3_Past");
            }
        }

        private void LoadPage(string pageName)
        {
            // Dynamically load the page based on its name
            DiaryDayScriptableObject page = Resources.Load<DiaryDayScriptableObject>("DiaryPages/" + pageName);
            if (page != null)
            {
                diaryDaysToShow.Add(page);
            }
            else
            {
                Debug.LogWarning("Could not find diary page: " + pageName + " in Resources/DiaryPages/");
            }
        }

        public bool ReachedLastDayInDiary()
        {
            // With an empty list this compares against -1, so it returns false for any day number
            // of 0 or more.
            return currentDayNumber.Value == diaryDaysToShow.Count - 1;
        }
    }
}
