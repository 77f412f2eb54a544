/*
 * Models one grouping column of a GroupBy dataset operation. It holds a name, a single expression
 * (OriginalAttribute), a custom name with a flag saying whether that custom name is a suffix after
 * a prefix derived from the expression, and two child collections: preview attribute references
 * and metadata. The private Set* methods record undo changes under the write lock and raise
 * property updates. Later, RefreshState and InnerRefreshState reconcile Name with CustomName and
 * CustomNameIsSuffix through RefreshName and RefreshNameCacheProperties, guarded against re-entry
 * by three instance flags. Binary undo serialization, XML load/save and merge each copy the same
 * four properties and two collections, and the expression also acts as a one-element child
 * collection.
 */
using DataSetOperations = global::ServiceStudio.Model.DataSetOperations;
using static BridaNia.Model.Enumerations.CultureExtensions;
namespace ServiceStudio.Model {
    using ServiceStudio.Common.FeatureManagement;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using OsEnumerations = BridaNia.Model.Enumerations;
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic.Aggregates;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.Expressions;
    using ServiceStudio.Expressions.ExpressionElements;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.DragDrop;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.Verify;
    using ServiceStudio.Merge;
    using ServiceStudio.UserSettings;

    public sealed partial class GroupByAttribute : AbstractObject, IGroupByAttribute, IReferedInScope, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IAttributeReferenceProvider, IObjectWithWritableName, IObjectWithCalculatedName, IParent<AbstractMetadata>, IParent<AttributeReference> {
        #region Fields

        /// <summary>
        /// Backing field for Name. It can stay null after construction by key; the Name getter
        /// computes it on first read, and OnAfterLoad fills it from the custom name fields.
        /// </summary>
        private string _name;
        /// <summary>
        /// The user-editable part of the name: either the whole name, or the text appended to the
        /// expression-derived prefix when _customNameIsSuffix is true.
        /// </summary>
        private string _customName;
        /// <summary>
        /// When true, the full name is GetNamePrefix() + _customName; when false, the full name is
        /// _customName alone.
        /// </summary>
        private bool _customNameIsSuffix;
        /// <summary>
        /// The expression whose value is grouped on. It is the only member of the OriginalAttribute
        /// expression collection and is null when no expression is set.
        /// </summary>
        private AbstractExpression _originalAttribute;
        /// <summary>
        /// Starts as a shared empty placeholder. It is swapped for a real collection owned by this
        /// object on the first AddChild or during load.
        /// </summary>
        private ISSCollection<AttributeReference> _attributesInPreview = Collections.EmptyCollection<AttributeReference>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Set while RefreshNameCacheProperties, or the expression-removed branch of
        /// InnerRefreshState, is writing the custom fields. It makes RefreshName and nested
        /// RefreshNameCacheProperties calls return at once, so a name change and a custom-field
        /// change cannot bounce back and forth.
        /// </summary>
        private bool settingName;
        /// <summary>
        /// Set only while RefreshName runs, so the SetName it calls cannot start another
        /// RefreshName through the Name getter.
        /// </summary>
        private bool refreshingName;
        /// <summary>
        /// Set by InnerRefreshState while it rebuilds the name from changed custom fields. It stops
        /// SetName's RefreshNameCacheProperties from splitting the resulting name back into
        /// CustomName and CustomNameIsSuffix.
        /// </summary>
        private bool settingNameCacheProperties;

        /// <summary>
        /// Static caches shared by all instances and built lazily on first use by Properties,
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// These field accessors are passed to Undo.Operations.CreateChangeField, so an undo record
        /// can read and write the raw field directly instead of going through the setters and their
        /// side effects.
        /// </summary>
        private static readonly Func<GroupByAttribute, string> _nameGetter = obj => obj._name;
        private static readonly Action<GroupByAttribute, string> _nameSetter = (obj, val) => obj._name = val;
        private static readonly Func<GroupByAttribute, string> _customNameGetter = obj => obj._customName;
        private static readonly Action<GroupByAttribute, string> _customNameSetter = (obj, val) => obj._customName = val;
        private static readonly Func<GroupByAttribute, bool> _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
        private static readonly Action<GroupByAttribute, bool> _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;

        /// <summary>
        /// Per-property metadata consulted by serialization (ShouldSerialize/ShouldSave), merge
        /// (SkipProperty, wasSet) and update notifications (OnPropertyUpdate).
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata OriginalAttributePropertyMetadata = new PropertyMetadata("OriginalAttribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, string.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);

        private static readonly Func<GroupByAttribute, ISSCollection<AttributeReference>> _attributesInPreviewGetter = obj => obj._attributesInPreview;
        private static readonly Action<GroupByAttribute, ISSCollection<AttributeReference>> _attributesInPreviewSetter = (obj, val) => obj._attributesInPreview = val;
        private static readonly Func<GroupByAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<GroupByAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Collection metadata for the two child collections. Each instance identifies its
        /// collection in loading, saving, merge and OnCollectionUpdate calls.
        /// </summary>
        public static readonly CollectionMetadata AttributesInPreviewCollectionMetadata = new CollectionMetadata(CollectionIndex.AttributesInPreview, null, false, false, false, false, false, false, false, null, "All", false, typeof(AttributeReference.Kind), false, false, false, false, false, false, false, false, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        private static readonly Func<GroupByAttribute, AbstractExpression> _originalAttributeGetter = obj => obj._originalAttribute;
        private static readonly Action<GroupByAttribute, AbstractExpression> _originalAttributeSetter = (obj, val) => obj._originalAttribute = val;

        /// <summary>
        /// Lets the single OriginalAttribute expression be handled as a child collection, so
        /// generic child and serialization code can reach it by collection index.
        /// </summary>
        public static readonly CollectionMetadata OriginalAttributeCollectionMetadata = new CollectionMetadata(CollectionIndex.OriginalAttribute, "Attribute", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Writes through this descriptor go to the public SetName, which uses
        /// SetReason.PropertyChanged, so edits made in the property editor go through NameClash.
        /// </summary>
        public static readonly NamePropertyDescriptor<GroupByAttribute> NamePropertyDescriptor = new NamePropertyDescriptor<GroupByAttribute>(
            new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null, null),
            o => NamePropertyMetadata,
            obj => obj.Name,
            (obj, val) => obj.SetName(val));

        /// <summary>
        /// No setter is supplied. The expression changes through SetOriginalAttribute(string) or
        /// AddExpression/RemoveExpression, and PropertyIsReadOnly reports this descriptor as
        /// read-only.
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<GroupByAttribute> OriginalAttributePropertyDescriptor = new ExpressionPropertyDescriptor<GroupByAttribute>(
            new PropertyDescriptorInfo(PropertyType.Expression, "OriginalAttribute", "Attribute", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => OriginalAttributePropertyMetadata,
            obj => obj.OriginalAttribute,
            null, null, CollectionIndex.OriginalAttribute, OriginalAttributePropertyMetadata, false);

        /// <summary>
        /// Writes through this descriptor go through the CustomName setter. That setter only stores
        /// the value; InnerRefreshState later rebuilds Name from it.
        /// </summary>
        public static readonly StringPropertyDescriptor<GroupByAttribute> CustomNamePropertyDescriptor = new StringPropertyDescriptor<GroupByAttribute>(
            new PropertyDescriptorInfo(PropertyType.Text, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CustomNamePropertyMetadata,
            obj => obj.CustomName,
            (obj, val) => obj.CustomName = val,
            false);

        /// <summary>
        /// Like CustomName, changing this flag only updates the field. The full name is recomputed
        /// later in InnerRefreshState.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<GroupByAttribute> CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<GroupByAttribute>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false, null),
            o => CustomNameIsSuffixPropertyMetadata,
            obj => obj.CustomNameIsSuffix,
            (obj, val) => obj.CustomNameIsSuffix = val);

        #endregion

        #region IGroupByAttribute

        /// <summary>
        /// The interface exposes the expression object read-only. Text is set through the
        /// SetAttribute method below.
        /// </summary>
        BridaNia.Model.IExpression IGroupByAttribute.Attribute => OriginalAttribute;

        void IGroupByAttribute.SetAttribute(string value) => SetOriginalAttribute(value);

        string IGroupByAttribute.Name { get => Name; set => SetName(value); }

        IEnumerable<string> IGroupByAttribute.TextResourcesIds => GetTextResourcesIds();

        /// <summary>
        /// The wrapper reads this.Metadata through a delegate each time, so it still reflects the
        /// current sequence after AddChild has replaced the empty placeholder.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IGroupByAttribute.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

        /// <summary>
        /// Yields an empty sequence instead of null when this object has no text resources.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> IGroupByAttribute.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        /// <summary>
        /// Creates a metadata object of type T with this object passed as its parent argument to
        /// the model factory.
        /// </summary>
        T IGroupByAttribute.CreateMetadata<T>(string name, string managedBy) => ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Converts the API culture enumeration to a CultureInfo before delegating to the internal
        /// translation store.
        /// </summary>
        void IGroupByAttribute.CreateOrUpdateTranslation(OsEnumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void IGroupByAttribute.SetTranslationBehavior(string id, OsEnumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

        #endregion

        #region AbstractObject

        public sealed override AbstractObjectKind AbstractObjectKind => AbstractObjectKind<Kind>.Instance;

        /// <summary>
        /// Normalizes the value first, so empty input and embedded line breaks are handled the same
        /// way for every caller. Only SetReason.PropertyChanged runs NameClash against sibling
        /// names; merges and other reasons keep the incoming name as given.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged) {
                value = NameClash(this, value);
            }

            // An unchanged name skips undo, locking and notification, but still re-derives the
            // custom name fields in the else branch below.
            if (_name != value) {
                EnterWriteLock();
                try {
                    // The owning module can turn off the before-name-change callback, which would
                    // otherwise receive the old and new names before the field changes.
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // The undo record is created before assignment so it captures the previous
                    // value.
                    Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // CustomName and CustomNameIsSuffix are updated from the new name before
                    // OnPropertyUpdate, so listeners see consistent fields.
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally {
                    // The lock is released even if a callback or notification throws.
                    ExitWriteLock();
                }
            }
            else {
                // Only refresh the cached name properties here when no property update was done above
                RefreshNameCacheProperties();
            }
        }

        /// <summary>
        /// Stores the expression with undo support. The property update is raised only when
        /// SkipPropertyUpdate(value) returns false, so some assignments change the field without
        /// notifying listeners.
        /// </summary>
        private void SetOriginalAttribute(AbstractExpression value, SetReason reason) {
            if (_originalAttribute != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _originalAttributeGetter, _originalAttributeSetter, OriginalAttributePropertyDescriptor.PropertyCSharpType);
                    _originalAttribute = value;
                    if (!SkipPropertyUpdate(value)) {
                        OnPropertyUpdate(OriginalAttributePropertyMetadata);
                    }
                }
                finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Applies the same normalization as SetName, but without clash resolution and without
        /// touching Name. Name is rebuilt from this field only when InnerRefreshState sees
        /// CustomName was set.
        /// </summary>
        private void SetCustomName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            
            if (_customName != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Undoable flag change. Like SetCustomName, it does not recompute the name here.
        /// </summary>
        private void SetCustomNameIsSuffix(bool value, SetReason reason) {
            if (_customNameIsSuffix != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Computes the name lazily when the field is null. During module load it tries the
        /// side-effect-free CalculateName; otherwise RefreshName goes through SetName, with undo
        /// and notifications. The result can still be null if RefreshName is skipped because a
        /// refresh is already running.
        /// </summary>
        public sealed override string Name {
            get {
                if (_name == null && !TryCalculateNameWhileLoading()) {
                    RefreshName();
                }
                return _name;
            }
        }
        /// <summary>
        /// Public entry point for renames. Always uses SetReason.PropertyChanged, so NameClash may
        /// change the requested value.
        /// </summary>
        public void SetName(string value) => SetName(value, SetReason.PropertyChanged);
        public string CustomName {
            get {
                return _customName;
            }
            set {
                SetCustomName(value, SetReason.PropertyChanged);
            }
        }
        public bool CustomNameIsSuffix {
            get {
                return _customNameIsSuffix;
            }
            set {
                SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Casts the generic parent; code below relies on this being the owning GroupBy operation.
        /// </summary>
        public DataSetOperations.GroupBy Parent => (DataSetOperations.GroupBy)GetParent();

        /// <summary>
        /// Passes the parent and this object to the action.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) => action.Execute(Parent, this);

        /// <summary>
        /// Accept an object visiting and call the visitor
        /// </summary>
        /// <param name="visitor">Visitor object</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

        /// <summary>
        /// Accept a recursive object visiting and call the visitor.
        /// </summary>
        /// <param name="visitor">Recursive visitor objecr.</param>
        /// <returns>VisitorResult</returns>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

        /// <summary>
        /// Accept a recursive object visiting and call the visitor.
        /// </summary>
        /// <param name="visitor">Recursive visitor objecr.</param>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        /// <summary>
        /// Built on the first call and then shared by every instance: the base descriptors followed
        /// by Name, OriginalAttribute, CustomName and CustomNameIsSuffix.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(NamePropertyDescriptor, OriginalAttributePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Compares against each descriptor's Name with exact string equality. Unmatched names fall
        /// through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            if (name == OriginalAttributePropertyDescriptor.Name)
                return OriginalAttributePropertyDescriptor;
            if (name == CustomNamePropertyDescriptor.Name)
                return CustomNamePropertyDescriptor;
            if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                return CustomNameIsSuffixPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Besides the base checks, only the OriginalAttribute descriptor validates itself here.
        /// The other three own properties add no messages in this method.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            OriginalAttributePropertyDescriptor.Validate(this, addMessage);
        }

        /// <summary>
        /// Get the collection identifier of the child collection that can contain children of type Type.
        /// </summary>
        /// <typeparam name="Type">The child type.</typeparam>
        /// <returns>Returns an enumeration of collection identifiers.</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Maps a requested child type to the collections that can hold it, including subtypes.
            // IIntermediateObject returns both metadata and preview collections, whereas the
            // Directly variant below returns only metadata. Any other type is passed to
            // CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
            if (typeof(Type) == typeof(AttributeReference)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Get the collection identifier of the child collection that can contain the children of type Type,
        /// not considering its subtypes.
        /// </summary>
        /// <typeparam name="Type">The child type.</typeparam>
        /// <returns>Returns an enumeration of collection identifiers.</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same mapping as above, except IIntermediateObject yields only
            // MetadataCollectionMetadata, because the preview collection holds such objects only
            // through a subtype.
            if (typeof(Type) == typeof(AttributeReference)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return AttributesInPreviewCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter records an undo change only when the reference itself changes. This
        /// happens when AddChild replaces the empty placeholder with a real collection.
        /// </summary>
        public ISSCollection<AttributeReference> AttributesInPreview {
            get {
                return _attributesInPreview;
            }
            private set {
                if (_attributesInPreview != value) {
                    Operations.CreateChangeField(this, _attributesInPreviewGetter, _attributesInPreviewSetter);
                    _attributesInPreview = value;
                }
            }
        }

        /// <summary>
        /// Same reference-change undo rule as AttributesInPreview. Metadata is an ordered sequence,
        /// so merge also reconciles its order.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// After the base merge, reorders local metadata to match the foreign object's order unless
        /// the match skips that collection. ChildMoved is raised only when MergeOrderWith reports
        /// that something moved. The preview collection is unordered and is not reordered.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            GroupByAttribute foreignGroupByAttribute = (GroupByAttribute)this.Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                if (Metadata != null && Metadata.MergeOrderWith(foreignGroupByAttribute.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

        }

        /// <summary>
        /// Get all collections of children. Includes the ones that are empty.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            // Lists every child collection, empty or not, in this fixed order: text resources,
            // preview references, metadata, then the expression slot.
            get {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesInPreviewCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return OriginalAttributeCollectionMetadata;
            }
        }

        /// <summary>
        /// Test if the parent accepts and allows that object kind in the specified collection
        /// </summary>
        /// <param name="collectionIndex">Collection index</param>
        /// <param name="childKind">Test if this kind is accepted/allowed</param>
        /// <returns>True if is accepted/allowed, false otherwise</returns>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // Preview references must be exactly the AttributeReference kind; metadata accepts any
            // AbstractMetadataKind; the expression slot accepts any expression kind. In each case
            // the kind must also report IsAllowedIn(this).
            switch (collectionIndex) {
                case CollectionIndex.AttributesInPreview:
                    return childKind == AbstractObjectKind<AttributeReference.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                        return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                    } else {
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                    }
            }
        }

        /// <summary>
        /// Try to get a loaded child collection. 
        /// </summary>
        /// <param name="collectionIndex">Collection index</param>
        /// <param name="skipUnloadedObjects">true to skip this check when the object is loaded</param>
        /// <returns>Collection if the index is valid and the collection is loaded, null otherwise.</returns>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // Own collections are returned as they are, regardless of skipUnloadedObjects. The
            // expression is wrapped in a new one-element sequence on every call.
            switch (collectionIndex) {
                case CollectionIndex.AttributesInPreview:
                    return this._attributesInPreview;
                case CollectionIndex.Metadata:
                    return this._metadata;
                default:
                    if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                        return Collections.ToSSSequence(OriginalAttribute);
                    } else {
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                    }
            }
        }

        /// <summary>
        /// Before load fills a collection, it must still be the read-only placeholder, or, when the
        /// feature flag allows, one that may contain system objects. An empty collection is
        /// replaced by one sized to capacity. A non-empty one must hold only system-structure
        /// objects, which are copied into the new collection first: 2 existing items and capacity 5
        /// give a collection of capacity 7 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.AttributesInPreview:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _attributesInPreview.IsReadOnly.MustBeTrue();
                    } else {
                        (_attributesInPreview.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    }
                    if (Collections.IsEmpty(_attributesInPreview)) {
                        _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity);
                    } else {
                        _attributesInPreview.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldCollection = _attributesInPreview;
                        _attributesInPreview = Collections.CreateSSCollection<AttributeReference>(this, AttributesInPreviewCollectionMetadata, capacity + oldCollection.Count);
                        _attributesInPreview.AddAll(oldCollection);

                    }
                    return;
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _metadata.IsReadOnly.MustBeTrue();
                    } else {
                        (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    }
                    if (Collections.IsEmpty(_metadata)) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        var oldCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        _metadata.AddAll(oldCollection);
                    }
                    return;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }

        /// <summary>
        /// Tell if a child collection is empty. (Must keep in sync with ParentHasChildrenInCollection).
        /// </summary>
        /// <param name="collectionIndex">Collection index.</param>
        /// <returns>True if  the collection is empty, false otherwise.</returns>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.AttributesInPreview:
                    return Collections.IsEmpty(this.AttributesInPreview);
                case CollectionIndex.Metadata:
                    return Collections.IsEmpty(this.Metadata);
                default:
                    if (collectionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                        return OriginalAttribute == null;
                    } else {
                        return base.ChildCollectionIsEmpty(collectionIndex);
                    }
            }
        }
        #region IParent<AttributeReference> implementation

        /// <summary>
        /// Initialize swaps the placeholder for a real collection when needed. Both steps run
        /// inside DoModelChangeAffectingScopeCaches so scope caches account for the change.
        /// AndCheckResult asserts that the add succeeded. Notifications run after the change is
        /// complete.
        /// </summary>
        void IParent<AttributeReference>.AddChild(AttributeReference child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                AttributesInPreview = Collections.Initialize(AttributesInPreview, this, AttributesInPreviewCollectionMetadata);
                AttributesInPreview.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(GroupByAttribute.AttributesInPreviewCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <summary>
        /// The index stays -1 because AttributesInPreview is an unordered collection. Unlike
        /// AddChild, the collection update fires before the OnAfterChildRemoved callback.
        /// </summary>
        void IParent<AttributeReference>.RemoveChild(AttributeReference child) {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                AttributesInPreview.Remove(child).AndCheckResult();
            });
            OnCollectionUpdate(GroupByAttribute.AttributesInPreviewCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// A change inside a preview reference is reported as an update of the whole preview
        /// collection, passing through the original change details.
        /// </summary>
        void IParent<AttributeReference>.OnChildUpdate(AttributeReference child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(GroupByAttribute.AttributesInPreviewCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<AttributeReference>.GetChildCollectionMetadata(AttributeReference child) {
            return AttributesInPreviewCollectionMetadata;
        }
        ISSCollection<AttributeReference> IParent<AttributeReference>.GetChildCollection(AttributeReference child) {
            return AttributesInPreview;
        }

        #endregion
        #region IParent<AbstractMetadata> implementation

        /// <summary>
        /// Same steps as the AttributeReference AddChild, applied to the ordered metadata sequence.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(GroupByAttribute.MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The position is taken before removal so OnAfterChildRemoved receives the child's
            // former index. AndCheckResult asserts the child was found.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(GroupByAttribute.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(GroupByAttribute.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        #endregion
        #endregion

        #region Expressions

        /// <summary>
        /// Get the collection metadata of the child collection where instances of the specified kind can be stored.
        /// </summary>
        /// <param name="kind">The kind of object to be stored in the child collection.</param>
        /// <returns>Returns the collection metadata.</returns>
        /// <throws>AbstractObjectNotFoundException</throws>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Preview references are matched by exact kind and metadata by kind type. Everything
            // else, including expressions, is resolved by the base class.
            if (kind == AbstractObjectKind<AttributeReference.Kind>.Instance) {
                return AttributesInPreviewCollectionMetadata;
            } else if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            } else {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }

        public AbstractExpression OriginalAttribute {
            get {
                return _originalAttribute;
            }
        }

        /// <summary>
        /// Sets the expression from source text through the shared AbstractExpression.SetExpression
        /// helper for this property's descriptor.
        /// </summary>
        public void SetOriginalAttribute(string value) {
            AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, value);
        }

        /// <summary>
        /// OriginalAttribute is the only expression this type adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> Expressions {
            get {
                yield return OriginalAttributeCollectionMetadata;
            }
        }

        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
            if (expressionIndex == OriginalAttributePropertyDescriptor.CollectionIndex) {
                return OriginalAttribute;
            } else {
                return base.GetExpression(expressionIndex);
            }
        }

        /// <summary>
        /// The slot must be empty before adding (MustNotBeSet), so replacing an expression needs a
        /// RemoveExpression first. Expressions for other properties go to the base class.
        /// </summary>
        protected sealed override void AddExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) {
                OriginalAttribute.MustNotBeSet();
                SetOriginalAttribute(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            } else {
                base.AddExpression(child);
            }
        }

        /// <summary>
        /// Asserts an expression is present, then clears it with undo. No OnAfterChildRemoved call
        /// is made here.
        /// </summary>
        protected sealed override void RemoveExpression(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) {
                OriginalAttribute.MustBeSet();
                SetOriginalAttribute(null, SetReason.PropertyChanged);
            } else {
                base.RemoveExpression(child);
            }
        }

        /// <summary>
        /// Maps an expression child to its collection by comparing its associated property
        /// descriptor.
        /// </summary>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
            if (child.AssociatedProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) {
                return OriginalAttributeCollectionMetadata;
            } else {
                return base.GetExpressionCollectionId(child);
            }
        }

        /// <summary>
        /// The grouping expression may have any type; no type restriction is imposed on it.
        /// </summary>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty) {
            RequiredTypes requiredTypes;
            if (exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) {
                requiredTypes = RequiredTypes.Any;
            } else {
                requiredTypes = base.GetRequiredExpressionTypes(exprProperty);
            }
            return requiredTypes;
        }

        /// <summary>
        /// Mandatory-value checks for the expression are delegated to its descriptor; other
        /// expression properties use the base rules.
        /// </summary>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
            if (exprProperty.AsPropertyDescriptor == OriginalAttributePropertyDescriptor) {
                OriginalAttributePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
            } else {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }

        #endregion

        #region Kind Definition
        /// <summary>
        /// Type information and factory for this object. Both the loader and the merge create
        /// instances through the key-only constructor, which skips naming and OnAfterInit.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind> {
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/StructureAttribute.ico");

            public override string TagName => "GroupByAttribute";
            public override string DisplayName => "Group By Attribute";
            public override Icon Icon { get { return _icon; } }
            public override bool ExcludeFromAutoDoc => true;
            /// <summary>
            /// Objects built here get their name in OnAfterLoad and get no default
            /// AttributeReference.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new GroupByAttribute(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new GroupByAttribute(key);
            }
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Allowed only directly under a GroupBy operation, and only when the base rules
                // also allow the parent kind.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractTableOperationKind<DataSetOperations.GroupBy.Kind>.Instance;
            }

            public override string DefaultName => "Attribute";

            public override string DocName => "GroupByAttribute";

            public override bool IsTopLevelScopeEntry => true;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.Task;

            /// <summary>
            /// The four own properties paired with their metadata, in the same order as the
            /// instance Properties list.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalAttributePropertyDescriptor, OriginalAttributePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNamePropertyDescriptor, CustomNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CustomNameIsSuffixPropertyDescriptor, CustomNameIsSuffixPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            /// <summary>
            /// Only the two owned collections are listed; text resources and the expression slot
            /// are not.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return AttributesInPreviewCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
        }
        #endregion

        /// <summary>
        /// Collections are set to placeholders before SetName, because SetName's
        /// RefreshNameCacheProperties runs at once and the other members must already be valid.
        /// Naming and OnAfterInit run under one write lock; OnAfterInit adds the default
        /// AttributeReference.
        /// </summary>
        public GroupByAttribute(IParent<GroupByAttribute> parent, string name) : base(parent.AsAbstractObject) {
            this._attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                SetName(name);
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same setup as the constructor above but with a supplied key, used by the model API.
        /// </summary>
        internal GroupByAttribute(IParent<GroupByAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key) {
            this._attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                SetName(name);
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only construction used by Kind when loading or merging. It leaves the name null and
        /// creates no child reference; load or merge fills these in later.
        /// </summary>
        GroupByAttribute(ObjectKey key) : base(key) {
            this._attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }


        /// <summary>
        /// Typed convenience overload that forwards to the IParent constructor.
        /// </summary>
        public GroupByAttribute(DataSetOperations.GroupBy parent, string name)
            : this((IParent<GroupByAttribute>)parent, name) {
        }


        #region ISSSerializable implementation

        /// <summary>
        /// Reads fields in the same order Serialize writes them: name, expression, custom name,
        /// suffix flag, preview collection, metadata. Changing one order without the other corrupts
        /// undo data. Null collections are replaced by the placeholders so later code never sees
        /// null.
        /// </summary>
        public GroupByAttribute(IUndoDeserializer reader) : base(reader) {
            this._attributesInPreview = Collections.EmptyCollection<AttributeReference>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _name);
            reader.Read(out _originalAttribute);
            reader.Read(out _customName);
            reader.Read(out _customNameIsSuffix);
            reader.Read(out _attributesInPreview);
            if (_attributesInPreview == null) {_attributesInPreview = Collections.EmptyCollection<AttributeReference>();}
            reader.Read(out _metadata);
            if (_metadata == null) {_metadata = Collections.EmptySequence<AbstractMetadata>();}
        }

        /// <summary>
        /// The name is written only for undo. Other outputs rely on the name being recomputed from
        /// the custom name fields, as OnAfterLoad does.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ForUndo) {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(OriginalAttributePropertyMetadata)) {
                writer.Write(_originalAttribute);
            }
            if (writer.ShouldSerialize(CustomNamePropertyMetadata)) {
                writer.Write(_customName);
            }
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata)) {
                writer.Write(_customNameIsSuffix);
            }
            if (writer.ShouldSerialize(AttributesInPreviewCollectionMetadata)) {
                writer.Write(AttributesInPreview);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(this.Metadata);
            }
        }

        #endregion

        #region ISSSerializable and IXmlSerializable Implementation
        /// <summary>
        /// Name is not read here; OnAfterLoad derives it from the two custom fields loaded here.
        /// When the expression is stored as an attribute instead of a child element, its text is
        /// applied through ExecuteDuringLoadOrImport.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            if (!loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => {
                    SetOriginalAttribute(loader.GetString(OriginalAttributePropertyMetadata));
                });
            }
        }


        /// <summary>
        /// Name is written only for documentation output. The same
        /// SaveExpressionOrSQLExpressionAsElement test used in SaveChildren decides whether the
        /// expression is written here as an attribute or there as an element, so it is saved
        /// exactly once.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.IsDocSaver) {
                saver.AddAttribute(NamePropertyMetadata, Name);
            }
            if (saver.ShouldSave(this, CustomNamePropertyMetadata)) {
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);
            }
            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata)) {
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            }
            if (!saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) {
                if (saver.ShouldSave(this, OriginalAttributePropertyMetadata)) {
                    saver.AddAttribute(OriginalAttributePropertyMetadata, _originalAttribute);
                }
            }
        }

        /// <summary>
        /// Counterpart of LoadPropertyAttributes: the expression is loaded as a child element only
        /// when it is stored that way.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.LoadExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) {
                loader.LoadChildren(this, OriginalAttributePropertyDescriptor.CollectionIndex);
            }
            if (loader.ShouldLoad(AttributesInPreviewCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.AttributesInPreview);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Writes the element form of the expression, followed by the two child collections.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.SaveExpressionOrSQLExpressionAsElement(OriginalAttributePropertyMetadata)) {
                if (saver.ShouldSave(this, OriginalAttributePropertyMetadata)) {
                    saver.SaveChild(OriginalAttributePropertyMetadata, OriginalAttributePropertyDescriptor.CollectionIndex, OriginalAttribute);
                }
            }
            if (saver.ShouldSave(this, AttributesInPreviewCollectionMetadata)) {
                // Preview references are saved sorted by Key so the output does not depend on the
                // unordered collection's internal order. Metadata is a sequence and is saved in
                // its own order.
                saver.SaveChildren(this, AttributesInPreviewCollectionMetadata, AttributesInPreview.OrderBy(o => o.Key), AttributesInPreview.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }
        #endregion

        #region Merge

        /// <summary>
        /// Raises one property update per merged property that was actually set, after the values
        /// have already been assigned.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(OriginalAttributePropertyMetadata)) {
                OnPropertyUpdate(OriginalAttributePropertyMetadata);
            }
            if (wasSet(CustomNamePropertyMetadata)) {
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }
            if (wasSet(CustomNameIsSuffixPropertyMetadata)) {
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }
        }

        /// <summary>
        /// Copies each regular property from the matched foreign object unless the match skips it,
        /// recording skipped properties for the caller. SetReason.Merge means NameClash is not
        /// applied. Because SetName re-derives the custom fields, the two later setters may find
        /// them already equal and do nothing.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var other = (GroupByAttribute)Match.ForeignObject;

            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(other.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(CustomNamePropertyMetadata)) {
                skippedProperties.Add(CustomNamePropertyMetadata);
            } else {
                SetCustomName(other.CustomName, SetReason.Merge);
            }
            if (Match.SkipProperty(CustomNameIsSuffixPropertyMetadata)) {
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            } else {
                SetCustomNameIsSuffix(other.CustomNameIsSuffix, SetReason.Merge);
            }

        }

        /// <summary>
        /// Copies the foreign expression into this object. When one exists, the local copy takes
        /// over the foreign expression's match, and that match is pointed back at the local copy,
        /// so later merge steps work on the local expression.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            GroupByAttribute other = (GroupByAttribute)Match.ForeignObject;

            if (Match.SkipProperty(OriginalAttributePropertyMetadata, other?.OriginalAttribute)) {
                skippedProperties.Add(OriginalAttributePropertyMetadata);
            } else {
                AbstractExpression.SetExpression(this, OriginalAttributePropertyDescriptor, other.OriginalAttribute, MatchTree.ForeignToLocal);
                if (other.OriginalAttribute != null) {
                    OriginalAttribute.Match = other.OriginalAttribute.Match;
                    OriginalAttribute.Match.LocalObject = OriginalAttribute;
                }
            }
        }

        #endregion // Merge

        #region Export

        /// <summary>
        /// The expression's text resources are visited only when the kind reports translation
        /// resources for the OriginalAttribute property.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action) {
            base.ApplyToTextResources(action);
            if (OriginalAttribute != null) {
                if (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "OriginalAttribute", OriginalAttribute)) {
                    OriginalAttribute.ApplyToTextResources(action);
                }
            }
        }

        #endregion //Export

        #region Scope

        /// <summary>
        /// This object is never excluded from scope, whatever the context.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) => false;
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new GroupByAttributeScopeEntry(parent, context, this);

        /// <summary>
        /// Shows the object in the scope tree under an "Attributes" folder, typed by the owner's
        /// expression type, which is null without an expression.
        /// </summary>
        class GroupByAttributeScopeEntry : AbstractObjectScopeEntry {
            GroupByAttribute Owner => (GroupByAttribute)OwnerObject;
            public GroupByAttributeScopeEntry(ScopeEntry parent, AbstractObject context, GroupByAttribute owner) : base(parent, context, owner) { }

            public override string ScopeTreeFolder => "Attributes";

            public override AbstractType Type => Owner.Type;
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() => new GroupByAttributeScopeCache(this);

        /// <summary>
        /// Scope cache for this object. Its parent scope changes when the owning GroupBy has a
        /// source operation.
        /// </summary>
        class GroupByAttributeScopeCache : AbstractObjectScopeCache {
            GroupByAttribute Owner => (GroupByAttribute)owner;
            public GroupByAttributeScopeCache(GroupByAttribute owner) : base(owner) { }
            protected override void AddEntries() {
                base.AddEntries();
            }

            /// <summary>
            /// With a source operation, names used in the expression resolve through that
            /// operation's object's top-level scope cache. Without one, the normal parent chain is
            /// used.
            /// </summary>
            public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property) =>
                Owner.Parent.SourceOperation == null ? base.GetParent(context, property) :
                    ((IImportTarget)Owner.Parent.SourceOperation).Object.GetTopLevelScopeEntriesCache(context, property);
        }
        #endregion // Scope

        #region OnLoad
        /// <summary>
        /// Sets the field directly instead of calling SetName, so load creates no undo record, runs
        /// no clash check and raises no notification.
        /// </summary>
        internal override void OnAfterLoad() {
            base.OnAfterLoad();
            _name = CalculateName();
        }
        #endregion // OnLoad

        #region Refactorings

        /// <summary>
        /// Rebuilds Name from the current custom name fields.
        /// </summary>
        internal void RefreshName() {
            RefreshName(CustomName, CustomNameIsSuffix);
        }

        /// <summary>
        /// Example: if GetNamePrefix returns "Price", CustomName is "Avg" and the flag is true,
        /// SetName("PriceAvg") runs. SetName uses PropertyChanged, so NameClash can still change
        /// the result. Skipped while settingName or refreshingName is set, which stops
        /// RefreshNameCacheProperties and nested calls from looping.
        /// </summary>
        private void RefreshName(string customName, bool customNameIsSuffix) {
            if (!settingName && !refreshingName) {
                refreshingName = true;
                try {
                    if (customNameIsSuffix) {
                        var prefix = GetNamePrefix();
                        SetName(prefix + customName);
                    } else {
                        SetName(customName);
                    }
                }
                finally {
                    refreshingName = false;
                }
            }
        }

        /// <summary>
        /// Same composition as RefreshName but returns the string without assigning it. String
        /// concatenation treats a null prefix or custom name as empty; a non-suffix result is
        /// CustomName itself and may be null.
        /// </summary>
        private string CalculateName() {
            if (!CustomNameIsSuffix) {
                return CustomName;
            }
            var prefix = GetNamePrefix();
            return prefix + CustomName;
        }

        /// <summary>
        /// Runs only while the module is loading, with the feature flag on and no name refresh in
        /// progress. It assigns the field directly so reading Name during load has no undo or
        /// notification side effects. It returns false for a null result so the getter falls back
        /// to RefreshName.
        /// </summary>
        private bool TryCalculateNameWhileLoading() {
            if (settingName || refreshingName || !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad) {
                return false;
            }

            _name = CalculateName();
            return _name != null;
        }

        /// <summary>
        /// Splits the current name back into the custom fields. With prefix "Price", the name
        /// "PriceAvg" gives CustomNameIsSuffix true and CustomName "Avg". The name "Total" gives
        /// false and "Total". settingName blocks re-entry, including through the SetName call
        /// below.
        /// </summary>
        private void RefreshNameCacheProperties() {
            if (!settingName && !settingNameCacheProperties) {
                settingName = true;
                try {
                    var prefix = GetNamePrefix();
                    if (!prefix.IsEmpty() && !_name.IsEmpty() && _name.StartsWith(prefix)) {
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(prefix.Length);
                    } else {
                        CustomNameIsSuffix = false;
                        CustomName = _name;
                        // When the name is a whole custom name that IsDefaultName accepts and an
                        // expression exists, the name is replaced by the expression's base name.
                        if (OriginalAttribute != null && !CustomName.IsEmpty() && IsDefaultName(CustomName)) {
                            SetName(OriginalAttribute.GetBaseNameForCalculatedName(this));
                        }
                    }
                } finally {
                    settingName = false;
                }
            }
        }

        string IObjectWithCalculatedName.NamePrefix => this.GetNamePrefix();

        /// <summary>
        /// The prefix comes from the expression, so it is null when no expression is set.
        /// </summary>
        private string GetNamePrefix() => GetNamePrefix(OriginalAttribute, null, AbstractObjectKind);

        /// <summary>
        /// A non-empty base name is passed through FixName with the kind's extended-name setting
        /// and length limit, then trimmed. A null or empty base name is returned unchanged.
        /// </summary>
        private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind) {
            string prefix = nameProvider?.GetBaseNameForCalculatedName(kind);

            if (!prefix.IsEmpty()) {
                prefix = prefix.FixName(kind.HasExtendedName, kind.NameLimit).Trim();
            }
            return prefix;
        }
        #endregion // Refactorings

        #region InnerRefreshState

        /// <summary>
        /// Method called by RefreshState defined in AbstractObject.
        /// This method must never be directly called. Only RefreshState must call this method.
        /// </summary>
        /// <param name="wasSet">A function that given a property metadata tells if that property was set.</param>
        /// <param name="additionalDataGetter">A function that given a property of ModelTranslationError type, returns additional data associated with that property. This function is only applicable to Import, use null in other situations.</param>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            // Imported objects always rebuild their name from the custom fields.
            if (reason == RefreshReason.ImportedObject) {
                RefreshName();
            }
            // When either custom field changed, the name is rebuilt while
            // settingNameCacheProperties keeps SetName from re-splitting it. The previous flag
            // value is restored instead of false so an outer caller's setting survives.
            if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata)) {
                var oldSettingProperties = settingNameCacheProperties;
                settingNameCacheProperties = true;
                RefreshName();
                settingNameCacheProperties = oldSettingProperties;
            }

            // A new expression changes the prefix. A non-suffix name that is empty or default is
            // replaced by the expression's base name; otherwise the name is rebuilt with the new
            // prefix.
            if (wasSet(OriginalAttributePropertyMetadata)) {
                RefreshName();
                if (OriginalAttribute != null) {
                    if (!CustomNameIsSuffix && (CustomName.IsEmpty() || IsDefaultName(CustomName))) {
                        SetName(OriginalAttribute.GetBaseNameForCalculatedName(this));
                    } else {
                        RefreshName();
                    }
                } else if (!settingName) {
                    settingName = true;
                    try {
                        CustomNameIsSuffix = false;
                        CustomName = Name;
                    }
                    finally {
                        settingName = false;
                    }
                }
            }

            // A name set directly, for example by merge or undo, is split back into the custom
            // fields.
            if (wasSet(NamePropertyMetadata)) {
                RefreshNameCacheProperties();
            }

            // Own reconciliation runs first, so the base logic sees the final name and custom
            // fields.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #endregion // InnerRefreshState

        #region IObjectWithWritableName

        /// <summary>
        /// Name is required for this object.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor {
            get {
                return NamePropertyDescriptor;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built on first use: the four own descriptors plus wrappers exposing the two child
        /// collections.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> {
                                NamePropertyDescriptor,
                                OriginalAttributePropertyDescriptor,
                                CustomNamePropertyDescriptor,
                                CustomNameIsSuffixPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributesInPreview, "AttributesInPreview"),
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the type. inheritedProperties is only ever an empty list
        /// here, so the result is the specific properties reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(GroupByAttribute)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null) {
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

        #region ModelFeatures
        /// <summary>
        /// Reports the elements-metadata feature when any metadata child's kind has no feature or a
        /// feature other than ElementsMetadata.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        /// <summary>
        /// Objects that can refer to this one are reached through the parent GroupBy's caches.
        /// </summary>
        void IReferedInScope.InvalidateTopLevelScopeEntriesCachesOfPossibleReferers() {
            Parent.InvalidateTopLevelScopeEntriesCaches();
        }

        /// <summary>
        /// Preview changes notify the parent GroupBy, passing true for additions, deletions and
        /// moves and false for updates inside a child.
        /// </summary>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.OnAfterCollectionUpdate(collection, reason);
            if (collection == AttributesInPreviewCollectionMetadata) {
                Parent.NotifyConsumerOfViewUpdate(reason != UpdateReason.ChildUpdated);
            }
        }

        /// <summary>
        /// Every preview reference gets a new view generation, expressions referring to this object
        /// are rebound when the expression changed, the parent is notified if any reference is
        /// visible, and renames are reported to the data set. The base refresh runs last.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            foreach (AttributeReference attributeRef in AttributesInPreview) {
                attributeRef.IncreaseViewGeneration();
            }
            if (wasSet(OriginalAttributePropertyMetadata)) {
                RebindRefererExpressions(OriginalAttributePropertyMetadata);
            }
            if (AttributesInPreview.Any(attrRef => attrRef.IsVisible)) {
                Parent.NotifyConsumerOfViewUpdate(false);
            }

            if (wasSet(NamePropertyMetadata)) {
                ParentDataSet.OnRenameInternalObjectReferedInScope(this);
            }

            base.RefreshState(reason, wasSet, additionalDataGetter);

        }

        /// <summary>
        /// A newly created attribute gets one AttributeReference built with this object as its
        /// parent. Load and merge bypass OnAfterInit.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            new AttributeReference(this);
        }

        /// <summary>
        /// Fails validation when the expression reaches no entity attribute, directly or through
        /// calculated attributes. The message names the expression text when no original object can
        /// be found, uses a same-name variant when that object has this object's display name, and
        /// otherwise names that object. Returning false stops the base checks.
        /// </summary>
        public override bool ValidateExpressionExtra(IExpressionPropertyDescriptor exprProperty, ExpressionTypeReference expressionType, ExpressionElement rootExpressionElement, Action<VerifyMessage> addMessage) {
            if (exprProperty == OriginalAttributePropertyDescriptor && !RefersAnyEntityAttribute(OriginalAttribute as ParsedExpression)) {
                AbstractObject originalObject = GetOriginalObject();
                if (originalObject == null) {
                    var originalExpression = OriginalAttribute == null ? "" : OriginalAttribute.GetText();
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidGroup_NoAttributeReference, originalExpression, DisplayName));
                } else {
                    if (originalObject.DisplayName == DisplayName) {
                        //for the same name, we don't want any redundancy indication
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidGroup_NoAttributeReference_SameName, DisplayName));
                    } else {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidGroup_NoAttributeReference, originalObject.DisplayName, DisplayName));
                    }
                }
                return false;
            }
            return base.ValidateExpressionExtra(exprProperty, expressionType, rootExpressionElement, addMessage);
        }

        /// <summary>
        /// A function call, such as an aggregate around an attribute, yields the object named by
        /// its single value argument; zero or several such arguments give null. Otherwise the
        /// expression's own identifier target is returned.
        /// </summary>
        public AbstractObject GetOriginalObject() {
            if (OriginalAttribute == null) {
                return null;
            }
            CallFunction aggregateExpression = OriginalAttribute.RootExpressionElement as CallFunction;
            if (aggregateExpression != null) {
                ArgumentWithValueExpression originalArg = aggregateExpression.Arguments.OfType<ArgumentWithValueExpression>().FirstIfSingleOrDefault();
                return originalArg?.ArgumentExpressionElement?.TryGetIdentifierReferredObject();
            }
            return OriginalAttribute.TryGetIdentifierReferredObject();
        }

        /// <summary>
        /// True when a referred object is a calculated attribute whose value refers to an entity
        /// attribute (checked recursively), or an AddSource whose source is an entity, whether
        /// reached directly or as a data source's source operation. A null expression gives false.
        /// </summary>
        private bool RefersAnyEntityAttribute(ParsedExpression exp) {
            if(exp == null) {
                return false;
            }
            foreach (AbstractObject refObj in exp.ReferedObjects) {
                if (refObj is CalculatedAttribute calcAttribute && RefersAnyEntityAttribute(calcAttribute.Value as ParsedExpression)) {
                    return true;
                }
                var dsAddSource = (refObj as DataSource)?.SourceOperation as DataSetOperations.AddSource ?? refObj as DataSetOperations.AddSource;
                if (dsAddSource?.Source is AbstractEntity) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Expression changes are also reported to the data table that depends on this attribute
        /// definition.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);
            if (metadata == OriginalAttributePropertyMetadata) {
                DataTable.OnAttributeExpressionDefinitionChanged(this);
            }
        }

        /// <summary>
        /// Before deletion, dependents in the data table and the data set are told this object is
        /// going away.
        /// </summary>
        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();
            DataTable.OnDeleteOriginalAttributeDependency(this);
            Nodes.AbstractDataSet.OnDeleteInternalObjectReferedInScope(this);
        }

        /// <summary>
        /// The expression is always read-only in the property editor; it changes through
        /// SetOriginalAttribute and the expression APIs.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop) {
            if (prop == OriginalAttributePropertyDescriptor) {
                return true;
            }
            return base.PropertyIsReadOnly(prop);
        }

        public IEnumerable<AttributeReference> PreviewAttributes => AttributesInPreview;

        /// <summary>
        /// Three parent steps up from this object lead to the owning data set.
        /// </summary>
        private Nodes.AbstractDataSet ParentDataSet => this.Parent.Parent.Parent;

        /// <summary>
        /// Null when there is no expression or the expression has no type; otherwise the expression
        /// type's underlying type.
        /// </summary>
        public AbstractType Type => OriginalAttribute?.Type != null ? OriginalAttribute.Type.Type : null;
    }
}
