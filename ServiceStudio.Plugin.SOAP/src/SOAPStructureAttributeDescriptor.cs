/*
 * Describes the properties of a SOAP structure attribute: static property objects declare each
 * value with its label, group, default and allowed values, and GetBasePropertyDefinitions exposes
 * them. The descriptor also decides which properties are read-only, locking the WSDL-derived ones
 * and tying DefaultValue and DefaultValueBehavior to IsMandatory. The allowed DefaultValueBehavior
 * values depend on Nillable and MinOccurrencies, read back through ISOAPStructureAttribute. The
 * abstract members pair the descriptor with SOAPStructureAttribute and its Kind.
 */
using System.Collections.Generic;

using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;

using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;

using ServiceStudio.Plugin.SOAP.Enumerations;

#pragma warning disable CA2208

namespace ServiceStudio.Plugin.SOAP {
    [CustomServiceStudioObject(HasAddCommand = false)]
    [CustomObject("{6DCE500D-B701-4FF2-ACE0-34F4212F2B3C}")]
    internal sealed class SOAPStructureAttributeDescriptor : CustomStructureAttributeDescriptor<SOAPStructureAttributeDescriptor, SOAPStructureDescriptor> {

        #region Properties

        /// <summary>
        /// When true, IsMandatory makes DefaultValue and DefaultValueBehavior read-only in
        /// PropertyIsReadOnly; IsMandatory itself is always read-only there.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);
        public static readonly BuiltInProperty DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true);
        /// <summary>
        /// Defaults to Send; which of the three values may be chosen is decided per object by
        /// SupportsDefaultValueBehaviorValue.
        /// </summary>
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>("DefaultValueBehavior", "Send Default Value", DefaultValueBehavior.Send,
            description: "Send the input parameter value in the response payload if it is holding its default value.", group: "Advanced",
            predefinedValues: new EnumProperty<DefaultValueBehavior>.Values {
                {DefaultValueBehavior.Send, "Yes"},
                {DefaultValueBehavior.DontSend, "No"},
                {DefaultValueBehavior.SendNil, "Send Nil"}
            },
            supportsValue: (obj, value) => {
                // The helper assigns isSupported on every path, so this starting value is always
                // replaced.
                bool isSupported = true;
                SupportsDefaultValueBehaviorValue(obj as ISOAPStructureAttribute, value, ref isSupported);
                return isSupported;
            });

        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", description: "Name as defined in the WSDL.", mandatory: false, group: "Advanced", shownInProperties: true);
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", description: "Description of the Web Service as provided in the WSDL.",
            mandatory: false, group: "Advanced", shownInProperties: true);
        public static readonly StringProperty OriginalTypeProperty = new StringProperty("OriginalType", "Original Type", shownInProperties: true, mandatory: false, group: "Advanced");

        public static readonly StringProperty OriginalDefaultValueProperty = new StringProperty("OriginalDefaultValue", "Original Default Value", description: "Default value of the attribute defined in the WSDL.",
            mandatory: false, group: "Advanced", shownInProperties: true);
        /// <summary>
        /// Stored as text, not a number, and mandatory; SupportsDefaultValueBehaviorValue parses
        /// it.
        /// </summary>
        public static readonly StringProperty MinOccurrenciesProperty = new StringProperty("MinOccurrencies", "Min. Occurrences", description: "Minimum number of times this element can appear as defined in the WSDL.",
            mandatory: true, group: "Advanced", shownInProperties: true);
        public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty("MaxOccurrencies", "Max. Occurrences", description: "Maximum number of times this element can appear as defined in the WSDL.",
            mandatory: false, group: "Advanced", shownInProperties: true);
        /// <summary>
        /// Defaults to Yes and accepts every value, but its current value narrows the
        /// DefaultValueBehavior choices.
        /// </summary>
        public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>("Nillable", "Nillable", Nillable.Yes, group: "Advanced", description: "Set to Yes to allow elements to accept nil values.", predefinedValues: new EnumProperty<Nillable>.Values {
            { Nillable.Yes, "Yes" },
            { Nillable.No, "No" }
        }, supportsValue: (obj, value) => true);
        /// <summary>
        /// XmlKind and FullPath have shownInProperties set to false, unlike the Original values.
        /// </summary>
        public static readonly StringProperty XmlKindProperty = new StringProperty("XmlKind", "XML Kind", shownInProperties: false, mandatory: false, group: "Advanced");
        public static readonly StringProperty FullPathProperty = new StringProperty("FullPath", "Full path", mandatory: false, group: "Advanced", shownInProperties: false, description: "Full hierarchy of the type.");
        /// <summary>
        /// Built with positional arguments; unlike the other properties, it also carries the
        /// OrderInSOAPElements model feature.
        /// </summary>
        public static readonly StringProperty OrderProperty = new StringProperty("Order", "Order", null, "Order of the attribute in the WSDL", mandatory: false, "Advanced", "",
            false, false, false, ModelFeatures.OrderInSOAPElements);

        #endregion

        #region Overrides

        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            // These two lock whenever IsMandatory is true; the cast unboxes the stored value, so
            // it must be a bool.
            if (property == DefaultValueProperty || property == DefaultValueBehaviorProperty) {
                return (bool) IsMandatoryProperty.GetValue(obj);
            }

            // WSDL-derived values and IsMandatory are always read-only; XmlKind, FullPath, Order
            // and inherited properties are left to the base class.
            return property.IsOneOf(OriginalNameProperty, OriginalTypeProperty, OriginalDefaultValueProperty, OriginalDescriptionProperty, MinOccurrenciesProperty, MaxOccurrenciesProperty, NillableProperty,
                                        IsMandatoryProperty) || base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Nillable Yes with MinOccurrencies above 0 allows Send and SendNil. Nillable No with 0
        /// allows Send and DontSend, and Nillable No with exactly 1 allows only Send. Any other
        /// mix, such as Yes with 0 or No with 2, allows all three. For example, No with "1" rejects
        /// DontSend and SendNil. obj is used without a null check, so it must implement
        /// ISOAPStructureAttribute.
        /// </summary>
        private static void SupportsDefaultValueBehaviorValue(ISOAPStructureAttribute obj, DefaultValueBehavior value, ref bool isSupported) {
            var nillable = obj.Nillable;
            // A failed parse leaves 0, so an empty, null or non-numeric MinOccurrencies is treated
            // as 0. A negative value matches no condition and falls to the final branch.
            int.TryParse(obj.MinOccurrencies, out int minOccurrences);

            if (nillable == Nillable.Yes && minOccurrences > 0) {
                isSupported = value is DefaultValueBehavior.SendNil or DefaultValueBehavior.Send;
            } else if (nillable == Nillable.No && minOccurrences == 0) {
                isSupported = value is DefaultValueBehavior.Send or DefaultValueBehavior.DontSend;
            } else if (nillable == Nillable.No && minOccurrences == 1) {
                isSupported = value == DefaultValueBehavior.Send;
            } else {
                isSupported = true;
            }
        }

        /// <summary>
        /// Yields all thirteen static properties once each, in the order they are declared above.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
            yield return DefaultValueBehaviorProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return OriginalTypeProperty;
            yield return OriginalDefaultValueProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return XmlKindProperty;
            yield return FullPathProperty;
            yield return OrderProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {

            // Updates arriving before the object is initialized are ignored.
            if (!obj.IsInitialized)
            {
                return;
            }

            var attribute = (ISOAPStructureAttribute)obj;

        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {

            var attribute = (ISOAPStructureAttribute)obj;

        }

        private string GetHelpUrl(ISOAPStructureAttribute obj) {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStructureAttribute obj, string propertyName) {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion

        #region Abstract members

        /// <summary>
        /// These two types and GetESpaceTab pair the descriptor with SOAPStructureAttribute,
        /// matching Kind.Descriptor on the other side.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(ISOAPStructureAttribute);

        public override System.Type ConcreteClassType => typeof(SOAPStructureAttribute);

        public override string GetESpaceTab() {
            // Reads the tab from the Kind singleton so the descriptor and the Kind report the same
            // one.
            return SOAPStructureAttribute.Kind.Instance.ESpaceTreeTab;
        }

        #endregion
    }
}
