/*
 * Describes SOAP action outputs to the plugin framework. It declares one static property
 * definition per output setting, covering name, display name, default, group, read-only flag,
 * visibility and gating model feature, and yields all eleven of them in a fixed order from
 * GetBasePropertyDefinitions. PropertyIsReadOnly marks every property found in the definition list
 * as read-only. OnPropertyUpdate and ValidateProperty cast the object to ISOAPActionOutput and
 * then switch on the same eleven names. The descriptor links itself to the SOAPActionOutput class
 * and the ISOAPActionOutput interface, and it takes its eSpace tab from SOAPActionOutput.Kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Undo;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using ObjectKey = BridaNia.ObjectKeys.ObjectKey;
using ServiceStudio.Plugin.SOAP.Enumerations;

namespace ServiceStudio.Plugin.SOAP {
    #region Descriptor
    /// <summary>
    /// The attributes declare dependent properties and no add command, and the GUID identifies this
    /// custom object. Among the property definitions that follow, OutputPlacement defaults to
    /// BodyPlacement, offers only Body and Header, and depends on
    /// ManyHeadersProcessingModelFeature. Nillable defaults to Yes. Both enum properties accept
    /// every value. The occurrence bounds are strings in an empty group. FullPath and Order are
    /// hidden from the properties panel, and Order depends on OrderInSOAPElements.
    /// </summary>
    [CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false)]
    [CustomObject("{A8AC3FE7-36F0-4935-8466-3805E1C69091}")]
    internal sealed class SOAPActionOutputDescriptor : CustomActionOutputDescriptor<SOAPActionOutputDescriptor, SOAPActionDescriptor> {
        /// <summary>
        /// Property easing the access to default value <see cref="SOAPActionOutput.DefaultValueProperty"/>
        /// </summary>
        public static readonly BuiltInProperty DefaultValueProperty =
            new BuiltInProperty(
                name: "DefaultValue",
                group: PropertyCategories.Advanced,
                modelFeature: null);
        /// <summary>
        /// Property easing the access to OutputPlacement <see cref="SOAPActionOutput.OutputPlacementProperty"/>
        /// </summary>
        public static readonly EnumProperty<OutputPlacement> OutputPlacementProperty = new EnumProperty<OutputPlacement>(
                name: "OutputPlacement",
                displayName: "Receive In",
                defaultValue: OutputPlacement.BodyPlacement,
                description: "Placement of the parameter in the response.",
                group: PropertyCategories.Advanced,
                mandatory: true,
                isReadOnly: false,
                predefinedValues: new EnumProperty<OutputPlacement>.Values {
                    { OutputPlacement.BodyPlacement, "Body"},
                    { OutputPlacement.HeaderPlacement, "Header" }
                },
                supportsValue: delegate { return true; },
                modelFeature: ModelFeatures.ManyHeadersProcessingModelFeature);

        /// <summary>
        /// Property easing the access to original namespace <see cref="SOAPActionOutput.OriginalNamespaceProperty"/>
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty(
                name: "OriginalNamespace",
                displayName: "Original Namespace",
                description: "Namespace as defined in the WSDL.",
                mandatory: false,
                group: PropertyCategories.Advanced,
                isReadOnly: true);

        /// <summary>
        /// Property easing the access to original name <see cref="SOAPActionOutput.OriginalNameProperty"/>
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
                name: "OriginalName",
                displayName: "Original Name",
                description: "Name of the output parameter as defined in the WSDL.",
                mandatory: true,
                group: PropertyCategories.Advanced,
                isReadOnly: true);

        /// <summary>
        /// Property easing the access to original description <see cref="SOAPActionOutput.OriginalDescriptionProperty"/>
        /// </summary>
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty(
                name: "OriginalDescription",
                displayName: "Original Description",
                description: "Description of the output parameter as provided in the WSDL.",
                mandatory: false,
                group: PropertyCategories.Advanced,
                isReadOnly: true);

        /// <summary>
        /// Property easing the access to original type <see cref="SOAPActionOutput.OriginalTypeProperty"/>
        /// </summary>
        public static readonly StringProperty OriginalTypeProperty = new StringProperty(
                name: "OriginalType",
                displayName: "Original Type",
                description: "",
                mandatory: false,
                group: PropertyCategories.Advanced,
                isReadOnly: true);

        /// <summary>
        /// Property easing the access to min. occurrences<see cref="SOAPActionOutput.MinOccurrenciesProperty"/>
        /// </summary>
        public static readonly StringProperty MinOccurrenciesProperty = new StringProperty(
               name: "MinOccurrencies",
               displayName: "Min. Occurrences",
               description: "Minimum number of times this element can appear as defined in the WSDL.",
               mandatory: true,
               group: "",
               isReadOnly: true);

        /// <summary>
        /// Property easing the access to max. occurrences<see cref="SOAPActionOutput.MaxOccurrenciesProperty"/>
        /// </summary>
        public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty(
               name: "MaxOccurrencies",
               displayName: "Max. Occurrences",
               description: "Maximum number of times this element can appear as defined in the WSDL.",
               mandatory: true,
               group: "",
               isReadOnly: true);

        /// <summary>
        /// Property easing the access to nillable <see cref="SOAPActionOutput.NillableProperty"/>
        /// </summary>
        public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>(
                name: "Nillable",
                displayName: "Nillable",
                defaultValue: Nillable.Yes,
                description: "Set to Yes to allow elements to accept nil values.",
                group: PropertyCategories.Advanced,
                mandatory: true,
                isReadOnly: false,
                predefinedValues: new EnumProperty<Nillable>.Values {
                    { Nillable.Yes, "Yes"},
                    { Nillable.No, "No" }
                },
                supportsValue: delegate { return true; });

        /// <summary>
        /// Property easing the access to full path <see cref="SOAPActionOutput.FullPathProperty"/>
        /// </summary>
        public static readonly StringProperty FullPathProperty = new StringProperty(
                name: "FullPath",
                displayName: "Full path",
                description: "Full hierarchy of the type.",
                mandatory: false,
                group: PropertyCategories.Advanced,
                shownInProperties: false);

        /// <summary>
        /// Property easing the access to the order of the input <see cref="SOAPActionOutput.OrderProperty"/>
        /// </summary>
        public static readonly StringProperty OrderProperty = new StringProperty(
               name: "Order",
               displayName: "Order",
               description: "Order of the output in the WSDL",
               mandatory: false,
               group: PropertyCategories.Advanced,
               shownInProperties: false,
               modelFeature: ModelFeatures.OrderInSOAPElements);



        /// <summary>
        /// Any property present in GetPropertyDefinitions is read-only for every object, whatever
        /// isReadOnly value its definition was built with. For example, OutputPlacement is declared
        /// editable but is still reported read-only here if the list contains it.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property) {
            // Contains compares property objects, so only the static instances declared above
            // match, not other properties that share a name.
            if (GetPropertyDefinitions().Contains(property)) {
                return true;
            }

            // Properties outside the list, such as framework-defined ones, keep the base
            // behaviour.
            return base.PropertyIsReadOnly(obj: obj, property: property);
        }

        /// <summary>
        /// The yield order sets the order of the definitions. All eleven static properties appear
        /// exactly once.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return DefaultValueProperty;
            yield return OutputPlacementProperty;
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return OriginalTypeProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return FullPathProperty;
            yield return OrderProperty;
        }

        /// <summary>
        /// Called when a property of an output changes.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            // Objects that are not yet initialized are skipped before any cast or property lookup
            // runs.
            if (!obj.IsInitialized) {
                return;
            }

            // The cast throws if the object is not an ISOAPActionOutput, and it runs before the
            // switch for every initialized object.
            ISOAPActionOutput output = (ISOAPActionOutput)obj;
            // Every listed name, and any unlisted one, leaves the switch without touching the
            // output, so the cast above is the only effect.
            switch (property.Name) {
                case "DefaultValue":
                case "OutputPlacement":
                case "OriginalNamespace":
                case "OriginalName":
                case "OriginalDescription":
                case "OriginalType":
                case "MinOccurrencies":
                case "MaxOccurrencies":
                case "Nillable":
                case "FullPath":
                case "Order":
                    break;
            }
        }

        /// <summary>
        /// Validation hook for property values. Unlike OnPropertyUpdate, it has no initialization
        /// check.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {

            // This cast runs on every validation call and throws for objects that are not outputs.
            ISOAPActionOutput output = (ISOAPActionOutput)obj;
            // No case creates a message through validationMessageCreator, so no value is rejected
            // here.
            switch (property.Name) {
                case "DefaultValue":
                case "OutputPlacement":
                case "OriginalNamespace":
                case "OriginalName":
                case "OriginalDescription":
                case "OriginalType":
                case "MinOccurrencies":
                case "MaxOccurrencies":
                case "Nillable":
                case "FullPath":
                case "Order":
                    break;
            }
        }
        
        /// <summary>
        /// Casts the typed output back to ICustomObject so the base help-URL lookup can be called.
        /// </summary>
        private string GetHelpUrl(ISOAPActionOutput obj) {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        /// <summary>
        /// Same cast as above, forwarding the property name to the base per-property help lookup.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPActionOutput obj, string propertyName) {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        /// <summary>
        /// The framework uses these two types to match the descriptor with its interface and its
        /// concrete class.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISOAPActionOutput);
        public override Type ConcreteClassType => typeof(SOAPActionOutput);

        /// <summary>
        /// Reuses the tab defined on the SOAPActionOutput kind singleton, so both report the same
        /// tab.
        /// </summary>
        public override string GetESpaceTab()
            => SOAPActionOutput.Kind.Instance.ESpaceTreeTab;
    }
    #endregion Descriptor
}
