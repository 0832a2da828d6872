// Stand-in for Unity's UI package (namespace UnityEngine.UI): only the text the game reads and writes.
namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
