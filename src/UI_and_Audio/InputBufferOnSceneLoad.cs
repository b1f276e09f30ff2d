/*
 * Stops clicks for a short time after a scene loads, then locks level buttons past the player's
 * progress. Start disables every active Button it finds and starts a timer. When the timer fires,
 * it re-enables those buttons and disables the later level entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using Managers;

namespace UI_and_Audio
{
    public class InputBufferOnSceneLoad : MonoBehaviour
    {
        [SerializeField]
        private Button[] levelButtons;
        [SerializeField]
        private float delayInSeconds = 2f;

        private Button[] allButtons;
        void Start()
        {
            // Only buttons found here are re-enabled later, so buttons created after Start are not
            // affected.
            allButtons = FindObjectsOfType<Button>();
            foreach (Button button in allButtons)
            {
                button.interactable = false;
            }

            // Delay using UniRx Timer
            Observable.Timer(TimeSpan.FromSeconds(delayInSeconds))
                .Subscribe(_ => EnableButtons()).AddTo(this);
        }

        void EnableButtons()
        {
            foreach (Button button in allButtons)
            {
                button.interactable = true;
            }

            //Disable unreached levels
            int lastCompletedLevel = GlobalData.lastCompletedLevel;
            // Example: lastCompletedLevel 2 with 6 buttons disables indices 3, 4 and 5. A value at
            // or past the last index disables none.
            for (int i = lastCompletedLevel + 1; i < levelButtons.Length; i++)
            {
                levelButtons[i].interactable = false;
            }
        }
    }
}
