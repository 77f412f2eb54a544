/*
 * Models a script block in the application model: it holds the script text, four audit fields
 * (created-by, last-modified by and date, last-merged by and date) and an ordered sequence of
 * metadata child objects. Each public setter normalizes its input, then, only if the value
 * actually changes, takes the object's write lock, records an undoable field change and raises a
 * property-update event. The same fields move through three paths: a binary form for undo (the
 * reader constructor and Serialize), an XML form that stores the audit fields as attributes and
 * the script as an element, and a merge path that copies values from the matched foreign object.
 * Static property metadata and descriptors, built once per type, drive name lookup, serialization
 * choices, merge skipping and the property grid. The nested Kind supplies type-level facts:
 * allowed parent kinds, icon, tree tab, property group and the factory used by loading and
 * merging.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.NewRuntime;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using BridaNia.MetaModel;


namespace ServiceStudio.Model
{

    public sealed partial class JavaScript: AbstractObject, global::ServiceStudio.Model.Interfaces.IObject, IIntermediateObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, PluginAPI.DragDrop.IDraggableType, ICustomCommandTarget, IObjectSignature, IObjectWithChangeTracking, IObjectThatMayContainJavaScript, IObjectWithSyntaxValidation, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Backing fields are written directly only by loading, deserialization and the
        /// change-record setters below; every other write goes through the Set* methods so that
        /// undo and events stay consistent.
        /// </summary>
        private string _value;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Starts as the shared empty sequence rather than null, so Metadata can be counted and
        /// enumerated before any child exists; a real sequence replaces it when a child is added or
        /// the collection is loaded.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache for the Properties getter; null until first read, then fixed for the
        /// object's lifetime.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Type-wide lists shared by every instance; they are filled lazily by the deprecated
        /// property-collection getters further down.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Kind
    
        /// <summary>
        /// Type-level description of this object: the XML tag, display name and icon, the parent
        /// kinds it may live under, the properties and children it exposes and the factories used
        /// when loading or merging.
        /// </summary>
        public sealed class Kind: AbstractObjectKind<Kind>, IIntermediateObjectKind
        {
            private static readonly Icon _icon;
            /// <summary>
            /// The icon is resolved once when the kind is first used and is then reused for every
            /// object of this kind.
            /// </summary>
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/JavaScript.png");
            }
            
            public override string TagName
            {
                get { return "JavaScript"; }
            }
            
            public override string DisplayName
            {
                get { return "JavaScript"; }
            }
            
            public override Icon Icon
            {
                get { return _icon; }
            }
            
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loader and merge both build the object through the key-only constructor, which skips
            /// OnAfterInit and the write lock; fields are then filled from the loader or the merge
            /// source.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new JavaScript(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new JavaScript(key);
            }

            public override string ESpaceTreeTab
            {
                get { return "Interface"; }
            }

            /// <summary>
            /// The tab does not depend on the object: every instance goes under the same tab as the
            /// kind.
            /// </summary>
            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;

            }

            /// <summary>
            /// Both conditions must hold: the base check, and a parent kind that is an eSpace, a
            /// script, any web interactive content node kind, the new-runtime web block, or one of
            /// the two reference web block kinds. The typed constructors further down accept the
            /// same set of parents.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == AbstractObjectKind<ESpace.Kind>.Instance ||
                    parentKind == AbstractScriptKind<Script.Kind>.Instance ||
                    parentKind is Nodes.AbstractWebInteractiveContentNodeKind ||
                    parentKind == NRNodes.AbstractWebInteractiveContentNodeKind<NRNodes.WebBlock.Kind>.Instance ||
                    parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance ||
                    parentKind == AbstractReferenceWebBlockKind<NewRuntime.ReferenceWebBlock.Kind>.Instance);
            }

            public override bool IsShownInESpaceDiffTree
            {
                get { return true; }
            }
    
            public override RuntimeKind RuntimeKind
            {
                get { return RuntimeKind.JavaScript; }
            }
            
            public override int HelpId
            {
                get { return 4046; }
            }
            
            public override string DocName
            {
                get { return "JavaScript"; }
            }
            
            #region IIntermediateObjectKind
            
            public sealed override PropertyDescriptor DefaultPropertyForKind
            {
                get { return ValuePropertyDescriptor; }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get {
                    return SoftwareUnitClass.JavaScript;
                }
            }
            
            /// <summary>
            /// Yields the six descriptor/metadata pairs in the same order as the instance
            /// Properties list and the Serialize writes; keep all three aligned when adding a
            /// property.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)ValuePropertyDescriptor, ValuePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                }
            }
            
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
            }
            
            /// <summary>
            /// Metadata is the only child collection exposed at kind level; the instance
            /// ChildCollections also lists text resources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Picks the property-grid group from the parent: null object gives null, an eSpace
            /// parent gives "Web", a script parent gives null (no group), and any other parent,
            /// such as a web block, gives "Advanced".
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                if (obj == null)
                    return null;
                var parent = obj.GetParent();
                if (parent is ESpace)
                    return "Web";
                if (parent is AbstractScript)
                    return null;
                return "Advanced"; // It's a child of another property
            }
            
            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get { return false; }
            }
            
            #endregion

            /// <summary>
            /// Translation resources are reported only when the base kind has them and the owning
            /// eSpace is not new-runtime, so ApplyToTextResources collects nothing from scripts in
            /// new-runtime modules.
            /// </summary>
            public override bool HasTranslationResources(AbstractObject obj, BridaNia.Model.Implementation.TextResourceType resType, string propertyName, object propertyValue)
            {
                return base.HasTranslationResources(obj, resType, propertyName, propertyValue) && !obj.OwnerESpace.IsNewRuntime;
            }
        }
        #endregion
    
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }
        
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }
        
        #region Getters and Setters
        
        /// <summary>
        /// The input is normalized first, so the equality test compares normalized text; a value
        /// that normalizes to the current one leaves no undo record and raises no event. The change
        /// record is created before the field is overwritten, so at that point the raw getter it
        /// receives still reads the old value. The finally block releases the write lock even if
        /// the event handlers throw.
        /// </summary>
        private void SetValue(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndNormalizeNewLines();
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Uses a different normalizing helper than SetValue; the same single-line helper is used
        /// by both by-fields, while the two date setters compare the raw value with no
        /// normalization.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// DateTime comparison is by value; assigning the same date again does nothing, so no undo
        /// record or event is produced.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Every public setter passes SetReason.PropertyChanged; the merge path calls the same
        /// private setters with SetReason.Merge, so both share normalization, locking and change
        /// recording.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { SetValue(value, SetReason.PropertyChanged); }
        }
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }
        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }
        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }
        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }
        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }
        
        #endregion
        
        #region Properties methods
        
        public override bool IsUserVisible { get {
            
            return false;
            
            } }
        
        public override bool IsUserVisibleInMerge { get {
            
            return true;
            
            } }
        
        public override bool IsMergeUnit { get {
            
            return true;
            
            } }
        
        /// <summary>
        /// The cast assumes the parent object implements IParent&lt;JavaScript&gt;, which the typed
        /// constructors and IsAllowedInKind arrange; GetParent returning another type would throw
        /// InvalidCastException here.
        /// </summary>
        public IParent<JavaScript> Parent { get {
            
            return (IParent<JavaScript>)GetParent();
            
            } }

        #endregion
        
        #region Performers Methods
        
        /// <summary>
        /// Double dispatch: the action receives both the typed parent and this object, so it can
        /// act on the parent-child pair without type checks.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }        


        /// <summary>
        /// Visitor hooks dispatch to the JavaScript-specific overloads; they are hidden from the
        /// debugger so stepping passes through them.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }
        
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }   
        
        #endregion
    
        #region Get and Merge  
        
        /// <summary>
        /// Built on first read as the base descriptors followed by the six own descriptors, then
        /// copied into an array so later reads reuse the same list.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get {
                if (properties == null)
                    properties = ((IEnumerable<PropertyDescriptor>)base.Properties)
                                 .Concat(ValuePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor)
                                 .ToArray();
                return properties;
            }
        }
        
        /// <summary>
        /// Own names are checked first and anything else falls to the base; an unknown name gets
        /// whatever the base lookup returns.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ValuePropertyDescriptor.Name) return ValuePropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }
        
        /// <summary>
        /// Only a request for IIntermediateObject yields the Metadata collection; any other type
        /// yields nothing after the check call. Because this is an iterator, the check runs only
        /// when the result is enumerated, not when the method is called.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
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
        /// Same answer as the non-direct variant: metadata children are direct children, so both
        /// give the same result.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else 
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        
        #endregion
        
        #region Collections
        
        #region Metadata
        /// <summary>
        /// The private setter compares references, not contents, and records an undoable change
        /// before swapping in the new sequence; it raises no collection event itself, so callers
        /// raise events.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set {
                if (!ReferenceEquals(_metadata, value))
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        /// <summary>
        /// During merge, reorders this object's metadata to follow the matched foreign object's
        /// order, unless the match skips this collection. The ChildMoved event is raised only when
        /// MergeOrderWith reports that something moved.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var otherThis = (JavaScript)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(otherThis.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
        }
        #endregion
        
        /// <summary>
        /// Text resources come before metadata; the order in which collections are listed here is
        /// the order in which consumers walk them.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// The Metadata collection accepts a kind only if it is a metadata kind and that kind
        /// allows this object as its parent; other collection indexes are decided by the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Called while loading with the expected number of children. The collection must still be
        /// read-only on entry; when the feature flag allows it, a collection that may contain
        /// system objects is also accepted. An empty collection is replaced by a new sequence sized
        /// for capacity. A non-empty one may hold only objects already placed from the system
        /// structure: for capacity 3 with 2 such objects, a sequence of capacity 5 is created and
        /// the 2 old objects are added first, before the loaded ones.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    _metadata.IsReadOnly.MustBeTrue();
                else
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // when a system type object is merged, the sequence order of the system objects should remain
                    // mark the already loaded objects and make them fall in the null index
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var _oldMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + _oldMetadata.Count);
                    _metadata.AddAll(_oldMetadata);
                }
                // Returning here keeps the base from also initializing the Metadata collection.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Initialize's result is assigned back through the Metadata setter, which records an
        /// undoable change only if a different sequence instance comes back. The add runs inside
        /// DoModelChangeAffectingScopeCaches; the child hooks and the ChildCreated event run after
        /// it, once the child is already in the collection.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                // Add the child to the collection
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        /// <summary>
        /// The index is taken before removal because OnAfterChildRemoved needs the child's old
        /// position; AndCheckResult checks that the child was found. Unlike AddChild, the
        /// collection event here is raised before the after-hook.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // Remove the child from the collection
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a metadata child is reported as a ChildUpdated event on this collection,
        /// passing along the original change and its owner so change tracking can find the source.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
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

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        
        #endregion
        
        #region Getters and Setters

        /// <summary>
        /// Raw field accessors used only by change records: they bypass normalization, locks and
        /// events, so undo and redo restore the stored value exactly.
        /// </summary>
        private static readonly Func<JavaScript, string> _valueGetter = obj => obj._value;
        private static readonly Action<JavaScript, string> _valueSetter = (obj, val) => obj._value = val;
        private static readonly Func<JavaScript, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<JavaScript, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Func<JavaScript, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<JavaScript, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Func<JavaScript, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<JavaScript, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Func<JavaScript, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<JavaScript, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Func<JavaScript, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<JavaScript, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        #endregion
        
        #region Initializers
        
        /// <summary>
        /// Per-property metadata objects; reference identity matters because serializers, the
        /// loader, merge skipping and events all look properties up through these exact instances.
        /// </summary>
        private static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata("Value", "Value", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
        private static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        private static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        private static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        private static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        private static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        private static readonly Func<JavaScript, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<JavaScript, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        
        /// <summary>
        /// Describes the Metadata collection for serialization, merge and events; its element kind
        /// is AbstractMetadataKind, matching AcceptsKindInCollection.
        /// </summary>
        private static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Unlike the raw accessors above, these go through the public properties, so a descriptor
        /// write normalizes the value, records an undo change and raises an event.
        /// </summary>
        private static readonly Func<JavaScript, string> ValueGetter = obj => obj.Value;
        private static readonly Action<JavaScript, string> ValueSetter = (obj, val) => obj.Value = val;
        private static readonly Func<JavaScript, string> CreatedByGetter = obj => obj.CreatedBy;
        private static readonly Action<JavaScript, string> CreatedBySetter = (obj, val) => obj.CreatedBy = val;
        private static readonly Func<JavaScript, string> LastModifiedByGetter = obj => obj.LastModifiedBy;
        private static readonly Action<JavaScript, string> LastModifiedBySetter = (obj, val) => obj.LastModifiedBy = val;
        private static readonly Func<JavaScript, DateTime> LastModifiedDateGetter = obj => obj.LastModifiedDate;
        private static readonly Action<JavaScript, DateTime> LastModifiedDateSetter = (obj, val) => obj.LastModifiedDate = val;
        private static readonly Func<JavaScript, string> LastMergedByGetter = obj => obj.LastMergedBy;
        private static readonly Action<JavaScript, string> LastMergedBySetter = (obj, val) => obj.LastMergedBy = val;
        private static readonly Func<JavaScript, DateTime> LastMergedDateGetter = obj => obj.LastMergedDate;
        private static readonly Action<JavaScript, DateTime> LastMergedDateSetter = (obj, val) => obj.LastMergedDate = val;

        /// <summary>
        /// The only public descriptor; it is also the kind's default property and the property
        /// reported as possibly holding JavaScript.
        /// </summary>
        public static readonly JavaScriptPropertyDescriptor ValuePropertyDescriptor = new JavaScriptPropertyDescriptor(new PropertyDescriptorInfo(PropertyType.JavaScript, "Value", "JavaScript", @"ServiceStudio.Framework/Images/JavaScript.png", null, false, false, false, true, true, true, false, obj => null, null), o => ValuePropertyMetadata, ValueGetter, ValueSetter, false);
        private static readonly StringPropertyDescriptor<JavaScript> CreatedByPropertyDescriptor = new StringPropertyDescriptor<JavaScript>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata, CreatedByGetter, CreatedBySetter, false);
        private static readonly StringPropertyDescriptor<JavaScript> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<JavaScript>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastModifiedByPropertyMetadata, LastModifiedByGetter, LastModifiedBySetter, false);
        private static readonly DateTimePropertyDescriptor<JavaScript> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<JavaScript>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastModifiedDatePropertyMetadata, LastModifiedDateGetter, LastModifiedDateSetter);
        private static readonly StringPropertyDescriptor<JavaScript> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<JavaScript>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata, LastMergedByGetter, LastMergedBySetter, false);
        private static readonly DateTimePropertyDescriptor<JavaScript> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<JavaScript>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null), o => LastMergedDatePropertyMetadata, LastMergedDateGetter, LastMergedDateSetter);

        /// <summary>
        /// Typed overloads restrict at compile time which parent types can be passed; each just
        /// casts to IParent&lt;JavaScript&gt; and delegates to the general constructor.
        /// </summary>
        public JavaScript(ESpace parent) : this((IParent<JavaScript>)parent)
        {
        }
        public JavaScript(Script parent) : this((IParent<JavaScript>)parent)
        {
        }
        public JavaScript(Nodes.AbstractWebInteractiveContentNode parent) : this((IParent<JavaScript>)parent)
        {
        }
        public JavaScript(NRNodes.WebBlock parent) : this((IParent<JavaScript>)parent)
        {
        }
        public JavaScript(ReferenceWebBlock parent) : this((IParent<JavaScript>)parent)
        {
        }
        public JavaScript(NewRuntime.ReferenceWebBlock parent) : this((IParent<JavaScript>)parent)
        {
        }
        
        /// <summary>
        /// The general constructor resets Metadata to the empty sequence and then runs OnAfterInit
        /// while holding the write lock, so initialization hooks see a fully constructed object and
        /// the lock is released even if they throw.
        /// </summary>
        public JavaScript(IParent<JavaScript> parent) : base(parent.AsAbstractObject)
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

        /// <summary>
        /// Used by the kind's loader and merge factories; it does not run OnAfterInit, and fields
        /// are expected to be filled afterwards by loading or merging.
        /// </summary>
        private JavaScript(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        #endregion
        /// <summary>
        /// Rebuilds the object from undo data. Fields are read in exactly the order Serialize
        /// writes them, so adding, removing or moving a field means changing both methods together.
        /// A null metadata sequence is replaced by the empty one so later code never sees null.
        /// </summary>
        public JavaScript(IUndoDeserializer reader): base(reader) 
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _value);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        /// <summary>
        /// Each field is written only if the writer asks for it through ShouldSerialize; the base
        /// part is written first, matching the base constructor call in the reader constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write(_value);
            }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// Reads only the four audit fields from attributes; Value is stored as an element and is
        /// read in LoadPropertyElements. Fields are assigned directly, so loading creates no undo
        /// records and raises no events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }
        /// <summary>
        /// Mirrors LoadPropertyAttributes field by field; ShouldSave can leave any attribute out,
        /// in which case the loader supplies whatever its getters return for a missing attribute.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }
        
        /// <summary>
        /// The script text is kept as an element rather than an attribute, so its multi-line
        /// content is not squeezed into one attribute value.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _value = loader.GetElementString(ValuePropertyMetadata);
        }
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddElement(ValuePropertyMetadata, _value);
            }
        }
        
        /// <summary>
        /// Metadata children are loaded after the base children, and only when the loader asks for
        /// that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
        
        /// <summary>
        /// Passes the current count so the saver knows how many children to write; ShouldSave can
        /// skip the collection entirely.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }  
        /// <summary>
        /// Raises a property-update event only for the properties that the merge actually set, as
        /// reported by wasSet.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            
            if (wasSet(ValuePropertyMetadata))
                OnPropertyUpdate(ValuePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }      
        
        /// <summary>
        /// For each own property: a property the match skips is added to skippedProperties;
        /// otherwise the foreign object's value is copied through the private setter with
        /// SetReason.Merge, so it is normalized and undo-recorded like a user edit, and a value
        /// that is already equal causes no change.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var otherThis = (JavaScript)Match.ForeignObject;
            if (Match.SkipProperty(ValuePropertyMetadata))
                skippedProperties.Add(ValuePropertyMetadata);
            else
                SetValue(otherThis.Value, SetReason.Merge);
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(otherThis.CreatedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(otherThis.LastModifiedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(otherThis.LastModifiedDate, SetReason.Merge);
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(otherThis.LastMergedBy, SetReason.Merge);
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(otherThis.LastMergedDate, SetReason.Merge);
        }

        /// <summary>
        /// Text resources are collected from inside the script text only when the kind reports
        /// translation resources for Value, which excludes new-runtime eSpaces.
        /// </summary>
        internal override void ApplyToTextResources(VisitTextResource action)
        {
            base.ApplyToTextResources(action);
            if (AbstractObjectKind.HasTranslationResources(this, BridaNia.Model.Implementation.TextResourceType.Property, nameof(Value), Value))
                Localization.CollectTextResourcesInJavascript(Value, action);
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new JavaScriptScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new JavaScriptScopeCache(this);
        }

        #region Deprecated
    
        /// <summary>
        /// Built once and shared by all instances: the six descriptors plus a wrapper that presents
        /// the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>(){ValuePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
                }

                return specificProperties;
            }
        }
        
        /// <summary>
        /// The lock on the type makes the one-time build of the combined list happen once;
        /// inheritedProperties stays empty here, so the result is the specific list after
        /// CustomizePropertiesOrder has reordered it.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get {
                lock (typeof(JavaScript))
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
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
    
        #endregion
        
        /// <summary>
        /// Reports the ElementsMetadata feature when at least one metadata child's kind has no
        /// feature or a feature other than ElementsMetadata; with no children nothing is added.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// Always true, so this object's properties are always merged into its parent's property
        /// view, hidden properties or not.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }

        PropertyDescriptor IObjectThatMayContainJavaScript.PropertyThatMayContainJavaScript
        {
            get { return ValuePropertyDescriptor; }
        }

        /// <summary>
        /// JavaScript syntax is verified only when the object is not inside a reference element.
        /// </summary>
        internal override void InnerVerify(Action<Verify.VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (!this.IsInside<IReferenceElement>())
            {
                this.VerifyJavaScript(addMessage);
            }
        }

        public static void RebindLiteralTextResourcesIn(JavaScript parent, Action action)
        {
            AbstractObject.RebindLiteralTextResourcesIn(parent, action);
        }

        /// <summary>
        /// True only when the parent is a server web block that includes runtime JavaScript; any
        /// other parent, including none, gives false.
        /// </summary>
        public bool IncludeInSignature
        {
            get
            {
                var parentServerWebBlock = GetParent() as IServerWebBlock;
                return parentServerWebBlock != null && parentServerWebBlock.IncludeRuntimeJavascript;
            }
        }

        /// <summary>
        /// An included script is never excluded from the signature; otherwise the base rule
        /// decides.
        /// </summary>
        public override bool ExcludeFromSignature
        {
            get
            {
                return IncludeInSignature ? false : base.ExcludeFromSignature;
            }
        }

        /// <summary>
        /// The Value property is hidden from the user only when the parent is a client web block;
        /// every other case goes to the base rule.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            return (ReferenceEquals(prop, ValuePropertyDescriptor) && GetParent() is IClientWebBlock) ? false : base.PropertyIsUserVisible(prop);
        }

        /// <summary>
        /// When a refresh set Value and the parent is a client web block, the referers' preview
        /// generation is bumped so that previews of that block are rebuilt.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(ValuePropertyMetadata))
            {
                var parentWebBlock = GetParent() as IClientWebBlock;
                if (parentWebBlock != null)
                {
                    IncreaseReferersPreviewGeneration();
                }
            }
        }

        /// <summary>
        /// Syntax-error state is passed up to the parent when the parent supports it; with any
        /// other parent the call has no effect.
        /// </summary>
        void IObjectWithSyntaxValidation.SetHasSyntaxErrors(bool value)
        {
            var syntaxValidationObject = this.Parent as IObjectWithSyntaxValidation;
            if (syntaxValidationObject != null)
            {
                syntaxValidationObject.SetHasSyntaxErrors(value);
            }
        }

        #region Private Classes

        /// <summary>
        /// Scope cache for this object; AddEntries contributes only the base entries.
        /// </summary>
        private class JavaScriptScopeCache : AbstractObjectScopeCache
        {
            JavaScript Owner { get { return (JavaScript)owner; } }

            public JavaScriptScopeCache(JavaScript owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry returned by AsScopeEntry; Owner casts OwnerObject back to this type.
        /// </summary>
        private class JavaScriptScopeEntry : AbstractObjectScopeEntry
        {
            JavaScript Owner { get { return (JavaScript)OwnerObject; } }

            public JavaScriptScopeEntry(ScopeEntry parent, AbstractObject context, JavaScript owner) : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}
