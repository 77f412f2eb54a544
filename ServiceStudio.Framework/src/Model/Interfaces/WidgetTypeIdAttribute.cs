using System;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// The id (a GUID string) of a widget class's kind of widget.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class WidgetTypeIdAttribute : Attribute
    {
        public WidgetTypeIdAttribute(string widgetTypeId)
        {
            WidgetTypeId = widgetTypeId;
        }

        public string WidgetTypeId { get; }
    }

    /// <summary>
    /// The name of a widget class's kind of widget in the widget enumeration (e.g. "TableRow").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class WidgetEnumNameAttribute : Attribute
    {
        public WidgetEnumNameAttribute(string enumName)
        {
            EnumName = enumName;
        }

        public string EnumName { get; }
    }
}
