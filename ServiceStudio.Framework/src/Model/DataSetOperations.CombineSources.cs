/*
 * Defines the combine-sources table operation, which holds a required name and five child lists:
 * data sources, joins, calculated attributes, filters and sorts. Every constructor first fills all
 * five lists with empty collections, so the other members never meet a null list. Children are
 * added and removed through the explicit IParent implementations, and every such change runs
 * inside the owner eSpace's scope-cache wrapper and then raises the child and collection
 * notifications. The object can be written and read in three ways: binary undo snapshots, XML
 * attributes and children, and merges of the name. Property descriptors for the grid are built
 * once per type and cached in static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Scope;
using ServiceStudio.Model.API;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model
{
  public static partial class DataSetOperations
  {
     /// <summary>
     /// Source combination operation. Joins may be defined in CombineSource to relate two or more Sources. Attribute conflicts may be resolved by adding a CalculatedAttribute for each to be assigned the attribute value of a particular source. Filters and Sorts may also be included in the CombineSource.
     /// </summary>
     public sealed partial class CombineSources: AbstractTableOperation, BridaNia.Model.Logic.Aggregates.Full.IOperation, BridaNia.Model.Logic.Aggregates.Full.ICombineSourcesOperation, IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, ServiceStudio.Model.Interfaces.IParent<AttributeSort>, ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>, ServiceStudio.Model.Interfaces.IParent<Filter>, ServiceStudio.Model.Interfaces.IParent<JoinCondition>
     {
        /// <summary>
        /// Cached per type, not per instance; filled on first read of SpecificPropertyCollection
        /// and then shared by every CombineSources.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Always set to an empty list in PropertyCollection, so it adds nothing to the combined
        /// list.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined, reordered descriptor list built once under the type lock in
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region IParent implementations
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<JoinCondition>.GetChildCollectionMetadata(JoinCondition child)
        {
            // Every join child maps to the same collection metadata, whatever the child instance.
            return CombineSources.JoinsCollectionMetadata;
        }
        ServiceStudio.Model.ISSCollection<JoinCondition> ServiceStudio.Model.Interfaces.IParent<JoinCondition>.GetChildCollection(JoinCondition child)
        {
            return Joins;
        }

        /// <summary>
        /// Adds a calculated attribute; isLazyLoading is passed through to the scope-cache wrapper,
        /// which receives it as its first argument.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>.AddChild(CalculatedAttribute child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
            {
                // The list may still be the empty collection set by the constructor, so it is
                // initialized with this object and the collection metadata before the add.
                this.CalculatedAttributes = Collections.Initialize<CalculatedAttribute>(this.CalculatedAttributes, this, CombineSources.CalculatedAttributesCollectionMetadata, null);
                // AndCheckResult is applied to the Add result, so a failed add does not pass
                // silently.
                this.CalculatedAttributes.Add(child).AndCheckResult();
            });
            // Notification order is child-added first, then the ChildCreated collection update;
            // both run only after the wrapped mutation has finished.
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(CombineSources.CalculatedAttributesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null);
        }
        /// <summary>
        /// Removes by value, so no position is looked up here; -1 is what OnAfterChildRemoved
        /// receives for calculated attributes.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>.RemoveChild(CalculatedAttribute child)
        {
            int indexInParent = -1;
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
            {
                // The removal runs inside the scope-cache wrapper, with lazy loading always false.
                this.CalculatedAttributes.Remove(child).AndCheckResult();
            });
            // On removal the collection update is raised before the child-removed hook, which is
            // the reverse of the order used when adding.
            this.OnCollectionUpdate(CombineSources.CalculatedAttributesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// Forwards a child's own change as a ChildUpdated event on the calculated attributes
        /// collection, keeping the original metadata and its owner so listeners can tell which
        /// inner property changed.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>.OnChildUpdate(CalculatedAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(CombineSources.CalculatedAttributesCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>.GetChildCollectionMetadata(CalculatedAttribute child)
        {
            return CombineSources.CalculatedAttributesCollectionMetadata;
        }
        ServiceStudio.Model.ISSCollection<CalculatedAttribute> ServiceStudio.Model.Interfaces.IParent<CalculatedAttribute>.GetChildCollection(CalculatedAttribute child)
        {
            return CalculatedAttributes;
        }

        /// <summary>
        /// Same pattern as the calculated attributes add, but for the ordered filter sequence.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<Filter>.AddChild(Filter child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
            {
                this.Filters = Collections.Initialize<Filter>(this.Filters, this, CombineSources.FiltersCollectionMetadata, null);
                this.Filters.Add(child).AndCheckResult();
            });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(CombineSources.FiltersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null);
        }
        void ServiceStudio.Model.Interfaces.IParent<Filter>.RemoveChild(Filter child)
        {
            // The index is taken before removal because the child can no longer be found
            // afterwards; e.g. Filters [a, b, c] with b removed gives index 1, leaving [a, c], and
            // OnAfterChildRemoved(b, 1) reports the old position.
            int indexInParent = this.Filters.IndexOf(child).AndCheckResult();
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
            {
                // Removing by the captured index, rather than by value, keeps the reported
                // position and the removed slot the same.
                this.Filters.RemoveAt(indexInParent);
            });
            this.OnCollectionUpdate(CombineSources.FiltersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        void ServiceStudio.Model.Interfaces.IParent<Filter>.OnChildUpdate(Filter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Bubbles a filter's change up as a ChildUpdated event on the filters collection, then
            // runs the child-updated hook.
            this.OnCollectionUpdate(CombineSources.FiltersCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Filter>.GetChildCollectionMetadata(Filter child)
        {
            return CombineSources.FiltersCollectionMetadata;
        }
        ServiceStudio.Model.ISSCollection<Filter> ServiceStudio.Model.Interfaces.IParent<Filter>.GetChildCollection(Filter child)
        {
            return Filters;
        }

        /// <summary>
        /// Same add pattern for sorts: initialize the sequence if needed, add with a checked
        /// result, then raise the notifications.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<AttributeSort>.AddChild(AttributeSort child, bool isLazyLoading)
        {
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate()
            {
                this.Sorts = Collections.Initialize<AttributeSort>(this.Sorts, this, CombineSources.SortsCollectionMetadata, null);
                this.Sorts.Add(child).AndCheckResult();
            });
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(CombineSources.SortsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildCreated, null, null);
        }
        void ServiceStudio.Model.Interfaces.IParent<AttributeSort>.RemoveChild(AttributeSort child)
        {
            // Position captured before removal, as for filters, so the hook gets the sort's former
            // index.
            int indexInParent = this.Sorts.IndexOf(child).AndCheckResult();
            this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate()
            {
                this.Sorts.RemoveAt(indexInParent);
            });
            this.OnCollectionUpdate(CombineSources.SortsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildDeleted, null, null);
            this.OnAfterChildRemoved(child, indexInParent);
        }
        void ServiceStudio.Model.Interfaces.IParent<AttributeSort>.OnChildUpdate(AttributeSort child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A sort's own change is reported as a ChildUpdated event on the sorts collection.
            this.OnCollectionUpdate(CombineSources.SortsCollectionMetadata, global::ServiceStudio.Model.UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }
        ServiceStudio.Model.CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AttributeSort>.GetChildCollectionMetadata(AttributeSort child)
        {
            return CombineSources.SortsCollectionMetadata;
        }
        ServiceStudio.Model.ISSCollection<AttributeSort> ServiceStudio.Model.Interfaces.IParent<AttributeSort>.GetChildCollection(AttributeSort child)
        {
            return Sorts;
        }
        #endregion // IParent implementations

        /// <summary>
        /// Gets the metadata for a collection held in this instance, that contains instances of a specified kind of Model Object.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Kinds are compared by reference to their singleton AbstractObjectKind instances; a
            // kind that matches none of the five falls through to the base class.
            if (kind == AbstractObjectKind<DataSource.Kind>.Instance)
                return CombineSources.SourcesCollectionMetadata;

            if (kind == AbstractObjectKind<JoinCondition.Kind>.Instance)
                return CombineSources.JoinsCollectionMetadata;

            if (kind == AbstractObjectKind<CalculatedAttribute.Kind>.Instance)
                return CombineSources.CalculatedAttributesCollectionMetadata;

            if (kind == AbstractObjectKind<Filter.Kind>.Instance)
                return CombineSources.FiltersCollectionMetadata;

            if (kind == AbstractObjectKind<AttributeSort.Kind>.Instance)
                return CombineSources.SortsCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Static accessor delegates that read or write the private backing field of a given
        /// instance without going through the property.
        /// </summary>
        private static Func<CombineSources, string> _nameGetter = (CombineSources obj) => obj._name;
        private static Action<CombineSources, string> _nameSetter = (CombineSources obj, string val) => obj._name = val;
        /// <summary>
        /// Hides the base class's Name metadata with this type's own; the default value is the
        /// empty string.
        /// </summary>
        public static new readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, true, false, false, true, false, false, null);

        /// <summary>
        /// Getter and setter pairs for each child list; Sources and CalculatedAttributes are typed
        /// as unordered collections, while Joins, Filters and Sorts are typed as sequences.
        /// </summary>
        private static Func<CombineSources, ISSCollection<DataSource>> _sourcesGetter = (CombineSources obj) => obj._sources;
        private static Action<CombineSources, ISSCollection<DataSource>> _sourcesSetter = (CombineSources obj, ISSCollection<DataSource> val) => obj._sources = val;
        private static Func<CombineSources, ISSSequence<JoinCondition>> _joinsGetter = (CombineSources obj) => obj._joins;
        private static Action<CombineSources, ISSSequence<JoinCondition>> _joinsSetter = (CombineSources obj, ISSSequence<JoinCondition> val) => obj._joins = val;
        private static Func<CombineSources, ISSCollection<CalculatedAttribute>> _calculatedAttributesGetter = (CombineSources obj) => obj._calculatedAttributes;
        private static Action<CombineSources, ISSCollection<CalculatedAttribute>> _calculatedAttributesSetter = (CombineSources obj, ISSCollection<CalculatedAttribute> val) => obj._calculatedAttributes = val;
        private static Func<CombineSources, ISSSequence<Filter>> _filtersGetter = (CombineSources obj) => obj._filters;
        private static Action<CombineSources, ISSSequence<Filter>> _filtersSetter = (CombineSources obj, ISSSequence<Filter> val) => obj._filters = val;
        private static Func<CombineSources, ISSSequence<AttributeSort>> _sortsGetter = (CombineSources obj) => obj._sorts;
        private static Action<CombineSources, ISSSequence<AttributeSort>> _sortsSetter = (CombineSources obj, ISSSequence<AttributeSort> val) => obj._sorts = val;
        /// <summary>
        /// The collection metadata objects are compared by reference elsewhere in this class, for
        /// example in InvalidateDependentsOnPropertyOrCollectionChange, so each must stay a single
        /// static instance.
        /// </summary>
        public static new readonly CollectionMetadata SourcesCollectionMetadata = new CollectionMetadata(CollectionIndex.Sources, "Sources", false, false, false, false, false, false, false, null, "All", false, typeof(DataSource.Kind), false, false, false, false, false, false, false, false, false, false);
        public static new readonly CollectionMetadata JoinsCollectionMetadata = new CollectionMetadata(CollectionIndex.Joins, "Joins", false, false, true, false, false, false, false, null, "All", false, typeof(JoinCondition.Kind), false, false, false, false, false, false, false, false, false, false);
        public static new readonly CollectionMetadata CalculatedAttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.CalculatedAttributes, "CalculatedAttributes", false, false, false, false, false, false, false, null, "All", false, typeof(CalculatedAttribute.Kind), false, false, false, false, false, false, false, false, false, false);
        public static new readonly CollectionMetadata FiltersCollectionMetadata = new CollectionMetadata(CollectionIndex.Filters, "Filters", false, false, true, false, false, false, false, null, "All", false, typeof(Filter.Kind), false, false, false, false, false, false, false, false, false, false);
        public static new readonly CollectionMetadata SortsCollectionMetadata = new CollectionMetadata(CollectionIndex.Sorts, "Sorts", false, false, true, false, false, false, false, null, "All", false, typeof(AttributeSort.Kind), false, false, false, false, false, false, false, false, false, false);

        /// <summary>
        /// Descriptor that exposes Name in the property grid; it reads through the Name property
        /// and writes through SetName, so edits take the normal setter path.
        /// </summary>
        public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<CombineSources>(new PropertyDescriptorInfo(PropertyType.Private, "Name", "Name", null, null, false, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => null, null), (CombineSources o) => NamePropertyMetadata, (CombineSources obj) => obj.Name, (CombineSources obj, string val) => obj.SetName(val));

        /// <summary>
        /// Convenience overload for a DataTable parent; it only casts and delegates to the IParent
        /// constructor.
        /// </summary>
        public CombineSources(DataTable parent, string name = null) : this((IParent<AbstractTableOperation>)parent, name)
        {
        }

        /// <summary>
        /// Main constructor: it creates empty child lists, then sets the name and runs OnAfterInit
        /// inside the write lock.
        /// </summary>
        [ModelAPIConstructor]
        public CombineSources(IParent<AbstractTableOperation> parent, string name = null) : base(parent)
        {
            // All five lists are assigned before anything else so that code reached from SetName
            // or OnAfterInit never sees a null list.
            _sources = Collections.EmptyCollection<DataSource>();
            _joins = Collections.EmptySequence<JoinCondition>();
            _calculatedAttributes = Collections.EmptyCollection<CalculatedAttribute>();
            _filters = Collections.EmptySequence<Filter>();
            _sorts = Collections.EmptySequence<AttributeSort>();
            // The finally block releases the lock even if SetName or OnAfterInit throws.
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
        /// Key-based constructor: it only creates empty child lists and does not set a name or call
        /// OnAfterInit.
        /// </summary>
        private CombineSources(ObjectKey key) : base(key)
        {
            _sources = Collections.EmptyCollection<DataSource>();
            _joins = Collections.EmptySequence<JoinCondition>();
            _calculatedAttributes = Collections.EmptyCollection<CalculatedAttribute>();
            _filters = Collections.EmptySequence<Filter>();
            _sorts = Collections.EmptySequence<AttributeSort>();
        }

        /// <summary>
        /// Rebuilds an instance from an undo snapshot; the name and the five lists are read in the
        /// order Serialize writes them, so changing one order means changing the other.
        /// </summary>
        public CombineSources(IUndoDeserializer reader) : base(reader)
        {
            _sources = Collections.EmptyCollection<DataSource>();
            _joins = Collections.EmptySequence<JoinCondition>();
            _calculatedAttributes = Collections.EmptyCollection<CalculatedAttribute>();
            _filters = Collections.EmptySequence<Filter>();
            _sorts = Collections.EmptySequence<AttributeSort>();
            reader.Read(out _name);
            reader.Read<ISSCollection<DataSource>>(out _sources);
            // A list read back as null is replaced by an empty one, which keeps the rule that the
            // child lists are never null.
            if (_sources == null)
            {
                _sources = Collections.EmptyCollection<DataSource>();
            }
            reader.Read<ISSSequence<JoinCondition>>(out _joins);
            if (_joins == null)
            {
                _joins = Collections.EmptySequence<JoinCondition>();
            }
            reader.Read<ISSCollection<CalculatedAttribute>>(out _calculatedAttributes);
            if (_calculatedAttributes == null)
            {
                _calculatedAttributes = Collections.EmptyCollection<CalculatedAttribute>();
            }
            reader.Read<ISSSequence<Filter>>(out _filters);
            if (_filters == null)
            {
                _filters = Collections.EmptySequence<Filter>();
            }
            reader.Read<ISSSequence<AttributeSort>>(out _sorts);
            if (_sorts == null)
            {
                _sorts = Collections.EmptySequence<AttributeSort>();
            }
        }

        /// <summary>
        /// Writes the base state and then each member that the writer asks for, in the order name,
        /// sources, joins, calculated attributes, filters, sorts.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(SourcesCollectionMetadata))
            {
                writer.Write<DataSource>(Sources);
            }
            if (writer.ShouldSerialize(JoinsCollectionMetadata))
            {
                // The sequence lists are cast to ISSCollection to match the collection-typed Write
                // overload.
                writer.Write<JoinCondition>((ISSCollection<JoinCondition>)Joins);
            }
            if (writer.ShouldSerialize(CalculatedAttributesCollectionMetadata))
            {
                writer.Write<CalculatedAttribute>(CalculatedAttributes);
            }
            if (writer.ShouldSerialize(FiltersCollectionMetadata))
            {
                writer.Write<Filter>((ISSCollection<Filter>)Filters);
            }
            if (writer.ShouldSerialize(SortsCollectionMetadata))
            {
                writer.Write<AttributeSort>((ISSCollection<AttributeSort>)Sorts);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Name is read from the XML attributes and written straight to the field, bypassing
            // SetName.
            _name = loader.GetString(NamePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, (IPropertyMetadata)NamePropertyMetadata))
            {
                saver.AddAttribute((IPropertyMetadata)NamePropertyMetadata, _name);
            }
        }

        /// <summary>
        /// Loads child lists by collection index, each only if the loader accepts its metadata, in
        /// the same order SaveChildren writes them.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(SourcesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Sources);
            }
            if (loader.ShouldLoad(JoinsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Joins);
            }
            if (loader.ShouldLoad(CalculatedAttributesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.CalculatedAttributes);
            }
            if (loader.ShouldLoad(FiltersCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Filters);
            }
            if (loader.ShouldLoad(SortsCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Sorts);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, SourcesCollectionMetadata))
            {
                // Sources is an unordered collection, so it is sorted by Key to give the same
                // output order whatever the insertion order was.
                saver.SaveChildren<DataSource>(this, SourcesCollectionMetadata, Sources.OrderBy((DataSource o) => o.Key), Sources.Count);
            }
            if (saver.ShouldSave(this, JoinsCollectionMetadata))
            {
                // Joins, filters and sorts are sequences, so they are saved in their current order
                // without sorting.
                saver.SaveChildren<JoinCondition>(this, JoinsCollectionMetadata, Joins, Joins.Count);
            }
            if (saver.ShouldSave(this, CalculatedAttributesCollectionMetadata))
            {
                // Calculated attributes are also an unordered collection and are sorted by Key for
                // the same reason as Sources.
                saver.SaveChildren<CalculatedAttribute>(this, CalculatedAttributesCollectionMetadata, CalculatedAttributes.OrderBy((CalculatedAttribute o) => o.Key), CalculatedAttributes.Count);
            }
            if (saver.ShouldSave(this, FiltersCollectionMetadata))
            {
                saver.SaveChildren<Filter>(this, FiltersCollectionMetadata, Filters, Filters.Count);
            }
            if (saver.ShouldSave(this, SortsCollectionMetadata))
            {
                saver.SaveChildren<AttributeSort>(this, SortsCollectionMetadata, Sorts, Sorts.Count);
            }
        }

        /// <summary>
        /// After a merge, raises a Name property update only if the merge actually set the name.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The cast assumes the matched foreign object is also a CombineSources.
            CombineSources foreign = (CombineSources)Match.ForeignObject;
            // A skipped name is recorded in skippedProperties for the caller, and the method
            // returns without touching the name.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
                return;
            }
            // SetReason.Merge marks this as a merge write rather than a user edit.
            SetName(foreign.Name, SetReason.Merge);
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Gives each use of this operation a fresh CombineSources scope entry for the given
            // parent and context.
            return new CombineSourcesScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is specific to this combine-sources operation.
            return new CombineSourcesScopeCache(this);
        }

        bool IObjectWithWritableName.NameIsOptional
        {
            get
            {
                // A name is always required for this operation.
                return false;
            }
        }

        ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get
            {
                return NamePropertyDescriptor;
            }
        }

        /// <summary>
        /// Initializes a singleton collection of children properties for this type, and specific kind of object.
        /// </summary>
        /// <returns>A <see cref="List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>"/> instance with all the specific property descriptors to set.</returns>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // The list is built lazily without its own lock; PropertyCollection reads it while
                // holding the type lock.
                if (specificProperties == null)
                {
                    // Order matters for display: Name comes first, then one wrapper descriptor per
                    // child list in declaration order.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Sources, "Sources"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Joins, "Joins"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.CalculatedAttributes, "CalculatedAttributes"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Filters, "Filters"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Sorts, "Sorts")
                    };
                }

                return specificProperties;
            }
        }

        /// <summary>
        /// Gets all property descriptor that represent the object state.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type object makes sure the shared lists are built only once
                // across all instances.
                lock (typeof(DataSetOperations.CombineSources))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> { };
                    }

                    if (propertyCollection == null)
                    {
                        // With inheritedProperties empty, the combined list is the specific
                        // descriptors, after CustomizePropertiesOrder has reordered them.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// After the base invalidation, clears the cached self-verification of the child objects
        /// affected by the collection that changed.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            // A change to the filters or joins invalidates every direct DataSource child, since
            // each source's verification result can change.
            if (metadata == FiltersCollectionMetadata)
            {
                this.GetDirectChildrenOfType<DataSource>().Apply((o) =>
                {
                    o.InvalidateSelfVerifyCache();
                });
            }
            else
            if (metadata == JoinsCollectionMetadata)
            {
                this.GetDirectChildrenOfType<DataSource>().Apply((o) =>
                {
                    o.InvalidateSelfVerifyCache();
                });
            }
            else
            if (metadata == SortsCollectionMetadata)
            {
                // A change to the sorts invalidates the verification caches of the sort children
                // themselves.
                this.GetDirectChildrenOfType<AttributeSort>().Apply((o) =>
                {
                    o.InvalidateSelfVerifyCache();
                });
            }
            else
            if (metadata == SourcesCollectionMetadata)
            {
                // Adding or removing a source also invalidates every remaining source.
                this.GetDirectChildrenOfType<DataSource>().Apply((o) =>
                {
                    o.InvalidateSelfVerifyCache();
                });
            }
        }

        /// <summary>
        /// Private helpers that expose the metadata, filters, joins and sorts lists as plain
        /// enumerables.
        /// </summary>
        private IEnumerable<AbstractMetadata> EnumerateMetadata()
        {
            return (Metadata);
        }

        private IEnumerable<Filter> EnumerateFilters()
        {
            return (Filters);
        }

        private IEnumerable<JoinCondition> EnumerateJoins()
        {
            return (Joins);
        }

        private IEnumerable<AttributeSort> EnumerateSorts()
        {
            return (Sorts);
        }
    }
  }
}
