/*
 * Describes the wildcard attribute's properties: their names, labels, defaults, predefined enum
 * values and help text, together with which of them are read-only and how they are validated. The
 * static property objects are the storage handles that SOAPStructureAttributeWildcard's accessors
 * call. GetBasePropertyDefinitions exposes all twelve of them to the model. PropertyIsReadOnly
 * locks the WSDL-derived occurrence, mandatory, nillable and description values, and
 * ValidateProperty checks only WildcardType. The concrete class, the interface and the tree tab
 * are taken from SOAPStructureAttributeWildcard and its Kind.
 */
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using ServiceStudio.Plugin.SOAP.Enumerations;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Common;
namespace ServiceStudio.Plugin.SOAP
{
    // Extends ServiceStudio's CustomStructureAttributeDescriptor to include 
    // our specificities.
    [CustomObject("{54CF0963-026B-4D12-AB47-D75F1C06B836}")]
    [CustomServiceStudioObject(HasAddCommand = false)]
    sealed class SOAPStructureAttributeWildcardDescriptor: CustomStructureAttributeDescriptor<SOAPStructureAttributeWildcardDescriptor, SOAPStructureDescriptor>
    {
        /// <summary>
        /// This property has an empty label and defaults to true, and PropertyIsReadOnly keeps it
        /// fixed.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);
        /// <summary>
        /// Defaults to DontSend. Three predefined values are shown as Yes, No and Send Nil, and
        /// supportsValue accepts every value for every object.
        /// </summary>
        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>("DefaultValueBehavior", "Send Default Value", DefaultValueBehavior.DontSend, description: "Send the input parameter value in the response payload if it is holding its default value.", group: "Advanced", predefinedValues: new EnumProperty<DefaultValueBehavior>.Values {
            {DefaultValueBehavior.Send, "Yes"},
            {DefaultValueBehavior.DontSend, "No"},
            {DefaultValueBehavior.SendNil, "Send Nil"}
        }, supportsValue: (obj, value) => true);
        public static readonly StringProperty OriginalNameProperty = new StringProperty("OriginalName", "Original Name", null, "Name as defined in the WSDL.", false, "Advanced", "", true);
        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty("OriginalDescription", "Original Description", null, "Description of the Web Service as provided in the WSDL.", false, "Advanced", "", true);
        /// <summary>
        /// Min and Max occurrences are plain strings with a null default, and both are listed as
        /// read-only below.
        /// </summary>
        public static readonly StringProperty MinOccurrenciesProperty = new StringProperty("MinOccurrencies", "Min. Occurrences", null, "Minimum number of times this element can appear as defined in the WSDL.", true, "Advanced", "", true);
        public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty("MaxOccurrencies", "Max. Occurrences", null, "Maximum number of times this element can appear as defined in the WSDL.", false, "Advanced", "", true);
        /// <summary>
        /// Defaults to No, with only Yes and No offered. Because it is read-only, the value stays
        /// as it was set when the object was built.
        /// </summary>
        public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>("Nillable", "Nillable", Nillable.No, description: "Set to Yes to allow elements to accept nil values.", group: "Advanced", predefinedValues: new EnumProperty<Nillable>.Values {
            {Nillable.Yes, "Yes"},
            {Nillable.No, "No"},
        }, supportsValue: (obj, value) => true);
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty("OriginalNamespace", "Original Namespace", null, "Namespace as defined in the WSDL. Used if namespace is ##targetNamespace", false, "Advanced", "", false);
        public static readonly StringProperty NamespaceProperty = new StringProperty("Namespace", "Namespace", null, "The namespaces containing the elements that can be used. If no namespace is specified, any may be used.", false, "Advanced", "", false);
        /// <summary>
        /// Defaults to Strict and offers Skip, Lax and Strict. Here the description and group are
        /// passed by position rather than by name.
        /// </summary>
        public static readonly EnumProperty<ProcessContents> ProcessContentsProperty = new EnumProperty<ProcessContents>("ProcessContents", "ProcessContents", ProcessContents.Strict, "An indicator of how an application or XML processor should handle validation of XML documents against the elements specified by this any element.", "Advanced", false, false, new EnumProperty<ProcessContents>.Values
        {
            {ProcessContents.Skip, "Skip"},
            {ProcessContents.Lax, "Lax"},
            {ProcessContents.Strict, "Strict"},
        },
        supportsValue: (obj, value) => true);
        /// <summary>
        /// The default is default(WildcardType), the enum's zero value, and only Any is offered.
        /// Validation flags every value other than Any.
        /// </summary>
        public static readonly EnumProperty<WildcardType> WildcardTypeProperty = new EnumProperty<WildcardType>("WildcardType", "Wildcard Type", default(WildcardType), "Specifies the specific kind of wildcard this object represents.", group: "Advanced", predefinedValues: new EnumProperty<WildcardType>.Values { { WildcardType.Any, "Any" } }, supportsValue: (obj, value) => true);
        public static readonly StringProperty FullPathProperty = new StringProperty("FullPath", "Full path", null, "Full hierarchy of the type.", false, "Advanced", "", false);

        /// <summary>
        /// These five are read-only for every wildcard. The base rule can lock more but cannot
        /// unlock these, because the results are joined with ||.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            return property.IsOneOf(MinOccurrenciesProperty, MaxOccurrenciesProperty, IsMandatoryProperty,
                NillableProperty, OriginalDescriptionProperty) || base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// The yield order is the order in which the twelve definitions are produced. Each static
        /// property above must appear here to be part of the object.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return IsMandatoryProperty;
            yield return DefaultValueBehaviorProperty;
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return OriginalNamespaceProperty;
            yield return NamespaceProperty;
            yield return ProcessContentsProperty;
            yield return WildcardTypeProperty;
            yield return FullPathProperty;
        }

        /// <summary>
        /// Returns at once while the object is not initialized, so setting values during creation
        /// or loading does nothing here. Once the object is initialized, the cast throws
        /// InvalidCastException if obj is some other custom object.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value,
                                                     UpdateReason reason)
        {
            var isInit = obj.IsInitialized;
            if (!isInit)
                return;

            ISOAPStructureAttributeWildcard concreteObj = (ISOAPStructureAttributeWildcard)obj;
        }

        /// <summary>
        /// The cast comes first, so a wrong object type throws even for properties that are not
        /// validated. Properties are matched by Name, and only WildcardType is checked, with the
        /// value unboxed to that enum.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            var concreteObj = (ISOAPStructureAttributeWildcard)obj;

            if (property.Name == WildcardTypeProperty.Name)
            {
                ValidateWildcardTypeProperty(concreteObj, (WildcardType)value, validationMessageCreator);
            }
        }

        /// <summary>
        /// Any produces no message. Any other value, for example the default when it differs from
        /// Any, adds one error naming the attribute.
        /// </summary>
        private void ValidateWildcardTypeProperty(ISOAPStructureAttributeWildcard obj, WildcardType value, IValidationMessageCreator validationMessageCreator)
        {
            if (value != WildcardType.Any)
                validationMessageCreator.CreateErrorMessage("Invalid element", "Attribute " + obj.Name + " is a wildcard of type anyAttribute which is not supported. Please upgrade your Service Studio version", null);
        }

        #region HELP

        /// <summary>
        /// Both help helpers only cast to ICustomObject and defer to the base implementation.
        /// </summary>
        private string GetHelpUrl(ISOAPStructureAttributeWildcard obj)
        {
            return base.GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(ISOAPStructureAttributeWildcard obj, string propertyName)
        {
            return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        #endregion

        public override Type ConcreteInterfaceType { get { return typeof(ISOAPStructureAttributeWildcard); } }

        public override Type ConcreteClassType { get { return typeof(SOAPStructureAttributeWildcard); } }

        /// <summary>
        /// The tree tab comes from the Kind singleton, so the descriptor and the object kind always
        /// agree on it.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SOAPStructureAttributeWildcard.Kind.Instance.ESpaceTreeTab;
        }
    }
}
