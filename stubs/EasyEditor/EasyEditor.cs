// Stand-in for EasyEditor (inspector layout attributes): editor-only markers with no behaviour at run time.
using System;

namespace EasyEditor
{
    public enum ImageAlignement { Left, Center }
    public enum MessageType { None, Info, Warning }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InspectorAttribute : Attribute { public string group; }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class VisibilityAttribute : Attribute
    {
        /// <summary>
        /// Both constructors drop their arguments in this stub. EasyEditor's attribute keeps the id
        /// and value to decide when the inspector shows the member.
        /// </summary>
        public VisibilityAttribute(string id) { }
        public VisibilityAttribute(string id, object value) { }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class MessageAttribute : Attribute { public string text, id; public MessageType messageType; public object value; }

    [AttributeUsage(AttributeTargets.All)]
    public class CommentAttribute : Attribute { public CommentAttribute(string comment) { } }

    [AttributeUsage(AttributeTargets.All)]
    public class ImageAttribute : Attribute { public ImageAlignement alignement; public int size; }

    [AttributeUsage(AttributeTargets.All)]
    public class SpriteAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute { }
}
