// Stand-in for Unity's attributes, the drawing helpers (Gizmos, GUI, RenderSettings) that draw nothing (GUI.Button reports the clicks asked for by label), and TextEditor's process-wide clipboard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// This stub has only the one-type constructor, while Unity's RequireComponent also takes
        /// two or three types, kept in m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GUI
    {
        static readonly HashSet<string> clicks = new HashSet<string>();

        public static void Click(string label) { lock (clicks) { clicks.Add(label); } }
        public static bool Button(Rect position, string text) { lock (clicks) { return clicks.Contains(text); } }
        internal static void EndFrame() { lock (clicks) { clicks.Clear(); } }
    }

    public class TextEditor
    {
        static string clipboard = "";
        public string text { get; set; } = "";
        public void OnFocus() { }
        public void Copy() { clipboard = text; }
        public void Paste() { text = clipboard; }
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }
}
