// Stand-in for the Unity engine (UnityEngine): GUILayout. There is no immediate-mode GUI here (the
// stand-in never calls OnGUI), so a label draws nothing.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }
    }
}
