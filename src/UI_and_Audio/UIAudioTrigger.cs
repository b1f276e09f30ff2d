/*
 * Plays UI sounds through AudioManager on pointer events. Hovering plays a sound only for buttons.
 * A press plays a click for a Button and a page turn for a Page. The null-conditional calls mean
 * nothing plays when AudioManager has no instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI_and_Audio
{
    public class UIAudioTrigger : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
    {
        public enum UIType { Button, Page }

        [Header("UI Type")]
        public UIType uiType;

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (uiType == UIType.Button)
                AudioManager.Instance?.PlayHoverSound();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            switch (uiType)
            {
                case UIType.Button:
                    AudioManager.Instance?.PlayClickSound();
                    break;

                case UIType.Page:
                    AudioManager.Instance?.PlayTurnPageSound();
                    break;
            }
        }
    }
}
