// Stand-in for Unity's UI package (UnityEngine.UI): only the members that the project calls.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
        public bool enabled = true;
    }
}
