// Stand-in for EasyEditor (inspector layout attributes): editor-only markers with no behaviour at run time.
using System;

namespace EasyEditor
{
    public enum ImageAlignement { Left, Center, Right }
    public enum MessageType { None, Info, Warning, Error }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorAttribute : Attribute { public string group; }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VisibilityAttribute : Attribute
    {
        public string id; public object value;
        public VisibilityAttribute(string id) { this.id = id; }
        public VisibilityAttribute(string id, object value) { this.id = id; this.value = value; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MessageAttribute : Attribute { public string text, id; public MessageType messageType; public object value; }

    [AttributeUsage(AttributeTargets.All)]
    public class CommentAttribute : Attribute { public string comment; public CommentAttribute(string comment) { this.comment = comment; } }

    [AttributeUsage(AttributeTargets.All)]
    public class ImageAttribute : Attribute { public ImageAlignement alignement; public int size; }

    [AttributeUsage(AttributeTargets.All)]
    public class SpriteAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }
}
