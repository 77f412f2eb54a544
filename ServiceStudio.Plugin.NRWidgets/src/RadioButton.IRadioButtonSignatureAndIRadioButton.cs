/*
 * Declares the RadioButton widget as a read-only partial IRadioButtonSignature and an editable
 * IRadioButton built by RadioButtonBuilder. Value, Enabled and Style are expressions changed
 * through Set methods. Value is the default property on the editable side, and Visible exists only
 * there.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.RadioButton_WD_Smart_Widget_Properties")]
    public partial interface IRadioButtonSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Value_Prop")]
        BridaNia.Model.IExpression Value { get; }

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        BridaNia.Model.IExpression Enabled { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }

    [OSMeta.Designer("NRWidgets.RadioButton_Plugin_Widget_Properties", IconName = "nrradiobutton.png", GetIconImage = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(RadioButtonBuilder))]
    public interface IRadioButton : IRadioButtonSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Value_Prop", IsDefaultProperty = true)]
        new BridaNia.Model.IExpression Value { get; }

        new void SetValue(string value);

        /// <summary>
        /// SetValue also takes an object, the only setter in these widgets with an object
        /// parameter; the string overload above takes expression text.
        /// </summary>
        new void SetValue(object value);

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
        /// Widgets returns IMobileWidget items where the signature returns IMobileWidgetSignature
        /// items, so an implementing class needs an explicit implementation for one of them.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }
        /// <summary>
        /// T must be an IMobileWidget, and the name and key parameters are optional, defaulting to
        /// null.
        /// </summary>
        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        [OSMeta.Designer("NRWidgets.Visible_Prop")]
        BridaNia.Model.IExpression Visible { get; }

        void SetVisible(string text);

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}
