/*
 * Defines two model element classes nested in the static Variables container: a constant database
 * input parameter and a custom action input. The constant parameter builds one property descriptor
 * list, shared by every instance, under a type lock. It also forwards compilation interface hash
 * invalidation to synthetic parameters that point at it. The custom action input takes most of its
 * behavior from a plugin descriptor, looked up on each use from its implementation key. Its field
 * setters share one pattern: normalize, compare, take the write lock, record a change field,
 * assign, then raise a property update. Its custom property and metadata collections start as
 * empty placeholders, are replaced on load or on the first child add, and are reordered against
 * the matched foreign object during merge.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.InteropServices;
    using ServiceStudio.Common;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.Variables;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;    
    using ServiceStudio.WeakReferences;
    
    using PluginAPI;
    using PluginAPI.DragDrop;
    using PluginAPI.Commands;
    using PluginAPI.Model;
    using PluginAPI.Descriptors;
    using Descriptors = ServiceStudio.PluginAPI.Descriptors;
    using BridaNia.Model.Plugins;
    
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using BridaNia.FrameworkExtensions;
    using BridaNia.Internal.Db;
    using PluginAPI.Model.Integration;
    using C5;
    
    
    using Array = System.Array;
    
    using System.IO.Pipes;
    using ServiceStudio.ProcessWatcher;
    using BridaNia.Communication.Identity;
    using BridaNia.Communication.Rest;
    using BridaNia.Communication;
    
    using GoldParser;
    
    
    
    
    
    
    
    
    
    
    

    public static partial class Variables {
        public sealed partial class ConstantDBInputParameter : Variables.AbstractConstantDBInputParameter
        {
            /// <summary>
            /// Static, so it is shared by all ConstantDBInputParameter instances; it is filled on
            /// the first read of PropertyCollection and never rebuilt afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The final cached list: the inherited descriptors first, then
            /// SpecificPropertyCollection, then whatever reordering CustomizePropertiesOrder
            /// applies; because it is cached, that reordering runs only once per process.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Both caches are filled under this one lock, so two threads reading
                    // PropertyCollection for the first time cannot build the lists twice or see a
                    // half-filled list.
                    lock (typeof(Variables.ConstantDBInputParameter))
                    {
                        #region Inherited Properties
                        // Must be built before the block below, because propertyCollection copies
                        // this list's entries.
                        if(Variables.ConstantDBInputParameter.inheritedProperties == null)
                        {
                            Variables.ConstantDBInputParameter.inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                            {
                                AbstractVariable.NamePropertyDescriptor,
                                Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor,
                                Variables.AbstractConstantDBInputParameter.DescriptionPropertyDescriptor,
                                Variables.AbstractConstantDBInputParameter.TypePropertyDescriptor
                            };
                        }
                        #endregion
                        #region Own Properties
                        if (Variables.ConstantDBInputParameter.propertyCollection == null)
                        {
                            Variables.ConstantDBInputParameter.propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            // The inherited descriptors go in first, so they lead the list unless
                            // CustomizePropertiesOrder moves them.
                            Variables.ConstantDBInputParameter.propertyCollection.AddRange(Variables.ConstantDBInputParameter.inheritedProperties);
                            Variables.ConstantDBInputParameter.propertyCollection.AddRange(SpecificPropertyCollection);

                            // Reorders the cached list in place, before it is published to any
                            // caller.
                            CustomizePropertiesOrder(Variables.ConstantDBInputParameter.propertyCollection);
                        }

                        #endregion

                        // Every instance and caller receives this same list object rather than a
                        // copy, so changes made to it are seen by all of them.
                        return Variables.ConstantDBInputParameter.propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Runs the base invalidation first. It then finds the synthetic input parameters among
            /// this object's referers whose ConcreteInputParameter is this instance, and
            /// invalidates their CompilationInterface hashes too. Referers of that type that point
            /// at another parameter are filtered out and left alone.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                this.ReferersOfType<Variables.SyntheticInputParameter>()
                    .Where(e => e.ConcreteInputParameter == this)
                    .Apply(o =>
                    {
                        o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface);
                    });
            }

            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Adds the ElementsMetadata usage at most once, however many metadata items match.
                // A match is any item whose kind has no model feature, or has a feature other than
                // ElementsMetadata. Example: two metadata items, one whose kind has a null
                // feature, give a single call. If the metadata is empty, or every item's kind
                // reports ElementsMetadata, nothing is added here.
                if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null)
                                      || (c.AbstractObjectKind.ModelFeature != global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)))
                {
                    addUsage(global::ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
        }

        public partial class CustomActionInput : AbstractSerializableInputParameter, Interfaces.ICustomObject, Model.Interfaces.IParent<CustomProperty> {
            /// <summary>
            /// Custom properties and metadata start as empty sequences;
            /// InitializeCollectionDuringLoad or the first AddChild swaps in a real sequence owned
            /// by this object.
            /// </summary>
            private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Key used to look up the plugin descriptor through PluginProvider. When the lookup
            /// yields null, the input becomes read-only and deletable.
            /// </summary>
            private Guid _customObjectImplKey;
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Per-instance cache for Properties, built on its first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Explicit IParameter mapping. The getter returns Type; the setter passes the value
            /// through TryCast to AbstractSerializableType, with "DataType" as the property name,
            /// before assigning it to Type.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType {
                get {
                    return this.Type;
                }
                set {
                    this.Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractSerializableType>(this, value, "DataType");
                }
            }
            string BridaNia.Model.IParameter.Name {
                get {
                    return this.Name;
                }
                set {
                    // Goes through SetName rather than writing a field, so name changes made
                    // through the interface follow the same path as other name changes.
                    this.SetName(value);
                }
            }
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata {
                get {
                    // The lambda reads this.Metadata each time, so the wrapper sees the current
                    // sequence even after the placeholder has been replaced.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy) {
                // Creates the metadata with this object as parent and a null key, passing
                // managedBy as the only extra constructor argument.
                return ModelFactory.Create<T>(this, null, name, new object[] {
                    managedBy});
            }
            public override AbstractSerializableInputParameterKind AbstractSerializableInputParameterKind
            {
                get
                {
                    // Casts whatever ConcreteKind returns; subclasses change the reported kind by
                    // overriding ConcreteKind.
                    return (Variables.AbstractSerializableInputParameterKind)ConcreteKind;
                }
            }
            protected virtual AbstractObjectKind ConcreteKind
            {
                get
                {
                    return AbstractSerializableInputParameterKind<Variables.CustomActionInput.Kind>.Instance;
                }
            }
            // customObjectImplKey
            private void SetCustomObjectImplKey(System.Guid value, SetReason reason) {
                // An equal value returns early, without taking the lock or recording anything.
                // CreateChangeField is called before the assignment, while the getter still yields
                // the old value.
                if (this._customObjectImplKey != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _customObjectImplKeyGetter.Invoke, _customObjectImplKeySetter.Invoke, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                        this._customObjectImplKey = value;
                        OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            // createdBy
            private void SetCreatedBy(string value, SetReason reason) {
                // The value is normalized before the comparison, so an input that normalizes to
                // the stored value counts as no change and records no change field.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._createdBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _createdByGetter.Invoke, _createdBySetter.Invoke, CreatedByPropertyDescriptor.PropertyCSharpType);
                        this._createdBy = value;
                        OnPropertyUpdate(CreatedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            // lastModifiedBy
            private void SetLastModifiedBy(string value, SetReason reason) {
                // Same normalize, compare, lock, record, assign and notify sequence as
                // SetCreatedBy, applied to the last-modified author.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._lastModifiedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedByGetter.Invoke, _lastModifiedBySetter.Invoke, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                        this._lastModifiedBy = value;
                        OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            // lastModifiedDate
            private void SetLastModifiedDate(System.DateTime value, SetReason reason) {
                // DateTime inequality compares ticks only, so values with the same ticks but a
                // different Kind are treated as equal and skipped.
                if (this._lastModifiedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastModifiedDateGetter.Invoke, _lastModifiedDateSetter.Invoke, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                        this._lastModifiedDate = value;
                        OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            // lastMergedBy
            private void SetLastMergedBy(string value, SetReason reason) {
                // Same sequence as the other string setters, applied to the last-merged author.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._lastMergedBy != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedByGetter.Invoke, _lastMergedBySetter.Invoke, LastMergedByPropertyDescriptor.PropertyCSharpType);
                        this._lastMergedBy = value;
                        OnPropertyUpdate(LastMergedByPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            // lastMergedDate
            private void SetLastMergedDate(System.DateTime value, SetReason reason) {
                // Same tick-based comparison as SetLastModifiedDate, applied to the last-merged
                // date.
                if (this._lastMergedDate != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _lastMergedDateGetter.Invoke, _lastMergedDateSetter.Invoke, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                        this._lastMergedDate = value;
                        OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            public System.Guid CustomObjectImplKey {
                get {
                    return this._customObjectImplKey;
                }
                // Private setter: outside this class, the key is set only through the
                // constructors.
                private set {
                    this.SetCustomObjectImplKey(value, SetReason.PropertyChanged);
                }
            }
            public string CreatedBy {
                get {
                    return this._createdBy;
                }
                set {
                    this.SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }
            public string LastModifiedBy {
                get {
                    return this._lastModifiedBy;
                }
                set {
                    this.SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }
            public System.DateTime LastModifiedDate {
                get {
                    return this._lastModifiedDate;
                }
                set {
                    this.SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }
            public string LastMergedBy {
                get {
                    return this._lastMergedBy;
                }
                set {
                    this.SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }
            public System.DateTime LastMergedDate {
                get {
                    return this._lastMergedDate;
                }
                set {
                    this.SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }
            /// <summary>
            /// Read-only when no descriptor is found, when the descriptor reports this object as
            /// read-only, or when the base says so. Each GetCustomObjectDescriptor call performs a
            /// fresh lookup.
            /// </summary>
            public override bool IsReadOnly {
                get {
                    return this.GetCustomObjectDescriptor() == null || this.GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly;
                }
            }
            public override bool CanBeUserDeleted {
                get {
                    // Always user-deletable when the descriptor lookup fails, even if the base
                    // would forbid deletion.
                    return this.GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;
                }
            }
            public Interfaces.IParent<CustomActionInput> Parent {
                get {
                    // A hard cast, so a parent that does not implement IParent<CustomActionInput>
                    // throws InvalidCastException here.
                    return (Interfaces.IParent<CustomActionInput>)this.GetParent();
                }
            }
            public sealed override void Execute(ParentDependentAction action) {
                // Hands the action both the typed parent and this object.
                action.Execute(this.Parent, this);
            }
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
            // Additional PropertyDescriptors overriders.
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties {
                get {
                    if (this.properties == null) {
                        // Appends the six descriptors specific to this class after the base ones.
                        // ToArray evaluates base.Properties once and keeps that snapshot for the
                        // life of the instance.
                        this.properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[] {
                                    CustomObjectImplKeyPropertyDescriptor,
                                    CreatedByPropertyDescriptor,
                                    LastModifiedByPropertyDescriptor,
                                    LastModifiedDatePropertyDescriptor,
                                    LastMergedByPropertyDescriptor,
                                    LastMergedDatePropertyDescriptor
                                }).ToArray();
                    }
                    return this.properties;
                }
            }
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
                // The six own descriptors are checked by exact name first; any other name,
                // including null, falls through to the base lookup.
                if (name == CustomObjectImplKeyPropertyDescriptor.Name) {
                    return CustomObjectImplKeyPropertyDescriptor;
                } else if (name == CreatedByPropertyDescriptor.Name) {
                    return CreatedByPropertyDescriptor;
                } else if (name == LastModifiedByPropertyDescriptor.Name) {
                    return LastModifiedByPropertyDescriptor;
                } else if (name == LastModifiedDatePropertyDescriptor.Name) {
                    return LastModifiedDatePropertyDescriptor;
                } else if (name == LastMergedByPropertyDescriptor.Name) {
                    return LastMergedByPropertyDescriptor;
                } else if (name == LastMergedDatePropertyDescriptor.Name) {
                    return LastMergedDatePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            // Additional Extenders.
            public AbstractType FilterValidType(AbstractType type)
            {
                // Returns the argument unchanged, so every type is accepted as valid here.
                return type;
            }
            // Additional Constructors.
            protected CustomActionInput(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key, string name, ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor customObjectDescriptor) : 
                    this((Interfaces.IParent<CustomActionInput>)parent, key, name, customObjectDescriptor.GetGuid()) {
            }
            // Creates the input under its parent with the implementation key of its descriptor; a
            // null key lets a new one be made.
            internal CustomActionInput(Interfaces.IParent<CustomActionInput> parent, BridaNia.ObjectKeys.ObjectKey key, string name, System.Guid customObjectImplKey) : base(parent.AsAbstractObject, key, name) {
                // Re-assigns the empty placeholders, so the collections are never null while the
                // base and OnAfterInit run.
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The write lock covers both setting the key and OnAfterInit. The key goes through
                // the property setter, so a Guid.Empty argument matches the default field value
                // and records no change field.
                EnterWriteLock();
                try {
                    CustomObjectImplKey = customObjectImplKey;
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            PropertyMetadata Model.Interfaces.ICustomObject.CustomObjectImplKeyPropertyMetadata {
                get {
                    return CustomObjectImplKeyPropertyMetadata;
                }
            }
            public ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor GetCustomObjectDescriptor() {
                // Looked up again on every call rather than cached. The result may be null, which
                // the callers in this class check for.
                return PluginProvider.GetImplementation(this.CustomObjectImplKey);
            }
            public IEnumerable<Interfaces.ICustomProperty> GetCustomProperties() {
                // Exposes the custom properties through the ICustomProperty interface type,
                // without copying them into a new collection.
                return this.CustomProperties.Cast<Interfaces.ICustomProperty>();
            }
            public void SetCustomPropertiesOrderTo(IEnumerable<Interfaces.ICustomProperty> orderList) {
                // Each item is cast to CustomProperty as it is enumerated, so an item of another
                // implementation throws InvalidCastException.
                this.CustomProperties.SetOrderTo(orderList.Cast<CustomProperty>());
            }
            PluginAPI.Model.IModelObject PluginAPI.Model.IModelObject.GetParent() {
                return this.GetParent();
            }
            // OnBeforeNameChange.
            protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason) {
                base.OnBeforeNameChange(oldName, newName, reason);
                // The descriptor is told about renames except during merge, and only when a
                // descriptor exists.
                if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge) {
                    this.GetCustomObjectDescriptor().OnBeforeNameChange(this, oldName, newName);
                }
            }
            // OnAfterCollectionUpdate.
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.OnAfterCollectionUpdate(collection, reason);
                // Skipped for objects created during the current command. Otherwise it clears
                // self-verify caches according to the descriptor's flags.
                if (!this.CreatedDuringCurrentCommand && this.GetCustomObjectDescriptor() != null) {
                    // When children are dependent, each direct child that is a custom object, and
                    // every custom property of that child, has its self-verify cache invalidated.
                    if (this.GetCustomObjectDescriptor().GetHasDependentChilds()) {
                        this.DirectChildren.OfType<Interfaces.ICustomObject>().Apply(delegate (Interfaces.ICustomObject child)
                        {
                            child.AsAbstractObject.InvalidateSelfVerifyCache();
                            child.GetCustomProperties().Apply(delegate (Interfaces.ICustomProperty property)
                            {
                                property.AsAbstractObject.InvalidateSelfVerifyCache();
                            });
                        });
                    }
                    // When properties are dependent, this object's own custom properties are
                    // invalidated as well; the two flags are checked independently.
                    if (this.GetCustomObjectDescriptor().GetHasDependentProperties()) {
                        this.CustomProperties.Apply(delegate (CustomProperty prop) {
                            prop.InvalidateSelfVerifyCache();
                        });
                    }
                }
            }
            // GetIcon.
            protected override Icon InnerGetIcon() {
                // The null-conditional call covers a missing descriptor. Either a missing
                // descriptor or a null icon string falls back to the base icon.
                string result = this.GetCustomObjectDescriptor()?.GetIcon();
                if (result != null) {
                    return result.ToIcon();
                } else {
                    return base.InnerGetIcon();
                }
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // An iterator, so none of this runs until the result is enumerated.
                // IIntermediateObject yields both collections; CustomProperty,
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName and
                // IReferenceableElement yield CustomProperties only. Any other type yields nothing
                // and is passed to CheckIfTypeIsInTypesForESpaceElementSelector.
                if (typeof(Type) == typeof(CustomProperty)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                // Same type-to-collection mapping as the method above, applied to direct children.
                if (typeof(Type) == typeof(CustomProperty)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement)) {
                    yield return CustomPropertiesCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            public ISSSequence<CustomProperty> CustomProperties {
                get {
                    return this._customProperties;
                }
                private set {
                    // The comparison is by reference, so a change field is recorded only when a
                    // different sequence instance is assigned, such as when AddChild replaces the
                    // placeholder.
                    if (this._customProperties != value) {
                        Operations.CreateChangeField(this, _customPropertiesGetter.Invoke, _customPropertiesSetter.Invoke);
                        this._customProperties = value;
                    }
                }
            }
            public ISSSequence<AbstractMetadata> Metadata {
                get {
                    return this._metadata;
                }
                private set {
                    // Same reference-based check and change recording as CustomProperties, applied
                    // to the metadata sequence.
                    if (this._metadata != value) {
                        Operations.CreateChangeField(this, _metadataGetter.Invoke, _metadataSetter.Invoke);
                        this._metadata = value;
                    }
                }
            }
            // MergeSequencesOrder.
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The cast assumes the merge match pairs this input with a foreign
                // CustomActionInput; any other type throws InvalidCastException.
                CustomActionInput fmatch = (CustomActionInput)(this.Match.ForeignObject);
                // Reorders against the foreign order only when the match does not skip this
                // collection and the collection is not null. ChildMoved is raised only when
                // MergeOrderWith reports true.
                if ((this.Match.SkipProperty(CollectionIndex.CustomProperties) == false)
                            && (this.CustomProperties != null)
                            && (this.CustomProperties.MergeOrderWith(fmatch.CustomProperties))) {
                    this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                }
                // Same guarded reorder and notification as above, applied to the metadata
                // collection.
                if ((this.Match.SkipProperty(CollectionIndex.Metadata) == false)
                            && (this.Metadata != null)
                            && (this.Metadata.MergeOrderWith(fmatch.Metadata))) {
                    this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    // Yields four collections in a fixed order: text resources, custom properties,
                    // metadata and default value.
                    yield return TextResourcesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }
            // AcceptsKindInCollection.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties:
                        // The CustomProperties collection accepts exactly the CustomProperty kind,
                        // and Metadata accepts any AbstractMetadataKind. Both also require
                        // IsAllowedIn(this); other indexes go to the base.
                        return (childKind == AbstractObjectKind<CustomProperty.Kind>.Instance)
                                    && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        return (childKind is AbstractMetadataKind)
                                    && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            // TryGetChildCollection.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties:
                        // Returns the backing fields directly, possibly still the empty
                        // placeholders; skipUnloadedObjects is not consulted for these two
                        // indexes.
                        return this._customProperties;
                    case CollectionIndex.Metadata:
                        return this._metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            // InitializeCollectionDuringLoad.
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties:
                        // Precondition: the collection must still be the read-only placeholder.
                        // When the feature flag is on, a writable collection is also allowed, but
                        // only for indexes that may contain system objects.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false) {
                            this._customProperties.IsReadOnly.MustBeTrue();
                        } else {
                            (this._customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // An empty collection becomes a new sequence sized to capacity. Otherwise
                        // every existing item must come from the system structure, and those items
                        // are carried into a sequence sized capacity plus their count. Example:
                        // capacity 3 with 2 system items gives capacity 5, with the two system
                        // items added first.
                        if (this._customProperties.IsEmpty()) {
                            this._customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                        } else {
                            (this._customProperties.All(x => x.FromSystemStructure)).MustBeTrue();
                            ISSSequence<CustomProperty> old = this._customProperties;
                            this._customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + old.Count);
                            this._customProperties.AddAll(old);
                        }
                        return;
                    case CollectionIndex.Metadata:
                        // Same precondition as for custom properties, checked against the metadata
                        // collection.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly == false) {
                            this._metadata.IsReadOnly.MustBeTrue();
                        } else {
                            (this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // Same replace-or-carry-over logic as for custom properties, with the same
                        // capacity sum when system items already exist.
                        if (this._metadata.IsEmpty()) {
                            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        } else {
                            (this._metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                            ISSSequence<AbstractMetadata> old = this._metadata;
                            this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + old.Count);
                            this._metadata.AddAll(old);
                        }
                        return;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }
            // ChildCollectionIsEmpty.
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    case CollectionIndex.CustomProperties:
                        // Reports the current sequence, so an input that is still on its empty
                        // placeholder counts as empty.
                        return this.CustomProperties.IsEmpty();
                    case CollectionIndex.Metadata:
                        return this.Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            // AddChild.
            void Model.Interfaces.IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading) {
                // Initialize swaps the placeholder for a real sequence; the private setter records
                // a change field only if the instance changes. AndCheckResult checks the result of
                // Add. Both run inside DoModelChangeAffectingScopeCaches, which receives
                // isLazyLoading.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    this.CustomProperties = this.CustomProperties.Initialize(this, CustomPropertiesCollectionMetadata, null);
                    this.CustomProperties.Add(child).AndCheckResult();
                });
                // The notifications run after the change block: first OnAfterChildAdded, then the
                // ChildCreated collection update.
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated);
            }
            // RemoveChild.
            void Model.Interfaces.IParent<CustomProperty>.RemoveChild(CustomProperty child) {
                // The index is taken, and checked, before the removal, because the child is no
                // longer in the collection afterwards. OnAfterChildRemoved still needs that index.
                int indexInParent = this.CustomProperties.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    this.CustomProperties.RemoveAt(indexInParent);
                });
                // The order here is the reverse of AddChild: the ChildDeleted collection update
                // comes first, then the after-removal hook.
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            // OnChildUpdate.
            void Model.Interfaces.IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // Passes a child's change on as a ChildUpdated update of CustomProperties, keeping
                // the original change metadata, its owner and the change-tracking flag.
                this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            // GetChildCollectionMetadata.
            CollectionMetadata Model.Interfaces.IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child) {
                // Returns CustomProperties for every child, without checking whether that child is
                // actually in the collection.
                return CustomPropertiesCollectionMetadata;
            }
        }
    }
}
