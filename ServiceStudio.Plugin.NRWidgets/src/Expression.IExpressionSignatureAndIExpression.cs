/*
 * Declares the Expression widget as two interfaces. IExpressionSignature exposes Value, Example,
 * Style and extended properties read-only. IExpression also extends IMobileWidget and hides each
 * of those members with new, so Example gains a setter while Value and Style change through
 * SetValue and SetStyle with text; Width exists only on IExpression, so code holding just the
 * signature cannot read it.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Expression_WD_Smart_Widget_Properties")]
    public interface IExpressionSignature : IMobileWidgetSignature
    {
        /// <summary>
        /// The type is spelled out in full because inside this namespace the bare name IExpression
        /// means the widget interface declared below, not the platform expression type.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Code_Prop")]
        BridaNia.Model.IExpression Value { get; }

        [OSMeta.Designer("NRWidgets.Example_Prop")]
        string Example { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Expression_Plugin_Widget_Properties")]
    public interface IExpression : IExpressionSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Code_Prop", IsDefaultProperty = true)]
        new BridaNia.Model.IExpression Value { get; }

        new void SetValue(string value);

        [OSMeta.Designer("NRWidgets.Example_Prop")]
        new string Example { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();

        [OSMeta.Designer("NRWidgets.Width_Prop")]
        string Width { get; set; }
    }
}
