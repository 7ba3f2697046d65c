// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin) and Gizmos: nothing is drawn.
// The engine runs OnGUI once a frame; the labels of the controls drawn in that pass are listed (GUI.Shown), and a
// control that the host or a test pressed by its label (GUI.Press) answers as clicked in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public sealed class GUISkin : ScriptableObject
    {
    }

    public class GUI
    {
        static readonly List<string> shown = new List<string>(), drawing = new List<string>();
        static string pressed;

        static GUI() { Engine.resetting += () => { shown.Clear(); drawing.Clear(); pressed = null; }; }

        // host/tests: the labels drawn in the last OnGUI pass
        public static string[] Shown { get { return shown.ToArray(); } }
        // host/tests: the control of that label is clicked in the next OnGUI pass
        public static void Press(string label) { pressed = label; }

        // a control drawn with that label: true once, for the one pressed
        internal static bool Draw(string label)
        {
            drawing.Add(label);
            if (pressed == null || pressed != label) return false;
            pressed = null;
            return true;
        }

        // called by the engine after each frame's OnGUI pass: a press that no control took is dropped
        internal static void EndPass()
        {
            shown.Clear();
            shown.AddRange(drawing);
            drawing.Clear();
            pressed = null;
        }

        public static bool Button(Rect position, string text) => Draw(text);
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw(text); }
        public static bool Button(string text, params GUILayoutOption[] options) => GUI.Draw(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUI.Draw(text) ? !value : value;
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) => text;
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) => value;
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            int result = selected;
            for (int i = 0; i < texts.Length; i++) if (GUI.Draw(texts[i])) result = i;
            return result;
        }
    }

    public sealed class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
