/*
 * Describes a widget whose kind a plugin descriptor defines: placeholders hold its child widgets,
 * and visibility and extended properties are read back as expressions though set from plain
 * values.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A widget whose kind is defined by a plugin's widget descriptor.
    /// </summary>
    public interface ICustomWidget : IWidget, ICustomObject
    {
        ICustomWidgetDescriptor CustomWidgetDescriptor { get; }

        /// <summary>
        /// The CreateWidget extensions place a new child in the first of these, throwing when there
        /// are none.
        /// </summary>
        IEnumerable<IPlaceholderWidget> Placeholders { get; }

        IPlaceholderWidget CreatePlaceholder(Placeholder placeholder);

        IPlaceholderWidget GetPlaceholder(Placeholder placeholder);

        IExpression Visible { get; }

        void SetVisible(bool value);

        string MarginTop { get; set; }

        void AddExtendedProperty(string name, string value);

        IExpression GetExtendedPropertyValue(string name);
    }
}
