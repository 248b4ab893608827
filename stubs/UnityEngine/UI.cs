// Stand-in for the Unity engine's UI, event system and serialization namespaces.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; }
    }

    /// <summary>The host presses it: onClick runs when it is interactable.</summary>
    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Action onClick;
    }

    /// <summary>The host types into it: onEndEdit gets the text.</summary>
    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
        public Action<string> onEndEdit;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The host's pointer is never over the UI: its clicks press buttons by name.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Keeps a field's serialized value under an old name.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
