/*
 * Declares the Input widget as a read-only IInputSignature and an editable IInput, both partial
 * interfaces. Variable, Prompt, Mandatory, Enabled and Style are expressions changed only through
 * Set methods, with Mandatory and Enabled also taking a bool, while InputType and MaxLength have
 * plain setters. Unlike most widgets here, IInput carries no Builder attribute, and OnChange is
 * exposed only on the editable side.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Input_WD_Smart_Widget_Properties")]
    public partial interface IInputSignature : IMobileWidgetSignature
    {
        [OSMeta.Designer("NRWidgets.Variable_Prop")]
        BridaNia.Model.IExpression Variable { get; }

        [OSMeta.Designer("NRWidgets.Prompt_Prop")]
        BridaNia.Model.IExpression Prompt { get; }

        [OSMeta.Designer("NRWidgets.Type_Prop")]
        InputType InputType { get; }

        /// <summary>
        /// MaxLength is nullable, so null is a separate state from any number, including 0.
        /// </summary>
        [OSMeta.Designer("NRWidgets.MaxLength_Prop")]
        int? MaxLength { get; }

        [OSMeta.Designer("NRWidgets.Mandatory_Prop")]
        BridaNia.Model.IExpression Mandatory { get; }

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        BridaNia.Model.IExpression Enabled { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }

    }

    [OSMeta.Designer("NRWidgets.Input_Plugin_Widget_Properties", IconName = "nrinput.png", GetIconImage = typeof(Properties.Resources))]
    public partial interface IInput : IInputSignature, IMobileWidget
    {
        /// <summary>
        /// Variable is the default property on IInput only; the signature's Variable attribute does
        /// not set IsDefaultProperty.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Variable_Prop", IsDefaultProperty = true)]
        new BridaNia.Model.IExpression Variable { get; }

        new void SetVariable(string value);

        [OSMeta.Designer("NRWidgets.Prompt_Prop")]
        new BridaNia.Model.IExpression Prompt { get; }

        new void SetPrompt(string value);

        /// <summary>
        /// This attribute adds EnumerationConverter over the InputType enumeration as
        /// TypeConverter, which the signature's attribute lacks.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Type_Prop", TypeConverter = typeof(EnumerationConverter<Enumerations.InputType>))]
        new InputType InputType { get; set; }

        [OSMeta.Designer("NRWidgets.MaxLength_Prop")]
        new int? MaxLength { get; set; }

        [OSMeta.Designer("NRWidgets.Mandatory_Prop")]
        new BridaNia.Model.IExpression Mandatory { get; }

        /// <summary>
        /// The string overload takes expression text and the bool overload below takes a constant
        /// instead; Enabled follows the same pattern.
        /// </summary>
        new void SetMandatory(string value);

        new void SetMandatory(bool value);

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        new BridaNia.Model.IExpression Enabled { get; }

        new void SetEnabled(string value);

        new void SetEnabled(bool value);

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        [OSMeta.Designer("NRWidgets.OnChange_Prop", IsFrequentUsedEvent = true)]
        BridaNia.Model.UI.Mobile.Events.IBuiltinEvent OnChange { get; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();

    }
}
