// Stand-in for Unity's UI (UnityEngine.UI): the text components that the scripts write and read.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class InputField : Component
    {
        public string text = "";
    }
}
