/*
 * Declares the Link widget as a read-only ILinkSignature and an editable ILink built by
 * LinkBuilder. ConfirmationMessage, Enabled and Style are expressions that stay get-only and
 * change through Set methods, and Enabled also accepts a bool. ILink adds members the signature
 * lacks: the OnClick event and Visible.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Link_WD_Smart_Widget_Properties")]
    public interface ILinkSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.ConfirmationMessage_Prop")]
        BridaNia.Model.IExpression ConfirmationMessage { get; }

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        BridaNia.Model.IExpression Enabled { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }
        
        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }

    }

    [OSMeta.Designer("NRWidgets.Link_Plugin_Widget_Properties", IconName = "nrlink.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(LinkBuilder))]
    public interface ILink : ILinkSignature, IMobileWidget
    {
        /// <summary>
        /// The attribute is repeated because the new property is a distinct member, so the
        /// attribute on the signature's ConfirmationMessage does not apply to it.
        /// </summary>
        [OSMeta.Designer("NRWidgets.ConfirmationMessage_Prop")]
        new BridaNia.Model.IExpression ConfirmationMessage { get; }

        new void SetConfirmationMessage(string value);

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        new BridaNia.Model.IExpression Enabled { get; }

        new void SetEnabled(string value);

        new void SetEnabled(bool value);

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// Widgets here yields IMobileWidget items and hides the signature's IMobileWidgetSignature
        /// sequence, so an implementing class must supply separate implementations, at least one of
        /// them explicit.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        /// <summary>
        /// OnClick exists only on ILink, so code holding an ILinkSignature cannot reach the click
        /// event; its attribute sets IsFrequentUsedEvent.
        /// </summary>
        [OSMeta.Designer("NRWidgets.OnClick_Prop", IsFrequentUsedEvent = true)]
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnClick { get; }

        [OSMeta.Designer("NRWidgets.Visible_Prop")]
        BridaNia.Model.IExpression Visible { get; }

        void SetVisible(string text);

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
