// Stand-in for the Unity editor (UnityEditor): src only names the namespace (NGUIEditorExtensions.cs).
namespace UnityEditor
{
    internal static class EditorNamespace { }
}
// Stand-in for Unity's uGUI namespace (UnityEngine.UI): src only names the namespace (Blink.cs).
namespace UnityEngine.UI
{
    internal static class UINamespace { }
}
