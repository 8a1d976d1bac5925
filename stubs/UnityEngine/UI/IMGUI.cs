// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle, RectOffset): styles keep their settings;
// nothing is drawn and no GUI button is ever pressed.
using System;

namespace UnityEngine
{
    [Serializable]
    public class RectOffset
    {
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    [Serializable]
    public class GUIStyle
    {
        public int fontSize { get; set; }
        public float fixedHeight { get; set; }
        public RectOffset margin { get; set; } = new RectOffset();
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle button { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        private static GUISkin _skin;
        /// <summary>
        /// With no skin set, a blank GUISkin with default style values is made and kept, not
        /// Unity's built-in skin.
        /// </summary>
        public static GUISkin skin { get { return _skin ? _skin : (_skin = ScriptableObject.CreateInstance<GUISkin>()); } set { _skin = value; } }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
    }
}
