// Stand-in for Unity's immediate-mode GUI: labels are collected into Engine.GuiLabels.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            Engine.GuiLabels.Add(text);
        }
    }
}
