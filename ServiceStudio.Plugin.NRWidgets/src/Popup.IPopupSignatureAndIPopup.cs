/*
 * Declares the Popup widget as a read-only IPopupSignature and an editable IPopup built by
 * PopupBuilder. ShowPopup and Style are expressions changed only through Set methods, and
 * ShowPopup can also be set from a bool. ExpandedInWebEditor gets a plain setter.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Popup_WD_Smart_Widget_Properties")]
    public interface IPopupSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.ShowPopup_Prop")]
        BridaNia.Model.IExpression ShowPopup { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        bool ExpandedInWebEditor { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Popup_Plugin_Widget_Properties", IconName = "nrpopup.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(PopupBuilder))]
    public interface IPopup : IPopupSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.ShowPopup_Prop")]
        new BridaNia.Model.IExpression ShowPopup { get; }

        /// <summary>
        /// ShowPopup accepts expression text here or a constant bool through the overload below;
        /// the getter still returns an expression in both cases.
        /// </summary>
        new void SetShowPopup(string value);

        new void SetShowPopup(bool value);

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.ExpandedInWebEditor_Prop")]
        new bool ExpandedInWebEditor { get; set; }

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// The editable Widgets yields IMobileWidget items and hides the signature's
        /// IMobileWidgetSignature sequence, so an implementing class needs separate implementations
        /// for the two differing types.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
