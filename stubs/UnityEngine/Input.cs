// Stand-in for the engine's legacy input (the mouse position and the keys held), the cursor, the canvas render modes and RectTransformUtility's screen mappings.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>The mouse in screen pixels; host only: the setter moves it.</summary>
        public static Vector3 mousePosition { get; set; }

        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> releasedFrame = new Dictionary<KeyCode, int>();

        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>True during the frame after the release, as a release that came in between frames.</summary>
        public static bool GetKeyUp(KeyCode key) => releasedFrame.TryGetValue(key, out int frame) && frame == Time.frameCount;

        /// <summary>Host only: a key goes down or comes up.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else if (held.Remove(key)) releasedFrame[key] = Time.frameCount;
        }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            held.Clear();
            releasedFrame.Clear();
        }
    }

    public enum KeyCode
    {
        Space
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    /// <summary>Screen and rect mappings; a null camera is an overlay canvas, where world units are screen pixels.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
