/*
 * Models one field of a structure imported from a web reference. It keeps the imported
 * description, name and default value expression alongside the occurrence limits, the nillable
 * flag and a behaviour that controls how a default value is sent. Each editable value lives in a
 * private field behind a setter that normalises strings, skips equal values, takes the write lock,
 * records an undo change and raises a property update. Values also reach the fields directly
 * through the key constructor, undo deserialisation, XML loading and merging, so those paths
 * bypass the setter logic. Verification and read-only rules tie DefaultValueBehavior and
 * DefaultValue to MinOccurs being "0" or Nillable being true. The nested Kind describes the object
 * type for loading and placement, and the nested conversion turns the attribute into a
 * ReferenceStructureAttribute.
 */
namespace ServiceStudio.Model
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Diagnostics;
	using System.Linq;

	using BridaNia.RuntimeCommon;
	using BridaNia.Model.Types;
	using BridaNia.MetaModel.ModelFeatures;

	using ServiceStudio.Expressions;
	using ServiceStudio.Import;
    using ServiceStudio.PluginAPI.Commands;
	using ServiceStudio.Hashes;
	using ServiceStudio.Merge;
	using ServiceStudio.Model.API;
	using ServiceStudio.Model.Interfaces;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Serialization;
	using ServiceStudio.Scope;
	using ServiceStudio.Undo;
	using ServiceStudio.Verify;

	using IMetadata = BridaNia.Model.IMetadata;
    using BridaNia.Model.Data;
    using BridaNia.MetaModel.Enumerations;
	using BridaNia.ObjectKeys;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;

    /// <summary>
    /// Sealed, so the sealed overrides below are the final word on visiting, child collections and
    /// expressions for this type. The many interfaces expose the same fields to the public model
    /// API, to default value handling and to description display.
    /// </summary>
    public sealed class WebReferenceStructureAttribute : AbstractReferenceableStructureAttribute, BridaNia.Model.Types.IAttribute, BridaNia.Model.Data.IStructureAttribute, IObjectWithOriginalName, IWebReferenceObjectWithSerializationAttributes, IObjectWithDefaultValue, IObjectWithOriginalDescription, IObjectWithDescription
    {
        /// <summary>
        /// Per-instance cache for the Properties getter. It stays null until the first read and
        /// then holds the base descriptors followed by this type's seven.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These static lists are shared by every instance. SpecificPropertyCollection fills
        /// specificProperties, and PropertyCollection fills the other two inside its type lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region API

        /// <summary>
        /// Wraps the Metadata collection for the public API. It passes a delegate that reads
        /// Metadata and an identity conversion, because each AbstractMetadata is already an
        /// IMetadata.
        /// </summary>
        BridaNia.Model.ISequence<IMetadata> BridaNia.Model.Types.IAttribute.Metadata
        {
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        /// <summary>
        /// Delegates creation to ModelFactory with this attribute as the owner, a null second
        /// argument and the name. managedBy is passed inside a one-element object array.
        /// </summary>
        T BridaNia.Model.Types.IAttribute.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IStructureAttribute.TextResources
        {
            get
            {
                // Either TextResources or its Resources may be null. The null-conditional read
                // followed by ?? turns both cases into an empty sequence, so API callers can
                // enumerate the result without a null check.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        void BridaNia.Model.Data.IStructureAttribute.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the API culture enumeration to a CultureInfo first, because the model's own
            // CreateOrUpdateTranslation takes a CultureInfo.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.Data.IStructureAttribute.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            // Forwards straight to the model method. No culture is involved, because the behaviour
            // is set per resource id.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public sealed override AbstractReferenceableStructureAttributeKind AbstractReferenceableStructureAttributeKind
        {
            // Returns the shared kind singleton of the nested Kind class, so every instance
            // reports the same kind object.
            get { return AbstractReferenceableStructureAttributeKind<Kind>.Instance; }
        }

        #endregion

        #region Children

        /// <summary>
        /// The key used for this property in binary serialisation, XML save and load, merge
        /// skipping and change events. The positional flags are passed as they stand.
        /// </summary>
        public static PropertyMetadata OriginalDescriptionPropertyMetadata { get; } = new PropertyMetadata("OriginalDescription", null, false, string.Empty, false, false, false, false, true, false, true, false, false, false, false, false, false, false, null);

        #region OriginalDescription property

        /// <summary>
        /// Normally written through SetOriginalDescription, which normalises line breaks. The
        /// deserialiser, LoadPropertyAttributes and the key constructor leave it unnormalised or
        /// unset, so its value depends on the path that created the object.
        /// </summary>
        private string _originalDescription;

        /// <summary>
        /// These delegates give CreateChangeField direct read and write access to the field,
        /// without going through the property setter.
        /// </summary>
        private static readonly Func<WebReferenceStructureAttribute, string> _originalDescriptionGetter = (obj) => obj._originalDescription;
        private static readonly Action<WebReferenceStructureAttribute, string> _originalDescriptionSetter = (obj, val) => obj._originalDescription = val;

        /// <summary>
        /// The slot after the getter is null, so this descriptor offers no setter. Together with
        /// the private property setter, this keeps the imported description out of ordinary
        /// editing. Its default-value function returns null.
        /// </summary>
        public static readonly OriginalDescriptionPropertyDescriptor<WebReferenceStructureAttribute> OriginalDescriptionPropertyDescriptor =
            new OriginalDescriptionPropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.Description, "OriginalDescription", "Original Description", null, "Advanced", true, false, false, true, true, true, false, obj => null, null),
                o => OriginalDescriptionPropertyMetadata,
                obj => obj.OriginalDescription,
                null);

        private void SetOriginalDescription(string value, SetReason reason)
        {
            // Descriptions keep their line breaks, normalised. Names and occurrence counts have
            // line breaks removed. Because of this, comparing against the stored value happens
            // after normalising, which avoids undo records for changes that are only whitespace.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_originalDescription != value)
            {
                // The lock is taken only when the value really changes. Inside it, the undo record
                // must be created before the field is overwritten so that it captures the old
                // value.
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, string>(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);
                    _originalDescription = value;
                    OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The setter is private, so inside this class the value is set only by the constructors.
        /// Merge calls SetOriginalDescription directly with SetReason.Merge.
        /// </summary>
        public string OriginalDescription
        {
            get { return _originalDescription; }
            private set { SetOriginalDescription(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// Key for OriginalName in serialisation, XML, merge skipping and change events. It is also
        /// the property InnerGetMergeId groups siblings by.
        /// </summary>
        public static PropertyMetadata OriginalNamePropertyMetadata { get; } = new PropertyMetadata("OriginalName", "OriginalName", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

        #region OriginalName property

        /// <summary>
        /// Holds the imported name with line breaks removed by the setter. Attributes in the same
        /// parent that share this value receive positional merge ids, so changing it can change
        /// merge ids.
        /// </summary>
        private string _originalName;

        private static readonly Func<WebReferenceStructureAttribute, string> _originalNameGetter = (obj) => obj._originalName;
        private static readonly Action<WebReferenceStructureAttribute, string> _originalNameSetter = (obj, val) => obj._originalName = val;

        /// <summary>
        /// The setter slot is null, so the descriptor does not write this value, just as the
        /// property setter is private.
        /// </summary>
        public static readonly StringPropertyDescriptor<WebReferenceStructureAttribute> OriginalNamePropertyDescriptor =
            new StringPropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.Text, "OriginalName", "Original Name", null, "Advanced", true, false, false, true, true, true, false, obj => null, null),
                o => OriginalNamePropertyMetadata,
                obj => obj.OriginalName,
                null,
                false);

        private void SetOriginalName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Equal values leave the object untouched. This matters during construction, where a
            // null name that equals the unset field creates no undo record.
            if (_originalName != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The private setter is reached from the constructors. Merge uses SetOriginalName
        /// directly.
        /// </summary>
        public string OriginalName
        {
            get { return _originalName; }
            private set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// This metadata is private, unlike the others. Outside this class it is reached only
        /// through the descriptor's metadata function and the Kind property list.
        /// </summary>
        private static readonly PropertyMetadata DefaultValueBehaviorPropertyMetadata = new PropertyMetadata("DefaultValueBehavior", null, false, string.Empty, true, false, false, false, false, true, true, false, false, false, false, false, false, false, null);

        #region DefaultValueBehavior property

        /// <summary>
        /// Stays at the enum's zero value until InitializeDefaultValues, loading, deserialisation
        /// or merge fills it. An object built by the key constructor keeps zero until one of those
        /// runs.
        /// </summary>
        private DefaultValueBehavior _defaultValueBehavior;

        private static readonly Func<WebReferenceStructureAttribute, DefaultValueBehavior> _defaultValueBehaviorGetter = (obj) => obj._defaultValueBehavior;
        private static readonly Action<WebReferenceStructureAttribute, DefaultValueBehavior> _defaultValueBehaviorSetter = (obj, val) => obj._defaultValueBehavior = val;

        /// <summary>
        /// The default-value function casts the object and returns
        /// DefaultValueBehaviorDefaultValue, which is SendAsNil. The descriptor setter assigns
        /// through the public property, so edits from the property grid go through
        /// SetDefaultValueBehavior with undo and events. PropertyIsReadOnly decides when the value
        /// may be edited.
        /// </summary>
        public static readonly EnumPropertyDescriptor<WebReferenceStructureAttribute, DefaultValueBehavior> DefaultValueBehaviorPropertyDescriptor =
            new EnumPropertyDescriptor<WebReferenceStructureAttribute, DefaultValueBehavior>(
                new PropertyDescriptorInfo(PropertyType.DefaultValueBehavior, "DefaultValueBehavior", "Send Default Value", null, "Advanced", false, false, false, true, true, false, false, obj => ((WebReferenceStructureAttribute)obj).DefaultValueBehaviorDefaultValue, null),
                o => DefaultValueBehaviorPropertyMetadata,
                obj => obj.DefaultValueBehavior,
                (obj, val) => obj.DefaultValueBehavior = val);

        /// <summary>
        /// Enum values need no normalisation, so the comparison uses the raw value. Setting the
        /// same behaviour twice records nothing.
        /// </summary>
        private void SetDefaultValueBehavior(DefaultValueBehavior value, SetReason reason)
        {
            if (_defaultValueBehavior != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, DefaultValueBehavior>(this, _defaultValueBehaviorGetter, _defaultValueBehaviorSetter, DefaultValueBehaviorPropertyDescriptor.PropertyCSharpType);
                    _defaultValueBehavior = value;
                    OnPropertyUpdate(DefaultValueBehaviorPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Public setter. Changing it can add or clear the InnerVerify warnings, which check
        /// SendDefaultNilAsXsiNil against Nillable and SendAsNil against MinOccurs.
        /// </summary>
        public DefaultValueBehavior DefaultValueBehavior
        {
            get { return _defaultValueBehavior; }
            set { SetDefaultValueBehavior(value, SetReason.PropertyChanged); }
        }

        #endregion

        public static PropertyMetadata OriginalDefaultValuePropertyMetadata { get; } = new PropertyMetadata("OriginalDefaultValue", "OriginalDefaultValue", false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Ties the expression child to CollectionIndex.OriginalDefaultValue and declares
        /// AbstractExpressionKind as the expected child kind. ChildCollections, Expressions and
        /// GetExpressionCollectionId return this same object.
        /// </summary>
        public static CollectionMetadata OriginalDefaultValueCollectionMetadata { get; } = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.OriginalDefaultValue, OriginalDefaultValuePropertyMetadata.Name, false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, true, false, false, false, false, false);

        #region OriginalDefaultValue property

        /// <summary>
        /// Holds at most one expression child. Null means the collection is empty, as both
        /// ChildCollectionIsEmpty and TryGetChildCollection read it.
        /// </summary>
        private AbstractExpression _originalDefaultValue;

        private static readonly Func<WebReferenceStructureAttribute, AbstractExpression> _originalDefaultValueGetter = (obj) => obj._originalDefaultValue;
        private static readonly Action<WebReferenceStructureAttribute, AbstractExpression> _originalDefaultValueSetter = (obj, val) => obj._originalDefaultValue = val;

        /// <summary>
        /// Carries the collection index and metadata used to recognise this expression everywhere
        /// below. The null setter slots mean the value changes only through AddExpression,
        /// RemoveExpression, SetExpression and merge.
        /// </summary>
        public static readonly DefaultValuePropertyDescriptor<WebReferenceStructureAttribute> OriginalDefaultValuePropertyDescriptor =
            new DefaultValuePropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.DefaultValue, "OriginalDefaultValue", "Original Default Value", null, "Advanced", true, false, false, true, true, true, false, obj => null, null),
                o => OriginalDefaultValuePropertyMetadata,
                obj => obj.OriginalDefaultValue,
                null,
                null,
                BridaNia.Model.Implementation.CollectionIndex.OriginalDefaultValue,
                OriginalDefaultValuePropertyMetadata);

        /// <summary>
        /// An expression child that reports SkipPropertyUpdate suppresses the change event, but the
        /// undo record and the field change still happen.
        /// </summary>
        private void SetOriginalDefaultValue(AbstractExpression value, SetReason reason)
        {
            if (_originalDefaultValue != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, AbstractExpression>(this, _originalDefaultValueGetter, _originalDefaultValueSetter, OriginalDefaultValuePropertyDescriptor.PropertyCSharpType);
                    _originalDefaultValue = value;
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(OriginalDefaultValuePropertyMetadata);
                    }
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only. Callers change it with SetOriginalDefaultValue(string) or the expression add
        /// and remove paths.
        /// </summary>
        public AbstractExpression OriginalDefaultValue
        {
            get { return _originalDefaultValue; }
        }

        #endregion

        #endregion

        #region Attributes

        private static readonly PropertyMetadata MinOccursPropertyMetadata = new PropertyMetadata("MinOccurs", "MinOccurs", false, "\"1\"", false, false, false, false, false, true, true, false, false, false, false, false, false, false, null);

        #region MinOccurs property

        /// <summary>
        /// Occurrence counts are kept as text. Read-only rules and verification compare them with
        /// the literal "0" rather than parsing a number.
        /// </summary>
        private string _minOccurs;

        private static readonly Func<WebReferenceStructureAttribute, string> _minOccursGetter = (obj) => obj._minOccurs;
        private static readonly Action<WebReferenceStructureAttribute, string> _minOccursSetter = (obj, val) => obj._minOccurs = val;

        /// <summary>
        /// The default-value function returns MinOccursDefaultValue, which is "1". The descriptor
        /// setter goes through the public property, so grid edits are undoable.
        /// </summary>
        public static readonly StringPropertyDescriptor<WebReferenceStructureAttribute> MinOccursPropertyDescriptor =
            new StringPropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.Text, "MinOccurs", "Min. Occurrences", null, "Advanced", false, false, false, true, true, true, false, obj => ((WebReferenceStructureAttribute)obj).MinOccursDefaultValue, null),
                o => MinOccursPropertyMetadata,
                obj => obj.MinOccurs,
                (obj, val) => obj.MinOccurs = val,
                false);

        private void SetMinOccurs(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_minOccurs != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, string>(this, _minOccursGetter, _minOccursSetter, MinOccursPropertyDescriptor.PropertyCSharpType);
                    _minOccurs = value;
                    OnPropertyUpdate(MinOccursPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Public setter. Moving MinOccurs to or from "0" changes whether DefaultValue and
        /// DefaultValueBehavior are editable, and whether SendAsNil raises a warning.
        /// </summary>
        public string MinOccurs
        {
            get { return _minOccurs; }
            set { SetMinOccurs(value, SetReason.PropertyChanged); }
        }

        #endregion

        private static readonly PropertyMetadata MaxOccursPropertyMetadata = new PropertyMetadata("MaxOccurs", "MaxOccurs", false, "\"1\"", false, false, false, false, false, true, true, false, false, false, false, false, false, false, null);

        #region MaxOccurs property

        /// <summary>
        /// Unlike MinOccurs, this value takes no part in the read-only rules or verification here.
        /// It is only stored, saved, loaded and merged.
        /// </summary>
        private string _maxOccurs;

        private static readonly Func<WebReferenceStructureAttribute, string> _maxOccursGetter = (obj) => obj._maxOccurs;
        private static readonly Action<WebReferenceStructureAttribute, string> _maxOccursSetter = (obj, val) => obj._maxOccurs = val;

        /// <summary>
        /// Mirrors the MinOccurs descriptor. Its default-value function returns
        /// MaxOccursDefaultValue, which is "1".
        /// </summary>
        public static readonly StringPropertyDescriptor<WebReferenceStructureAttribute> MaxOccursPropertyDescriptor =
            new StringPropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.Text, "MaxOccurs", "Max. Occurrences", null, "Advanced", false, false, false, true, true, true, false, obj => ((WebReferenceStructureAttribute)obj).MaxOccursDefaultValue, null),
                o => MaxOccursPropertyMetadata,
                obj => obj.MaxOccurs,
                (obj, val) => obj.MaxOccurs = val,
                false);

        private void SetMaxOccurs(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_maxOccurs != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, string>(this, _maxOccursGetter, _maxOccursSetter, MaxOccursPropertyDescriptor.PropertyCSharpType);
                    _maxOccurs = value;
                    OnPropertyUpdate(MaxOccursPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        public string MaxOccurs
        {
            get { return _maxOccurs; }
            set { SetMaxOccurs(value, SetReason.PropertyChanged); }
        }

        #endregion

        private static readonly PropertyMetadata NillablePropertyMetadata = new PropertyMetadata("Nillable", "Nillable", false, "false", false, false, false, false, false, true, true, false, false, false, false, false, false, false, null);

        #region Nillable property

        private bool _nillable;

        private static readonly Func<WebReferenceStructureAttribute, bool> _nillableGetter = (obj) => obj._nillable;
        private static readonly Action<WebReferenceStructureAttribute, bool> _nillableSetter = (obj, val) => obj._nillable = val;

        /// <summary>
        /// Boolean descriptor whose default-value function returns NillableDefaultValue, which is
        /// false. Its setter uses the public property.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<WebReferenceStructureAttribute> NillablePropertyDescriptor =
            new BooleanPropertyDescriptor<WebReferenceStructureAttribute>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Nillable", "Nillable", null, "Advanced", false, false, false, true, true, false, false, obj => ((WebReferenceStructureAttribute)obj).NillableDefaultValue, null),
                o => NillablePropertyMetadata,
                obj => obj.Nillable,
                (obj, val) => obj.Nillable = val);

        private void SetNillable(bool value, SetReason reason)
        {
            if (_nillable != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<WebReferenceStructureAttribute, bool>(this, _nillableGetter, _nillableSetter, NillablePropertyDescriptor.PropertyCSharpType);
                    _nillable = value;
                    OnPropertyUpdate(NillablePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Public setter. Setting it to true makes DefaultValue and DefaultValueBehavior editable,
        /// even when MinOccurs is not "0", and clears the SendDefaultNilAsXsiNil warning.
        /// </summary>
        public bool Nillable
        {
            get { return _nillable; }
            set { SetNillable(value, SetReason.PropertyChanged); }
        }

        #endregion

        #endregion

        #region Merge Properties
        /// <summary>
        /// Always false for this type, so merge code does not treat a single attribute as a merge
        /// unit.
        /// </summary>
        public override bool IsMergeUnit { get { return false; } }
        #endregion

        #region Associations

        #region Parent

        public WebReferenceStructure Parent
        {
            // This is an explicit cast, so a parent of another type would throw
            // InvalidCastException rather than return null.
            get { return (WebReferenceStructure)GetParent(); }
        }

        #endregion

        #endregion

        #region Accept Methods

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the parent together with this object, so the action can work in the parent's
            // context.
            action.Execute(Parent, this);
        }

		/// <summary>
		/// These three members dispatch to the visitor overloads for this exact type. A visitor
		/// therefore sees a WebReferenceStructureAttribute rather than the base type.
		/// </summary>
		[DebuggerNonUserCode]
		public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

		[DebuggerNonUserCode]
		protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

		[DebuggerNonUserCode]
		protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region PropertyDescriptor Methods

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The list is built on first use and cached. This is not guarded by a lock, unlike
                // PropertyCollection.
                if (properties == null)
                {
                    // The base descriptors come first, followed by the seven specific ones in
                    // declaration order. ToArray materialises the result, so later reads reuse the
                    // array instead of concatenating again.
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                                                    {
                                                        OriginalDescriptionPropertyDescriptor,
                                                        OriginalNamePropertyDescriptor,
                                                        DefaultValueBehaviorPropertyDescriptor,
                                                        OriginalDefaultValuePropertyDescriptor,
                                                        MinOccursPropertyDescriptor,
                                                        MaxOccursPropertyDescriptor,
                                                        NillablePropertyDescriptor,
                                                    }
                                                    ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Compares the name with string ==, which is case-sensitive and ordinal, against each of
        /// the seven specific descriptors in turn. An unknown or null name falls through to the
        /// base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == OriginalDescriptionPropertyDescriptor.Name)
            {
                return OriginalDescriptionPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == DefaultValueBehaviorPropertyDescriptor.Name)
            {
                return DefaultValueBehaviorPropertyDescriptor;
            }
            if (name == OriginalDefaultValuePropertyDescriptor.Name)
            {
                return OriginalDefaultValuePropertyDescriptor;
            }
            if (name == MinOccursPropertyDescriptor.Name)
            {
                return MinOccursPropertyDescriptor;
            }
            if (name == MaxOccursPropertyDescriptor.Name)
            {
                return MaxOccursPropertyDescriptor;
            }
            if (name == NillablePropertyDescriptor.Name)
            {
                return NillablePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        #endregion

        #region Validation Methods

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Among this type's own properties, only the original default value expression gets
            // extra validation here.
            OriginalDefaultValuePropertyDescriptor.Validate(this, addMessage);
        }

        #endregion

        public AbstractType FilterValidType(AbstractType type)
        {
            // Accepts every type unchanged, and a null type comes back as null.
            return type;
        }

        #region Allowed Regions

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only intermediate objects may be children, and they go in the metadata collection.
            // Any other type falls through to the check, which produces no collections.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same body as GetCollectionsThatMayHaveChildrenOfType. The direct variant gives the
            // same answer for this type.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // The child collections include the original default value along with the inherited
            // Length, Decimals and DefaultValue expression collections.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return OriginalDefaultValueCollectionMetadata;

                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The original default value collection accepts only expression kinds that also allow
            // this attribute as their parent. Every other collection index defers to the base
            // rules.
            if (collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
            {
                return
                    childKind is AbstractExpressionKind &&
                    childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
            {
                // This gives a sequence of zero or one items, depending on whether the default
                // value is set.
                return OriginalDefaultValue.ToSSSequence();
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if(collectionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
            {
                // Checks the field directly instead of building a sequence, so the answer matches
                // TryGetChildCollection returning zero items.
                return OriginalDefaultValue == null;
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Set the expression. If expression is null or empty then null will be set.
        /// </summary>
        /// <param name="value">expression</param>
        public void SetOriginalDefaultValue(String value)
        {
            // The deferred attribute-form load in LoadPropertyAttributes also calls this method,
            // passing the raw attribute text.
            AbstractExpression.SetExpression(this, OriginalDefaultValuePropertyDescriptor, value);
        }

        #endregion

        #region Expressions

        /// <summary>
        /// Same order as ChildCollections, but without the text resource and metadata collections,
        /// since those hold no expressions.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return OriginalDefaultValueCollectionMetadata;

                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            // Identifies the expression slot by collection index. Length, Decimals and
            // DefaultValue are answered by the base.
            if (expressionIndex == OriginalDefaultValuePropertyDescriptor.CollectionIndex)
            {
                return OriginalDefaultValue;
            }            
            return base.GetExpression(expressionIndex);
        }

        /// <summary>
        /// Only one original default value can exist. MustNotBeSet guards against adding a second
        /// one. OnAfterChildAdded runs after the field is set so listeners see the new child.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            // The descriptor is compared by reference, so the expression must be associated with
            // this exact static descriptor to take this branch.
            if(child.AssociatedProperty.AsPropertyDescriptor == OriginalDefaultValuePropertyDescriptor)
            {
                OriginalDefaultValue.MustNotBeSet();
                SetOriginalDefaultValue(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
                return;
            }
            base.AddExpression(child);
        }

        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            // Removing an expression requires one to be present. The field is cleared and the base
            // class is not called for this property.
            if(child.AssociatedProperty.AsPropertyDescriptor == OriginalDefaultValuePropertyDescriptor)
            {
                OriginalDefaultValue.MustBeSet();
                SetOriginalDefaultValue(null, SetReason.PropertyChanged);
                return;
            }
            base.RemoveExpression(child);
        }

        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            // Maps the expression back to its collection. Other expressions go to the base for
            // Length, Decimals or DefaultValue.
            if (child.AssociatedProperty.AsPropertyDescriptor == OriginalDefaultValuePropertyDescriptor)
            {
                return OriginalDefaultValueCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }

        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            if (exprProperty.AsPropertyDescriptor == OriginalDefaultValuePropertyDescriptor)
            {
                // Reports RequiredTypes.Any for the original default value, so no particular type
                // is required for it. The other expressions keep the base requirement.
                return RequiredTypes.Any;
            }
            return base.GetRequiredExpressionTypes(exprProperty);
        }

        #endregion

        #region Custom default values

        /// <summary>
        /// The four custom defaults feed both the descriptors' default-value functions and
        /// InitializeDefaultValues. A new attribute therefore starts with SendAsNil, MinOccurs "1",
        /// MaxOccurs "1" and Nillable false.
        /// </summary>
        public DefaultValueBehavior DefaultValueBehaviorDefaultValue { get { return DefaultValueBehavior.SendAsNil; } }

        public string MinOccursDefaultValue { get { return "1"; } }

        public string MaxOccursDefaultValue { get { return "1"; } }

        public bool NillableDefaultValue { get { return false; } }

        #endregion

		private void InitializeDefaultValues()
        {
            // This only fills in values that were never set. An enum at its zero value counts as
            // unset, so a behaviour whose underlying value is zero cannot be kept through
            // construction. It is replaced with SendAsNil.
            if (DefaultValueBehavior == default(DefaultValueBehavior))
            {
			    DefaultValueBehavior = DefaultValueBehaviorDefaultValue;
            }
            // A null MinOccurs or MaxOccurs becomes "1". The setters turn an empty string into the
            // value that FixEmptyString produces, so what reaches this check depends on that
            // helper.
            if (MinOccurs == null)
            {
                MinOccurs = MinOccursDefaultValue;
            }
            if (MaxOccurs == null)
            {
                MaxOccurs = MaxOccursDefaultValue;
            }
            // Nillable defaults to false, so this assignment never changes anything. The setter
            // skips equal values, so no undo record is made.
            if (!Nillable)
            {
                Nillable = NillableDefaultValue;
            }
        }

        /// <remarks>
        /// Used by the interface [ctrl+k-ctrl+d] to initialize the object without providing all the properties. It must have the same signature as the constructor with no defaulted and no optional parameters.
        /// </remarks>
        public WebReferenceStructureAttribute(WebReferenceStructure parent, string name, string originalDescription, string originalName)
			: this((IParent<WebReferenceStructureAttribute>)parent, name, originalDescription, originalName)
		{
		}

        /// <summary>
        /// The base receives the parent's AbstractObject view and the name. The other constructor
        /// that takes a WebReferenceStructure only casts and chains here.
        /// </summary>
        public WebReferenceStructureAttribute(IParent<WebReferenceStructureAttribute> parent, string name, string originalDescription, string originalName)
            : base(parent.AsAbstractObject, name)
        {
            // All the setters below take the write lock again inside this one, so that lock must
            // allow re-entry. Setting the values through the properties, instead of the fields,
            // also records undo changes and sends property updates before OnAfterInit runs.
            this.EnterWriteLock();
            try
            {
                this.OriginalDescription = originalDescription;
                this.OriginalName = originalName;
			    // This must run after OriginalDescription and OriginalName are set, and before
			    // OnAfterInit, so that code running on init already sees the defaults.
			    InitializeDefaultValues();
                this.OnAfterInit();
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind when loading or merging. It runs no setters and no
        /// InitializeDefaultValues, so MinOccurs and MaxOccurs stay null and the behaviour stays
        /// zero until loading or merge writes the fields.
        /// </summary>
        private WebReferenceStructureAttribute(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Same body as the public constructor, but it keeps the given object key instead of
        /// letting the base create one.
        /// </summary>
        [ModelAPIConstructor]
        internal WebReferenceStructureAttribute(IParent<WebReferenceStructureAttribute> parent, ObjectKey key, string name, string originalDescription, string originalName)
            : base(parent.AsAbstractObject, key, name)
        {
            this.EnterWriteLock();
            try
            {
                this.OriginalDescription = originalDescription;
                this.OriginalName = originalName;
			    InitializeDefaultValues();
                this.OnAfterInit();
            }
            finally
            {
                this.ExitWriteLock();
            }
        }

        /// <summary>
        /// The fields are read in the same order that Serialize writes them. Adding or reordering a
        /// property means changing both places together. Fields are assigned directly, so no undo
        /// records or property updates happen while reading.
        /// </summary>
        public WebReferenceStructureAttribute(IUndoDeserializer reader)
            : base(reader)
        {
            reader.Read(out _originalDescription);
            reader.Read(out _originalName);
            reader.Read(out _defaultValueBehavior);
            reader.Read(out _originalDefaultValue);
            reader.Read(out _minOccurs);
            reader.Read(out _maxOccurs);
            reader.Read(out _nillable);
        }

        #region Object methods

        /// <summary>
        /// Each field is written only when the writer asks for its metadata. The order must match
        /// the IUndoDeserializer constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base is written first, matching the deserialising constructor, which calls
            // base(reader) before reading its own fields.
            base.Serialize(writer);
            if (writer.ShouldSerialize(OriginalDescriptionPropertyMetadata))
            {
                writer.Write(_originalDescription);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
            {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(DefaultValueBehaviorPropertyMetadata))
            {
                writer.Write(_defaultValueBehavior);
            }
            if (writer.ShouldSerialize(OriginalDefaultValuePropertyMetadata))
            {
                writer.Write(_originalDefaultValue);
            }
            if (writer.ShouldSerialize(MinOccursPropertyMetadata))
            {
                writer.Write(_minOccurs);
            }
            if (writer.ShouldSerialize(MaxOccursPropertyMetadata))
            {
                writer.Write(_maxOccurs);
            }
            if (writer.ShouldSerialize(NillablePropertyMetadata))
            {
                writer.Write(_nillable);
            }
        }

        #endregion

        #region Load Methods

        /// <summary>
        /// Plain properties are loaded straight into fields, bypassing undo and change events. The
        /// default value is kept either as a child element, which InnerLoadChildren loads, or as an
        /// attribute string that is parsed into an expression.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // These reads store whatever the loader returns, without normalisation or
            // InitializeDefaultValues. A saved file therefore restores the exact saved text,
            // including a missing MinOccurs if the loader reports none.
            this._originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
            this._originalName = loader.GetString(OriginalNamePropertyMetadata);
            this._defaultValueBehavior = loader.GetEnum<DefaultValueBehavior>(DefaultValueBehaviorPropertyMetadata);
            this._minOccurs = loader.GetString(MinOccursPropertyMetadata);
            this._maxOccurs = loader.GetString(MaxOccursPropertyMetadata);
            this._nillable = loader.GetBoolean(NillablePropertyMetadata);
            // The deferred lambda reads the attribute from loader only when it runs, so the loader
            // must still answer GetString at that point.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata))
            {
                // Parsing is deferred through ExecuteDuringLoadOrImport, presumably until the rest
                // of the model is loaded and the expression can be compiled in context.
                ExecuteDuringLoadOrImport(() => SetOriginalDefaultValue(loader.GetString(OriginalDefaultValuePropertyMetadata)));
            }
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            // Six plain attributes are each written only when ShouldSave agrees. The original
            // default value comes last because its form depends on the element setting.
            if (saver.ShouldSave(this, OriginalDescriptionPropertyMetadata))
            {
                saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, DefaultValueBehaviorPropertyMetadata))
            {
                saver.AddAttribute(DefaultValueBehaviorPropertyMetadata, _defaultValueBehavior);
            }
            if (saver.ShouldSave(this, MinOccursPropertyMetadata))
            {
                saver.AddAttribute(MinOccursPropertyMetadata, _minOccurs);
            }
            if (saver.ShouldSave(this, MaxOccursPropertyMetadata))
            {
                saver.AddAttribute(MaxOccursPropertyMetadata, _maxOccurs);
            }
            if (saver.ShouldSave(this, NillablePropertyMetadata))
            {
                saver.AddAttribute(NillablePropertyMetadata, _nillable);
            }
            // The default value is saved as an attribute only when element form is off.
            // SaveChildren covers the element form, so exactly one of the two writes it.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata) && saver.ShouldSave(this, OriginalDefaultValuePropertyMetadata))
            {
                // In attribute form the expression object itself is handed to AddAttribute, which
                // turns it into the attribute value.
                saver.AddAttribute(OriginalDefaultValuePropertyMetadata, _originalDefaultValue);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);


            // This is the element form of OriginalDefaultValue. It matches the attribute-form
            // fallback in LoadPropertyAttributes.
            if (loader.LoadExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata))
            {
                // Loads the child into the original default value collection index. The child then
                // arrives through AddExpression, which sets the field and raises
                // OnAfterChildAdded.
                loader.LoadChildren(this, OriginalDefaultValuePropertyDescriptor.CollectionIndex);
            }
        }

        #endregion

        #region Save Methods

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // This is the counterpart of the attribute branch in SavePropertyAttributes.
            if (saver.SaveExpressionOrSQLExpressionAsElement(OriginalDefaultValuePropertyMetadata) && saver.ShouldSave(this, OriginalDefaultValuePropertyMetadata))
            {
                // Writes the expression as a child element under the same collection index that
                // InnerLoadChildren reads back.
                saver.SaveChild(OriginalDefaultValuePropertyMetadata, OriginalDefaultValuePropertyDescriptor.CollectionIndex, OriginalDefaultValue);
            }
        }

        #endregion

        #region Merge methods

        /// <summary>
        /// Events are raised only for properties the merge actually set. The setters already raise
        /// them on change, so this covers properties written without going through the setters.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // The base properties are handled first. Then the seven own properties are checked in
            // the same order as elsewhere in this class.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(OriginalDescriptionPropertyMetadata))
            {
                OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(DefaultValueBehaviorPropertyMetadata))
            {
                OnPropertyUpdate(DefaultValueBehaviorPropertyMetadata);
            }
            if (wasSet(OriginalDefaultValuePropertyMetadata))
            {
                OnPropertyUpdate(OriginalDefaultValuePropertyMetadata);
            }
            if (wasSet(MinOccursPropertyMetadata))
            {
                OnPropertyUpdate(MinOccursPropertyMetadata);
            }
            if (wasSet(MaxOccursPropertyMetadata))
            {
                OnPropertyUpdate(MaxOccursPropertyMetadata);
            }
            if (wasSet(NillablePropertyMetadata))
            {
                OnPropertyUpdate(NillablePropertyMetadata);
            }
        }

        /// <summary>
        /// Each property is either taken from the foreign object with SetReason.Merge, or recorded
        /// as skipped. The caller uses the skipped set to know which properties kept their local
        /// value.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base runs first, then the six plain properties in turn. Each one goes through
            // its internal Set method with SetReason.Merge rather than the private property
            // setters, so a changed value still records undo and raises an update.
            // OriginalDefaultValue is handled separately in MergeExpressionsAndSQLExpressions.
            base.MergeRegularProperties(skippedProperties);

            // This cast assumes the matched foreign object is the same kind.
            var foreign = (WebReferenceStructureAttribute)Match.ForeignObject;
            if (Match.SkipProperty(OriginalDescriptionPropertyMetadata))
            {
                skippedProperties.Add(OriginalDescriptionPropertyMetadata);
            }
            else
            {
                SetOriginalDescription(foreign.OriginalDescription, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(foreign.OriginalName, SetReason.Merge);
            }
            if (Match.SkipProperty(DefaultValueBehaviorPropertyMetadata))
            {
                skippedProperties.Add(DefaultValueBehaviorPropertyMetadata);
            }
            else
            {
                SetDefaultValueBehavior(foreign.DefaultValueBehavior, SetReason.Merge);
            }
            if (Match.SkipProperty(MinOccursPropertyMetadata))
            {
                skippedProperties.Add(MinOccursPropertyMetadata);
            }
            else
            {
                SetMinOccurs(foreign.MinOccurs, SetReason.Merge);
            }
            if (Match.SkipProperty(MaxOccursPropertyMetadata))
            {
                skippedProperties.Add(MaxOccursPropertyMetadata);
            }
            else
            {
                SetMaxOccurs(foreign.MaxOccurs, SetReason.Merge);
            }
            if (Match.SkipProperty(NillablePropertyMetadata))
            {
                skippedProperties.Add(NillablePropertyMetadata);
            }
            else
            {
                SetNillable(foreign.Nillable, SetReason.Merge);
            }
        }


        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            // Expressions are merged in a separate step from plain properties, because copying one
            // means mapping its references through MatchTree.
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            var foreign = (WebReferenceStructureAttribute)Match.ForeignObject;
            // The foreign expression is passed so the skip decision can take it into account, and
            // it may be null.
            if (Match.SkipProperty(OriginalDefaultValuePropertyMetadata, foreign?.OriginalDefaultValue))
            {
                skippedProperties.Add(OriginalDefaultValuePropertyMetadata);
            }
            else
            {
                // The expression is copied with references mapped from foreign to local objects.
                // The match record is then moved onto the new local copy, so later merge steps
                // find it.
                AbstractExpression.SetExpression(this, OriginalDefaultValuePropertyDescriptor, foreign.OriginalDefaultValue, obj => MatchTree.ForeignToLocal(obj));
                // The match record is moved only when the foreign side had an expression.
                // Otherwise there is no local copy to receive it.
                if(foreign.OriginalDefaultValue != null)
                {
                    OriginalDefaultValue.Match = foreign.OriginalDefaultValue.Match;
                    OriginalDefaultValue.Match.LocalObject = OriginalDefaultValue;
                }
            }
        }

        #endregion

        #region Method to handle all of the translations of all children and properties

        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            // Text resources of the default value are visited only when it exists and the kind
            // reports translation resources for this property and expression. The base resources
            // are always visited first.
            if (OriginalDefaultValue != null && this.AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, OriginalDefaultValuePropertyMetadata.Name, OriginalDefaultValue))
            {
                OriginalDefaultValue.ApplyToTextResources(action);
            }
        }

        #endregion

        #region Scope

        public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call creates a new entry that wraps this attribute in the given parent scope
            // and context.
            return new WebReferenceStructureAttributeScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Adds no entries beyond the base. It exists so CreateTopLevelScopeEntriesCache can return
        /// a cache typed to this owner.
        /// </summary>
        private sealed class WebReferenceStructureAttributeScopeCache : AbstractReferenceableStructureAttribute.AbstractReferenceableStructureAttributeScopeCache
        {
            private WebReferenceStructureAttribute Owner { get { return (WebReferenceStructureAttribute)owner; } }
            public WebReferenceStructureAttributeScopeCache(WebReferenceStructureAttribute owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

		protected sealed override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new WebReferenceStructureAttributeScopeCache(this);
        }

        /// <summary>
        /// Adds nothing to the base entry apart from a typed Owner accessor.
        /// </summary>
        private sealed class WebReferenceStructureAttributeScopeEntry : AbstractReferenceableStructureAttributeScopeEntry
        {
            private WebReferenceStructureAttribute Owner { get { return (WebReferenceStructureAttribute)OwnerObject; } }

            public WebReferenceStructureAttributeScopeEntry(ScopeEntry parent, AbstractObject context, WebReferenceStructureAttribute owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion

        #region Kind

        /// <summary>
        /// Describes this object type to the model. TagName is the element name used when saving,
        /// and both factory methods use the key constructor, so loaded and merged objects skip
        /// InitializeDefaultValues.
        /// </summary>
        public sealed class Kind : AbstractReferenceableStructureAttributeKind<Kind>
        {
            public override string TagName
            {
                // This name is what identifies saved objects of this type in files, so renaming it
                // would leave existing files unreadable as this type.
                get { return "WebReferenceStructureAttribute"; }
            }
            public override string DisplayName
            {
                get { return "Structure Attribute"; }
            }
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new WebReferenceStructureAttribute(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new WebReferenceStructureAttribute(key);
            }
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // This attribute may only be placed inside a WebReferenceStructure. That is also
                // why Parent can cast without a check.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceableStructureKind<WebReferenceStructure.Kind>.Instance;
            }
            public override int HelpId
            {
                get { return 30103; }
            }

            public override bool IsSoftwareUnit
            {
                get { return true; }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.WebReferenceStructureAttribute; }
            }

            /// <summary>
            /// Pairs each descriptor with its metadata. The inherited properties come first, then
            /// the audit properties, then the web-reference ones.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LengthPropertyDescriptor, LengthPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DecimalsPropertyDescriptor, DecimalsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NameInJSONPropertyDescriptor, NameInJSONPropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);

                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DefaultValueBehaviorPropertyDescriptor, DefaultValueBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalDescriptionPropertyDescriptor, OriginalDescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalDefaultValuePropertyDescriptor, OriginalDefaultValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MinOccursPropertyDescriptor, MinOccursPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MaxOccursPropertyDescriptor, MaxOccursPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NillablePropertyDescriptor, NillablePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // This type declares no runtime properties.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Declares only the metadata collection for the kind, even though instances
                    // also report text resource and expression collections in ChildCollections.
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Registers the conversion from this kind to ReferenceStructureAttribute. The base handles
        /// the shared properties, and Convert adds the description handling.
        /// </summary>
        public sealed class FromWebReferenceStructureAttributeToReferenceStructureAttributeConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromWebReferenceStructureAttributeToReferenceStructureAttributeConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractReferenceableStructureAttributeKind<WebReferenceStructureAttribute.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractStructureAttributeKind<ReferenceStructureAttribute.Kind>.Instance; }
            }

            /// <summary>
            /// The original description survives conversion by being merged into the target
            /// Description. If the target already has text, the original comes first, then a
            /// newline, then the existing text. For example, "A" and "B" become "A\nB". An empty
            /// original leaves the target unchanged.
            /// </summary>
            public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                base.Convert(obj, converter, sourceAdditionalData, warnings);

                // The original description is read from the converter by its metadata rather than
                // from a source object, because obj is already the target.
                var originalDescription = converter.GetString(OriginalDescriptionPropertyMetadata);
                if (!StringUtils.IsEmpty(originalDescription))
                {
                    var targetAttribute = (ReferenceStructureAttribute)obj;
                    if (StringUtils.IsEmpty(targetAttribute.Description))
                    {
                        // An empty target Description is replaced outright, so no leading newline
                        // is added.
                        targetAttribute.Description = originalDescription;
                    }
                    else
                    {
                        targetAttribute.Description = originalDescription + Environment.NewLine + targetAttribute.Description;
                    }
                }
            }
        }

        #endregion

        #region Presentation

        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            // Returns the base metadata for Description, not OriginalDescription, because the
            // user-editable text lives there.
            get { return GetDescriptionPropertyMetadata(); }
        }

        /// <summary>
        /// This joins the two descriptions the same way as the conversion: the original first, then
        /// a newline, then the user description. Whichever one is empty is left out.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                if (StringUtils.IsEmpty(OriginalDescription))
                {
                    return Description;
                }

                if (StringUtils.IsEmpty(Description))
                {
                    return OriginalDescription;
                }

                return OriginalDescription + Environment.NewLine + Description;
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The first call comes from inside the type lock in PropertyCollection. The list
                // mixes the inherited DefaultValue descriptor with the seven specific ones.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                    {
                        OriginalNamePropertyDescriptor,
                        DefaultValuePropertyDescriptor,
                        DefaultValueBehaviorPropertyDescriptor,
                        OriginalDescriptionPropertyDescriptor,
                        OriginalDefaultValuePropertyDescriptor,
                        MinOccursPropertyDescriptor,
                        MaxOccursPropertyDescriptor,
                        NillablePropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes every instance share one lock, so the lazily built
                // lists are built once even when called from several threads.
                lock (typeof(WebReferenceStructureAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>()
                                                          {
                                                              DescriptionPropertyDescriptor,
                                                              
                                                              NamePropertyDescriptor,
                                                              LabelPropertyDescriptor,
                                                              TypePropertyDescriptor,
                                                              LengthPropertyDescriptor,
                                                              DecimalsPropertyDescriptor,
                                                              IsMandatoryPropertyDescriptor,
                                                              NameInJSONPropertyDescriptor
                                                          };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // Inherited descriptors go first and specific ones second, before
                        // CustomizePropertiesOrder rearranges them.
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // The order is customised after both lists are combined, so the specific
                        // properties can be placed among the inherited ones.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        /// <summary>
        /// Clearing Decimals and Length resets these inherited properties to empty for this kind of
        /// attribute.
        /// </summary>
        internal void FixProperties()
        {
            // Each value is passed as string.Empty through the base setters SetDecimals and
            // SetLength, not written to fields directly.
            SetDecimals(string.Empty);
            SetLength(string.Empty);
        }

        protected override MergeId InnerGetMergeId()
        {
            // Attributes are matched across merges by OriginalName. When several siblings share
            // it, the position among those siblings is added to keep the ids distinct. For
            // example, the second of three attributes named "item" gets the base id with 1
            // appended. Reordering those siblings therefore changes their merge ids.
            var siblings = Parent.Attributes.Where(attr => attr.OriginalName == OriginalName);
            // The sibling filter always includes this attribute, so there is at least one match.
            if (siblings.IsSingle())
            {
                // A unique OriginalName keeps the plain base id, so adding a second sibling with
                // the same name changes the ids of both.
                return base.InnerGetMergeId();
            }
            return base.InnerGetMergeId().Append(siblings.IndexOf(this));
        }

        #region Name and Label

        internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
        {
            if (prop == DefaultValuePropertyDescriptor)
            {
                // Places DefaultValue in the Advanced group next to the web-reference properties,
                // which all use that group.
                return "Advanced";
            }

            return base.GetPropertyGroupOverride(prop);
        }

        #region Read only

        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            // Label is editable even when the base class would lock it.
            if (prop == LabelPropertyDescriptor)
            {
                return false;
            }

            // A compound type has no single default value, so DefaultValue is locked whatever
            // MinOccurs and Nillable are. This check must come before the MinOccurs/Nillable rule
            // below, which could otherwise unlock it.
            if (prop == DefaultValuePropertyDescriptor && Type is ICompoundType)
            {
                return true;
            }

            if (prop == DefaultValueBehaviorPropertyDescriptor || prop == DefaultValuePropertyDescriptor)
            {
				// DefaultValue and DefaultValueBehavior are editable only when the field can be
				// left out (MinOccurs is exactly "0") or sent as nil (Nillable is true). A value
				// like "00" or " 0" counts as not "0", because this is a plain string comparison.
				return MinOccurs != "0" && !Nillable;
            }
            return base.PropertyIsReadOnly(prop);
        }

        #endregion

        #region Default value

        AbstractType IObjectWithDefaultValue.Type
        {
            // Exposes the attribute's own Type for default value handling.
            get { return Type; }
        }

        #endregion

        #region Verification

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            // The base checks run first, then the behaviour-specific warnings below, each attached
            // to the DefaultValueBehavior descriptor.
            base.InnerVerify(addMessage);
            // The warnings apply these rules. SendDefaultNilAsXsiNil needs Nillable to be true.
            // SendAsNil needs MinOccurs to be exactly "0". A new attribute gets SendAsNil with
            // MinOccurs "1", so by default it raises the SendAsNil warning until one of the two is
            // changed. Other behaviours are not checked here.
            switch (DefaultValueBehavior)
            {
                case DefaultValueBehavior.SendDefaultNilAsXsiNil:
                    if (!Nillable)
                    {
                        // The message is given the behaviour name, the Nillable display name and
                        // Nillable's current value as text.
                        addMessage(new VerifyMessage(this, DefaultValueBehaviorPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_DefaultValueBehavior,
                                                     DefaultValueBehavior.SendDefaultNilAsXsiNil.DisplayName(), NillablePropertyDescriptor.GetDisplayName(this),
                                                     NillablePropertyDescriptor.GetStringRepresentation(this, Nillable, false)));
                    }
                    break;
                case DefaultValueBehavior.SendAsNil:
                    // This is a plain string comparison, so "00" or a null MinOccurs also triggers
                    // the warning.
                    if (MinOccurs != "0")
                    {
                        // The message is given the behaviour name, the MinOccurs display name and
                        // the raw MinOccurs text, which may be null.
                        addMessage(new VerifyMessage(this, DefaultValueBehaviorPropertyDescriptor, VerifyMessageId.InvalidPropertyValue_DefaultValueBehavior,
                                                     DefaultValueBehavior.SendAsNil.DisplayName(), MinOccursPropertyDescriptor.GetDisplayName(this),
                                                     MinOccurs));
                    }
                    break;
            }
        }

        #endregion
        #endregion
    }
}
