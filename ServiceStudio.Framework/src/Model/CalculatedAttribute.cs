/*
 * Represents one calculated column of a CombineSources operation. It holds a name, a Value
 * expression, a data type derived lazily from that expression, and the remembered name of a lost
 * type so the type can be rebound later. Every write goes through a private setter that takes the
 * write lock, records the old value with Operations.CreateChangeField, assigns the field and
 * raises a property update. Child AttributeReference and metadata objects live in
 * AttributesInPreview and Metadata; both start as shared empty placeholders and are replaced by
 * owned collections on first add or during load. The Type is a cache: InvalidateType clears
 * TypeValueIsValid, and a later Type read or RefreshCacheProperties recomputes it from Value.Type.
 * Loading, saving, undo serialization, merging and scope lookup each read or write these same
 * fields.
 */
#region Auto-generated classes for CalculatedAttribute
#pragma warning disable CS0169 // The field is never used

// ReSharper disable UseNameofExpressionForPartOfTheString

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public sealed partial class CalculatedAttribute : AbstractObject,
        BridaNia.Model.Logic.Aggregates.ICalculatedAttribute,
        IReferedInScope,
        IReferedByName,
        IAttributeReferenceProvider,
        IObjectWithWritableName,
        IObjectWithPropertiesReferedByName,
        IReferer,
        IParent<AttributeReference>,
        IParent<AbstractMetadata>
    {
        /// <summary>
        /// Starts as a shared empty placeholder. It is swapped for an owned collection either by
        /// Initialize on the first AddChild or by InitializeCollectionDuringLoad.
        /// </summary>
        private ISSCollection<AttributeReference> _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
        /// <summary>
        /// An ordered sequence. Like _attributesInPreview, it begins as an empty placeholder until
        /// the first add or the load-time initialization replaces it.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private string _name;
        /// <summary>
        /// The single child expression of the Value collection. Its Type.Type is what CalculateType
        /// returns as this attribute's data type.
        /// </summary>
        private AbstractExpression _value;
        /// <summary>
        /// Cached data type, trusted only while _typeValueIsValid is true. SetType also registers
        /// this object as a referer of the assigned type and unregisters it from the previous one.
        /// </summary>
        private AbstractType _type;
        /// <summary>
        /// Remembers a type reference that was lost, so Rebind and InnerRefreshState can restore
        /// it. SetType clears it whenever a non-null type is assigned, and ValidateProperties
        /// expects Type to be unset while it is present.
        /// </summary>
        private PreviousValue _previousTypeValue;
        /// <summary>
        /// When false, the next RefreshCacheProperties recomputes _type from Value. OnAfterLoad
        /// sets it true. LoadPropertyAttributes sets it from the inverse of TypeWasSkipped.
        /// </summary>
        private bool _typeValueIsValid;
        /// <summary>
        /// Per-instance cache of the Properties array. It is filled on the first read and reused
        /// afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static lists shared by every instance. They are built lazily by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Properties

        #region Name
        /// <summary>
        /// Read-only view of _name. Writes go through SetName, which normalizes the text and may
        /// change it to avoid a clash.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                return _name;
            }
        }

        // Internal setter of the property.
        public void SetName(string value)
        {
            // The PropertyChanged reason makes the private SetName run NameClash, so the stored
            // name can differ from the requested one.
            SetName(value, SetReason.PropertyChanged);
        }

        // We also need to explicit implement ICalculatedAttribute one
        // since it has the same return type but a different signature
        string BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.Name
        {
            get
            {
                return Name;
            }

            set
            {
                SetName(value);
            }
        }

        System.Collections.Generic.IEnumerable<string>
        BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }
        #endregion

        #region Value
        public ServiceStudio.Expressions.AbstractExpression Value
        {
            get
            {
                return _value;
            }
        }

        /// <summary>
        /// Internal setter of the property
        /// </summary>
        /// <param name="value">The expression</param>
        public void SetValue(string value)
        {
            // The string is handed to AbstractExpression.SetExpression together with
            // ValuePropertyDescriptor instead of being stored in _value here. The expression child
            // then arrives through AddExpression.
            AbstractExpression.SetExpression(this, ValuePropertyDescriptor, value);
        }

        // We also need to explicit implement ICalculatedAttribute one
        // since it has the same return type but a different signature
        BridaNia.Model.IExpression BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.Value
        {
            get
            {
                return Value;
            }
        }

        void BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.SetValue(string value)
        {
            SetValue(value);
        }

        // Indicates in which collections this expression exists
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                // Value is the only expression collection this object exposes.
                yield return ValueCollectionMetadata;
            }
        }

        // Returns the child expression for a specific collection.
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            // Value
            if (expressionIndex == ValuePropertyDescriptor.CollectionIndex)
            {
                return Value;
            }
            return base.GetExpression(expressionIndex);
        }

        // Handles the addition of a child expression
        protected sealed override void AddExpression(AbstractExpression child)
        {
            // Descriptors are object instances, not constants, so each case uses a when-guard
            // comparing the child's property descriptor to ValuePropertyDescriptor.
            switch (child.AssociatedProperty.AsPropertyDescriptor)
            {
                // Value
                case var _ when child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor:
                    // Value holds at most one expression. Adding a second one while the first is
                    // still set trips this debug check.
                    DebugExtensions.MustNotBeSet(Value);
                    // Uses the private SetValue, so the change is recorded for undo and
                    // ValuePropertyMetadata is raised unless SkipPropertyUpdate suppresses it.
                    SetValue(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    break;
                default:
                    base.AddExpression(child);
                    break;
            }
        }

        // Handles the removal of a chlid expression
        protected sealed override void RemoveExpression(AbstractExpression child)
        {
            switch (child.AssociatedProperty.AsPropertyDescriptor)
            {
                // Value
                case var _ when child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor:
                    // Removal expects a current Value, then clears _value to null through the same
                    // recorded setter path.
                    DebugExtensions.MustBeSet(Value);
                    SetValue(null, SetReason.PropertyChanged);
                    break;
                default:
                    base.RemoveExpression(child);
                    break;
            }
        }

        // Gets the collection to which this collection belongs
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            switch (child.AssociatedProperty.AsPropertyDescriptor)
            {
                // Value
                case var _ when child.AssociatedProperty.AsPropertyDescriptor == ValuePropertyDescriptor:
                    return ValueCollectionMetadata;
                default:
                    return base.GetExpressionCollectionId(child);
            }
        }

        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            switch (exprProperty.AsPropertyDescriptor)
            {
                // Value
                case var _ when exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor:
                    // Mandatory checks for Value are delegated to the descriptor. Other expression
                    // properties fall through to the base class.
                    ValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    break;
                default:
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                    break;
            }
        }

        // Name of the member variable that holds the value.
        private static readonly Func<CalculatedAttribute, AbstractExpression>
        _valueGetter = (CalculatedAttribute obj) => obj._value;

        // Name of the member variable that holds the value.
        private static readonly Func<CalculatedAttribute, bool>
        _typeValueIsValidGetter = (CalculatedAttribute obj) => obj._typeValueIsValid;
        #endregion

        #region Type

        /// <summary>
        /// Specifies the data type of the Calculated Attribute.
        /// </summary>
        public AbstractType Type
        {
            get
            {
                // Refreshes the cached type only when the owning ESpace allows it and the lock on
                // typeof(Command) can be taken at once. Monitor.TryEnter does not wait, so if
                // another thread holds that lock, _type is returned as is and may still be stale.
                if (OwnerESpace.CanRefreshCachePropertiesNow && Monitor.TryEnter(typeof(Command)))
                {
                    try
                    {
                        RefreshCacheProperties();
                    }
                    finally
                    {
                        // Runs only inside the branch where TryEnter succeeded, so the lock is
                        // released only when it was acquired.
                        Monitor.Exit(typeof(Command));
                    }
                }
                return _type;
            }
            // Private: callers outside this class cannot assign Type directly. It is set by the
            // descriptor lambda, RefreshCacheProperties, Rebind and InnerRefreshState, all with
            // the PropertyChanged reason.
            private set
            {
                SetType(value, SetReason.PropertyChanged);
            }
        }

        // We also need to explicit implement ICalculatedAttribute one
        // since it has the same return type but a different signature
        BridaNia.Model.Types.ITypeSignature
        BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.DataType
        {
            get
            {
                return Type;
            }
        }

        // Added to support revert type functionality
        #region PreviousTypeValue
        public PreviousValue PreviousTypeValue
        {
            get
            {
                return _previousTypeValue;
            }
            private set
            {
                SetPreviousTypeValue(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #endregion

        #region Parent
        public DataSetOperations.CombineSources Parent
        {
            get
            {
                // Kind.IsAllowedInKind accepts only a CombineSources parent kind, which matches
                // this cast.
                return (DataSetOperations.CombineSources)GetParent();
            }
        }

        private Nodes.AbstractDataSet ParentDataSet
        {
            get
            {
                // Walks three parent links up from this attribute to reach the dataset node. It is
                // used to report renames in RefreshState.
                return Parent.Parent.Parent;
            }
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return AbstractObjectKind<CalculatedAttribute.Kind>.Instance;
            }
        }
        #endregion

        #endregion

        #region OO-Related Code

        #region Visitors
        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives the CombineSources parent together with this attribute.
            action.Execute<CalculatedAttribute>(Parent, this);
        }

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

        #region Reflection-based Properties

        // Returns the properties of this object.
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Built once per instance: the base properties first, then Name, Value, Type
                    // and PreviousTypeValue. ToArray fixes the list, so every later read returns
                    // the same array.
                    properties = CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] { NamePropertyDescriptor, ValuePropertyDescriptor, TypePropertyDescriptor, PreviousTypeValuePropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// You can call this method to obtain a specific property.
        /// </summary>
        /// <param name="name">The name of the property</param>
        /// <returns>The property</returns>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Own descriptors are matched by exact name before falling back to the base lookup.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == ValuePropertyDescriptor.Name)
            {
                return ValuePropertyDescriptor;
            }
            if (name == TypePropertyDescriptor.Name)
            {
                return TypePropertyDescriptor;
            }
            if (name == PreviousTypeValuePropertyDescriptor.Name)
            {
                return PreviousTypeValuePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            ValuePropertyDescriptor.Validate(this, addMessage);
            // A non-null PreviousTypeValue means the type reference was lost. The error is
            // reported only when the Type property is visible to the user.
            if (PreviousTypeValue != null && PropertyIsUserVisible(TypePropertyDescriptor))
            {
                // PreviousTypeValue and Type are not both set: SetType clears the previous value
                // whenever a type is assigned.
                DebugExtensions.MustNotBeSet(Type);
                // The message carries the Type display name and the name under which the lost type
                // was referenced, e.g. the old type name the user must restore.
                addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new[] { TypePropertyDescriptor.GetDisplayName(this), PreviousTypeValue.PreviousNameUsedInReference }));
            }
        }
        #endregion

        #region Collection-Related Code
        #region Accessors for Child Collections
        /// <summary>
        /// We use the naming convention GetCollections&lt;Type&gt;
        /// to help the inference of the return types in the code generator.
        /// </summary>
        /// <typeparam name="Type"></typeparam>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The results come from an iterator, so nothing runs until the caller enumerates them.
            // For IIntermediateObject this variant also yields AttributesInPreview, unlike the
            // direct variant, because such objects may lie deeper under the attribute references.
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return AttributesInPreviewCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else
            {
                // Any other type yields no collection. The check call runs only as a side effect
                // when the sequence is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// We use the naming convention GetCollectionsDirect&lt;Type&gt;
        /// to help the inference of the return types in the code generator.
        /// </summary>
        /// <typeparam name="Type"></typeparam>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same mapping as the non-direct variant, except that IIntermediateObject yields only
            // Metadata, since only immediate children are considered.
            if (typeof(Type) == typeof(AttributeReference))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesInPreviewCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion

        public ISSCollection<AttributeReference> AttributesInPreview
        {
            get
            {
                return _attributesInPreview;
            }
            private set
            {
                // A change is recorded only when the reference really differs. CreateChangeField
                // runs before the assignment so the old collection is captured for undo.
                if (_attributesInPreview != value)
                {
                    Operations.CreateChangeField(this, _attributesInPreviewGetter, _attributesInPreviewSetter);
                    _attributesInPreview = value;
                }
            }
        }

        // Name of the member variable that holds the value.
        private static readonly Func<CalculatedAttribute, ISSCollection<AttributeReference>>
        _attributesInPreviewGetter = (CalculatedAttribute obj) => obj._attributesInPreview;

        private static readonly Action<CalculatedAttribute, ISSCollection<AttributeReference>>
        _attributesInPreviewSetter = (CalculatedAttribute obj, ISSCollection<AttributeReference> val) => obj._attributesInPreview = val;

        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                // Same pattern as AttributesInPreview: the old sequence is recorded before
                // replacement, and assigning the same instance records nothing.
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        // Name of the member variable that holds the value.
        private static readonly Func<CalculatedAttribute, ISSSequence<AbstractMetadata>>
        _metadataGetter = (CalculatedAttribute obj) => obj._metadata;

        private static readonly Action<CalculatedAttribute, ISSSequence<AbstractMetadata>>
        _metadataSetter = (CalculatedAttribute obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

        #region Merge

        // Marks the children of the same type as merged.
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Match.ForeignObject is the counterpart from the model being merged in. The cast
            // relies on matched objects having the same kind.
            CalculatedAttribute other = (CalculatedAttribute)Match.ForeignObject;
            // The order is merged only when the property is not skipped. MergeOrderWith returns
            // true when it changed the order, and only then is a ChildMoved update raised.
            if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex) &&
                Metadata != null && Metadata.MergeOrderWith(other.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        #endregion

        #region Collection Metadata Accessors
        // Name of the member variable that holds the value.
        private static readonly Action<CalculatedAttribute, AbstractExpression>
        _valueSetter = (CalculatedAttribute obj, AbstractExpression val) => obj._value = val;

        // Collections of children.
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Fixed order of child collections, with Value exposed last as a single-element
                // collection.
                yield return TextResourcesCollectionMetadata;
                yield return AttributesInPreviewCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }
        /// <summary>
        /// Collection descriptor for AttributesInPreview, whose children must be of the exact
        /// AttributeReference kind.
        /// </summary>
        public static readonly CollectionMetadata
            AttributesInPreviewCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributesInPreview, null, false, false, false, false, false, false, false, null, "All", false, typeof(AttributeReference.Kind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Collection descriptor for Metadata, which accepts any AbstractMetadataKind.
        /// </summary>
        public static readonly CollectionMetadata
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        // Indicates if a certain collection allows children of a certain kind
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                // AttributesInPreview
                case var _ when (collectionIndex == AttributesInPreviewCollectionMetadata.CollectionIndex):
                    // AttributesInPreview requires the exact AttributeReference kind, while the
                    // other collections accept any subtype kind. Each case also asks the child
                    // kind whether it may be placed in this object.
                    return childKind == AbstractObjectKind<AttributeReference.Kind>.Instance && childKind.IsAllowedIn(this);
                // Metadata
                case var _ when (collectionIndex == MetadataCollectionMetadata.CollectionIndex):
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                // Value
                case var _ when (collectionIndex == ValuePropertyDescriptor.CollectionIndex):
                    return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        // Returns a collection given its identifier, or nil if the
        // collection is not present.
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                // AttributesInPreview
                case var _ when (collectionIndex == AttributesInPreviewCollectionMetadata.CollectionIndex):
                    return _attributesInPreview;
                // Metadata
                case var _ when (collectionIndex == MetadataCollectionMetadata.CollectionIndex):
                    return _metadata;
                // Value
                case var _ when (collectionIndex == ValuePropertyDescriptor.CollectionIndex):
                    // Value is not stored in a collection field, so it is wrapped as a sequence on
                    // each request.
                    return Value.ToSSSequence();
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        // This function is used during loading to create the
        // collections before instances are added. This is necessary for
        // performance, especially in C5.
        internal sealed override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                // AttributesInPreview
                case var _ when (collectionIndex == AttributesInPreviewCollectionMetadata.CollectionIndex):
                    // With the feature flag off, the field must still be the read-only placeholder
                    // at this point. With it on, a writable collection is also accepted when the
                    // index may hold system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_attributesInPreview.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // The usual case: replace the placeholder with an owned collection sized to
                    // the capacity the loader requested.
                    if (_attributesInPreview.IsEmpty())
                    {
                        _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty collection at load time may only hold system-structure
                        // objects. They are copied into a new collection sized for both, e.g.
                        // capacity 5 plus 2 existing items gives 7.
                        DebugExtensions.MustBeTrue(_attributesInPreview.All(x => x.FromSystemStructure));

                        var conversionCollection = _attributesInPreview;
                        _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity + conversionCollection.Count);
                        _attributesInPreview.AddAll(conversionCollection);
                    }
                    break;
                // Metadata
                case var _ when (collectionIndex == MetadataCollectionMetadata.CollectionIndex):
                    // Mirrors the AttributesInPreview branch for the Metadata sequence, using
                    // CreateSSSequence so order is kept.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                        var conversionCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + conversionCollection.Count);
                        _metadata.AddAll(conversionCollection);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        // Returns true if a collection is empty, false otherwise. This
        // is more performant than creating a collection always if it does
        // not exist before.
        public sealed override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                // AttributesInPreview
                case var _ when (collectionIndex == AttributesInPreviewCollectionMetadata.CollectionIndex):
                    // Checks the current field without creating a collection. For Value, emptiness
                    // means the expression is null.
                    return AttributesInPreview.IsEmpty();
                // Metadata
                case var _ when (collectionIndex == MetadataCollectionMetadata.CollectionIndex):
                    return Metadata.IsEmpty();
                // Value
                case var _ when (collectionIndex == ValuePropertyDescriptor.CollectionIndex):
                    return Value == null;
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #region Collection Methods

        #region AttributesInPreview

        // Adds a child to the AttributesInPreview
        void IParent<AttributeReference>.AddChild(AttributeReference child, bool isLazyLoading)
        {
            // Initialize turns the shared placeholder into an owned collection on the first add.
            // The swap and the Add both happen inside DoModelChangeAffectingScopeCaches, so scope
            // caches treat them as one model change.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                AttributesInPreview = AttributesInPreview.Initialize(this, AttributesInPreviewCollectionMetadata);
                // AndCheckResult asserts that Add reported success.
                DebugExtensions.AndCheckResult(AttributesInPreview.Add(child));
            });
            // Child hooks run first, then the collection update. OnAfterCollectionUpdate turns
            // that update into a structural notification to the parent's consumer.
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes a child from the AttributesInPreview
        void IParent<AttributeReference>.RemoveChild(AttributeReference child)
        {
            int IndexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.AndCheckResult(AttributesInPreview.Remove(child));
            });
            // Signals ChildDeleted after the removal so OnAfterCollectionUpdate notifies the
            // parent consumer of a structural change.
            OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, IndexInParent);
        }

        // Called when the AttributesInPreview has been updated
        void IParent<AttributeReference>.OnChildUpdate(AttributeReference child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A child update is forwarded with the original change details.
            // OnAfterCollectionUpdate then sends the parent a non-structural notification (false).
            OnCollectionUpdate(AttributesInPreviewCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // Returns the collection given the child's value
        CollectionMetadata IParent<AttributeReference>.GetChildCollectionMetadata(AttributeReference child)
        {
            return AttributesInPreviewCollectionMetadata;
        }

        // Returns the collection given the child's value
        ISSCollection<AttributeReference> IParent<AttributeReference>.GetChildCollection(AttributeReference child)
        {
            return AttributesInPreview;
        }
        #endregion

        #region Metadata

        // Adds a child to the Metadata
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Same first-add initialization as AttributesInPreview, using the Metadata
                // sequence.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        // Removes a child from the Metadata
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal so OnAfterChildRemoved receives the position the
            // child had. AndCheckResult asserts the child was found.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removes by the index found above rather than by searching the sequence again.
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        // Called when the Metadata has been updated
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        // Returns the collection given the child's value
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        // Returns the collection given the child's value
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion

        /// <summary>
        /// Gets the collection for a child object given the kind of the child.
        /// This is usefull when you don't have a reference to the child, such as
        /// when verifying the children kinds.
        /// </summary>
        /// <param name="kind">The kind of the child object</param>
        /// <returns>The collection metadata for the specified child kind</returns>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // AttributesInPreview
            if (kind == AbstractObjectKind<AttributeReference.Kind>.Instance)
            {
                return AttributesInPreviewCollectionMetadata;
            }
            // Metadata
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #endregion
        #endregion
        #endregion

        #region ICalculatedAttribute
        /// <summary>
        /// Creates and add a metadata to the metadata list.
        /// </summary>
        /// <typeparam name="T">The metadata type</typeparam>
        /// <param name="name">The name of the metadata</param>
        /// <param name="managedBy">The extension that manages this metadata.</param>
        /// <returns>The metadata instance</returns>
        T BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates the metadata through ModelFactory with this attribute as its parent, the
            // given name and the managing extension.
            return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        // We also need to explicit implement ICalculatedAttribute one
        // since it has the same return type but a different signature
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata>
        BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.Metadata
        {
            get
            {
                // The wrapper reads Metadata through a lambda on each access, so it follows the
                // field after the placeholder is replaced.
                return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource>
        BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.TextResources
        {
            get
            {
                // When there are no text resources, the result is an empty enumeration rather than
                // null.
                System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        void BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the API culture enum to a CultureInfo before calling the shared translation
            // method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.Logic.Aggregates.ICalculatedAttribute.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion

        #region IReferedInScope

        /// <summary>
        /// This is called by ScopeEntry when the object it points to has it's name changed and there are
        /// potential references to it in matched scope caches. This method will trigger the parent consumer to checks,
        /// update cache status and check validity (notifying hosts and refreshing inspectors).
        /// </summary>
        void Interfaces.IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers()
        {
            // A rename of this attribute invalidates the top-level scope caches kept by the parent
            // CombineSources.
            Parent.InvalidateTopLevelScopeEntriesCaches();
        }
        #endregion

        #region IScopeSpecifier
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // With no context there is nothing to compare against, so the attribute stays visible.
            if (context == null)
                return false;

            // Hidden from itself, from anything nested inside it and from any join condition, so
            // an expression cannot reference its own result and a join cannot use a calculated
            // column.
            if (context == this ||                      // Avoid self-reference
                context.FindParent<CalculatedAttribute>() == this || // Do not see items inside the calculate attribute
                context.IsOrIsInside<JoinCondition>())          // The attribute cannot be used in the join
                return true;

            // Group-by and aggregate attributes always see calculated attributes, before the
            // operation-root check below is applied.
            if (context.IsOrIsInside<GroupByAttribute>() || context.IsOrIsInside<AggregateAttribute>())
            {
                return false;
            }

            // Otherwise visible only from contexts whose table operation shares this parent's
            // local scope root. A context outside any table operation, or under an operation with
            // a different root, gets true and does not see it.
            ITableOperation tableOperation = context.FindParentOrSelf<ITableOperation>();
            return tableOperation == null || (tableOperation.GetLocalScopeRootOperation() != Parent.GetLocalScopeRootOperation());
        }
        #endregion

        #region IDataTableAttribute
        /// <summary>
        /// AttributesInPreview exposed as a read-only enumeration.
        /// </summary>
        public IEnumerable<AttributeReference> PreviewAttributes { get { return AttributesInPreview; } }
        #endregion

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // Only preview-attribute updates reach the consumer. Created, deleted or moved
            // children count as structural (true), while a plain ChildUpdated passes false.
            if (collection == AttributesInPreviewCollectionMetadata)
            {
                Parent.NotifyConsumerOfViewUpdate(reason != UpdateReason.ChildUpdated);
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // A new Value expression may have a different type, so the cached Type is marked
            // invalid for recomputation.
            if (wasSet(ValuePropertyMetadata))
            {
                InvalidateType();
            }

            // Inform all Preview type target references, that the real type of the value expression was modified, and the instance cannot keep the same value;
            foreach (var attrRef in AttributesInPreview)
            {
                attrRef.IncreaseViewGeneration();
            }

            // The consumer view is refreshed only when at least one preview attribute is visible.
            if (AttributesInPreview.Any(attrRef => attrRef.IsVisible))
            {
                Parent.NotifyConsumerOfViewUpdate(false);
            }

            // A name change is reported to the owning dataset, which tracks internal objects
            // referred to in scope.
            if (wasSet(NamePropertyMetadata))
            {
                ParentDataSet.OnRenameInternalObjectReferedInScope(this);
            }

            // Local handling comes before the base refresh.
            base.RefreshState(reason, wasSet, additionalDataGetter);
        }

        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);
            // After the base update, DataTable is told that this attribute's defining expression
            // changed.
            if (metadata == ValuePropertyMetadata)
            {
                DataTable.OnAttributeExpressionDefinitionChanged(this);
            }
        }


        #region Auxiliary
        /// <summary>
        /// Returns null when there is no Value or the expression has no resolved type. Otherwise it
        /// returns the inner type, e.g. an expression typed as Integer yields the Integer
        /// AbstractType.
        /// </summary>
        private AbstractType CalculateType()
        {
            if (Value == null ||
                Value.Type == null)
            {
                return null;
            }
            return Value.Type.Type;
        }

        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            // Before deletion, DataTable and the dataset drop their dependencies on this
            // attribute.
            DataTable.OnDeleteOriginalAttributeDependency(this);
            Nodes.AbstractDataSet.OnDeleteInternalObjectReferedInScope(this);
        }
        #endregion

        #region Property Setters
        private static readonly Func<CalculatedAttribute, string> _nameGetter = (CalculatedAttribute obj) => obj._name;
        private static readonly Action<CalculatedAttribute, string> _nameSetter = (CalculatedAttribute obj, string val) => obj._name = val;
        private static readonly Func<CalculatedAttribute, AbstractType> _typeGetter = (CalculatedAttribute obj) => obj._type;
        private static readonly Action<CalculatedAttribute, AbstractType> _typeSetter = (CalculatedAttribute obj, AbstractType val) => obj._type = val;
        private static readonly Func<CalculatedAttribute, PreviousValue> _previousTypeValueGetter = (CalculatedAttribute obj) => obj._previousTypeValue;
        private static readonly Action<CalculatedAttribute, PreviousValue> _previousTypeValueSetter = (CalculatedAttribute obj, PreviousValue val) => obj._previousTypeValue = val;
        #endregion



        #region Property Metadata Declarations
        /// <summary>
        /// TypeWasSkipped is never a model property. It is an XML marker written when Type is not
        /// saved and read back as the inverse of _typeValueIsValid.
        /// </summary>
        public static readonly PropertyMetadata
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null),
            ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null),
            TypePropertyMetadata = new PropertyMetadata("Type", "DataType", false, string.Empty, true, true, true, true, false, true, false, false, false, false, false, false, false, true, null),
            TypeWasSkippedPropertyMetadata = new PropertyMetadata("TypeWasSkipped", null, false, string.Empty, false, false, false, false, true, false, true, false, true, true, false, true, false, true, null),
            // Added to support revert type functionality
            PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        #endregion

        #region Collection Accessors
        #region Metadata

        public static readonly CollectionMetadata
            ValueCollectionMetadata = new CollectionMetadata(CollectionIndex.Value, "Value", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);
        #endregion

        #endregion

        #region Property Descriptors
        /// <summary>
        /// Descriptor wiring getter and setter lambdas for Name. Writes go through the public
        /// SetName, so they pass through NameClash.
        /// </summary>
        public static readonly NamePropertyDescriptor<CalculatedAttribute>
            NamePropertyDescriptor = new NamePropertyDescriptor<CalculatedAttribute>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (IObject obj) => null, null),
                (CalculatedAttribute o) => NamePropertyMetadata,
                (CalculatedAttribute obj) => obj.Name,
                (CalculatedAttribute obj, string val) => obj.SetName(val));

        /// <summary>
        /// The Value descriptor has no setter lambdas. Value is stored as the child expression at
        /// CollectionIndex.Value.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<CalculatedAttribute>
            ValuePropertyDescriptor = new ExpressionPropertyDescriptor<CalculatedAttribute>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Expression, "Value", "Value", "ServiceStudio.Framework/Images/Expression.ico", null, false, false, false, true, true, false, false, (IObject obj) => null, null),
                (CalculatedAttribute o) => ValuePropertyMetadata,
                (CalculatedAttribute obj) => obj.Value,
                null,
                null,
                CollectionIndex.Value,
                ValuePropertyMetadata,
                false);

        /// <summary>
        /// Besides the type getter and setter, it gets access to PreviousTypeValue. That is how
        /// GetValueByPreviousValue and CoerceValueAndKeepPrevious can restore or keep a lost type.
        /// </summary>
        public static readonly TypePropertyDescriptor<CalculatedAttribute, AbstractType>
            TypePropertyDescriptor = new TypePropertyDescriptor<CalculatedAttribute, AbstractType>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.DataType, "Type", "Data Type", null, null, true, false, true, false, false, true, false, (IObject obj) => null, null),
                (CalculatedAttribute o) => TypePropertyMetadata,
                (CalculatedAttribute obj) => obj.Type,
                (CalculatedAttribute obj, AbstractType val) => obj.Type = val,
                (CalculatedAttribute obj) => obj.PreviousTypeValue,
                (CalculatedAttribute obj, PreviousValue val) => obj.PreviousTypeValue = val);

        /// <summary>
        /// Linked to TypePropertyDescriptor, since the previous value only has meaning for the Type
        /// property.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<CalculatedAttribute>
            PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<CalculatedAttribute>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, (IObject obj) => null, null),
                (CalculatedAttribute o) => PreviousTypeValuePropertyMetadata,
                (CalculatedAttribute obj) => obj.PreviousTypeValue,
                TypePropertyDescriptor);
        #endregion

        #region Operations

        #region Name
        private void SetName(string value, SetReason reason)
        {
            // Normalized first, so two spellings that normalize alike compare equal below.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Only user edits go through NameClash. Merge and other reasons keep the incoming name
            // as given.
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);
            // When the normalized name equals the current one, nothing is recorded and no events
            // fire.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback gets the old and new names before the field
                    // changes, unless the ESpace has switched it off.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The old name is captured for undo before the field is overwritten.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Value
        private void SetValue(AbstractExpression value, SetReason reason)
        {
            // Compares references, so assigning the same expression instance is a no-op.
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // OnPropertyUpdate is suppressed when SkipPropertyUpdate(value) says so. The
                    // undo record is kept either way.
                    if (!SkipPropertyUpdate(value))
                    {
                        OnPropertyUpdate(ValuePropertyMetadata);
                    }
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region Type
        private void SetType(AbstractType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    // Ensure we have any change on the type (for example generic structures typed to abstract types).
                    IEnumerable<Action> extraChange = AbstractType.HandleTypeChange(this, _type, value);
                    AbstractType oldValue = _type;
                    Operations.CreateChangeField(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    // Referer bookkeeping: this attribute is added to the new type's referers and
                    // removed from the old type's, so ReferedObjects and type tracking stay in
                    // step.
                    if (_type != null)
                        _type.AddReferer(this);
                    if (oldValue != null)
                        oldValue.RemoveReferer(this);
                    // Added to support revert type functionality
                    if (value == null)
                    {
                        // The old type is remembered only when the reference was replaced, e.g.
                        // ReplaceReferences swapped the type for a non-type object, and this
                        // attribute is not a zombie. Other null assignments leave
                        // PreviousTypeValue as it was.
                        if (!IsZombie && reason == SetReason.ReferenceReplaced)
                        {
                            IReferedByName referedName = oldValue;
                            PreviousTypeValue = new PreviousValue(this, referedName);
                        }
                    }
                    else
                    {
                        // Assigning a real type ends any pending rebind.
                        PreviousTypeValue = null;
                    }
                    // Listeners see the new type before the extra actions from HandleTypeChange
                    // run.
                    OnPropertyUpdate(TypePropertyMetadata);
                    // Apply any extra changes.
                    if (extraChange != null)
                        CollectionsExtensions.Apply(extraChange, a => a());
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region PreviousTypeValue
        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old previous value is unregistered before the swap and the new one
                    // registered after it, so the ESpace tracks only the current named reference.
                    if (null != _previousTypeValue)
                        OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                    Operations.CreateChangeField(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTypeValue = value;
                    if (null != _previousTypeValue)
                        OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                finally { ExitWriteLock(); }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Convenience overload that casts the CombineSources parent to the IParent form used by
        /// the main constructor.
        /// </summary>
        public CalculatedAttribute(DataSetOperations.CombineSources parent, string name)
            : this((IParent<CalculatedAttribute>)parent, name)
        {
        }

        /// <summary>
        /// Perform any additional construction required.
        /// </summary>
        private void ExtraOnAfterInit()
        {
            // An AttributeReference is constructed with this attribute as argument on every init.
            // It is not stored here, so any attachment to AttributesInPreview happens inside that
            // constructor.
            new AttributeReference(this);
        }

        /// <summary>
        /// Called when creating or loading the object.
        /// </summary>
        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // Marks the type cache invalid, so the first Type read computes it from Value.
            InvalidateAllCacheProperties();
            ExtraOnAfterInit();
        }

        #region Constructors

        // Constructor used when loading and merging
        public CalculatedAttribute(IParent<CalculatedAttribute> parent, string name) : base(parent.AsAbstractObject)
        {
            // The placeholders must exist before SetName and OnAfterInit run, because OnAfterInit
            // creates a child through the collection machinery.
            _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // The public SetName uses the PropertyChanged reason, so a new object's name may
                // be adjusted by NameClash.
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        [ModelAPIConstructor]
        internal CalculatedAttribute(IParent<CalculatedAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key)
        {
            // Same as the public constructor, but with an explicit object key.
            _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by Kind for loading and merging. Only the placeholders are set; the fields are
        /// filled later by LoadPropertyAttributes or the merge steps.
        /// </summary>
        private CalculatedAttribute(ObjectKey key)
            : base(key)
        {
            _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public CalculatedAttribute(IUndoDeserializer reader)
            : base(reader)
        {
            _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The read order must match the fields Serialize writes for undo: name, value, type,
            // cache flag, previous type, then both collections.
            reader.Read(out _name);
            reader.Read(out _value);
            reader.Read(out _type);
            reader.Read(out _typeValueIsValid);
            reader.Read(out _previousTypeValue);
            reader.Read(out _attributesInPreview);
            // A null collection in the stream is turned back into the placeholder, so later
            // IsEmpty and Initialize calls have an object to work on.
            if (_attributesInPreview == null)
            {
                _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            }
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        #endregion

        #region Loading and Saving

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each field is written only when the serializer asks for it.
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
                writer.Write(_value);
            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write(_type);
                // The cache flag is written only for undo, matching the undo constructor.
                // Persisted data instead uses the TypeWasSkipped attribute.
                if (writer.ForUndo)
                    writer.Write(_typeValueIsValid);
            }
            // Added to support revert type functionality.
            if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
                writer.Write(_previousTypeValue);
            if (writer.ShouldSerialize(AttributesInPreviewCollectionMetadata))
                writer.Write(AttributesInPreview);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Fields are assigned directly, without setters, so loading creates no undo records
            // and fires no property events.
            _name = loader.GetString(NamePropertyMetadata);
            _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
            // Inverse of the skip marker: when TypeWasSkipped is true, the cache starts invalid
            // and the type is recomputed from Value.
            _typeValueIsValid = !loader.GetBoolean(TypeWasSkippedPropertyMetadata);
            // Added to support revert type functionality.
            _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
            // When Value is stored as an attribute string, it is parsed through SetValue inside
            // ExecuteDuringLoadOrImport. The element form is loaded as a child in
            // InnerLoadChildren.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) == false)
            {
                ExecuteDuringLoadOrImport(() => SetValue(loader.GetString(ValuePropertyMetadata)));
            }
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
            // The type is saved as a reference together with its previous-value metadata. When it
            // is not saved, TypeWasSkipped=true is written so loading marks the cache invalid.
            if (saver.ShouldSave(this, TypePropertyMetadata))
                saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type);
            else
                saver.AddAttribute(TypeWasSkippedPropertyMetadata, true);
            // Added to support revert type functionality.
            if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata) && _previousTypeValue != null && _type == null)
                saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
            // Value is written as an attribute only when it is not saved as a child element in
            // SaveChildren.
            if (!saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
                saver.AddAttribute(ValuePropertyMetadata, _value);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // The element form of Value is loaded as a child into CollectionIndex.Value and
            // arrives through AddExpression.
            if (loader.LoadExpressionOrSQLExpressionAsElement(ValuePropertyMetadata))
            {
                loader.LoadChildren(this, ValuePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(AttributesInPreviewCollectionMetadata))
                loader.LoadChildren(this, AttributesInPreviewCollectionMetadata.CollectionIndex);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(ValuePropertyMetadata) && saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.SaveChild(ValuePropertyMetadata, ValuePropertyDescriptor.CollectionIndex, Value);
            }
            if (saver.ShouldSave(this, AttributesInPreviewCollectionMetadata))
                saver.SaveChildren(this, AttributesInPreviewCollectionMetadata, AttributesInPreview.OrderBy(o => o.Key), AttributesInPreview.Count);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
        #endregion

        #region IMergingWithDifferentInstances

        /// <summary>
        /// Replaces a reference of an object by a reference to another object.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Acts only when the replaced object is the current type. A non-type replacement gives
            // null, and the ReferenceReplaced reason then makes SetType remember the old type as
            // PreviousTypeValue.
            if (_type != null && previousObject == _type)
            {
                AbstractType newType = newObject as AbstractType;
                SetType(newType, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Cleans the reference from this object to the specified referred object.
        /// </summary>
        /// <param name="previousObject">The reference to remove.</param>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Allowed only while change tracking is off. The field is cleared directly, with no
            // undo record, no referer removal and no event.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            // Clean Type
            if (_type != null && previousObject == _type)
                _type = null;
        }

        #endregion

        #region IReferer

        // Returns the objects referenced by this object.
        public override System.Collections.Generic.IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Base references first, then the type when one is set.
                foreach (var def in base.ReferedObjects)
                    yield return def;
                if (_type != null)
                    yield return _type;
            }
        }

        bool Interfaces.IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            // Stays true when there is no pending previous type or the renamed object does not
            // match it.
            bool ret = true;

            string rObjNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string rObjName = renamedObj.AsAbstractObject.Name;

            // Rebind PreviousTypeValue first, only if the the previous type value name is referencing the renamed object;
            if (PreviousTypeValue != null && rObjName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
            {
                // The pending name matches but the renamed object is not a type, so the rebind is
                // reported as failed.
                AbstractType newType = renamedObj as AbstractType;
                // Some previous reference cases may not hit an abstract type (if renamedObj is not an abstract type), so replacement cannot proceed, and so we return false;
                if (newType == null)
                {
                    ret = false;
                }
                // If the name used in the reference is the previous name and the new type is valid, replace the Type and set PreviousTypeValue to null
                else if (rObjNameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) && TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                {
                    // Example: a previous type referenced as "Order" and a renamed AbstractType
                    // referenced under that same name that passes both validity checks. Type
                    // becomes that object and the pending value is cleared.
                    Type = newType;
                    PreviousTypeValue = null;
                }
                // This replacment attempt failed
                else
                {
                    ret = false;
                }
            }
            return ret;
        }

        IEnumerable<string> Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                // Yields the single pending name, or nothing when no rebind is pending.
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }
        #endregion

        #region Merging Related Code
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // After merging, an update event is raised for each property the merge actually set.
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(ValuePropertyMetadata))
                OnPropertyUpdate(ValuePropertyMetadata);
            if (wasSet(TypePropertyMetadata))
                OnPropertyUpdate(TypePropertyMetadata);
            if (wasSet(PreviousTypeValuePropertyMetadata))
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var other = (CalculatedAttribute)Match.ForeignObject;
            // PreviousTypeValue is merged before Type. A later SetType with a real type clears it,
            // and a lost foreign type replaces it below.
            if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                SetPreviousTypeValue(other.PreviousTypeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(other.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                var otherValue = other.Type;
                // The foreign type is mapped to its local counterpart. A counterpart that is a
                // zombie counts as missing.
                var newValue = (otherValue == null ?
                                null :
                                (AbstractType)MatchTree.ForeignToLocal(otherValue));
                if (newValue != null && newValue.IsZombie)
                {
                    newValue = null;
                }
                // The other side had a type with no live local counterpart, so its name is kept as
                // PreviousTypeValue. SetType with the Merge reason then stores null without
                // overwriting that.
                if (newValue == null && otherValue != null)
                {
                    IReferedByName referedName = otherValue;
                    PreviousTypeValue = new PreviousValue(this, referedName);
                }
                SetType(newValue, SetReason.Merge);
            }
        }

        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var other = (CalculatedAttribute)Match.ForeignObject;
            // The skip check receives the other side's Value.
            if (Match.SkipProperty(ValuePropertyMetadata, other == null ? null : other.Value))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                // Copies the foreign expression, mapping each referenced foreign object to its
                // local match.
                AbstractExpression.SetExpression(this, ValuePropertyDescriptor, other.Value, obj => MatchTree.ForeignToLocal(obj));
                if (other.Value != null)
                {
                    // The new local Value shares the foreign expression's match object, and that
                    // match is pointed at the local copy so later merge steps treat them as a
                    // pair.
                    Value.Match = other.Value.Match;
                    Value.Match.LocalObject = Value;
                }
            }
        }
        #endregion

        #region Translation Support

        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            // Text resources inside Value are visited only when the kind reports that Value
            // carries translation resources.
            if (Value != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, ValuePropertyMetadata.Name, Value))
            {
                Value.ApplyToTextResources(action);
            }
        }
        #endregion

        #region Scopes

        /// <summary>
        /// The attribute takes part in scope filtering through ExcludeFromScope, but excludes
        /// nothing from the local scope itself.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // This element implements IScopeSpecifier, but does not exclude any element of the local scope;
            return false;
        }

        // Override if the object specifies a new scope
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // The scope entry reports this attribute's Type.
            return new CalculatedAttributeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CalculatedAttributeScopeCache(this);
        }

        private class CalculatedAttributeScopeEntry : AbstractObjectScopeEntry
        {
            public override AbstractType Type
            {
                // Reads Owner.Type, which may refresh the cached type before returning it.
                get { return Owner.Type; }
            }

            private CalculatedAttribute Owner
            {
                get { return (CalculatedAttribute)OwnerObject; }
            }

            public CalculatedAttributeScopeEntry(ScopeEntry parent, AbstractObject context, CalculatedAttribute owner)
                : base(parent, context, owner)
            {
            }

            /// <summary>
            /// Scope trees list these entries under the Attributes folder.
            /// </summary>
            public override string ScopeTreeFolder { get { return "Attributes"; } }
        }

        private class CalculatedAttributeScopeCache : AbstractObjectScopeCache
        {
            private CalculatedAttribute Owner
            {
                get { return (CalculatedAttribute)owner; }
            }
            public CalculatedAttributeScopeCache(CalculatedAttribute owner)
                : base(owner)
            { }

            /// <summary>
            /// Adds no entries beyond the base ones.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        #region Caching

        private bool TypeValueIsValid
        {
            get
            {
                return _typeValueIsValid;
            }
            set
            {
                // Writing false always notifies the ESpace, even when the flag was already false.
                // The field change is recorded only when the value actually differs, which makes
                // the flag undoable.
                if (!value)
                {
                    OwnerESpace.OnCachePropertyInvalidation(this);
                }
                if (value != _typeValueIsValid)
                {
                    Operations.CreateChangeField(this, _typeValueIsValidGetter, _typeValueIsValidSetter, typeof(bool));
                    _typeValueIsValid = value;
                }
            }
        }

        /// <summary>
        /// Invalidates the cached value for type.
        /// </summary>
        internal void InvalidateType()
        {
            TypeValueIsValid = false;
        }

        // Name of the member variable that holds the value.
        private static readonly Action<CalculatedAttribute, bool>
        _typeValueIsValidSetter = (CalculatedAttribute obj, bool val) => obj._typeValueIsValid = val;

        /// <summary>
        /// Invalidates all the cache properties
        /// </summary>
        internal override void InvalidateAllCacheProperties()
        {
            base.InvalidateAllCacheProperties();
            InvalidateType();
        }

        /// <summary>
        /// Returns true if any cached property is invalid.
        /// </summary>
        internal override bool HasInvalidCacheProperties
        {
            get
            {
                // True when the base has stale caches or the type cache is invalid.
                return base.HasInvalidCacheProperties || !TypeValueIsValid;
            }
        }

        /// <summary>
        /// This method is used to refresh the cached values on the properties.
        /// </summary>
        internal override void RefreshCacheProperties()
        {
            base.RefreshCacheProperties();
            // The flag is set before the type is assigned, so a Type read triggered by the update
            // events does not start another refresh.
            if (!TypeValueIsValid)
            {
                TypeValueIsValid = true;
                Type = CalculateType();
            }
        }

        /// <summary>
        /// Marks the cached type as valid once loading is complete.
        /// </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // Written directly: the type loaded from the file is taken as current, and no change
            // is recorded.
            _typeValueIsValid = true;
        }
        #endregion

        #region RefreshState
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported or merged objects start with invalid caches, so the type is recomputed from
            // the new Value.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                InvalidateAllCacheProperties();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // For imported or merged objects that are not zombies with a pending previous
                // type, the previous value is dropped if the current type is valid. Otherwise the
                // type is looked up by the previous name; a failed lookup registers it as a named
                // reference for a later rename, and a successful one clears it.
                if (PreviousTypeValue != null)
                {
                    if (!IsZombie)
                    {
                        if (Type != null)
                        {
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                }
                                else
                                {
                                    PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // The type is coerced last, keeping the previous value when coercion clears it.
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region IObjectWithWritableName
        /// <summary>
        /// True if the name is optional (e.g. iterators)
        /// </summary>
        bool Interfaces.IObjectWithWritableName.NameIsOptional
        {
            // Calculated attributes always need a name.
            get { return false; }
        }

        /// <summary>
        /// This property is used when the auto-generation property does not conform with conventions
        /// </summary>
        PropertyDescriptor Interfaces.IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }
        #endregion

        #region PropertyCollection
        /// <summary>
        /// Returns the specific properties of this object.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // Own descriptors in display order, then wrappers for the two child
                    // collections.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        ValuePropertyDescriptor,
                        TypePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(AttributesInPreviewCollectionMetadata.CollectionIndex, "AttributesInPreview"),
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Returns the properties of this object.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type object, so concurrent first reads build the shared static list
                // only once. The list is the inherited properties followed by the specific ones,
                // then reordered by CustomizePropertiesOrder.
                lock (typeof(CalculatedAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        // retrieve properties of the parent class.
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        // initialize the this object properties assuring that inherited properties are in the top of the collection
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion

        #region Features And Technologies
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            // After the base usages, ElementsMetadata is reported when any metadata child has no
            // model feature or a feature other than ElementsMetadata.
            base.InnerAddModelFeaturesUsages(addUsage);

            // Metadata
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
        #endregion

        #region Kind
        public sealed class Kind : AbstractObjectKind<CalculatedAttribute.Kind>
        {
            /// <summary>
            /// The icon is loaded once and shared by all instances of this kind.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StructureAttribute.ico");

            public override bool IsTranslationUserVisible(string propertyName, TextResourceType resType, object propertyValue)
            {
                return false;
            }

            public override string TagName
            {
                get { return "CalculatedAttribute"; }
            }

            public override string DisplayName
            {
                get { return "Calculated Attribute"; }
            }

            public override Icon Icon
            {
                get { return _icon; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Loading and merging both create a bare instance from the key. The later load or
                // merge steps fill in its fields.
                return new CalculatedAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new CalculatedAttribute(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Allowed only directly under a CombineSources operation, which the Parent cast
                // depends on.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableOperationKind<DataSetOperations.CombineSources.Kind>.Instance;
            }

            public override string DefaultName
            {
                get { return "Attribute"; }
            }

            public override string DocName
            {
                get { return "CalculatedAttribute"; }
            }

            public override bool IsTopLevelScopeEntry
            {
                // Makes the attribute a top-level scope entry, backed by the
                // CalculatedAttributeScopeCache created in CreateTopLevelScopeEntriesCache.
                get { return true; }
            }

            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                // Value is the property used by default for this kind.
                get { return CalculatedAttribute.ValuePropertyDescriptor; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.CalculatedAttribute; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Only Name, Value and Type are listed. PreviousTypeValue is left out of the
                    // kind's property set.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CalculatedAttribute.NamePropertyDescriptor, CalculatedAttribute.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CalculatedAttribute.ValuePropertyDescriptor, CalculatedAttribute.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CalculatedAttribute.TypePropertyDescriptor, CalculatedAttribute.TypePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    // Only the two object collections are listed. Value is exposed through
                    // ChildCollections, not here.
                    yield return CalculatedAttribute.AttributesInPreviewCollectionMetadata;
                    yield return CalculatedAttribute.MetadataCollectionMetadata;
                }
            }
        }
        #endregion

    }

}
#pragma warning restore CS0169 // The field is never used
#endregion
