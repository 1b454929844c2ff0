// Stand-in for Unity UI (UnityEngine.UI) and TextMeshPro (TMPro): not the engine. The components
// hold their values with Unity's defaults; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class LayoutElement : Behaviour
    {
        public float preferredHeight { get; set; }
    }

    public class Scrollbar : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        string content = "";
        public string text { get { return content; } set { content = value ?? ""; } }
        public Color color { get; set; } = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        string content = "";
        public string text { get { return content; } set { content = value ?? ""; } }
    }
}
