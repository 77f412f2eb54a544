namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Serialization;
    using ServiceStudio.Scope;
    using ServiceStudio.Undo;
    using ServiceStudio.UserSettings;
    using ServiceStudio.Verify;
    using BridaNia.Model;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Types;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    public sealed partial class EntityAttribute : AbstractEntityAttribute, IParent<AbstractMetadata> {
        #region Private Fields

        private string _createdBy;
        private static readonly Func<EntityAttribute, string> _createdByGetter = (EntityAttribute obj) => obj._createdBy;
        private static readonly Action<EntityAttribute, string> _createdBySetter = (EntityAttribute obj, string val) => { obj._createdBy = val; };

        private string _lastModifiedBy;
        private static readonly Func<EntityAttribute, string> _lastModifiedByGetter = (EntityAttribute obj) => obj._lastModifiedBy;
        private static readonly Action<EntityAttribute, string> _lastModifiedBySetter = (EntityAttribute obj, string val) => { obj._lastModifiedBy = val; };

        private DateTime _lastModifiedDate;
        private static readonly Func<EntityAttribute, DateTime> _lastModifiedDateGetter = (EntityAttribute obj) => obj._lastModifiedDate;
        private static readonly Action<EntityAttribute, DateTime> _lastModifiedDateSetter = (EntityAttribute obj, DateTime val) => { obj._lastModifiedDate = val; };

        private string _lastMergedBy;
        private static readonly Func<EntityAttribute, string> _lastMergedByGetter = (EntityAttribute obj) => obj._lastMergedBy;
        private static readonly Action<EntityAttribute, string> _lastMergedBySetter = (EntityAttribute obj, string val) => { obj._lastMergedBy = val; };

        private DateTime _lastMergedDate;
        private static readonly Func<EntityAttribute, DateTime> _lastMergedDateGetter = (EntityAttribute obj) => obj._lastMergedDate;
        private static readonly Action<EntityAttribute, DateTime> _lastMergedDateSetter = (EntityAttribute obj, DateTime val) => { obj._lastMergedDate = val; };

        #endregion Private Fields

        #region Public Properties

        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }

        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }

        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }

        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }

        public AbstractCoreEntity Parent {
            get {
                return (AbstractCoreEntity)GetParent();
            }
        }

        public sealed override AbstractEntityAttributeKind AbstractEntityAttributeKind {
            get {
                return AbstractEntityAttributeKind<EntityAttribute.Kind>.Instance;
            }
        }

        #endregion

        #region Private Property Methods

        private void SetCreatedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedBy(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        #endregion Private Property Methods

        #region Meta-information

        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        public static readonly StringPropertyDescriptor<EntityAttribute> CreatedByPropertyDescriptor = new StringPropertyDescriptor<EntityAttribute>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
        public static readonly StringPropertyDescriptor<EntityAttribute> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<EntityAttribute>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
        public static readonly DateTimePropertyDescriptor<EntityAttribute> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<EntityAttribute>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
        public static readonly StringPropertyDescriptor<EntityAttribute> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<EntityAttribute>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
        public static readonly DateTimePropertyDescriptor<EntityAttribute> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<EntityAttribute>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

        #endregion Meta-information

        #region Collections

        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private static readonly Func<EntityAttribute, ISSSequence<AbstractMetadata>> _metadataGetter = (EntityAttribute obj) => obj._metadata;
        private static readonly Action<EntityAttribute, ISSSequence<AbstractMetadata>> _metadataSetter = (EntityAttribute obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; };

        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (!ReferenceEquals(_metadata, value)) {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        #region CollectionMetadata Definitions

        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        #endregion CollectionMetadata Definitions

        #endregion Collections

        #region Constructors

        public EntityAttribute(AbstractCoreEntity parent, string name) : this((IParent<EntityAttribute>)parent, name) {
        }

        public EntityAttribute(IParent<EntityAttribute> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        [ModelAPIConstructor]
        internal EntityAttribute(IParent<EntityAttribute> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        private EntityAttribute(ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public EntityAttribute(IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #endregion Constructors

        #region Writer

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        #endregion Writer

        #region Properties I/O

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        #endregion

        #region Children I/O

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion Children I/O

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (EntityAttribute)Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else {
                SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else {
                SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else {
                SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else {
                SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else {
                SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            }
        }

        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var foreignObject = (EntityAttribute)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && SSCollectionsExtensions.MergeOrderWith(Metadata, foreignObject.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        #endregion Merge

        #region Scope

        public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context) {
            return new EntityAttributeScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new EntityAttributeScopeCache(this);
        }

        private class EntityAttributeScopeCache : AbstractEntityAttributeScopeCache {

            private EntityAttribute Owner {
                get {
                    return (EntityAttribute)owner;
                }
            }

            public EntityAttributeScopeCache(EntityAttribute owner) : base(owner) { }

            protected override void AddEntries() {
                base.AddEntries();
            }

        }

        private class EntityAttributeScopeEntry : AbstractEntityAttributeScopeEntry {

            private EntityAttribute Owner {
                get {
                    return (EntityAttribute)OwnerObject;
                }
            }

            public EntityAttributeScopeEntry(Scope.ScopeEntry parent, AbstractObject context, EntityAttribute owner) : base(parent, context, owner) {
            }

        }

        #endregion Scope

        #region Visitors

        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<EntityAttribute>(Parent, this);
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

        #endregion Visitors

        #region Accessor Methods

        private static PropertyDescriptor[] properties;

        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected static List<IPropertyDescriptor> specificProperties;

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> {
                        CreatedByPropertyDescriptor, 
                        LastModifiedByPropertyDescriptor, 
                        LastModifiedDatePropertyDescriptor, 
                        LastMergedByPropertyDescriptor, 
                        LastMergedDatePropertyDescriptor, 
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        protected static List<IPropertyDescriptor> inheritedProperties;

        protected static List<IPropertyDescriptor> propertyCollection;

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(EntityAttribute)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor> {
                            NamePropertyDescriptor, 
                            DescriptionPropertyDescriptor, 
                            LabelPropertyDescriptor, 
                            TypePropertyDescriptor, 
                            LengthPropertyDescriptor, 
                            DecimalsPropertyDescriptor, 
                            IsAutoNumberPropertyDescriptor, 
                            IsMandatoryPropertyDescriptor, 
                            DeleteRulePropertyDescriptor, 
                            DefaultValuePropertyDescriptor, 
                            DatabaseNamePropertyDescriptor, 
                            OriginalTypePropertyDescriptor
                        };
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
        
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion Accessor Methods

        #region ISSParent Members

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return LengthCollectionMetadata;
                yield return DecimalsCollectionMetadata;
                yield return DefaultValueCollectionMetadata;
            }
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.Metadata) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _metadata.IsReadOnly.MustBeTrue();
                    } else {
                        (_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                    }
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        (_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                        var oldMetadata = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                        _metadata.AddAll(oldMetadata);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region IParent<AbstractMetadata> Members

        /// <summary>
        /// Add a new child to the collection of children of type AbstractMetadata
        /// </summary>
        /// <param name="child">child to add to the collection</param>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {

            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () => {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Remove a child from the collection of children of type AbstractMetadata
        /// </summary>
        /// <param name="child">child to be removed from the collection</param>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            var indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false,
                action: () => {
                    Metadata.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        #endregion

        #region Kind

        public sealed new partial class Kind : AbstractEntityAttributeKind<EntityAttribute.Kind> {
            public override AbstractObject CreateInstanceFromReferer(AbstractObject referer, Presenter.IPresenter targetPresenter) {
                if (referer is IParent<EntityAttribute> parent) {
                    return new EntityAttribute(parent, null);
                }
                return null;
            }

            public override string TagName { get { return "EntityAttribute"; } }
            public override string DisplayName { get { return "Entity Attribute"; } }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new EntityAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new EntityAttribute(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (parentKind is AbstractCoreEntityKind);
            }

            public override int NameLimit { get { return 28; } }
            public override bool IsSoftwareUnit { get { return true; } }
            public override bool DocSummary { get { return true; } }
            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.EntityAttribute; } }
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)LabelPropertyDescriptor, LabelPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)TypePropertyDescriptor, TypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LengthPropertyDescriptor, LengthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DecimalsPropertyDescriptor, DecimalsPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsAutoNumberPropertyDescriptor, IsAutoNumberPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)IsMandatoryPropertyDescriptor, IsMandatoryPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DeleteRulePropertyDescriptor, DeleteRulePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DefaultValuePropertyDescriptor, DefaultValuePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)DatabaseNamePropertyDescriptor, DatabaseNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalTypePropertyDescriptor, OriginalTypePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }

        }

        #endregion Kind

    }
}
