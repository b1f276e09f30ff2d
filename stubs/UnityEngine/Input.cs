// Stand-in for UnityEngine.Input and KeyCode: the host sets the state (keys pressed for one frame, held axes,
// the pointer and the left button); the engine sends OnMouseEnter/Exit/Down/Drag/Up to the collider under
// the pointer, as Unity does for objects with colliders.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Member values here run 0, 1, 2 and so on, and differ from Unity's KeyCode numbers, so casts
    /// from int do not match.
    /// </summary>
    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressedNextFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        private static float scrollNextFrame;
        private static bool buttonHeld;
        private static bool buttonWasHeld;
        private static Collider2D hovered;
        private static Collider2D pressed;

        public static Vector3 mousePosition { get; private set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        public static Vector2 mouseScrollDelta { get; private set; }

        public static bool GetKeyDown(KeyCode key) => pressedThisFrame.Contains(key);
        /// <summary>
        /// Returns the set value unsmoothed, unlike Unity's GetAxis, which eases keyboard axes
        /// toward their target.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        /// <summary>
        /// Only button 0 is tracked; any other button always gives false, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => button == 0 && !buttonHeld && buttonWasHeld;

        // ---------------- Set by the host (stub-only) ----------------

        /// <summary>
        /// The key reads as pressed during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key) => pressedNextFrame.Add(key);

        /// <summary>
        /// Held until changed.
        /// </summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        public static void Scroll(float amount) => scrollNextFrame += amount;

        /// <summary>
        /// Puts the pointer over a world point, through the main camera.
        /// </summary>
        public static void SetMouseWorldPosition(Vector3 worldPosition)
        {
            var cam = Camera.main;
            mousePosition = cam != null ? cam.WorldToScreenPoint(worldPosition) : worldPosition;
        }

        public static void SetMouseButton(bool held) => buttonHeld = held;

        // ---------------- Engine ----------------

        internal static void BeginFrame()
        {
            pressedThisFrame.Clear();
            pressedThisFrame.UnionWith(pressedNextFrame);
            pressedNextFrame.Clear();
            mouseScrollDelta = new Vector2(0f, scrollNextFrame);
            scrollNextFrame = 0f;
        }

        /// <summary>
        /// Sends no OnMouseOver or OnMouseUpAsButton, both of which Unity also sends.
        /// </summary>
        internal static void DeliverMouseMessages()
        {
            var cam = Camera.main;
            Collider2D under = cam != null ? Physics2D.PointerTarget(cam.ScreenToWorldPoint(mousePosition)) : null;
            if (under != hovered || (hovered is object && hovered == null))
            {
                if (hovered != null) Simulation.SendToObject(hovered.gameObject, "OnMouseExit");
                hovered = under;
                if (hovered != null) Simulation.SendToObject(hovered.gameObject, "OnMouseEnter");
            }
            if (buttonHeld && !buttonWasHeld)
            {
                pressed = under;
                if (pressed != null) Simulation.SendToObject(pressed.gameObject, "OnMouseDown");
            }
            else if (buttonHeld && pressed != null)
            {
                Simulation.SendToObject(pressed.gameObject, "OnMouseDrag");
            }
            else if (!buttonHeld && buttonWasHeld)
            {
                if (pressed != null) Simulation.SendToObject(pressed.gameObject, "OnMouseUp");
                pressed = null;
            }
        }

        internal static void EndFrame() => buttonWasHeld = buttonHeld;

        internal static void Reset()
        {
            pressedNextFrame.Clear();
            pressedThisFrame.Clear();
            axes.Clear();
            scrollNextFrame = 0f;
            mouseScrollDelta = Vector2.zero;
            buttonHeld = buttonWasHeld = false;
            hovered = pressed = null;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
