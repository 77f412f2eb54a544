/*
 * Declares the Dropdown widget: IDropdownSignature exposes its settings read-only and carries the
 * Designer attributes, while IDropdown adds the write side. Variable, List, Labels, Values,
 * Mandatory, Enabled, EmptyValue and Style are expressions, and DropdownMode is an enumeration
 * value with a plain setter. OnChange is exposed only on the editable interface, and unlike the
 * sibling widgets, IDropdown's members carry no Designer attributes of their own.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.Plugin.NRWidgets.Enumerations;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Dropdown_WD_Smart_Widget_Properties")]
    public interface IDropdownSignature : IMobileWidgetSignature
    {
        /// <summary>
        /// Variable's attribute sets IsDefaultProperty and names nrdropdown.png, read from
        /// Properties.Resources, as its image.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Variable_Prop", IsDefaultProperty = true, GetPropertyImage = typeof(Properties.Resources), GetPropertyImageName = "nrdropdown.png")]
        BridaNia.Model.IExpression Variable { get; }

        [OSMeta.Designer("NRWidgets.List_Prop")]
        BridaNia.Model.IExpression List { get; }

        /// <summary>
        /// The type and the property are both named DropdownMode: the first is the enumeration from
        /// the Enumerations namespace, the second is this property.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Mode_Prop")]
        DropdownMode DropdownMode { get; }

        [OSMeta.Designer("NRWidgets.Labels_Prop")]
        BridaNia.Model.IExpression Labels { get; }

        [OSMeta.Designer("NRWidgets.Values_Prop")]
        BridaNia.Model.IExpression Values { get; }

        [OSMeta.Designer("NRWidgets.Mandatory_Prop")]
        BridaNia.Model.IExpression Mandatory { get; }

        [OSMeta.Designer("NRWidgets.Enabled_Prop")]
        BridaNia.Model.IExpression Enabled { get; }

        [OSMeta.Designer("NRWidgets.EmptyValue_Prop")]
        BridaNia.Model.IExpression EmptyValue { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IMobileWidgetSignature> Widgets { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }
    }
    /// <summary>
    /// The editable dropdown: each expression property is set from its text through its setter; the
    /// members hide the signature's read-only ones with new.
    /// </summary>
    [OSMeta.Designer("NRWidgets.Dropdown_Plugin_Widget_Properties")]
    public interface IDropdown : IDropdownSignature, IMobileWidget
    {
        new BridaNia.Model.IExpression Variable { get; }
        void SetVariable(string value);

        new BridaNia.Model.IExpression List { get; }
        void SetList(string value);

        new DropdownMode DropdownMode { get; set; }

        new BridaNia.Model.IExpression Labels { get; }
        void SetLabels(string value);

        new BridaNia.Model.IExpression Values { get; }
        void SetValues(string value);

        new BridaNia.Model.IExpression Mandatory { get; }
        /// <summary>
        /// Mandatory and Enabled below accept either expression text or a bool; the other
        /// expressions in this interface accept only text.
        /// </summary>
        void SetMandatory(string value);
        void SetMandatory(bool value);

        new BridaNia.Model.IExpression Enabled { get; }
        void SetEnabled(string value);
        void SetEnabled(bool value);

        new BridaNia.Model.IExpression EmptyValue { get; }
        void SetEmptyValue(string value);

        new BridaNia.Model.IExpression Style { get; }
        void SetStyle(string value);

        new string Name { get; set; }

        /// <summary>
        /// Widgets returns IMobileWidget items while the hidden signature member returns
        /// IMobileWidgetSignature items, so an implementing class needs an explicit implementation
        /// for one of the two.
        /// </summary>
        new IEnumerable<IMobileWidget> Widgets { get; }

        new T CreateWidget<T>(string name = null, BridaNia.Model.IKey key = null) where T : IMobileWidget;

        IBuiltinEvent OnChange { get; }

        new ISequence<BridaNia.Model.IExtendedProperty> ExtendedProperties { get; }

        new BridaNia.Model.IExtendedProperty CreateExtendedProperty();

        new ISequence<IEvent> Events { get; }
        new IEvent CreateEvent();
    }
}
