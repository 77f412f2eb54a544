/*
 * Declares the Form widget as a read-only IFormSignature and an editable IForm, which also extends
 * IMobileWidget and is tied to FormBuilder by its Builder attribute. IForm redeclares each
 * signature member with new, adding SetStyle, a settable Name and CreateWidget for child widgets.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Form_WD_Smart_Widget_Properties")]
    public interface IFormSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.Form_Plugin_Widget_Properties")]
    [OSMeta.Builder(typeof(FormBuilder))]
    public interface IForm : IFormSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        /// <summary>
        /// This property returns IMobileWidget items while the hidden signature member returns
        /// IMobileWidgetSignature items, so a class implementing IForm needs an explicit
        /// implementation for at least one of the two Widgets properties.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }
        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
