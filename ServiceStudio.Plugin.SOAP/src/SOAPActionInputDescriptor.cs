/*
 * Describes the input parameter of a web service method: the static constructor builds fourteen
 * property definitions, mostly WSDL-derived metadata such as namespace, type, occurrence bounds
 * and nillability. GetBasePropertyDefinitions exposes them and PropertyIsReadOnly reports all of
 * them read-only except Send Default Value, which becomes editable when the input is not
 * mandatory. Which Send Default Value options may be chosen is decided by
 * SupportsDefaultValueBehaviorValue from the input's Nillable and MinOccurrencies values. When an
 * initialized input becomes mandatory, OnPropertyUpdate sets its behavior to Send, a value that
 * the support check accepts in every case.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using BridaNia.Model.Plugins;

namespace ServiceStudio.Plugin.SOAP
{
    [CustomObject("{D8719E5E-9E34-4E34-9ADA-575AB3738832}")]
    [CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false)]
    internal sealed class SOAPActionInputDescriptor : CustomActionInputDescriptor<SOAPActionInputDescriptor, SOAPActionDescriptor>
    {
        /// <summary>
        /// Shared definitions created once in the static constructor; PropertyIsReadOnly identifies
        /// properties by comparing against these fields.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty;
        public static readonly BuiltInProperty DefaultValueProperty;
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty;
        public static readonly EnumProperty<InputPlacement> InputPlacementProperty;
        public static readonly StringProperty OriginalNamespaceProperty;
        public static readonly StringProperty OriginalNameProperty;
        public static readonly StringProperty OriginalDescriptionProperty;
        public static readonly StringProperty OriginalTypeProperty;
        public static readonly StringProperty OriginalDefaultValueProperty;
        public static readonly StringProperty MinOccurrenciesProperty;
        public static readonly StringProperty MaxOccurrenciesProperty;
        public static readonly EnumProperty<Nillable> NillableProperty;
        public static readonly StringProperty FullPathProperty;
        public static readonly StringProperty OrderProperty;
        
        /// <summary>
        /// Runs once before any field is read; the lambda passed to DefaultValueBehaviorProperty
        /// calls SupportsDefaultValueBehaviorValue, which is a static method and so needs no
        /// instance.
        /// </summary>
        static SOAPActionInputDescriptor()
        {
            // IsMandatory is a built-in property with an empty group string and true as its third
            // argument.
            IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);

            DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true);

            #region DefaultValueBehavior Property

            const string DefaultValueBehaviorPropertyName = "DefaultValueBehavior";
            const string DefaultValueBehaviorPropertyDisplayName = "Send Default Value";
            // Inputs start as DontSend, which SupportsDefaultValueBehaviorValue rejects for a
            // non-nillable input with MinOccurrencies 1.
            const DefaultValueBehavior DefaultValueBehaviorDefaultValue = SOAP.Enumerations.DefaultValueBehavior.DontSend;
            const string DefaultValueBehaviorPropertyDescription = "Send the input parameter value in the response payload if it is holding its default value.";
            const string DefaultValueBehaviorPropertyGroup = "Advanced";
            const bool DefaultValueBehaviorIsReadOnly = true;
            const bool DefaultValueBehaviorIsDependent = false;

            // Three choices with their display labels; SendNil appears only here and in the
            // support check.
            EnumProperty<DefaultValueBehavior>.Values DefaultValueBehaviorValues = new EnumProperty<DefaultValueBehavior>.Values();
            DefaultValueBehaviorValues.Add(DefaultValueBehavior.Send, "Yes");
            DefaultValueBehaviorValues.Add(DefaultValueBehavior.DontSend, "No");
            DefaultValueBehaviorValues.Add(DefaultValueBehavior.SendNil, "Send Nil");

            // The last argument decides, per object, which of the listed values are offered.
            DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(DefaultValueBehaviorPropertyName, DefaultValueBehaviorPropertyDisplayName, DefaultValueBehaviorDefaultValue, DefaultValueBehaviorPropertyDescription, DefaultValueBehaviorPropertyGroup, DefaultValueBehaviorIsReadOnly, DefaultValueBehaviorIsDependent, DefaultValueBehaviorValues,
                    (ICustomObject obj, DefaultValueBehavior value) =>
                    {
                        // Every branch of the helper assigns the ref flag, so this initial true
                        // never survives the call.
                        bool supports = true;
                        // obj is passed through "as", so an object that is not an ISOAPActionInput
                        // arrives as null.
                        SupportsDefaultValueBehaviorValue(obj as ISOAPActionInput, value, ref supports);
                        return supports;
                    });

            #endregion

            #region InputPlacement Property

            const string InputPlacementPropertyName = "InputPlacement";
            const string InputPlacementPropertyDisplayName = "Send In";
            // Inputs default to being sent in the request body.
            const InputPlacement InputPlacementDefaultValue = SOAP.Enumerations.InputPlacement.BodyPlacement;
            const string InputPlacementPropertyDescription = "Placement of the parameter in the request.";
            const string InputPlacementPropertyGroup = "Advanced";
            const bool InputPlacementIsReadOnly = true;
            const bool InputPlacementIsDependent = false;

            EnumProperty<InputPlacement>.Values InputPlacementValues = new EnumProperty<InputPlacement>.Values();
            InputPlacementValues.Add(SOAP.Enumerations.InputPlacement.BodyPlacement, "Body");
            InputPlacementValues.Add(SOAP.Enumerations.InputPlacement.HeaderPlacement, "Header");

            // Every placement is accepted for every object; this property also passes
            // ModelFeatures.ManyHeadersProcessingModelFeature.
            InputPlacementProperty = new EnumProperty<InputPlacement>(InputPlacementPropertyName, InputPlacementPropertyDisplayName, InputPlacementDefaultValue, InputPlacementPropertyDescription, InputPlacementPropertyGroup, InputPlacementIsReadOnly, InputPlacementIsDependent, InputPlacementValues, (ICustomObject obj, InputPlacement value) => { return true; }, ModelFeatures.ManyHeadersProcessingModelFeature);

            #endregion

            #region OriginalNamespace Property

            const string OriginalNamespacePropertyName = "OriginalNamespace";
            const string OriginalNamespacePropertyDisplayName = "Original Namespace";
            const string OriginalNamespacePropertyDescription = "Namespace as defined in the WSDL.";
            const string OriginalNamespaceGroup = "Advanced";

            // Like the other Original* properties, it defaults to "" in the Advanced group with
            // true as the final argument.
            OriginalNamespaceProperty = new StringProperty(OriginalNamespacePropertyName, OriginalNamespacePropertyDisplayName, null, OriginalNamespacePropertyDescription, false, OriginalNamespaceGroup, String.Empty, true);

            #endregion

            #region OriginalName Property

            const string OriginalNamePropertyName = "OriginalName";
            const string OriginalNamePropertyDisplayName = "Original Name";
            const string OriginalNamePropertyDescription = "Name of the input parameter as defined in the WSDL.";
            const bool OriginalNameIsDependent = true;
            const string OriginalNameGroup = "Advanced";

            // Differs from the other Original* properties only in passing true for the flag that
            // the MinOccurrencies block names IsDependent.
            OriginalNameProperty = new StringProperty(OriginalNamePropertyName, OriginalNamePropertyDisplayName, null, OriginalNamePropertyDescription, OriginalNameIsDependent, OriginalNameGroup, String.Empty, true);

            #endregion

            #region OriginalDescription Property

            const string OriginalDescriptionPropertyName = "OriginalDescription";
            const string OriginalDescriptionPropertyDisplayName = "Original Description";
            const string OriginalDescriptionPropertyDescription = "Description of the input parameter as provided in the WSDL.";
            const string OriginalDescriptionGroup = "Advanced";

            OriginalDescriptionProperty = new StringProperty(OriginalDescriptionPropertyName, OriginalDescriptionPropertyDisplayName, null, OriginalDescriptionPropertyDescription, false, OriginalDescriptionGroup, String.Empty, true);

            #endregion

            #region OriginalType Property

            const string OriginalTypePropertyName = "OriginalType";
            const string OriginalTypePropertyDisplayName = "Original Type";
            const string OriginalTypePropertyDescription = "";
            const string OriginalTypeGroup = "Advanced";

            // The description is the empty string, so this property shows no help text.
            OriginalTypeProperty = new StringProperty(OriginalTypePropertyName, OriginalTypePropertyDisplayName, null, OriginalTypePropertyDescription, false, OriginalTypeGroup, String.Empty, true);

            #endregion

            #region OriginalDefaultValue Property

            const string OriginalDefaultValuePropertyName = "OriginalDefaultValue";
            const string OriginalDefaultValuePropertyDisplayName = "Original Default Value";
            const string OriginalDefaultValuePropertyDescription = "Default value of the attribute defined in the WSDL.";
            const string OriginalDefaultValueGroup = "Advanced";

            OriginalDefaultValueProperty = new StringProperty(OriginalDefaultValuePropertyName, OriginalDefaultValuePropertyDisplayName, null, OriginalDefaultValuePropertyDescription, false, OriginalDefaultValueGroup, String.Empty, true);

            #endregion

            #region MinOccurrencies Property

            // Occurrence bounds are kept as strings; SupportsDefaultValueBehaviorValue parses
            // MinOccurrencies and treats an unparsable value as 0.
            const string MinOccurrenciesPropertyName = "MinOccurrencies";
            const string MinOccurrenciesPropertyDisplayName = "Min. Occurrences";
            const string MinOccurrenciesPropertyDescription = "Minimum number of times this element can appear as defined in the WSDL.";
            const string MinOccurrenciesGroup = "Advanced";
            const bool MinOccurrenciesIsDependent = true;
            const bool MinOccurrenciesIsReadonly = true;

            MinOccurrenciesProperty = new StringProperty(MinOccurrenciesPropertyName, MinOccurrenciesPropertyDisplayName, null, MinOccurrenciesPropertyDescription, MinOccurrenciesIsDependent, MinOccurrenciesGroup, String.Empty, MinOccurrenciesIsReadonly);

            #endregion

            #region MaxOccurrencies Property

            const string MaxOccurrenciesPropertyName = "MaxOccurrencies";
            const string MaxOccurrenciesPropertyDisplayName = "Max. Occurrences";
            const string MaxOccurrenciesPropertyDescription = "Maximum number of times this element can appear as defined in the WSDL.";
            const string MaxOccurrenciesGroup = "Advanced";
            const bool MaxOccurrenciesIsDependent = true;
            const bool MaxOccurrenciesIsReadonly = true;

            MaxOccurrenciesProperty = new StringProperty(MaxOccurrenciesPropertyName, MaxOccurrenciesPropertyDisplayName, null, MaxOccurrenciesPropertyDescription, MaxOccurrenciesIsDependent, MaxOccurrenciesGroup, String.Empty, MaxOccurrenciesIsReadonly);

            #endregion

            #region Nillable Property


            const string NillablePropertyName = "Nillable";
            const string NillablePropertyDisplayName = "Nillable";
            // Inputs default to non-nillable.
            const Nillable NillableDefaultValue = SOAP.Enumerations.Nillable.No;
            const string NillablePropertyDescription = "Set to Yes to allow elements to accept nil values.";
            const string NillablePropertyGroup = "Advanced";
            const bool NillableIsReadOnly = true;
            const bool NillableIsDependent = false;

            EnumProperty<SOAP.Enumerations.Nillable>.Values NillableValues = new EnumProperty<Nillable>.Values();
            NillableValues.Add(SOAP.Enumerations.Nillable.Yes, "Yes");
            NillableValues.Add(SOAP.Enumerations.Nillable.No, "No");

            // Both Nillable values are accepted for every object.
            NillableProperty = new EnumProperty<SOAP.Enumerations.Nillable>(NillablePropertyName, NillablePropertyDisplayName, NillableDefaultValue, NillablePropertyDescription, NillablePropertyGroup, NillableIsReadOnly, NillableIsDependent, NillableValues, (ICustomObject obj, Nillable value) => { return true; });

            #endregion


            #region FullPath Property
            const string FullPathPropertyName = "FullPath";
            const string FullPathPropertyDisplayName = "Full path";
            const string FullPathPropertyDescription = "Full hierarchy of the type.";
            const string FullPathGroup = "Advanced";

            // Unlike the Original* properties, FullPath passes false as its final argument.
            FullPathProperty = new StringProperty(FullPathPropertyName, FullPathPropertyDisplayName, null, FullPathPropertyDescription, false, FullPathGroup, String.Empty, false);
            #endregion

            #region OrderProperty


            const string OrderPropertyName = "Order";
            const string OrderPropertyDisplayName = "Order";
            const string OrderPropertyDescription = "Order of the input in the WSDL";
            const string OrderGroup = "Advanced";

            // Order is kept as a string and passes ModelFeatures.OrderInSOAPElements as its last
            // argument.
            OrderProperty = new StringProperty(OrderPropertyName, OrderPropertyDisplayName, null, OrderPropertyDescription, false, OrderGroup, String.Empty, false, false, false, ModelFeatures.OrderInSOAPElements);
            #endregion
        }

        /// <summary>
        /// All properties are read-only except DefaultValueBehavior, which is editable only while
        /// IsMandatory is false.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (property == DefaultValueBehaviorProperty)
            {
                // Unboxes the stored IsMandatory value; a non-bool stored value throws
                // InvalidCastException here.
                return (bool)IsMandatoryProperty.GetValue(obj);
            }

            if (property == NillableProperty)
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Sets isSupported from the Nillable value and the parsed MinOccurrencies.
        /// </summary>
        private static void SupportsDefaultValueBehaviorValue(ISOAPActionInput obj, DefaultValueBehavior value, ref bool isSupported)
        {
            Nillable nillable = obj.Nillable;
            // The parse result is ignored: "", null or "abc" all leave minOccurencies at 0 and so
            // take the MinOccurrencies-0 paths below.
            int.TryParse(obj.MinOccurrencies, out int minOccurencies);

            // Nillable and required: Send or SendNil. Example: Nillable Yes with "1" or "3" offers
            // Yes and Send Nil but not No.
            if (nillable == Nillable.Yes && minOccurencies > 0)
            {
                isSupported = value == DefaultValueBehavior.SendNil || value == DefaultValueBehavior.Send;
            }
            else if (nillable == Nillable.No && minOccurencies == 0)
            {
                // Not nillable and optional: Send or DontSend, because nil is not allowed.
                isSupported = value == DefaultValueBehavior.Send || value == DefaultValueBehavior.DontSend;
            }
            else if (nillable == Nillable.No && minOccurencies == 1)
            {
                // Not nillable with MinOccurrencies exactly 1: only Send.
                isSupported = value == DefaultValueBehavior.Send;
            }
            else
            {
                // Every other combination, such as Nillable Yes with 0 or Nillable No with "2",
                // allows all three values.
                isSupported = true;
            }
        }

        /// <summary>
        /// Lazily yields all fourteen definitions; a property missing here is not exposed even if
        /// it has a field.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueProperty;
            yield return DefaultValueBehaviorProperty;
            yield return InputPlacementProperty;
            yield return OriginalNamespaceProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return OriginalTypeProperty;
            yield return OriginalDefaultValueProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return FullPathProperty;
            yield return OrderProperty;
        }

        /// <summary>
        /// Updates that arrive before initialization are ignored, so loading a mandatory input does
        /// not reset its DefaultValueBehavior.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            ISOAPActionInput action = (ISOAPActionInput)obj;
            switch (property.Name)
            {
            case "IsMandatory":
                // The update value is unboxed as bool, matching the IsMandatory property type.
                OnIsMandatoryPropertyUpdated(action, (bool)value, reason);
                // The case labels after IsMandatory take no further action; labels must match the
                // Name strings given to the constructors.
                break;
            case "DefaultValue":
            case "DefaultValueBehavior":
            case "InputPlacement":
            case "OriginalNamespace":
            case "OriginalName":
            case "OriginalDescription":
            case "OriginalType":
            case "OriginalDefaultValue":
            case "MinOccurrencies":
            case "MaxOccurrencies":
            case "Nillable":
            case "FullPath":
            case "Order":
                break;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for objects of another type; no case produces a
        /// validation message.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            {
                ISOAPActionInput action = (ISOAPActionInput)obj;
                switch (property.Name)
                {
                case "IsMandatory":
                case "DefaultValue":
                case "DefaultValueBehavior":
                case "InputPlacement":
                case "OriginalNamespace":
                case "OriginalName":
                case "OriginalDescription":
                case "OriginalType":
                case "OriginalDefaultValue":
                case "MinOccurrencies":
                case "MaxOccurrencies":
                case "Nillable":
                case "FullPath":
                case "Order":
                    break;
                }
            }
        }

        /// <summary>
        /// Once an input becomes mandatory, its behavior is set to Send, which the support check
        /// accepts for every Nillable and MinOccurrencies combination.
        /// </summary>
        private void OnIsMandatoryPropertyUpdated(ISOAPActionInput obj, bool value, UpdateReason reason)
        {
            // Updates with reason ChangingProperty return without changing DefaultValueBehavior.
            if (reason == UpdateReason.ChangingProperty) return;

            // Clearing IsMandatory leaves DefaultValueBehavior as it was; the property merely
            // becomes editable again.
            if (value == true)
            {
                obj.DefaultValueBehavior = DefaultValueBehavior.Send;
            }
        }

        /// <summary>
        /// Forwards to the base implementation with the parameter narrowed to ISOAPActionInput.
        /// </summary>
        private string GetHelpUrl(ISOAPActionInput obj)
        {
            return base.GetHelpUrl(obj);
        }

        private string GetHelpUrlForProperties(ISOAPActionInput obj, string propertyName)
        {
            return base.GetHelpUrlForProperties(obj, propertyName);
        }

        /// <summary>
        /// This interface is the type obj is cast to in OnPropertyUpdate and ValidateProperty.
        /// </summary>
        public override Type ConcreteInterfaceType { get { return typeof(ISOAPActionInput); } }

        public override Type ConcreteClassType { get { return typeof(SOAPActionInput); } }

        /// <summary>
        /// Taken from the SOAPActionInput kind singleton, so descriptor and concrete class report
        /// the same tree tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SOAPActionInput.Kind.Instance.ESpaceTreeTab;
        }
    }
}
