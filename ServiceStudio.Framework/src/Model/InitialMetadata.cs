/*
 * Represents a non-visible model node that lives only under an ESpace, names a CLR type in
 * TypeName and owns an ordered sequence of AbstractMetadata children. TypeName and Metadata
 * changes are recorded through CreateChangeField and announced through property and collection
 * update events. The name is resolved lazily to a System.Type, which AppliesTo uses for
 * assignability checks. The binary, undo, XML and merge paths each carry TypeName and Metadata in
 * their own way. When the Metadata collection is updated and ends up empty, the node deletes
 * itself.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    public sealed partial class InitialMetadata : AbstractObject, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Per-instance cache for the Properties getter, filled on first read and kept for the life
        /// of the object.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static, so one copy is shared by every InitialMetadata once it has
        /// been built.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        //-----------------------------------------------------------------------------------------------------
        // PROPERTY TypeName
        //-----------------------------------------------------------------------------------------------------

        static readonly Func<InitialMetadata, string> _typeNameGetter = obj => obj._typeName;
        /// <summary>
        /// The getter and setter pair lets CreateChangeField read the current field value and later
        /// write a recorded value back without going through SetTypeName.
        /// </summary>
        static readonly Action<InitialMetadata, string> _typeNameSetter = (obj, val) => obj._typeName = val;

        /// <summary>
        /// Normalizes the value and, only if it differs from the stored name, records the old
        /// value, assigns the new one and raises the property update, all while holding the write
        /// lock.
        /// </summary>
        private void SetTypeName(string value, SetReason reason)
        {
            // The comparison runs on the normalized value, so an input that only differs by line
            // breaks that get removed does not count as a change and records nothing.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_typeName!=value)
            {
                EnterWriteLock();
                try
                {
                    // The change record is created before the assignment so it captures the
                    // previous name, not the new one.
                    this.CreateChangeField(_typeNameGetter, _typeNameSetter, TypeNamePropertyDescriptor.PropertyCSharpType);
                    _typeName = value;
                    OnPropertyUpdate(TypeNamePropertyMetadata);
                }
                finally
                {
                    // Runs even if an update handler throws, so the write lock is never left held.
                    ExitWriteLock();
                }
            }
        }

        string _typeName;
        /// <summary>
        /// The private setter sends every assignment, including the one in the constructor, through
        /// SetTypeName, so it is normalized, recorded and announced.
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            private set { SetTypeName(value, SetReason.PropertyChanged); }
        }

        //-----------------------------------------------------------------------------------------------------
        // CONSTRUCTORS 
        //-----------------------------------------------------------------------------------------------------

        #region constructors

        public InitialMetadata(ESpace parent, string typeName)
            : this((IParent<InitialMetadata>)parent, typeName)
        {
        }

        /// <summary>
        /// Builds a new node under the given parent. TypeName is set inside a write lock and
        /// OnAfterInit runs only after the name is in place.
        /// </summary>
        public InitialMetadata(IParent<InitialMetadata> parent, string typeName)
            : base(parent.AsAbstractObject)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                TypeName = typeName;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates an empty shell from a key. Kind uses it for both loading and merging, and
        /// TypeName stays unset until the loader or merge fills it in.
        /// </summary>
        private InitialMetadata(ObjectKey key)
            : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region loader constructor

        /// <summary>
        /// Restores the object from an undo stream by reading TypeName and then the Metadata
        /// sequence, in that order.
        /// </summary>
        public InitialMetadata(IUndoDeserializer reader)
            : base(reader)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _typeName);
            reader.Read(out _metadata);
            // A null sequence from the stream is replaced by an empty one, so later IsEmpty, Count
            // and IndexOf calls always have a sequence to work on.
            if (this._metadata == null)
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #endregion

        //-----------------------------------------------------------------------------------------------------
        // BEHAVIOR
        //-----------------------------------------------------------------------------------------------------

        #region behavior

        public override bool IsUserVisible
        {
            // The node is always hidden from the user, whatever its contents.
            get { return false; }
        }

        #endregion

        //-----------------------------------------------------------------------------------------------------
        // HELPER PROPERTIES
        //-----------------------------------------------------------------------------------------------------

        #region helper properties

        public ESpace Parent { get { return (ESpace)this.GetParent(); } }

        #endregion

        //-----------------------------------------------------------------------------------------------------
        // VISITORS AND ACTIONS                                                                                 
        //-----------------------------------------------------------------------------------------------------

        #region visitors & actions

        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives the owning ESpace together with this node.
            action.Execute(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Property collection

        /// <summary>
        /// Static metadata describing the TypeName attribute. Serialization, merge and update
        /// events all refer to it by identity.
        /// </summary>
        private static readonly PropertyMetadata TypeNamePropertyMetadata = new PropertyMetadata("TypeName", "TypeName", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        const CollectionIndex MetadataCollectionIndex = CollectionIndex.Metadata;

        /// <summary>
        /// Describes the Metadata child collection. The same instance is used as the key in
        /// collection events, in ShouldSerialize and ShouldSave checks, and in
        /// OnAfterCollectionUpdate.
        /// </summary>
        static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(MetadataCollectionIndex, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, false, false, false, false, false, false);

        static readonly PropertyDescriptor TypeNamePropertyDescriptor = new StringPropertyDescriptor<InitialMetadata>(
            new PropertyDescriptorInfo(
                PropertyType.String, "TypeName", "TypeName", null, null, 
                true, false, false, true, true, false, false, obj => null),
            o => TypeNamePropertyMetadata,
                obj => obj.TypeName, null);

        /// <summary>
        /// Appends the TypeName descriptor to the base properties and copies them to an array once,
        /// so later reads return the same instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                    properties = base.Properties.Concat(TypeNamePropertyDescriptor).ToArray();
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // TypeName is matched here first. Any other name falls back to the base lookup.
            if (name == TypeNamePropertyDescriptor.Name) return TypeNamePropertyDescriptor;
            else return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Base validation runs first, then TypeName is checked as a mandatory property and any
            // message goes through addMessage.
            TypeNamePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject maps to the Metadata collection. Any other type only runs
            // the selector check and yields no collections.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same rule as the method above for direct children: IIntermediateObject yields the
            // Metadata collection, and other types yield nothing after the check.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Getter and setter used by CreateChangeField to record and restore which sequence
        /// instance the field points to.
        /// </summary>
        static readonly Func<InitialMetadata, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        static readonly Action<InitialMetadata, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                // The cast to object makes this a reference comparison. Only swapping in a
                // different sequence instance records a change, and adding to or removing from the
                // current sequence never passes through here.
                if ( (object)_metadata != value )
                {
                    this.CreateChangeField(_metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The matched object from the other side of the merge. It is assumed to be the same
            // kind, so the cast holds.
            InitialMetadata foreignObject = (InitialMetadata)this.Match.ForeignObject;

            if ( ! this.Match.SkipProperty(MetadataCollectionIndex) )
            {
                // Reorders the local children to follow the foreign order. A ChildMoved update is
                // raised only when MergeOrderWith reports that something moved.
                if ( Metadata != null )
                    if ( Metadata.MergeOrderWith( foreignObject.Metadata ) )
                        OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false );
            }

        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // Reports two child collections: the text resources one and Metadata, in that order.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        #endregion
        
        #region CHILD   

        //-----------------------------------------------------------------------------------------------------
        // CHILD MANAGEMENT (IKind)
        //-----------------------------------------------------------------------------------------------------

        #region child management (IKind)

        #region kinds

        public sealed class Kind : AbstractObjectKind<Kind>
        {

            /// <summary>
            /// The tag name also serves as the display name.
            /// </summary>
            public override string TagName => "InitialMetadata";
            public override string DisplayName => TagName;


            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new InitialMetadata(key);
            }


            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new InitialMetadata(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // The parent must pass the base check and must be exactly the ESpace kind, so this
                // node cannot appear under any other kind.
                return BaseIsAllowedInKind(parentKind) && (parentKind == AbstractObjectKind<ESpace.Kind>.Instance);
            }

            public override ModelFeature ModelFeature
            {
                get
                {
                    return ModelFeatures.ModelFeatures.ElementsMetadata;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.WebServiceEntry;
                }
            }

            /// <summary>
            /// Exposes only TypeName, paired with its metadata, as the kind's declared property.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create(TypeNamePropertyDescriptor, TypeNamePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #endregion

        #region acceptance

        #endregion

        #endregion


        #region child addition/removal

        /// <summary>
        /// Stores the type by its FullName, so ForType later resolves it again through LookupType
        /// using that same string.
        /// </summary>
        public InitialMetadata(IParent<InitialMetadata> parent, System.Type type ) : this(parent, type.FullName)
        {
        }

        /// <summary>
        /// The collection change runs inside the scope-cache wrapper. Metadata may still be the
        /// empty sequence, so it is passed through Collections.Initialize with this owner before
        /// Add. The child-added hook and the ChildCreated event run after the wrapper returns.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);

                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the position the
            // child held. AndCheckResult asserts the child was found.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards a child's change as a ChildUpdated event on the Metadata collection,
            // passing along the original change details and the tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any AbstractMetadataKind, including subclasses, goes to Metadata. Other kinds are
            // resolved by the base class.
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            else return base.GetChildCollectionMetadataForKind(kind);
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // A kind is accepted into Metadata only if it is an AbstractMetadataKind and its own
            // placement rules allow this parent.
            if (collectionIndex == MetadataCollectionIndex) return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            else return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        #endregion

        #region CHILDREN MANAGEMENT

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // Returns the field itself, which may still be the shared empty sequence before any
            // child is added.
            if (collectionIndex == MetadataCollectionIndex) return _metadata;
            else return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares Metadata to receive loaded children by asserting the current state is
        /// acceptable, then replacing the field with a sequence sized for the incoming items.
        /// </summary>
        internal override void InitializeCollectionDuringLoad( CollectionIndex collectionIndex, int capacity )
        {
            if (collectionIndex == MetadataCollectionIndex)
            {
                // Without the feature flag the existing sequence must be read-only. With it, a
                // writable one is also accepted when this index may hold system objects.
                if (! FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Any items already present must come from the system structure. They are kept
                    // ahead of the loaded children: for example, 2 such items and capacity 5 give
                    // a new sequence of capacity 7 that starts with those 2.
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var previousMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, previousMetadata.Count + capacity);
                    _metadata.AddAll(previousMetadata);
                }
            }
            else
            {
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty( CollectionIndex collectionIndex )
        {
            if ( collectionIndex == MetadataCollectionIndex )
            {
                return Metadata.IsEmpty();
            }
            else
            {
                return base.ChildCollectionIsEmpty( collectionIndex );
            }
        }

        #endregion

        #region SPECIFIC

        /// <summary>
        /// Cache for the resolved type. It is cleared in InnerRefreshState when TypeName was set.
        /// </summary>
        System.Type forType;

        public System.Type ForType
        {
            get 
            { 
                // A failed lookup leaves the cache null, so each read retries the lookup until the
                // type can be found.
                if ( forType == null )
                {
                    forType = LookupType( TypeName );
                }
                return forType; 
            }
        }

        /// <summary>
        /// Resolves a type name by first checking the assembly of IObjectSignature when the name
        /// starts with its namespace, then scanning every loaded assembly and taking the first
        /// match in GetAssemblies order. TypeName must be non-null here.
        /// </summary>
        private static Type LookupType( string typeName )
        {
            Type type = null;
            var alwaysPresent = typeof (BridaNia.Model.IObjectSignature);

            if ( typeName.StartsWith( alwaysPresent.Namespace ) )
                type = alwaysPresent.Assembly.GetType( typeName );
            
            return type ?? AppDomain.CurrentDomain.GetAssemblies().Select( a => a.GetType( typeName ) ).Where( t => t != null ).FirstOrDefault();
        }

        public bool AppliesTo<T>()
        {
            return AppliesTo(typeof(T));
        }

        public bool AppliesTo( System.Type type )
        {
            // True when type is ForType itself or derives from or implements it. For example, if
            // ForType is an interface and type implements it, this returns true. An unresolved
            // ForType always gives false.
            return ForType != null && ForType.IsAssignableFrom( type );
        }

        #endregion

        #region serialization

        /// <summary>
        /// Writes base data, then TypeName, then the Metadata sequence, each only if the writer
        /// asks for it.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if ( writer.ShouldSerialize(TypeNamePropertyMetadata) )
                                        writer.Write(_typeName);
                        if (writer.ShouldSerialize(MetadataCollectionMetadata))
                            writer.Write(Metadata);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loading from XML skips normalization, change
            // recording and update events.
            _typeName = loader.GetString(TypeNamePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if(saver.ShouldSave(this, TypeNamePropertyMetadata)) saver.AddAttribute(TypeNamePropertyMetadata, _typeName);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Children are loaded after the base children, and only when the loader accepts the
            // Metadata collection.
            if(loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, MetadataCollectionIndex);
        }

        
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Saves the Metadata children together with their count when the saver accepts the
            // collection.
            if(saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }


        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // After a merge, the TypeName update event is raised only if the merge actually set
            // that property.
            if ( wasSet(TypeNamePropertyMetadata) ) OnPropertyUpdate(TypeNamePropertyMetadata);

        }

        /// <summary>
        /// Copies TypeName from the matched foreign object unless the match skips it. A skipped
        /// property goes into skippedProperties instead, so callers can tell what was not merged.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            InitialMetadata foreignObject = (InitialMetadata)this.Match.ForeignObject;

            if (this.Match.SkipProperty(TypeNamePropertyMetadata))
            {
                skippedProperties.Add(TypeNamePropertyMetadata);
            }
            else
            {
                // Goes through SetTypeName, so the merged value is normalized, recorded for undo
                // and announced, and nothing happens if the names already match.
                SetTypeName(foreignObject.TypeName, SetReason.Merge);
            }
        }

        #endregion

        #region scope and validation

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // The scope entry adds nothing beyond the base entry except typed access to the owner.
            return new InitialMetadataScopeEntry(parent, context, this);
        }
        
        class InitialMetadataScopeEntry : AbstractObjectScopeEntry
        {
            InitialMetadata Owner { get { return (InitialMetadata)OwnerObject; } }

            public InitialMetadataScopeEntry(ScopeEntry parent, AbstractObject context, InitialMetadata owner) : base(parent, context, owner) { }
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The cache's AddEntries only calls the base, so top-level scope entries are the base
            // ones.
            return new InitialMetadataScopeCache(this);
        }

        private class InitialMetadataScopeCache : AbstractObjectScopeCache
        {
            private InitialMetadata Owner { get { return (InitialMetadata)owner; } }

            public InitialMetadataScopeCache(InitialMetadata owner) : base(owner)
            { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region property descriptors

        /// <summary>
        /// Built once on first read and shared by all instances: TypeName plus a wrapper that
        /// exposes the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        TypeNamePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionIndex,"Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object lets only one thread at a time build the shared list.
                // Inherited properties are always an empty list, so the result is the specific
                // list, reordered.
                lock (typeof(InitialMetadata))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
    
                        // Reorders the shared list in place before it is first returned.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        #endregion        

        #endregion

        #region Refresh state logic (interface)

        /// <summary>
        /// After a refresh that set TypeName, the cached type is dropped so the next ForType read
        /// resolves the new name. SetTypeName does not touch forType.
        /// </summary>
        protected override void InnerRefreshState( RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter )
        {
            base.InnerRefreshState( reason, wasSet, additionalDataGetter );

            if (wasSet(TypeNamePropertyMetadata))
            {
                forType = null;
            }
        }

        #endregion

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            // When Metadata is updated and ends up empty, for example after its last child is
            // removed, the whole node is deleted.
            if (collection == MetadataCollectionMetadata && _metadata.IsEmpty())
            {
                Delete();
            }
        }

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity is built from this object and TypeName.
            return new MergeId( this, TypeName );
        }
    }
}
