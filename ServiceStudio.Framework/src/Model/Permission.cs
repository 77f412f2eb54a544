/*
 * Links one role to a parent node and holds a sequence of metadata children. The parent is a
 * wait-for-message node, a web or SMS screen, or a human activity. Role changes go through
 * SetRole, which records undo, moves the referer link from the old role to the new one, and
 * deletes the permission once the role becomes null. The public constructors set the role under
 * the write lock and then run OnAfterInit, which rejects a second permission for the same role and
 * adds dependent permissions. Deletion undoes that pairing. The static constructor builds the
 * field delegates and metadata used by undo, serialization, merge and the property grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {
    public sealed partial class Permission: AbstractObject, IIntermediateObject, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature, IReferer, IParent<AbstractMetadata> {
        /// <summary>
        /// The only role reference; SetRole keeps it paired with the role's referer list, but the
        /// load, undo-read and cleanup paths assign it directly.
        /// </summary>
        private AbstractRole _role;
        /// <summary>
        /// Starts as an empty placeholder sequence, which is swapped for a real sequence when a
        /// child is added or the collection is loaded.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// These delegates let undo read and restore the fields directly, without the referer
        /// bookkeeping or deletion that SetRole and the Metadata setter perform.
        /// </summary>
        private static readonly Func<Permission, AbstractRole> _roleGetter;
        private static readonly Func<Permission, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<Permission, AbstractRole> _roleSetter;
        private static readonly Action<Permission, ISSSequence<AbstractMetadata>> _metadataSetter;
        public static readonly PropertyMetadata RolePropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        public static readonly ModelObjectPropertyDescriptor<Permission, AbstractRole> RolePropertyDescriptor;
        /// <summary>
        /// Per-instance cache that Properties fills on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so they are shared by every Permission and built lazily once.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Every collection-index switch below compares against this value to route calls to the
        /// metadata collection.
        /// </summary>
        private const ushort MetadataCollectionIndex = 398;

        public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return (Kind)AbstractObjectKind; } }

        /// <summary>
        /// Describes the Permission type; the loader and merge both create instances through the
        /// key constructor, which sets no role and skips OnAfterInit.
        /// </summary>
        public sealed class Kind: AbstractObjectKind<Kind>, IIntermediateObjectKind {
            public override string TagName { get { return "Permission"; } }
            public override string DisplayName { get { return "Permission"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new Permission(key); }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new Permission(key); }

            /// <summary>
            /// Allowed only when the base check passes and the parent kind is exactly one of these
            /// five kind instances, compared by reference rather than by subtype.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (
                    ReferenceEquals(parentKind, Nodes.WaitForMessage.Kind.Instance) ||
                    ReferenceEquals(parentKind, Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance) ||
                    ReferenceEquals(parentKind, Nodes.AbstractNonQueueSMSContentNodeKind<Nodes.SMSScreen.Kind>.Instance) ||
                    ReferenceEquals(parentKind, NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebScreen.Kind>.Instance) ||
                    ReferenceEquals(parentKind, ProcessNodes.AbstractNamedProcessActivityKind<ProcessNodes.HumanActivity.Kind>.Instance)
                );
            }

            public override string DocName { get { return "Permission"; } }

            public override bool DocSummary { get { return true; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.Permission; } }

            /// <summary>
            /// Only Role is listed here; the metadata collection is exposed through Children
            /// instead.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)RolePropertyDescriptor, RolePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns no group, so the object contributes no group to names or property grouping.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj) { return null; }
            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }
        }

        /// <summary>
        /// Adds no scope entries of its own beyond what the base cache provides.
        /// </summary>
        private class PermissionScopeCache: AbstractObjectScopeCache {
            private Permission Owner {
                get { return (Permission)owner; }
            }

            public PermissionScopeCache(Permission owner): base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class PermissionScopeEntry: AbstractObjectScopeEntry {
            private Permission Owner {
                get { return (Permission)OwnerObject; }
            }

            public PermissionScopeEntry(ScopeEntry parent, AbstractObject context, Permission owner): base(parent, context, owner) {
            }
        }

        /// <summary>
        /// Does nothing under the lock when the reference is unchanged. The undo record is created
        /// before the assignment so the getter still captures the previous role. The new role
        /// registers this referer before the old role drops it, and the property update fires last,
        /// with the new value in place.
        /// </summary>
        private void SetRole(AbstractRole value, SetReason reason) {
            if (!ReferenceEquals(_role, value)) {
                EnterWriteLock();
                try {
                    AbstractRole previousValue = _role;

                    Undo.Operations.CreateChangeField (
                        this,
                        _roleGetter,
                        _roleSetter,
                        RolePropertyDescriptor.PropertyCSharpType);

                    _role = value;

                    if (_role != null)
                        _role.AddReferer(this);

                    if (previousValue != null)
                        previousValue.RemoveReferer(this);

                    OnPropertyUpdate(RolePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }

            // This check sits outside the equality test, so assigning null deletes the permission
            // even when the role was already null. For example, ReplaceReferences with a non-role
            // replacement passes null here.
            if (value == null) {
                Delete();
            }
        }

        public AbstractRole Role {
            get { return _role; }
            set {
                SetRole(value, SetReason.PropertyChanged);
            }
        }

        public override bool IsUserVisible { get { return false; } }

        /// <summary>
        /// Derived from the role, so it falls back to the base name only while no role is set.
        /// </summary>
        public sealed override string DisplayName {
            get {
                return Role != null ? Role.GetDisplayNameUsedInReference(this) : base.DisplayName;
            }
        }

        public IParent<Permission> Parent {
            get {
                return (IParent<Permission>)GetParent();
            }
        }

        /// <summary>
        /// Passes the typed parent so the action can act on this permission in its parent context.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Role is the only property listed, so a role change is what refreshes the display name.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
            get {
                yield return RolePropertyDescriptor;
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // Built once as an array: the base descriptors come first and Role is appended.
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[] { RolePropertyDescriptor }).ToArray());
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == RolePropertyDescriptor.Name) {
                return RolePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

            // Role is mandatory, so verification reports a permission that has no role.
            RolePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            // Private and not locked; it records undo only when the sequence reference actually
            // changes, as when the placeholder is replaced.
            private set {
                if (!ReferenceEquals(_metadata, value)) {
                    Undo.Operations.CreateChangeField (
                        this,
                        _metadataGetter,
                        _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Unless the match skips the metadata collection, it reorders the local sequence to follow
        /// the foreign one. ChildMoved is raised only when MergeOrderWith reports that the order
        /// changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var foreign = (Permission)Match.ForeignObject;
            if (!Match.SkipProperty((CollectionIndex)MetadataCollectionIndex)) {
                if (Metadata != null && Metadata.MergeOrderWith(foreign.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        /// <summary>
        /// Text resources come before metadata in the child collection order.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return (TextResourcesCollectionMetadata);
                yield return (MetadataCollectionMetadata);
            }
        }


        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // Only metadata kinds that also accept this permission as a parent may go into the
            // metadata collection.
            if ((ushort)collectionIndex == MetadataCollectionIndex)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);


            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            // Returns the current sequence, which may still be the empty placeholder.
            if ((ushort)collectionIndex == MetadataCollectionIndex)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            // The current sequence must be read-only, as the placeholder is. With the feature flag
            // set, a collection that may hold system objects is also accepted.
            if ((ushort)collectionIndex == MetadataCollectionIndex) {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // An empty sequence is replaced by one sized to the expected capacity. Otherwise
                // the existing items must all come from the system structure, and they are copied
                // into a sequence whose capacity includes them. For example, 2 system items and a
                // capacity of 3 give a capacity of 5.
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                } else {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var oldMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                        this,
                        MetadataCollectionMetadata,
                        capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
                // Returning here keeps the base class from also initializing this collection.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if ((ushort)collectionIndex == MetadataCollectionIndex) {
                return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        /// <summary>
        /// The placeholder is replaced through the Metadata setter, so undo can track the swap. The
        /// add result is checked, and both notifications run after the scope-cache-affecting change
        /// block.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading, () => {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                    }
                );

            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position; the lookup result is checked.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false, () => {
                    Metadata.RemoveAt(indexInParent);
                });

            // Unlike AddChild, the collection update fires before the after-removal hook.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // Forwards the original change source, so the parent sees a child edit as an update to
            // the metadata collection.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) { return MetadataCollectionMetadata; }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return Metadata; }
        /// <summary>
        /// Any metadata kind maps to the single metadata collection.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// The delegates below read and write the backing fields directly. The positional arguments
        /// of the metadata constructors are passed as they are.
        /// </summary>
        static Permission() {
            _roleGetter = obj => obj._role;
            _roleSetter = (obj, val) => obj._role = val;

            RolePropertyMetadata = new PropertyMetadata(
                "Role",
                "Role",
                true,
                String.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                null);

            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            MetadataCollectionMetadata = new CollectionMetadata((CollectionIndex)MetadataCollectionIndex,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false);

            PropertyDescriptorInfo RolePropertyDescriptorInfo = new PropertyDescriptorInfo(
                PropertyType.ObjectReference,
                "Role",
                "Role",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                false,
                true,
                (o => null),
                null);
                // The descriptor's setter goes through the Role property, so edits from the grid
                // get undo, referer updates and deletion on null.
                RolePropertyDescriptor = new ModelObjectPropertyDescriptor<Permission, AbstractRole>(RolePropertyDescriptorInfo, o => RolePropertyMetadata, obj => obj.Role, (obj, val) => obj.Role = val);
            }

        /// <summary>
        /// Each typed constructor narrows the parent to one of the allowed node types and then
        /// defers to the general constructor.
        /// </summary>
        public Permission(Nodes.WaitForMessage parent, AbstractRole role): this((IParent<Permission>)parent, role) {
        }

        public Permission(Nodes.WebScreen parent, AbstractRole role): this((IParent<Permission>)parent, role) {
        }

        public Permission(Nodes.SMSScreen parent, AbstractRole role): this((IParent<Permission>)parent, role) {
        }

        public Permission(NRNodes.WebScreen parent, AbstractRole role): this((IParent<Permission>)parent, role) {
        }

        public Permission(ProcessNodes.HumanActivity parent, AbstractRole role): this((IParent<Permission>)parent, role) {
        }

        /// <summary>
        /// The placeholder is set before the role, because OnAfterInit and later calls expect a
        /// non-null sequence. Setting Role runs SetRole. OnAfterInit then throws
        /// InvalidOperationException if the parent already has a permission with this role.
        /// </summary>
        public Permission(IParent<Permission> parent, AbstractRole role) : base(parent.AsAbstractObject) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                Role = role;
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by the loader and merge: no role is set here, and no OnAfterInit runs.
        /// LoadPropertyAttributes fills the role later.
        /// </summary>
        private Permission(ObjectKey key): base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the role and then the metadata, in the order Serialize writes them. The fields are
        /// assigned directly, so no referer is registered. A null sequence falls back to the empty
        /// placeholder.
        /// </summary>
        public Permission(IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _role);
            reader.Read(out _metadata);
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>(); 
        }

        /// <summary>
        /// Each part is written only when the writer asks for it, and the role is written before
        /// the metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(RolePropertyMetadata)) {
                writer.Write(_role);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            // Assigns the field directly, bypassing SetRole, so loading records no undo and never
            // deletes a permission that has no role.
            _role = loader.LoadReference<AbstractRole>(this, RolePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, RolePropertyMetadata)) {
                // Saves a reference to the role, or null when no role is set.
                saver.SaveReference(this, RolePropertyMetadata, null, _role == null ? null : _role);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                // Children are loaded through the collection index, which routes back to
                // InitializeCollectionDuringLoad and AddChild.
                loader.LoadChildren(this, (CollectionIndex)MetadataCollectionIndex);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                // Passes the current count so the saver knows how many children to write.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            // Reacts only when the replaced object is the current role. A replacement that is not
            // an AbstractRole becomes null, and SetRole then deletes this permission.
            if (_role != null && ReferenceEquals(previousObject, _role)) {
                AbstractRole value = newObject as AbstractRole;
                SetRole(value, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            
            // Requires change tracking to be off. The field is cleared without undo, without
            // referer removal and without deletion.
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_role != null && ReferenceEquals(previousObject, _role)) {
                _role = null;
            }
        }

        /// <summary>
        /// Yields the base references first and then the role, if one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                var baseResults = base.ReferedObjects;
                foreach (AbstractObject b in baseResults) {
                    yield return b;
                }

                if (_role != null) {
                    yield return _role;
                }
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            // Raises the role update only if the merge actually set the role.
            if (wasSet(RolePropertyMetadata)) {
                OnPropertyUpdate(RolePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            // A skipped role is reported to the caller. Otherwise the foreign role is mapped to
            // its local match, and a zombie match counts as no role. SetRole with null then
            // deletes this permission.
            Permission foreign = (Permission)Match.ForeignObject;
            if (Match.SkipProperty(RolePropertyMetadata)) {
                skippedProperties.Add(RolePropertyMetadata);
            } else {
                AbstractRole value = foreign.Role;
                AbstractRole candidate = value == null ? null : (AbstractRole)MatchTree.ForeignToLocal(value);
                if (candidate != null && candidate.IsZombie) candidate = null;
                SetRole(candidate, SetReason.Merge);
            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new PermissionScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new PermissionScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // For imported or merged objects, a missing role deletes the permission and stops.
            // Otherwise the role is coerced, keeping the previous value where the descriptor
            // allows.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                if (Role == null) {
                    Delete();
                    return;
                }
            }

            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)) {
                RolePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Role first, then a wrapper that shows the metadata children under the name
                // "Metadata"; this list is built without a lock, unlike PropertyCollection.
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { RolePropertyDescriptor, new ChildrenWrapperPropertyDescriptor((CollectionIndex)MetadataCollectionIndex, "Metadata") });
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // Locks on the type because the lists are static and shared. The collection is
                // assembled once: the inherited part (empty here), then the specific part, then
                // custom ordering.
                lock (typeof(Permission)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor> { };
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

            // Adds the ElementsMetadata usage when any metadata child has a kind whose feature is
            // null or differs from ElementsMetadata.
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))) {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
            // Contributes no properties to the intermediate-object view, even when hidden
            // properties are forced.
            return  false;
        }

        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();

            // Nothing is paired when there is no role or the parent is already a zombie.
            if (this.Role == null || GetParent().IsZombie) {
                return;
            }

            // Deleting the registered permission also deletes the anonymous one. Deleting any role
            // that is neither anonymous nor registered also deletes the registered one. Deleting
            // the anonymous permission removes nothing else. SingleOrDefault throws if the parent
            // holds more than one matching permission.
            if (this.Role.IsRegistered) {
                Permission anonPermission = ((INodeWithPermissions)GetParent()).Permissions.SingleOrDefault(perm => perm.Role != null && perm.Role.IsAnonymous);
                if (anonPermission != null) {
                    anonPermission.Delete();
                }
            }
            else if (!this.Role.IsAnonymous) {
                Permission registeredPermission = ((INodeWithPermissions)GetParent()).Permissions.SingleOrDefault(perm => perm.Role != null && perm.Role.IsRegistered);
                if (registeredPermission != null) {
                    registeredPermission.Delete();
                }
            }

            // Parent hashes and verification results depend on its permissions, so both are
            // invalidated.
            GetParent().InvalidateHashes(HashType.General);
            GetParent().RecursiveInvalidateVerifyCache();
        }

        public override void OnAfterInit() {
            base.OnAfterInit();

            // The parent's list includes this permission, hence the identity exclusion. Any other
            // permission with the same role reference aborts initialization.
            if (((INodeWithPermissions)GetParent()).Permissions.Any(perm => perm != this && perm.Role == this.Role)) {
                throw new InvalidOperationException();
            }
            AddDependentPermissions();

            GetParent().InvalidateHashes(HashType.General);
            GetParent().RecursiveInvalidateVerifyCache();
        }

        protected override MergeId InnerGetMergeId() {
            // Two permissions merge as the same object when their roles do, so this needs a
            // non-null role.
            return this.Role.GetMergeId();
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // On merge or import, a missing role deletes the permission; otherwise the dependent
            // permissions are re-added in case the incoming model lacked them.
            if (reason == RefreshReason.MergedObject || reason == RefreshReason.ImportedObject) {
                if (Role == null) {
                    Delete();
                }

                else {
                    AddDependentPermissions();
                }
            }
        }

        /// <summary>
        /// A registered role makes the parent hold a permission for every non-system role in the
        /// eSpace. An anonymous role adds the registered system role. Other roles add nothing.
        /// AddPermissionIfNeeded decides whether a permission already exists.
        /// </summary>
        private void AddDependentPermissions() {
            if (this.Role.IsRegistered) {
                OwnerESpace.GetAllChildrenOfType<AbstractRole>().Where(role => !(role is SystemRole)).Apply(role => ((INodeWithPermissions)Parent).AddPermissionIfNeeded(role));
            }
            else if(this.Role.IsAnonymous) {
                ((INodeWithPermissions)Parent).AddPermissionIfNeeded(OwnerESpace.SystemRoles[FixedKeys.Registered]);
            }
        }
    }
}
