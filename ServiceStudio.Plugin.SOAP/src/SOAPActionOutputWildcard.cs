/*
 * Defines the model object for a SOAP action output that is an XML Schema wildcard, together with
 * the descriptor that declares its properties. The descriptor holds static property definitions.
 * The object's explicit interface properties read and write values only through those definitions,
 * so the values live in the property machinery rather than in fields. The descriptor makes every
 * listed property read-only. Its validation only rejects wildcard types other than Any, and its
 * update hook does nothing once the object is initialized. The nested Kind singleton builds
 * instances on load, merge or creation in a parent, and links the object back to the same
 * descriptor instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.PluginAPI.Services;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Plugin.SOAP {

    /// <summary>
    /// The attribute arguments register this descriptor under a fixed identifier, with dependent
    /// properties enabled and no add command.
    /// </summary>
    [CustomObject("{8695A518-DC74-4F65-B5D1-A6C60A7F8EE8}")]
    [CustomServiceStudioObject(HasDependentProperties = true, HasAddCommand = false)]
    internal sealed class SOAPActionOutputWildcardDescriptor : CustomActionOutputDescriptor<SOAPActionOutputWildcardDescriptor, SOAPActionDescriptor> {

        /// <summary>
        /// Each definition is keyed by the interface member name through nameof. That key is what
        /// OnPropertyUpdate and ValidateProperty later compare against property.Name, so renaming
        /// an interface member renames the key as well.
        /// </summary>
        public static readonly StringProperty OriginalNameProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.OriginalName),
            "Original Name",
            null,
            "Name as defined in the WSDL.",
            false,
            "Advanced",
            "",
            isReadOnly: true
        );

        public static readonly StringProperty OriginalDescriptionProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.OriginalDescription),
            "Original Description",
            null,
            "Description of the Web Service as provided in the WSDL.",
            false,
            "Advanced",
            "",
            isReadOnly: true
        );

	    /// <summary>
	    /// Occurrence bounds are stored as strings. Nothing in this file parses them or checks
	    /// their range. This definition passes true for the fifth argument where the other string
	    /// properties pass false.
	    /// </summary>
	    public static readonly StringProperty MinOccurrenciesProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.MinOccurrencies),
            "Min. Occurrences",
            null,
            "Minimum number of times this element can appear as defined in the WSDL.",
            true,
            "Advanced",
            "",
            isReadOnly: true
        );

	    public static readonly StringProperty MaxOccurrenciesProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.MaxOccurrencies),
            "Max. Occurrences",
            null,
            "Maximum number of times this element can appear as defined in the WSDL.",
            false,
            "Advanced",
            "",
            isReadOnly: true
        );

	    /// <summary>
	    /// Defaults to No. Its supportsValue callback returns true for every value, so both Yes and
	    /// No are accepted.
	    /// </summary>
	    public static readonly EnumProperty<Nillable> NillableProperty = new EnumProperty<Nillable>(
            nameof(ISOAPActionOutputWildcard.Nillable),
            "Nillable",
            Nillable.No,
            "Set to Yes to allow elements to accept nil values.",
            "Advanced",
            isReadOnly: true,
            predefinedValues: new EnumProperty<Nillable>.Values { 
                { Nillable.Yes, "Yes" },
                { Nillable.No, "No" }
             },
            supportsValue: (ICustomObject obj, Nillable value) => {
                return true;
            }
            );

	    /// <summary>
	    /// Defaults to Body. The modelFeature argument ties the property to
	    /// ManyHeadersProcessingModelFeature, and supportsValue accepts both placements.
	    /// </summary>
	    public static readonly EnumProperty<OutputPlacement> OutputPlacementProperty = new EnumProperty<OutputPlacement>(
            nameof(ISOAPActionOutputWildcard.OutputPlacement),
            "Receive In",
            OutputPlacement.BodyPlacement,
            "Placement of the parameter in the response.",
            "Advanced",
            isReadOnly: true,
            predefinedValues: new EnumProperty<OutputPlacement>.Values { 
                { OutputPlacement.BodyPlacement, "Body"},
                { OutputPlacement.HeaderPlacement, "Header" }
            },
            supportsValue: (ICustomObject obj, OutputPlacement value) => {
                return true;
            },
            modelFeature: ModelFeatures.ManyHeadersProcessingModelFeature
            );

        /// <summary>
        /// Passes isReadOnly: false, but PropertyIsReadOnly below still reports it read-only if
        /// GetPropertyDefinitions returns it. The same holds for Namespace and FullPath.
        /// </summary>
        public static readonly StringProperty OriginalNamespaceProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.OriginalNamespace),
            "Original Namespace",
            null,
            "Namespace as defined in the WSDL. Used if namespace is ##targetNamespace",
            false,
            "Advanced",
            "",
            isReadOnly: false
        );

	    public static readonly StringProperty NamespaceProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.Namespace),
            "Namespace",
            null,
            "The namespaces containing the elements that can be used. If no namespace is specified, any may be used.",
            false,
            "Advanced",
            "",
            isReadOnly: false
        );

        /// <summary>
        /// Passes no isReadOnly argument. It defaults to Lax and offers three predefined values,
        /// all of which supportsValue accepts.
        /// </summary>
        public static readonly EnumProperty<ProcessContents> ProcessContentsProperty = new EnumProperty<ProcessContents>(
            nameof(ISOAPActionOutputWildcard.ProcessContents),
            "ProcessContents",
            ProcessContents.Lax,
            "An indicator of how an application or XML processor should handle validation of XML documents against the elements specified by this any element.",
            "Advanced",
            predefinedValues: new EnumProperty<ProcessContents>.Values { 
                { ProcessContents.Skip, "Skip"},
                { ProcessContents.Lax, "Lax"},
                { ProcessContents.Strict, "Strict"}
            },
            supportsValue: (ICustomObject obj, ProcessContents value) => {
                return true;
            }
        );

        /// <summary>
        /// Any is the only predefined value and also the default. Any other value that reaches
        /// ValidateProperty produces an error message through ValidateWildcardTypeProperty.
        /// </summary>
        public static readonly EnumProperty<WildcardType> WildcardTypeProperty = new EnumProperty<WildcardType>(
            nameof(ISOAPActionOutputWildcard.WildcardType),
            "Wildcard Type",
            WildcardType.Any,
            "Specifies the specific kind of wildcard this object represents.",
            "Advanced",
            predefinedValues: new EnumProperty<WildcardType>.Values { 
                { WildcardType.Any, "Any"}
            },
            supportsValue: (ICustomObject obj, WildcardType value) => {
                return true;
            }
        );

        public static readonly StringProperty FullPathProperty = new StringProperty(
            nameof(ISOAPActionOutputWildcard.FullPath),
            "Full path",
            null,
            "Full hierarchy of the type.",
            false,
            "Advanced",
            "",
            isReadOnly: false
        );

        /// <summary>
        /// Returns true for every property that GetPropertyDefinitions yields, whatever isReadOnly
        /// flag that property was declared with. Any other property falls back to the base rule.
        /// </summary>
        public override bool PropertyIsReadOnly(ICustomObject obj, Property property)
        {
            if (GetPropertyDefinitions().Contains(property))
            {
                return true;
            }
            return base.PropertyIsReadOnly(obj, property);
        }

        /// <summary>
        /// Yields the eleven definitions in a fixed order. A property declared above but not
        /// yielded here is not part of this descriptor's definitions.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return OriginalNameProperty;
            yield return OriginalDescriptionProperty;
            yield return MinOccurrenciesProperty;
            yield return MaxOccurrenciesProperty;
            yield return NillableProperty;
            yield return OutputPlacementProperty;
            yield return OriginalNamespaceProperty;
            yield return NamespaceProperty;
            yield return ProcessContentsProperty;
            yield return WildcardTypeProperty;
            yield return FullPathProperty;
        }

        /// <summary>
        /// Returns at once while the object is not yet initialized, so updates made during that
        /// phase are ignored. Once it is initialized, each listed property's case breaks without
        /// changing any other property.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            if (!obj.IsInitialized) {
                return;
            }
            // This cast throws InvalidCastException if obj does not implement
            // ISOAPActionOutputWildcard.
            ISOAPActionOutputWildcard soapActionOutputWildcard = (ISOAPActionOutputWildcard)obj;
            switch (property.Name) {
                case nameof(ISOAPActionOutputWildcard.OriginalName):
                break;
                case nameof(ISOAPActionOutputWildcard.OriginalDescription):
                break;
                case nameof(ISOAPActionOutputWildcard.MinOccurrencies):
                break;
                case nameof(ISOAPActionOutputWildcard.MaxOccurrencies):
                break;
                case nameof(ISOAPActionOutputWildcard.Nillable):
                break;
                case nameof(ISOAPActionOutputWildcard.OutputPlacement):
                break;
                case nameof(ISOAPActionOutputWildcard.OriginalNamespace):
                break;
                case nameof(ISOAPActionOutputWildcard.Namespace):
                break;
                case nameof(ISOAPActionOutputWildcard.ProcessContents):
                break;
                case nameof(ISOAPActionOutputWildcard.WildcardType):
                break;
                case nameof(ISOAPActionOutputWildcard.FullPath):
                break;
            }
        }

        /// <summary>
        /// Dispatches on the property name. Only the WildcardType case does any work, and every
        /// other listed property passes without a message.
        /// </summary>
        public sealed override void ValidateProperty(
            ICustomObject obj,
            Property property,
            object value,
            IValidationMessageCreator validationMessageCreator
            ) {
            // Cast up front, so an object of another type throws before the switch is reached.
            var soapActionOutputWildcard = (ISOAPActionOutputWildcard)obj;
            switch (property.Name) {
                case nameof(ISOAPActionOutputWildcard.OriginalName):
                break;
                case nameof(ISOAPActionOutputWildcard.OriginalDescription):
                break;
                case nameof(ISOAPActionOutputWildcard.MinOccurrencies):
                break;
                case nameof(ISOAPActionOutputWildcard.MaxOccurrencies):
                break;
                case nameof(ISOAPActionOutputWildcard.Nillable):
                break;
                case nameof(ISOAPActionOutputWildcard.OutputPlacement):
                break;
                case nameof(ISOAPActionOutputWildcard.OriginalNamespace):
                break;
                case nameof(ISOAPActionOutputWildcard.Namespace):
                break;
                case nameof(ISOAPActionOutputWildcard.ProcessContents):
                break;
                case nameof(ISOAPActionOutputWildcard.WildcardType):
                    // The boxed value is unboxed to WildcardType, which throws if the caller
                    // passes a value of another type.
                    ValidateWildcardTypeProperty(soapActionOutputWildcard, (WildcardType)value, validationMessageCreator);
                break;
                case nameof(ISOAPActionOutputWildcard.FullPath):
                break;
            }
        }

        /// <summary>
        /// Reports an error for any value other than Any. For example, Any returns with no message.
        /// Any other value produces an error naming the output through obj.Name.
        /// </summary>
        private void ValidateWildcardTypeProperty(ISOAPActionOutputWildcard obj, WildcardType value, IValidationMessageCreator validationMessageCreator) {
            if (value != WildcardType.Any)
            {
                validationMessageCreator.CreateErrorMessage("Invalid element", "Output " + obj.Name + " is a wildcard of type anyAttribute which is not supported. Please upgrade your Service Studio version", null);
            }
        }
        
        /// <summary>
        /// Passes straight to the base implementation for this object.
        /// </summary>
        private string GetHelpUrl(ISOAPActionOutputWildcard obj)
        {
            return base.GetHelpUrl(obj);
        }

        /// <summary>
        /// Passes straight to the base implementation with the given property name.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPActionOutputWildcard obj, string propertyName)
        {
            return base.GetHelpUrlForProperties(obj, propertyName);
        }

        /// <summary>
        /// Together with ConcreteClassType, this links the descriptor to the interface and the
        /// class that implement it.
        /// </summary>
        public override Type ConcreteInterfaceType => typeof(ISOAPActionOutputWildcard);

        public override Type ConcreteClassType => typeof(SOAPActionOutputWildcard);

        /// <summary>
        /// Reads the tab from the Kind singleton, so the descriptor and the object report the same
        /// tree tab.
        /// </summary>
        public override string GetESpaceTab() {
            return SOAPActionOutputWildcard.Kind.Instance.ESpaceTreeTab;
        }

    }

    /// <summary>
    /// The model object for the wildcard output. Its state is held through the descriptor's
    /// property definitions, and its construction goes through Kind or the public constructors
    /// below.
    /// </summary>
    internal sealed class SOAPActionOutputWildcard : CustomActionOutput, ISOAPActionOutputWildcard {

        /// <summary>
        /// Used only by Kind when loading or merging. It builds the object from its key alone and
        /// passes null as the second base argument.
        /// </summary>
        private SOAPActionOutputWildcard(ObjectKey key) : base(key, null) { }

        /// <summary>
        /// Passes a null key to the three-argument constructor, which then binds the descriptor
        /// singleton.
        /// </summary>
        public SOAPActionOutputWildcard(AbstractObject parent, string name) : this(parent, null, name) { }

        /// <summary>
        /// Every constructor that takes a parent attaches the shared descriptor instance, so the
        /// property definitions above resolve for this object.
        /// </summary>
        [ModelAPIConstructor]
        internal SOAPActionOutputWildcard(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SOAPActionOutputWildcardDescriptor>.Instance) { }

        /// <summary>
        /// Rebuilds the object from an undo deserializer, with all the work done by the base
        /// constructor.
        /// </summary>
        public SOAPActionOutputWildcard(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) { }

        /// <summary>
        /// Marks the default value and type as read-only in addition to whatever the base rule
        /// marks.
        /// </summary>
        public override bool PropertyIsReadOnly(IProperty prop) {
            return BridaNia.RuntimeCommon.CollectionsExtensions.IsOneOf(prop, DefaultValuePropertyDescriptor, TypePropertyDescriptor) || base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Each explicit interface property reads and writes through the matching static definition
        /// on the descriptor, so the value is stored by that definition and not in a field of this
        /// class.
        /// </summary>
        string ISOAPActionOutputWildcard.OriginalName {
            get {
                return SOAPActionOutputWildcardDescriptor.OriginalNameProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.OriginalNameProperty.SetValue(this, value);
            }
        }

        string ISOAPActionOutputWildcard.OriginalDescription {
            get {
                return SOAPActionOutputWildcardDescriptor.OriginalDescriptionProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.OriginalDescriptionProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Get and set pass the string through unchanged, with no numeric parsing.
        /// </summary>
        string ISOAPActionOutputWildcard.MinOccurrencies {
            get {
                return SOAPActionOutputWildcardDescriptor.MinOccurrenciesProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.MinOccurrenciesProperty.SetValue(this, value);
            }
        }

        string ISOAPActionOutputWildcard.MaxOccurrencies {
            get {
                return SOAPActionOutputWildcardDescriptor.MaxOccurrenciesProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.MaxOccurrenciesProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Returns the descriptor's default of No until a value is set, assuming GetValue falls
        /// back to the declared default.
        /// </summary>
        Nillable ISOAPActionOutputWildcard.Nillable {
            get {
                return SOAPActionOutputWildcardDescriptor.NillableProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.NillableProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Read and written through OutputPlacementProperty, which is tied to the many-headers
        /// model feature.
        /// </summary>
        OutputPlacement ISOAPActionOutputWildcard.OutputPlacement {
            get {
                return SOAPActionOutputWildcardDescriptor.OutputPlacementProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.OutputPlacementProperty.SetValue(this, value);
            }
        }

        string ISOAPActionOutputWildcard.OriginalNamespace {
            get {
                return SOAPActionOutputWildcardDescriptor.OriginalNamespaceProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.OriginalNamespaceProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Stored separately from OriginalNamespace, and both are kept as plain strings.
        /// </summary>
        string ISOAPActionOutputWildcard.Namespace {
            get {
                return SOAPActionOutputWildcardDescriptor.NamespaceProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.NamespaceProperty.SetValue(this, value);
            }
        }

        ProcessContents ISOAPActionOutputWildcard.ProcessContents {
            get {
                return SOAPActionOutputWildcardDescriptor.ProcessContentsProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.ProcessContentsProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Setting a value other than Any is not rejected here. It is reported only when
        /// ValidateProperty runs.
        /// </summary>
        WildcardType ISOAPActionOutputWildcard.WildcardType {
            get {
                return SOAPActionOutputWildcardDescriptor.WildcardTypeProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.WildcardTypeProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// FullPath is read and written like the other string properties, with no computation from
        /// the parent chain.
        /// </summary>
        string ISOAPActionOutputWildcard.FullPath {
            get {
                return SOAPActionOutputWildcardDescriptor.FullPathProperty.GetValue(this);
            }
            set {
                SOAPActionOutputWildcardDescriptor.FullPathProperty.SetValue(this, value);
            }
        }

        /// <summary>
        /// Returns the shared Kind singleton, so every instance reports the same kind.
        /// </summary>
        protected override AbstractObjectKind ConcreteKind { get => Kind.Instance; }
        
        /// <summary>
        /// This factory and metadata singleton is shared by all instances. It is what the loader,
        /// merge and parent-creation paths use to build the object.
        /// </summary>
        public new class Kind : CustomActionOutput.Kind {

            public static readonly Kind Instance = new Kind();

            /// <summary>
            /// Loading creates a bare instance from its key through the private constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new SOAPActionOutputWildcard(key);
            }

            /// <summary>
            /// Merging uses the same key-only constructor as loading.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new SOAPActionOutputWildcard(key);
            }

            /// <summary>
            /// Refuses any descriptor other than this type's singleton and throws
            /// InvalidOperationException. The accepted case creates the object with a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor) {
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPActionOutputWildcardDescriptor>.Instance) {
                    throw new InvalidOperationException("Object descriptor is not of the correct type");
                }
                return new SOAPActionOutputWildcard(parent, null, name);
            }

            /// <summary>
            /// A fixed tag string that this kind returns unchanged.
            /// </summary>
            protected override string ConcreteClassTagName {
                get {
                    return "BridaNia.Plugin.SOAP.SOAPActionOutputWildcard";
                }
            }

            /// <summary>
            /// The same descriptor singleton that the constructors attach, so kind and instance
            /// agree on their property definitions.
            /// </summary>
            public override CustomObjectDescriptor Descriptor {
                get {
                    return CustomObjectDescriptor<SOAPActionOutputWildcardDescriptor>.Instance;
                }
            }

            /// <summary>
            /// Matches the descriptor's ConcreteInterfaceType, so both report
            /// ISOAPActionOutputWildcard.
            /// </summary>
            public override Type ConcreteInterfaceType {
                get {
                    return typeof(ISOAPActionOutputWildcard);
                }
            }

        }

    }
    
}
