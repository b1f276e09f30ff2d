// Stand-in for the Unity UI, event system, video, timeline and tilemap pieces the scripts use: buttons with
// listeners and an interactable flag, images, pointer handler interfaces (the host delivers the pointer
// events), a video player holding its clip, a timeline director that records play state and time, and a
// tilemap renderer with bounds.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public VideoClip() { }
        public VideoClip(string name) { this.name = name; }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour
    {
        public double time;
        public PlayState state { get; private set; } = PlayState.Paused;

        public void Play()
        {
            state = PlayState.Playing;
            Debug.Log($"[timeline] {name} plays from {time:F2}");
        }

        public void Stop()
        {
            state = PlayState.Paused;
            time = 0;
        }

        public void Evaluate() { }
    }
}

namespace UnityEngine.Tilemaps
{
    public class TilemapRenderer : Renderer { }
}
