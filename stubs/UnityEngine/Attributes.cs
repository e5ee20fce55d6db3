// Stands in for the Unity engine's script attributes (editor hints and serialization marks). The
// editor isn't there, so they only mark; SerializeField tells Instantiate which fields to copy.
using System;

namespace UnityEngine {
    public class PropertyAttribute : Attribute {
    }

    public sealed class AddComponentMenu : Attribute {
        public AddComponentMenu(string menuName) { }
    }

    public sealed class ContextMenu : Attribute {
        public ContextMenu(string name) { }
    }

    public sealed class ExecuteInEditMode : Attribute {
    }

    public class HeaderAttribute : PropertyAttribute {
        public HeaderAttribute(string header) { }
    }

    public sealed class HideInInspector : Attribute {
    }

    public sealed class RangeAttribute : PropertyAttribute {
        public RangeAttribute(float min, float max) { }
    }

    public class TooltipAttribute : PropertyAttribute {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute {
    }
}
