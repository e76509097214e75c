// Stand-in of the Unity engine: immediate-mode GUI (no drawing: controls report "not clicked").
using System;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text { get; set; } = "";
        public string tooltip { get; set; } = "";
        public GUIContent() { }
        public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
    }
    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static Color contentColor { get; set; } = Color.white;
        public static void DragWindow(Rect position) { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return false; }
        public static bool Toggle(bool value, GUIContent content, params GUILayoutOption[] options) { return value; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        /// <summary>
        /// Window returns the rect unchanged and never calls func, whereas Unity runs the window
        /// function to lay out and draw the window's contents.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return screenRect; }
    }
}
