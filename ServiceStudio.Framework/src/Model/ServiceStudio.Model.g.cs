using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public sealed partial class SystemRole : AbstractRole, BridaNia.Model.Logic.IRoleSignature, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
    {
        private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
        private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        BridaNia.Model.IFolderSignature BridaNia.Model.Logic.IRoleSignature.Folder
        {
            get
            {
                return null;
            }
        }
        // As for ReferenceRole: the role's actions and name. A system role is built in, so it has
        // no creation, change or merge record, like it has no folder.
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.CheckRoleAction => RoleActions.OfType<ServiceStudio.Model.RoleActions.CheckRole>().FirstOrDefault();
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.GrantRoleAction => RoleActions.OfType<ServiceStudio.Model.RoleActions.GrantRole>().FirstOrDefault();
        BridaNia.Model.Logic.IActionSignature BridaNia.Model.Logic.IRoleSignature.RevokeRoleAction => RoleActions.OfType<ServiceStudio.Model.RoleActions.RevokeRole>().FirstOrDefault();
        string BridaNia.Model.Logic.IRoleSignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }
        string BridaNia.Model.Logic.IRoleSignature.CreatedBy => null;
        string BridaNia.Model.Logic.IRoleSignature.LastMergedBy => null;
        global::System.DateTime BridaNia.Model.Logic.IRoleSignature.LastMergedDate => default(global::System.DateTime);
        string BridaNia.Model.Logic.IRoleSignature.LastModifiedBy => null;
        global::System.DateTime BridaNia.Model.Logic.IRoleSignature.LastModifiedDate => default(global::System.DateTime);
        /// <summary>
        /// Represents the metadata of <see cref="SystemRole"/>'s Metadata collection.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        /// <inheritdoc/>
        public sealed override AbstractRoleKind AbstractRoleKind
        {
            get
            {
                return AbstractRoleKind<SystemRole.Kind>.Instance;
            }
        }
        /// <inheritdoc/>
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
        /// <inheritdoc/>
        public override bool SkipNameClashing
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets the Parent of this <see cref="SystemRole"/>.
        /// </summary>
        public new ESpace Parent
        {
            get
            {
                return (ESpace)(this.GetParent());
            }
        }
        /// <summary>
        /// Executes the action passing itself as an argument, and its parent if appliable.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<SystemRole>(this.Parent, this);
        }
        /// <summary>
        /// Accepts a <see cref="Visitor"/> object.
        /// </summary>
        /// <param name="visitor">The visitor object.</param>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        /// <inheritdoc/>
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }
        /// <inheritdoc/>
        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        /// <inheritdoc/>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return SystemRole.MetadataCollectionMetadata;
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <inheritdoc/>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IGlobalExecuteActionTarget))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return SystemRole.MetadataCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
            {
                yield return AbstractRole.RoleActionsCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }


        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Gets the Metadata of this <see cref="SystemRole"/> as a <see cref="ISSSequence{AbstractMetadata}"/>.
        /// </summary>
        public ISSSequence<AbstractMetadata> @Metadata
        {
            get
            {
                return this._metadata;
            }
            private set
            {
                if (this._metadata != value)
                {
                    global::ServiceStudio.Undo.Operations.CreateChangeField<SystemRole, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }
        internal static readonly global::System.Func<SystemRole, ISSSequence<AbstractMetadata>> _metadataGetter
         = (SystemRole obj)
          =>
         {
             return obj._metadata;
         }
        ;
        internal static readonly global::System.Action<SystemRole, ISSSequence<AbstractMetadata>> _metadataSetter
            = (SystemRole obj, ISSSequence<AbstractMetadata> val)
            =>
            {
                obj._metadata = val;
            }
        ;

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            SystemRole other = (SystemRole)this.Match.ForeignObject;
            if (!ServiceStudio.Merge.MergeExtensions.SkipProperty(this.Match, BridaNia.Model.Implementation.CollectionIndex.Metadata) && this.Metadata != null)
            {
                if (this.Metadata.MergeOrderWith(other.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }
        /// <summary>
        /// Returns a <see cref="IEnumerable{T}"/> that enumerates all the children collections of this <see cref="SystemRole"/> object.
        /// </summary>
        public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return SystemRole.MetadataCollectionMetadata;
                yield return AbstractRole.RoleActionsCollectionMetadata;
            }
        }
        /// <inheritdoc/>
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        /// <inheritdoc/>
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                return this._metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
            {
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _metadata.IsReadOnly.MustBeTrue();
                else
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                if (_metadata.IsEmpty())
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                else
                {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var originalMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalMetadata.Count);
                    _metadata.AddAll(originalMetadata);
                }
            }
            else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <inheritdoc/>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                return this.Metadata.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild
            (AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () => { this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata); this.Metadata.Add(child).AndCheckResult(); });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild
            (AbstractMetadata child)
        {
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () => { this.Metadata.RemoveAt(indexInParent); });

            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate
            (AbstractMetadata child, ServiceStudio.Model.Metadata originalChangeMetadata, ServiceStudio.Model.AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if ((kind is AbstractMetadataKind))
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="SystemRole"/> with the specified name.
        /// </summary>
        /// <param name="parent">The parent of this SystemRole.</param>
        /// <param name="name">Its name.</param>
        public SystemRole(ESpace parent,
                          string name)
            : this((ServiceStudio.Model.Interfaces.IParent<SystemRole>)parent, name)
        {
        }

        public SystemRole(ServiceStudio.Model.Interfaces.IParent<SystemRole> parent, string name) : base(parent.AsAbstractObject, name)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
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
        internal SystemRole(ServiceStudio.Model.Interfaces.IParent<SystemRole> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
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

        private SystemRole(BridaNia.ObjectKeys.ObjectKey key)
        : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="SystemRole"/> using the specified <see cref="ServiceStudio.Undo.IUndoDeserializer"/>.
        /// </summary>
        /// <param name="reader">The reader used to deserialize this object. </param>
        public SystemRole(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out this._metadata);
            if (this._metadata == null)
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        /// <inheritdoc/>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write((ISSCollection<AbstractMetadata>)this.Metadata);
        }
        /// <inheritdoc/>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }
        /// <inheritdoc/>
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, SystemRole.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }
        /// <inheritdoc/>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
        {
            return false;
        }
        /// <inheritdoc/>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new SystemRoleScopeEntry(parent, context, this);
        }
        /// <inheritdoc/>
        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SystemRoleScopeCache(this);
        }
        /// <inheritdoc/>
        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                    specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                    { new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata") };
                return specificProperties;
            }
        }
        /// <inheritdoc/>
        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(SystemRole))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                            {
                                AbstractRole.NamePropertyDescriptor,
                                AbstractRole.DescriptionPropertyDescriptor,
                                AbstractRole.IsPersistentPropertyDescriptor
                            };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new global::System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <inheritdoc/>
        protected override void InnerAddModelFeaturesUsages(global::System.Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        public sealed class Kind : AbstractRoleKind<SystemRole.Kind>
        {
            /// <inheritdoc/>
            public override string TagName
            {
                get
                {
                    return "SystemRole";
                }
            }
            /// <inheritdoc/>
            public override string DisplayName
            {
                get
                {
                    return "Role";
                }
            }

            /// <inheritdoc/>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new SystemRole(key);
            }

            /// <inheritdoc/>
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new SystemRole(key);
            }
            /// <inheritdoc/>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return this.BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }
            /// <inheritdoc/>
            public override bool StoresTextResources
            {
                get
                {
                    return false;
                }
            }
            /// <inheritdoc/>
            public override string DocName
            {
                get
                {
                    return "SystemRole";
                }
            }
            /// <inheritdoc/>
            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }
            /// <inheritdoc/>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.ESpaceSentinel;
                }
            }
            /// <inheritdoc/>
            public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractRole.NamePropertyDescriptor, AbstractRole.NamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractRole.DescriptionPropertyDescriptor, AbstractRole.DescriptionPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractRole.IsPersistentPropertyDescriptor, AbstractRole.IsPersistentPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor)AbstractRole.FolderPropertyDescriptor, AbstractRole.FolderPropertyMetadata);
                }
            }
            /// <inheritdoc/>
            public override global::System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return global::System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }
            /// <inheritdoc/>
            public override global::System.Collections.Generic.IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AbstractRole.RoleActionsCollectionMetadata;
                    yield return SystemRole.MetadataCollectionMetadata;
                }
            }
        }

        private class SystemRoleScopeCache : AbstractRoleScopeCache
        {
            private SystemRole Owner
            {
                get
                {
                    return (SystemRole)(this.owner);
                }
            }
            public SystemRoleScopeCache(SystemRole owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        private class SystemRoleScopeEntry : AbstractRoleScopeEntry
        {
            private SystemRole Owner
            {
                get
                {
                    return (SystemRole)(OwnerObject);
                }
            }

            public SystemRoleScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, SystemRole owner)
                : base(parent, context, owner)
            { }
        }
    }
}
