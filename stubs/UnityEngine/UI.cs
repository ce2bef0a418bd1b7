// Plain stand-in for the Unity engine, which these machines lack: the UI parts the scripts set.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public RectTransform rectTransform { get; } = new RectTransform();
    }
}
