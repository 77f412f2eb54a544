/*
 * Declares the label widget as a read-only signature and an editable interface that adds setters
 * for the value, the preview text and the target widget, together with the creation of extended
 * properties.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using IWidgetSignature = BridaNia.Model.UI.IWidgetSignature;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.Widgets
{
    public interface ILabelSignature : IWebWidgetSignature
    {
        IExpression Value { get; }
        string Text { get; }
        IWidgetSignature TargetWidget { get; }
        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    public interface ILabel : ILabelSignature, IWebWidget
    {
        new IExpression Value { get; }
        new void SetValue(string value);
        new string Text { get; set; }
        /// <summary>
        /// TargetWidget is typed by the IWidgetSignature alias declared above in both interfaces
        /// and can be assigned directly.
        /// </summary>
        new IWidgetSignature TargetWidget { get; set; }

        new string Name { get; set; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();
    }
}
