/*
 * Defines the editable properties of a polymorphic SOAP structure attribute and the model object
 * that carries them. The descriptor's static constructor builds ten property definitions once, and
 * GetBasePropertyDefinitions hands them to the base descriptor in a fixed order. The model class
 * exposes each of these properties through explicit interface members whose getters and setters
 * route through the descriptor's static property objects rather than fields of its own. The nested
 * Kind singleton creates instances when loading, merging or adding to a parent. It also links the
 * class to the descriptor singleton, and the descriptor reads its tree tab back from that Kind.
 */
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.SOAP.Enumerations;
using ServiceStudio.Undo;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Plugin.SOAP
{
    #pragma warning disable CA1515
    /// <summary>
    /// HasAddCommand is switched off for this object type, and the identifier string on the next
    /// attribute must stay as written. The second generic argument names the descriptor of the
    /// polymorphic structure type that this attribute descriptor is paired with.
    /// </summary>
    [CustomServiceStudioObjectAttribute(HasAddCommand = false)]
    [CustomObjectAttribute("{7C0059EE-02F8-4B85-B280-AC31A607FCE2}")]
    internal sealed class SOAPStructureAttributePolymorphicDescriptor : CustomStructureAttributeDescriptor<SOAPStructureAttributePolymorphicDescriptor, SOAPStructurePolymorphicDescriptor>
    #pragma warning restore CA1515
    {
        #region Property definitions

        /// <summary>
        /// All ten property fields are assigned only in the static constructor, which the language
        /// runs before any static member is used, so they are set by the time
        /// GetBasePropertyDefinitions enumerates them.
        /// </summary>
        public static readonly BuiltInProperty IsMandatoryProperty;

        public static readonly BuiltInProperty DefaultValueProperty;

        public static readonly EnumProperty<DefaultValueBehavior> DefaultValueBehaviorProperty;

        public static readonly StringProperty OriginalNameProperty;

        public static readonly StringProperty OriginalDescriptionProperty;

        public static readonly StringProperty OriginalTypeProperty;

        public static readonly StringProperty OriginalDefaultValueProperty;

        public static readonly StringProperty MinOccurrenciesProperty;

        public static readonly StringProperty MaxOccurrenciesProperty;

        public static readonly EnumProperty<Nillable> NillableProperty;

        /// <summary>
        /// Yields the property definitions lazily and in a fixed sequence, so adding a property
        /// means both creating it in the static constructor and yielding it here.
        /// </summary>
        protected sealed override System.Collections.Generic.IEnumerable<Property> GetBasePropertyDefinitions()
        {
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
        }

        #endregion

        /// <summary>
        /// Updates that arrive before the object is initialized are ignored. For initialized
        /// objects the cast throws InvalidCastException if obj does not implement
        /// ISOAPStructureAttributePolymorphic, and nothing further happens after the cast.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object? value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
            {
                return;
            }

            #pragma warning disable IDE0059 // "The variable 'thisObj' is assigned but its value is never used"
            var thisObj = (ISOAPStructureAttributePolymorphic) obj;
            #pragma warning restore IDE0059
        }

        /// <summary>
        /// Performs only the cast and never calls validationMessageCreator, so no property of this
        /// type produces a validation message from here.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object? value, IValidationMessageCreator validationMessageCreator)
        {
            #pragma warning disable IDE0059 // "The variable 'thisObj' is assigned but its value is never used"
            var thisObj = (ISOAPStructureAttributePolymorphic) obj;
            #pragma warning restore IDE0059
        }

        /// <summary>
        /// The cast to ICustomObject makes overload resolution pick the base GetHelpUrl instead of
        /// this method, which would otherwise call itself without end.
        /// </summary>
        private string GetHelpUrl(ISOAPStructureAttributePolymorphic obj)
        {
            return GetHelpUrl((ICustomObject) obj);
        }

        /// <summary>
        /// Same forwarding as GetHelpUrl: the cast selects the base overload taking ICustomObject
        /// and the property name.
        /// </summary>
        private string GetHelpUrlForProperties(ISOAPStructureAttributePolymorphic obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject) obj, propertyName);
        }

        /// <summary>
        /// These two type properties tell the base descriptor which interface and concrete class it
        /// describes, and they must match the model class below.
        /// </summary>
        public override System.Type ConcreteInterfaceType => typeof(ISOAPStructureAttributePolymorphic);

        public override System.Type ConcreteClassType => typeof(SOAPStructureAttributePolymorphic);

        /// <summary>
        /// The tab name comes from the Kind singleton, so descriptor and model report the same tree
        /// tab.
        /// </summary>
        public override string GetESpaceTab()
        {
            return SOAPStructureAttributePolymorphic.Kind.Instance.ESpaceTreeTab;
        }

        // Static constructor to initialize property definitions
        static SOAPStructureAttributePolymorphicDescriptor()
        {
            // IsMandatory gets an empty category, while DefaultValue is grouped under "Advanced"
            // like every other property defined below.
            IsMandatoryProperty = new BuiltInProperty("IsMandatory", "", true);

            DefaultValueProperty = new BuiltInProperty("DefaultValue", "Advanced", true);

            // The default is Send, and the three enum values map to the labels "Yes", "No" and
            // "Send Nil". The final lambda returns true for every object and value.
            DefaultValueBehaviorProperty = new EnumProperty<DefaultValueBehavior>(
                "DefaultValueBehavior",
                "Send Default Value",
                DefaultValueBehavior.Send,
                "Send the input parameter value in the response payload if it is holding its default value.",
                "Advanced",
                true,
                false,
                new EnumProperty<DefaultValueBehavior>.Values
                {
                    { DefaultValueBehavior.Send, "Yes" },
                    { DefaultValueBehavior.DontSend, "No" },
                    { DefaultValueBehavior.SendNil, "Send Nil" }
                },
                (obj, value) => true
            );

            // Each string property starts with a null default and sits in the "Advanced" category.
            // The fifth argument is false here and for every other string property except
            // MinOccurrencies.
            OriginalNameProperty = new StringProperty(
                "OriginalName",
                "Original Name",
                null,
                "Name as defined in the WSDL.",
                false,
                "Advanced",
                "",
                true
            );

            OriginalDescriptionProperty = new StringProperty(
                "OriginalDescription",
                "Original Description",
                null,
                "Description of the Web Service as provided in the WSDL.",
                false,
                "Advanced",
                "",
                true
            );

            // This is the only string property with an empty description text.
            OriginalTypeProperty = new StringProperty(
                "OriginalType",
                "Original Type",
                null,
                "",
                false,
                "Advanced",
                "",
                true
            );

            OriginalDefaultValueProperty = new StringProperty(
                "OriginalDefaultValue",
                "Original Default Value",
                null,
                "Default value of the attribute defined in the WSDL.",
                false,
                "Advanced",
                "",
                true
            );

            // Occurrence bounds are held as strings, so this descriptor enforces no numeric range
            // on them. MinOccurrencies is the one string property that passes true as its fifth
            // argument.
            MinOccurrenciesProperty = new StringProperty(
                "MinOccurrencies",
                "Min. Occurrences",
                null,
                "Minimum number of times this element can appear as defined in the WSDL.",
                true,
                "Advanced",
                "",
                true
            );

            MaxOccurrenciesProperty = new StringProperty(
                "MaxOccurrencies",
                "Max. Occurrences",
                null,
                "Maximum number of times this element can appear as defined in the WSDL.",
                false,
                "Advanced",
                "",
                true
            );

            // Nillable defaults to Yes and offers only Yes and No. Its lambda, like the one on
            // DefaultValueBehavior, returns true for every input.
            NillableProperty = new EnumProperty<Nillable>(
                "Nillable",
                "Nillable",
                Nillable.Yes,
                "Set to Yes to allow elements to accept nil values.",
                "Advanced",
                true,
                false,
                new EnumProperty<Nillable>.Values
                {
                    { Nillable.Yes, "Yes" },
                    { Nillable.No, "No" }
                },
                (obj, value) => true
            );
        }
    }

    #pragma warning disable CA1515
    /// <summary>
    /// Represents a SOAP structure attribute polymorphic.
    /// </summary>
    internal sealed class SOAPStructureAttributePolymorphic :
    #pragma warning restore CA1515
        CustomStructureAttribute,
        ISOAPStructureAttributePolymorphic
    {
        /// <summary>
        /// Adds one rule on top of the base result: the type property reached through
        /// ICustomObjectWithType is always read-only, whatever the base method returns.
        /// </summary>
        public override bool PropertyIsReadOnly(BridaNia.Model.IProperty prop)
        {
            return base.PropertyIsReadOnly(prop) || prop == ((ICustomObjectWithType) this).TypePropertyDescriptor;
        }

        /// <summary>
        /// Takes only a key and passes null for the base's second argument. It is private and
        /// called only by Kind's loader and merge factories.
        /// </summary>
        private SOAPStructureAttributePolymorphic(ObjectKey key) : base(key, null)
        {
        }

        #pragma warning disable CA1062, CS0436
        /// <summary>
        /// Delegates to the ModelAPIConstructor overload with a null key.
        /// </summary>
        public SOAPStructureAttributePolymorphic(AbstractObject parent, string name) : this(parent, null, name)
        #pragma warning restore CA1062, CS0436
        {
        }

        /// <summary>
        /// Binds each new instance to the descriptor singleton, which is the same instance that
        /// Kind.Descriptor returns and that CreateInstanceInParent checks against.
        /// </summary>
        [ModelAPIConstructor]
        #pragma warning disable CA1062, CS0436
        internal SOAPStructureAttributePolymorphic(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name, CustomObjectDescriptor<SOAPStructureAttributePolymorphicDescriptor>.Instance)
        #pragma warning restore CA1062, CS0436
        {
        }

        #pragma warning disable CA1062, CS0436
        /// <summary>
        /// Rebuilds an instance from undo data. All of its state is handled by the base
        /// constructor.
        /// </summary>
        public SOAPStructureAttributePolymorphic(IUndoDeserializer reader) : base(reader)
        #pragma warning restore CA1062, CS0436
        {
        }

        // Interface implementations
        DefaultValueBehavior ISOAPStructureAttributePolymorphic.DefaultValueBehavior
        {
            // Each member below is an explicit interface implementation, so callers reach it only
            // through an ISOAPStructureAttributePolymorphic reference. Reads and writes go through
            // the matching descriptor property object.
            get => SOAPStructureAttributePolymorphicDescriptor.DefaultValueBehaviorProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.DefaultValueBehaviorProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.OriginalName
        {
            get => SOAPStructureAttributePolymorphicDescriptor.OriginalNameProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.OriginalNameProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.OriginalDescription
        {
            get => SOAPStructureAttributePolymorphicDescriptor.OriginalDescriptionProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.OriginalDescriptionProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.OriginalType
        {
            get => SOAPStructureAttributePolymorphicDescriptor.OriginalTypeProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.OriginalTypeProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.OriginalDefaultValue
        {
            get => SOAPStructureAttributePolymorphicDescriptor.OriginalDefaultValueProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.OriginalDefaultValueProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.MinOccurrencies
        {
            get => SOAPStructureAttributePolymorphicDescriptor.MinOccurrenciesProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.MinOccurrenciesProperty.SetValue(this, value);
        }

        string ISOAPStructureAttributePolymorphic.MaxOccurrencies
        {
            get => SOAPStructureAttributePolymorphicDescriptor.MaxOccurrenciesProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.MaxOccurrenciesProperty.SetValue(this, value);
        }

        Nillable ISOAPStructureAttributePolymorphic.Nillable
        {
            get => SOAPStructureAttributePolymorphicDescriptor.NillableProperty.GetValue(this);
            set => SOAPStructureAttributePolymorphicDescriptor.NillableProperty.SetValue(this, value);
        }

        #pragma warning disable CA1724
        /// <summary>
        /// Returns the nested Kind singleton, which hides the base Kind through the new modifier.
        /// </summary>
        protected sealed override AbstractObjectKind ConcreteKind => Kind.Instance;
        #pragma warning restore CA1724

        public new class Kind : CustomStructureAttribute.Kind
        {
            /// <summary>
            /// A single shared Kind instance serves both ConcreteKind and the descriptor's
            /// GetESpaceTab.
            /// </summary>
            public static readonly Kind Instance = new();

            /// <summary>
            /// Loading and merging both use the private key-only constructor, so both paths produce
            /// the same kind of instance.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SOAPStructureAttributePolymorphic(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SOAPStructureAttributePolymorphic(key);
            }

            /// <summary>
            /// Accepts only this type's descriptor singleton and throws InvalidOperationException
            /// for any other descriptor. Objects created here get a null key.
            /// </summary>
            public override AbstractObject CreateInstanceInParent(AbstractObject parent, string name, CustomObjectDescriptor customObjectDescriptor)
            {
                if (customObjectDescriptor != CustomObjectDescriptor<SOAPStructureAttributePolymorphicDescriptor>.Instance)
                {
                    throw new System.InvalidOperationException("Object descriptor is not of the correct type");
                }

                return new SOAPStructureAttributePolymorphic(parent, null, name);
            }

            /// <summary>
            /// This tag string names the class in persisted data. It is a literal, so renaming the
            /// C# class does not change it.
            /// </summary>
            protected override string ConcreteClassTagName => "BridaNia.Plugin.SOAP.SOAPStructureAttributePolymorphic";

            /// <summary>
            /// This is the same descriptor singleton that the ModelAPIConstructor passes to the
            /// base.
            /// </summary>
            public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<SOAPStructureAttributePolymorphicDescriptor>.Instance;

            public override System.Type ConcreteInterfaceType => typeof(ISOAPStructureAttributePolymorphic);
        }
    }
}
