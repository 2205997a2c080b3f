// Stand-in for the Unity engine: immediate-mode GUI calls that draw nothing; a button answers true once after the host
// has pressed it (GUI.Press) by its text or style name.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class GUIStyle
    {
        public string name;
        public float fixedWidth, fixedHeight;
        public int fontSize;
        public RectOffset padding = new RectOffset(), margin = new RectOffset();
    }

    public class GUISkin : Object
    {
        readonly System.Collections.Generic.Dictionary<string, GUIStyle> styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
        public GUIStyle verticalScrollbar = new GUIStyle(), verticalScrollbarThumb = new GUIStyle();
        public GUIStyle GetStyle(string styleName)
        {
            if (!styles.TryGetValue(styleName, out GUIStyle s)) styles[styleName] = s = new GUIStyle { name = styleName };
            return s;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        static readonly System.Collections.Generic.HashSet<string> drawn = new System.Collections.Generic.HashSet<string>();
        static string pressed;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text, style); }

        /// <summary>Stand-in only: presses, in the next frame's OnGUI, the button that the last frame drew with this text or style name; false if it drew none.</summary>
        public static bool Press(string name)
        {
            if (!drawn.Contains(name)) return false;
            pressed = name;
            return true;
        }

        /// <summary>Runs the frame's OnGUI calls; a press not taken by them lapses.</summary>
        internal static void Frame(System.Action onGUI)
        {
            drawn.Clear();
            onGUI();
            pressed = null;
        }

        internal static bool Pressed(string text, GUIStyle style)
        {
            string styleName = style == null ? null : style.name;
            if (!string.IsNullOrEmpty(text)) drawn.Add(text);
            if (!string.IsNullOrEmpty(styleName)) drawn.Add(styleName);
            if (pressed == null || (pressed != text && pressed != styleName)) return false;
            // Because the press is cleared here, only the first button drawn that frame with the
            // matching text or style name answers true.
            pressed = null;
            return true;
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// These options carry no size, so layouts here ignore widths and heights that Unity would
        /// apply.
        /// </summary>
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text, style); }
    }
}
