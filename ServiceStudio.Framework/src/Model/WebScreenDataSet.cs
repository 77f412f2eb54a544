/*
 * Defines a screen or block data source node in the model that adds three things to the inherited
 * query and data-set behaviour: a Fetch enum property, a single OnAfterFetch event child and a
 * collection of ViewDataSourceDependency children. The static constructor builds the raw field
 * accessors, metadata objects and the Fetch property descriptor. Undo, binary serialization, XML
 * load/save, merge and the property grid all rely on these. Regular constructors set defaults and
 * create the OnAfterFetch event under a write lock. The key-only and undo-deserializer
 * constructors leave children to be filled by loading. Verification checks MaxRecords, whether a
 * parent block refreshes this data source when its parameters change, splash-screen server use and
 * data dependencies.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
namespace ServiceStudio.Model
{
public static partial class NRNodes
{

    
    /// <summary>
    /// Definition of the WebScreenDataSet class<br />
    /// </summary>
    public sealed partial class WebScreenDataSet : Nodes.AbstractDataSet, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, IAggregate,
BridaNia.Model.UI.Mobile.IScreenAggregate, IViewDataSourceWithDataFetchStatus, IViewDataSource, IObjectWithWritableName, Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IServerAPIWithSignature, IObjectWithOnAfterFetch, IViewDataSourceWithDependencies, IParent<NREvents.OnAfterFetch>, IParent<ViewDataSourceDependency>
    {
        /// <summary>
        /// The field starts as an empty placeholder from Collections.EmptyCollection and is
        /// replaced by a collection owned by this node only when a dependency is added
        /// (Collections.Initialize in AddChild) or when loading prepares it
        /// (InitializeCollectionDuringLoad). Every constructor sets it again, so it is not null
        /// after construction.
        /// </summary>
        private ISSCollection<ViewDataSourceDependency> _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
        /// <summary>
        /// These six static delegates read and write the backing fields directly, bypassing the
        /// property setters. The dependency pair is handed to Undo.Operations.CreateChangeField, so
        /// a recorded change can later read and restore the raw field without triggering setter
        /// logic again.
        /// </summary>
        private static readonly Func<WebScreenDataSet, DataSourceFetch> _fetchGetter;
        private static readonly Func<WebScreenDataSet, NREvents.OnAfterFetch> _onAfterFetchGetter;
        private static readonly Func<WebScreenDataSet, ISSCollection<ViewDataSourceDependency>> _viewDataDependenciesGetter;
        private static readonly Action<WebScreenDataSet, DataSourceFetch> _fetchSetter;
        private static readonly Action<WebScreenDataSet, NREvents.OnAfterFetch> _onAfterFetchSetter;
        private static readonly Action<WebScreenDataSet, ISSCollection<ViewDataSourceDependency>> _viewDataDependenciesSetter;
        /// <summary>
        /// The metadata objects are created once in the static constructor. They are then used as
        /// identity keys when deciding what to serialize, save, load or merge, and when raising
        /// collection and property updates.
        /// </summary>
        public static readonly PropertyMetadata FetchPropertyMetadata;
        public static readonly CollectionMetadata OnAfterFetchCollectionMetadata;
        public static readonly CollectionMetadata ViewDataDependenciesCollectionMetadata;
        public static readonly EnumPropertyDescriptor<WebScreenDataSet, DataSourceFetch> FetchPropertyDescriptor;
        /// <summary>
        /// These property-descriptor lists are static and shared by every instance. They are built
        /// lazily on first access: propertyCollection holds the inherited descriptors followed by
        /// the specific ones, after CustomizePropertiesOrder has run.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        
        /// <summary>
        /// Data dependencies of other screens (and data sources) that this data source data depends on.<br />
        /// Module version: 1.1.0-beta01<br />
        /// Meta-Module version: 1.1.0-beta01
        /// </summary>
        public ISSCollection<ViewDataSourceDependency> ViewDataDependencies
        {
            get
            {
                return _viewDataDependencies;
            }
            // Only AddChild for dependencies assigns this setter, when Collections.Initialize
            // hands back the collection to use.
            private set
            {
                // The comparison is by reference. Assigning the same collection instance again
                // records no undo entry and changes nothing, so repeated Initialize calls on an
                // already owned collection are free.
                if ((_viewDataDependencies != value))
                {
                    var owner = this;
                    // The undo change is registered before the field is overwritten, so the getter
                    // it holds still sees the old collection at that moment; swapping these two
                    // lines would make the undo step capture the new value.
                    Undo.Operations.CreateChangeField<WebScreenDataSet, ISSCollection<ViewDataSourceDependency>>(owner, _viewDataDependenciesGetter, _viewDataDependenciesSetter);
                    _viewDataDependencies = value;
                }
            }
        }
        
        /// <summary>
        /// Child collections of objects of this type<br />
        /// Module version: 9.0.0<br />
        /// Meta-Module version: 49.0.0
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // Enumerates nine collection metadata entries, this type's two own collections among
            // the inherited ones. Consumers that walk children visit collections in exactly this
            // order.
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return OnAfterFetchCollectionMetadata;
                yield return ViewDataDependenciesCollectionMetadata;
                yield return Nodes.AbstractDataSet.TableCollectionMetadata;
                yield return Nodes.AbstractDataSet.ImplicitParametersCollectionMetadata;
                yield return Nodes.AbstractQuery.MetadataCollectionMetadata;
                yield return AbstractNode.LinksCollectionMetadata;
                yield return Nodes.AbstractDataSet.StartIndexCollectionMetadata;
                yield return Nodes.AbstractQuery.MaxRecordsCollectionMetadata;
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // For the two collections declared here, a child kind is accepted only if it is the
            // exact singleton kind instance for that collection and the kind also allows itself in
            // this node. For example, offering the ViewDataSourceDependency kind for the
            // OnAfterFetch index returns false. Any other index is decided by the base class.
            switch (collectionIndex)
            {
                case CollectionIndex.OnAfterFetch:
                    return ((childKind == NREvents.AbstractClientSideEventKind<NREvents.OnAfterFetch.Kind>.Instance) 
                                && childKind.IsAllowedIn(this));
                case CollectionIndex.ViewDataDependencies:
                    return ((childKind == AbstractObjectKind<ViewDataSourceDependency.Kind>.Instance) 
                                && childKind.IsAllowedIn(this));
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            // OnAfterFetch is stored as a single field rather than a collection, so it is wrapped
            // into a sequence on each call. The skipUnloadedObjects flag is not used for either of
            // this type's collections and only reaches the base class.
            switch (collectionIndex)
            {
                case CollectionIndex.OnAfterFetch:
                    return Collections.ToSSSequence(_onAfterFetch);
                case CollectionIndex.ViewDataDependencies:
                    return _viewDataDependencies;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            // Prepares the dependency collection before the loader adds children; other collection
            // indexes fall through to the base class.
            if ((collectionIndex == CollectionIndex.ViewDataDependencies))
            {
                // Debug checks: the current collection must still be the read-only placeholder.
                // When the feature flag allows collections holding system objects to be writable,
                // it may instead be a writable collection for an index that may contain system
                // objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_viewDataDependencies.IsReadOnly);
                }
                else
                {
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_viewDataDependencies.IsReadOnly
                                    || collectionIndex.MayContainSystemObjects());
                }
                // With nothing present yet, a fresh collection owned by this node is created with
                // the loader's capacity, and the method stops there.
                if (_viewDataDependencies.IsEmpty())
                {
                    _viewDataDependencies = Collections.CreateSSCollection<ViewDataSourceDependency>(this, ViewDataDependenciesCollectionMetadata, capacity);
                    return;
                }
                // Any entries already present must all come from the system structure. They are
                // carried into a new collection sized for both sets; for example, 2 existing
                // entries and a capacity of 5 give a collection of capacity 7 that already holds
                // those 2 before loading adds more.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_viewDataDependencies.All(x => x.FromSystemStructure));
                ISSCollection<ViewDataSourceDependency> temp = _viewDataDependencies;
                _viewDataDependencies = Collections.CreateSSCollection<ViewDataSourceDependency>(this, ViewDataDependenciesCollectionMetadata, (capacity + temp.Count));
                _viewDataDependencies.AddAll(temp);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            // The OnAfterFetch slot counts as empty exactly when the field is null; the dependency
            // collection is empty when it has no elements, including the placeholder.
            switch (collectionIndex)
            {
                case CollectionIndex.OnAfterFetch:
                    return (OnAfterFetch == null);
                case CollectionIndex.ViewDataDependencies:
                    return ViewDataDependencies.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<NREvents.OnAfterFetch>.AddChild(NREvents.OnAfterFetch child, bool isLazyLoading)
        {
            // The slot change runs inside DoModelChangeAffectingScopeCaches, with isLazyLoading
            // passed through. The added and collection-update notifications run afterwards,
            // outside the lambda, so they see the new state. MustNotBeSet asserts the slot was
            // empty, because only one OnAfterFetch event may exist.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(OnAfterFetch);
                OnAfterFetch = child;
            });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<NREvents.OnAfterFetch>.RemoveChild(NREvents.OnAfterFetch child)
        {
            // The single slot has no index, so -1 is reported as the removed child's old position.
            int oldPosition = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Asserts the slot held an event before clearing it. The collection-update
                // notification is raised before OnAfterChildRemoved, the reverse of the order used
                // when adding.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(OnAfterFetch);
                OnAfterFetch = null;
            });
            this.OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, oldPosition);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<NREvents.OnAfterFetch>.OnChildUpdate(NREvents.OnAfterFetch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside the event child is forwarded as a ChildUpdated update of this node's
            // OnAfterFetch collection, carrying the original metadata, its owner and the
            // change-tracking flag.
            OnCollectionUpdate(OnAfterFetchCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        CollectionMetadata IParent<NREvents.OnAfterFetch>.GetChildCollectionMetadata(NREvents.OnAfterFetch child)
        {
            return OnAfterFetchCollectionMetadata;
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        ISSCollection<NREvents.OnAfterFetch> IParent<NREvents.OnAfterFetch>.GetChildCollection(NREvents.OnAfterFetch child)
        {
            // Returns the current slot wrapped as a sequence, whatever child is passed in.
            return Collections.ToSSSequence(OnAfterFetch);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<ViewDataSourceDependency>.AddChild(ViewDataSourceDependency child, bool isLazyLoading)
        {
            // The collection swap and the Add run together inside the scope-cache change block.
            // The Boolean returned by Add is checked rather than discarded.
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Collections.Initialize yields the collection to add into, replacing the empty
                // placeholder on first use. It goes through the private setter, so a real swap is
                // recorded for undo.
                ViewDataDependencies = Collections.Initialize(ViewDataDependencies, this, ViewDataDependenciesCollectionMetadata);
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ViewDataDependencies.Add(child));
            });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<ViewDataSourceDependency>.RemoveChild(ViewDataSourceDependency child)
        {
            // Removal leaves the owned collection in place even when it becomes empty; it does not
            // return to the placeholder. The Boolean result of Remove is checked, and the position
            // is reported as -1, as for the single slot.
            int oldPosition = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(ViewDataDependencies.Remove(child));
            });
            this.OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, oldPosition);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        void IParent<ViewDataSourceDependency>.OnChildUpdate(ViewDataSourceDependency child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards a dependency's own change as a ChildUpdated update of the dependency
            // collection, then runs the per-child hook.
            OnCollectionUpdate(ViewDataDependenciesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        CollectionMetadata IParent<ViewDataSourceDependency>.GetChildCollectionMetadata(ViewDataSourceDependency child)
        {
            return ViewDataDependenciesCollectionMetadata;
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        ISSCollection<ViewDataSourceDependency> IParent<ViewDataSourceDependency>.GetChildCollection(ViewDataSourceDependency child)
        {
            return ViewDataDependencies;
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 9.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Maps a child kind to the collection that holds it by comparing against the same
            // singleton kind instances used in AcceptsKindInCollection; unknown kinds go to the
            // base class.
            if ((kind == NREvents.AbstractClientSideEventKind<NREvents.OnAfterFetch.Kind>.Instance))
            {
                return OnAfterFetchCollectionMetadata;
            }
            if ((kind == AbstractObjectKind<ViewDataSourceDependency.Kind>.Instance))
            {
                return ViewDataDependenciesCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        
        /// <summary>
        /// Default value for property Fetch<br />
        /// </summary>
        public DataSourceFetch FetchDefaultValue
        {
            get
            {
                // AtStart matches the default text recorded in FetchPropertyMetadata.
                return DataSourceFetch.AtStart;
            }
        }
        
        /// <summary>
        /// Initializes the static metadata of the class WebScreenDataSet<br />
        /// </summary>
        static WebScreenDataSet()
        {
            // The raw _fetch accessors bypass the Fetch property and are paired with the metadata.
            // The descriptor further down gets separate accessors that go through the Fetch
            // property itself.
            _fetchGetter = obj => obj._fetch;
            _fetchSetter = (obj, val) => obj._fetch = val;
            // The metadata registers the Fetch property under the names "Fetch"/"Fetch" with
            // default text "DataSourceFetch.AtStart"; the remaining flags are passed exactly as
            // written.
            FetchPropertyMetadata = new PropertyMetadata("Fetch", "Fetch", false, "DataSourceFetch.AtStart", true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
            _onAfterFetchGetter = obj => obj._onAfterFetch;
            _onAfterFetchSetter = (obj, val) => obj._onAfterFetch = val;
            _viewDataDependenciesGetter = obj => obj._viewDataDependencies;
            _viewDataDependenciesSetter = (obj, val) => obj._viewDataDependencies = val;
            // The OnAfterFetch collection metadata is named and typed by the event's Kind. The
            // dependency metadata below has a null name and the dependency Kind; both use "All" in
            // the same position.
            OnAfterFetchCollectionMetadata = new CollectionMetadata(CollectionIndex.OnAfterFetch, "OnAfterFetch", false, false, true, true, false, false, false, null, "All", false, typeof(NREvents.OnAfterFetch.Kind), false, false, false, false, true, false, false, false, false, false);
            ViewDataDependenciesCollectionMetadata = new CollectionMetadata(CollectionIndex.ViewDataDependencies, null, false, false, false, false, false, false, false, null, "All", false, typeof(ViewDataSourceDependency.Kind), false, false, false, false, true, false, false, false, false, false);
            // Unlike the raw accessors above, these read and write through the Fetch property, so
            // edits made via the descriptor follow the property's normal set path.
            Func<WebScreenDataSet, DataSourceFetch> fetchValueGetter = obj => obj.Fetch;
            Action<WebScreenDataSet, DataSourceFetch> fetchValueSetter = (obj, val) => obj.Fetch = val;
            // The descriptor ties the DataSourceFetch property type to FetchDefaultValue and to
            // the ScreenDataDependencies model feature, and resolves its metadata lazily through a
            // lambda.
            FetchPropertyDescriptor = new PropertyDescriptors.EnumPropertyDescriptor<WebScreenDataSet, DataSourceFetch>(
                new PropertyDescriptors.PropertyDescriptorInfo(PropertyType.DataSourceFetch, "Fetch", "Fetch", null, null, false, false, false, true, true, false, false,
                    obj => ((WebScreenDataSet)obj).FetchDefaultValue, ModelFeatures.ModelFeatures.ScreenDataDependencies),
                o => FetchPropertyMetadata, fetchValueGetter, fetchValueSetter);
        }
        
        /// <summary>
        /// Method that sets the default value to the target object(s)<br />
        /// </summary>
        /// <remarks><para>Module version: 5.0.0</para><para>Meta-Module version: 34.0.0</para></remarks>
        private void InitializeDefaultValues()
        {
            if ((Fetch == DataSourceFetch.AtStart))
            {
                Fetch = FetchDefaultValue;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the class WebScreenDataSet<br />
        /// </summary>
        public WebScreenDataSet(AbstractEntity parent, string name, bool isClientSide):this((IParent<AbstractNode>)(parent), name, isClientSide)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the class WebScreenDataSet<br />
        /// </summary>
        public WebScreenDataSet(AbstractFlow parent, string name, bool isClientSide):this((IParent<AbstractNode>)(parent), name, isClientSide)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the class WebScreenDataSet<br />
        /// </summary>
        public WebScreenDataSet(AbstractWebInteractiveContentNode parent, string name, bool isClientSide):this((IParent<AbstractNode>)(parent), name, isClientSide)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the class WebScreenDataSet<br />
        /// </summary>
        public WebScreenDataSet(IParent<AbstractNode> parent, string name, bool isClientSide):base(parent, name, isClientSide)
        {
            // The constructor resets the dependency field, then sets defaults and runs OnAfterInit
            // under the write lock. The finally block releases the lock even if creating the
            // default OnAfterFetch child throws.
            this._viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        
        /// <summary>
        /// This function is called when the initialization finishes.<br />
        /// It should initialize the dependent objects of the object, including the children of the collections.
        /// </summary>
        /// <remarks><para>Module version: 0.1.0</para><para>Meta-Module version: 1.0.0</para></remarks>
        public override void OnAfterInit()
        {
            // The base initialization runs first, so inherited children exist before the event is
            // created.
            base.OnAfterInit();
            // initialize predefined child objects
            new NREvents.OnAfterFetch(this);
        }
        
        /// <summary>
        /// Creates an uninitialized instance of the class WebScreenDataSet<br />
        /// </summary>
        private WebScreenDataSet(ObjectKey key):base(key)
        {
            // This constructor builds a bare instance from a key only. It neither sets defaults
            // nor creates an OnAfterFetch child, leaving all content to be filled by loading.
            this._viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
        }
        
        /// <summary>
        /// Constructor that should be used when the objects are created by the for Modeling API
        /// </summary>
        [ModelAPIConstructor]
        internal WebScreenDataSet(IParent<AbstractNode> parent, ObjectKey key, string name, bool isClientSide):base(parent, key, name, isClientSide)
        {
            // Same sequence as the public constructor but with an explicit key: the dependency
            // placeholder, then defaults and OnAfterInit inside the write lock, released in
            // finally.
            this._viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the class WebScreenDataSet<br />
        /// </summary>
        public WebScreenDataSet(IUndoDeserializer reader):base(reader)
        {
            // The three fields are read in the same order Serialize writes them: Fetch, the
            // OnAfterFetch event, then the dependency collection.
            this._viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
            reader.Read(out _fetch);
            reader.Read(out _onAfterFetch);
            reader.Read(out _viewDataDependencies);
            // A null read-back is replaced with the empty placeholder, so later code can call
            // IsEmpty or iterate without a null check.
            if (_viewDataDependencies == null)
            {
                _viewDataDependencies = Collections.EmptyCollection<ViewDataSourceDependency>();
            }
        }
        
        /// <summary>
        /// Serializes the object to the specified instance of the class IBinarySerializer<br />
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // Base data is written first, then each field only when the writer's ShouldSerialize
            // accepts its metadata. The cast makes the event go through the ISSSerializable Write
            // overload, even when the slot is null.
            base.Serialize(writer);
            if (writer.ShouldSerialize(FetchPropertyMetadata))
            {
                writer.Write(_fetch);
            }
            if (writer.ShouldSerialize(OnAfterFetchCollectionMetadata))
            {
                writer.Write((ISSSerializable)(OnAfterFetch));
            }
            if (writer.ShouldSerialize(ViewDataDependenciesCollectionMetadata))
            {
                writer.Write(ViewDataDependencies);
            }
        }
        
        /// <summary>
        /// Load property attributes method used by the XML serializer
        /// </summary>
        /// <param name="loader">The loader</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The value is read straight into the field, so loading does not go through the Fetch
            // property setter.
            _fetch = loader.GetEnum<DataSourceFetch>(FetchPropertyMetadata);
        }
        
        /// <summary>
        /// Save property attributes method used by the XML serializer
        /// </summary>
        /// <param name="saver">The saver</param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Whether Fetch is written as an attribute is left to the saver's ShouldSave decision
            // for this object and metadata.
            if (saver.ShouldSave(this, FetchPropertyMetadata))
            {
                saver.AddAttribute(FetchPropertyMetadata, _fetch);
            }
        }
        
        /// <summary>
        /// Inner load children method used by the XML serializer<br />
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            // Base children load first, then the OnAfterFetch event and the dependencies, in the
            // same order SaveChildren writes them.
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(OnAfterFetchCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.OnAfterFetch);
            }
            if (loader.ShouldLoad(ViewDataDependenciesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ViewDataDependencies);
            }
        }
        
        /// <summary>
        /// Save object children method used by the XML serializer
        /// </summary>
        /// <param name="saver">The saver</param>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, OnAfterFetchCollectionMetadata))
            {
                saver.SaveChild(this, OnAfterFetchCollectionMetadata, OnAfterFetch);
            }
            if (saver.ShouldSave(this, ViewDataDependenciesCollectionMetadata))
            {
                // Dependencies are written sorted by Key, so the saved order is the same whatever
                // order they were added in; the count is passed alongside the sorted sequence.
                saver.SaveChildren(this, ViewDataDependenciesCollectionMetadata, ViewDataDependencies.OrderBy(o => o.Key),  ViewDataDependencies.Count);
            }
        }
        
        /// <summary>
        /// Calls the corresponding handlers for the specific properties of the current object type.<br />
        /// <br />
        /// The object can be changed in its merge to-action (<see cref="MergeRegularProperties"/>),
        /// which might cause some events to be skipped.
        /// In particular, the 'On changed' events will not be called when the object name or other properties change.<br />
        /// To remedy this, 'On changed' events must be called on the thread which performed the changes.
        /// <br />
        /// This method should be overriden for objects that contain
        /// properties of a specific type, which require 'On changed' events to be called.<br />
        /// </summary>
        /// <param name="wasSet">Returns the properties that were set on the object imported by the merging process.</param>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // After the base handlers, an update event is raised for Fetch only when the merge
            // reported setting it.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet.Invoke(FetchPropertyMetadata))
            {
                OnPropertyUpdate(FetchPropertyMetadata);
            }
        }
        
        /// <summary>
        /// Merges the specific properties of this object with the original object which was imported by Merge process<br />
        /// </summary>
        /// <param name="skippedProperties">Returns the properties which were not merged and should not be updated</param>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            // Match.ForeignObject is cast directly, so a foreign object that is not a
            // WebScreenDataSet throws InvalidCastException here.
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (WebScreenDataSet)Match.ForeignObject;
            // A skipped Fetch is recorded in skippedProperties and left unchanged; otherwise the
            // foreign value is applied with SetReason.Merge.
            if (Match.SkipProperty(FetchPropertyMetadata))
            {
                skippedProperties.Add(FetchPropertyMetadata);
            }
            else
            {
                SetFetch(foreignObject.Fetch, SetReason.Merge);
            }
        }
        
        /// <inheritdoc />
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
        {
            // This level never excludes the node; exclusion is decided in ExcludeFromScope by the
            // base check plus ShouldExcludeFromScope.
            return false;
        }
        
        /// <inheritdoc />
        public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
        {
            // Scope lookups get an entry specific to this type, built from the parent entry, the
            // usage context and this node.
            return new WebScreenDataSetScopeEntry(parent, context, this);
        }
        
        /// <inheritdoc />
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is also specific to this type and is built around this
            // node.
            return new WebScreenDataSetScopeCache(this);
        }
        
        /// <inheritdoc />
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Imported or merged objects may arrive without the OnAfterFetch event, so one is
            // created before the base refresh runs, which then sees the event in place. Other
            // refresh reasons never create it here.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (OnAfterFetch is null)
                {
                    new NREvents.OnAfterFetch(this);
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        
        /// <summary>
        /// List of specific properties<br />
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The list is built once without a lock and shared by all instances. Apart from
                // Fetch, its two descriptors expose the child collections by CollectionIndex.
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                                {
                                    FetchPropertyDescriptor,
                                    new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.OnAfterFetch, "OnAfterFetch"),
                                    new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.ViewDataDependencies, "ViewDataDependencies")
                                };
                }
                return specificProperties;
            }
        }
        
        /// <summary>
        /// List of existing property descriptors<br />
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type makes the combined list build happen once across threads.
                // SpecificPropertyCollection is first reached from inside this lock.
                lock (typeof(WebScreenDataSet))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                                {
                                    Nodes.AbstractQuery.NamePropertyDescriptor,
                                    Nodes.AbstractQuery.DescriptionPropertyDescriptor,
                                    Nodes.AbstractQuery.TimeoutPropertyDescriptor,
                                    Nodes.AbstractQuery.CachePropertyDescriptor,
                                    Nodes.AbstractQuery.MaxRecordsPropertyDescriptor,
                                    Nodes.AbstractQuery.TestMaxRecordsPropertyDescriptor,
                                    Nodes.AbstractDataSet.StartIndexPropertyDescriptor
                                };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // The inherited descriptors are added first and the specific ones after;
                        // CustomizePropertiesOrder can then rearrange the combined list before it
                        // is cached.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        
        /// <inheritdoc />
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The ScreenDataDependencies feature usage is reported against the Fetch descriptor
            // only when ValueIsSavedInOml accepts the current Fetch value.
            if (BaseXmlSerializer.ValueIsSavedInOml(_fetch))
            {
                addUsage.Invoke(ModelFeatures.ModelFeatures.ScreenDataDependencies, FetchPropertyDescriptor);
            }
        }
        
        /// <inheritdoc />
        bool IViewDataSourceWithDependencies.IsFetchOnDemand => Fetch == DataSourceFetch.OnDemand;

        /// <summary>
        /// Property that returns whether the element is excluded from the scope or not<br />
        /// Module version: 11.0.0<br />
        /// Meta-Module version: 49.0.0
        /// </summary>
        /// <param name="context">The object usage context</param>
        /// <param name="propertyInEdition">The property where the reference will be changed in</param>
        /// <returns>True if the element should be excluded from the scope</returns>
        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // A base exclusion wins immediately. Otherwise the ShouldExcludeFromScope extension
            // decides for this context.
            if (base.ExcludeFromScope(context, propertyInEdition))
            {
            return true;
            }
            return this.ShouldExcludeFromScope(context);
        }
        
        /// <summary>
        /// Returns the icon used to identify the type of the object<br />
        /// Module version: 5.0.0<br />
        /// Meta-Module version: 34.0.0
        /// </summary>
        public override Icon Icon
        {
            get
            {
                // The icon is chosen by the node's kind for this instance, with false passed as
                // the flag.
                return this.AbstractObjectKind.GetIconForObject(this, false);
            }
        }
        
        /// <summary>
        /// Indicates when an object is a stack element node type allowed in a Screen
        /// </summary>
        public override bool IsStackElement
        {
            get
            {
                return true;
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 34.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            // A change to the implicit parameters recomputes this data source's screen
            // dependencies first, then invalidates the dependency data of nodes that refer to it,
            // so they pick up the new set. Every collection change still reaches the base handler.
            if ((collection == ImplicitParametersCollectionMetadata))
            {
                this.UpdateScreenDataSourceDependencies();
                this.InvalidateReferersDataDependencies();
            }
            base.OnAfterCollectionUpdate(collection, reason);
        }
        
        /// <summary>
        /// Default value for property <see cref="Nodes.AbstractQuery.MaxRecords"/><br />
        /// Module version: 4.0.0<br />
        /// Meta-Module version: 34.0.0
        /// </summary>
        public override string MaxRecordsDefaultValue
        {
            get
            {
                // The default limit is returned as the text "50".
                return "50";
            }
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 34.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
        {
            // Base checks run first. A null MaxRecords then yields a required-property message
            // that names the property by its display name.
            base.InnerVerifyNode(addMessage);
            if (MaxRecords == null)
            {
                addMessage(new VerifyMessage(this, Nodes.AbstractQuery.MaxRecordsPropertyDescriptor, VerifyMessageId.RequiredPropertyValue_Property, Nodes.AbstractQuery.MaxRecordsPropertyDescriptor.GetDisplayName(this))
                );
            }
            // Applies only when this data source sits directly in a WebBlock.
            if ((Parent is WebBlock block))
            {
                    // The null-conditional yields null when the block has no OnParametersChanged
                    // handler or its destination is not a client screen action flow; both cases
                    // count as not refreshing.
                    var onParametersChanged = (block.OnParametersChanged?.Destination as NRFlows.AbstractClientScreenActionFlow);
                    // The handler counts as refreshing this data source only when its flow holds a
                    // RefreshQuery node whose Target is this node.
                    if ((onParametersChanged is null) || (!onParametersChanged.Nodes.OfType<Nodes.RefreshQuery>().Where(d => d.Target==this).Any()))
                    {
                        // The warning appears only if some block input parameter has a referer
                        // inside this data source. For example, a parameter used in this data
                        // source's filter with no matching RefreshQuery in OnParametersChanged
                        // produces DataSetMustBeRefreshed, naming the data source, its kind in
                        // lower case and the block.
                        if (block.InputParameters.Any(p => p.Referers.Any(r => r.FindParent<WebScreenDataSet>() == this)))
                        {
                            addMessage(new VerifyMessage(this, VerifyMessageId.DataSetMustBeRefreshed, DisplayName, AbstractDataSetKind.DisplayName.ToLower(), block.Name));
                        }
                    }
            }
            // The splash-screen server-interaction warning is checked only for data sources that
            // are not client-side; data-dependency verification runs in every case.
            if (!IsClientSide)
            {
                this.WarnIfAddsServerInteractionToSplashScreen(addMessage);
            }
            this.VerifyDataDependencies(addMessage);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 34.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        internal override void OnAfterRefererAdded(IReferer referer)
        {
            // After the base handling, the cached verification result of this node is invalidated,
            // so the next verification runs again. OnAfterRefererChanged then runs for the added
            // referer.
            base.OnAfterRefererAdded(referer);
            InvalidateSelfVerifyCache();
            this.OnAfterRefererChanged(referer);
        }
        
        /// <inheritdoc />
        /// <remarks><para>Module version: 34.0.0</para><para>Meta-Module version: 49.0.0</para></remarks>
        internal override void OnAfterRefererRemoved(IReferer referer)
        {
            // Mirrors the add case: the base runs first, then the verification cache is
            // invalidated, then OnAfterRefererChanged runs for the removed referer.
            base.OnAfterRefererRemoved(referer);
            InvalidateSelfVerifyCache();
            this.OnAfterRefererChanged(referer);
        }
    }
}
}
#pragma warning restore 1591
