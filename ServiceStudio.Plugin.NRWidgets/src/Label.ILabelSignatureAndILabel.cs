/*
 * Declares the Label widget as a read-only ILabelSignature and an editable ILabel built by
 * LabelBuilder. TargetWidget holds a platform widget signature and gets a plain setter on ILabel,
 * while Style changes through SetStyle. The label also holds child widgets.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Label_WD_Smart_Widget_Properties")]
    public interface ILabelSignature : IMobileWidgetSignature
    {
        /// <summary>
        /// TargetWidget is typed as the platform IWidgetSignature rather than a mobile widget type,
        /// so any object implementing IWidgetSignature can be assigned.
        /// </summary>
        [OSMeta.Designer("NRWidgets.TargetWidget_Prop")]
        BridaNia.Model.UI.IWidgetSignature TargetWidget { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }
       
        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Label_Plugin_Widget_Properties", IconName = "nrlabel.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(LabelBuilder))]
    public interface ILabel : ILabelSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.TargetWidget_Prop")]
        new BridaNia.Model.UI.IWidgetSignature TargetWidget { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// The editable Widgets yields IMobileWidget items where the signature yields
        /// IMobileWidgetSignature items, so the two need separate implementations.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
