/*
 * Declares the list item action widget as a read-only IListItemActionSignature and an editable
 * IListItemAction built by ListItemActionBuilder. It holds child widgets and changes Style through
 * SetStyle. It adds OnClick and Visible, which exist only on the editable interface, and its
 * ContainerConstraint names Icon and Label.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.ListItemAction_WD_Smart_Widget_Properties", IconName = "nrlistitemaction.png", GetIconImage = typeof(Properties.Resources))]
    public interface IListItemActionSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }
        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    /// <summary>
    /// Both Designer attributes use nrlistitemaction.png; the editable one also sets SmartWidget =
    /// false and AdvisedProperty = "Name".
    /// </summary>
    [OSMeta.Designer("NRWidgets.ListItemAction_Plugin_Widget_Properties", IconName = "nrlistitemaction.png", SmartWidget = false, AdvisedProperty = "Name", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(ListItemActionBuilder))]
    [OSMeta.ContainerConstraint(typeof(Icon), typeof(Label))]
    public interface IListItemAction : IListItemActionSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        new IEnumerable<IMobileWidget> Widgets { get; }
        /// <summary>
        /// The name and key parameters are optional and default to null.
        /// </summary>
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        [OSMeta.Designer("NRWidgets.OnClick_Prop", IsFrequentUsedEvent = true)]
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnClick { get; }

        [OSMeta.Designer("NRWidgets.Visible_Prop")]
        BridaNia.Model.IExpression Visible { get; }

        /// <summary>
        /// Visible changes only through this method, which takes text; IListItemActionSignature has
        /// no Visible to read.
        /// </summary>
        void SetVisible(string text);

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
