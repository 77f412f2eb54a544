/*
 * Holds the model data for a serializable input parameter: five properties (CreatedBy,
 * LastModifiedBy, LastModifiedDate, LastMergedBy, LastMergedDate) and one child collection of
 * AbstractMetadata elements. Each property has a backing field and a PropertyMetadata that acts as
 * its key for binary, undo and XML serialization and for merging, plus a descriptor listed in
 * cached static property lists. Children enter and leave the collection through the IParent
 * implementation, which makes each change inside the owner's scope-cache update and then raises
 * child and collection events. A merge copies each non-skipped property from the matched foreign
 * object, and CallEventsForMergedProperties then raises updates for the ones that were set.
 */
using System.Linq;
using static global::ServiceStudio.Model.TutorialWidgets;
using System;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using C5;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
#pragma warning disable CS0693 // Type parameter has the same name as the type parameter from outer type

namespace ServiceStudio.Model
{

    public static partial class Variables
    {
        [ScopeEntryInfo("SerializableInputParameter")]
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter, IParent<AbstractMetadata>
        {
            /// <summary>
            /// Built on first read of SpecificPropertyCollection and then shared by every instance:
            /// the five property descriptors plus a wrapper for the metadata collection.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Descriptors declared on base types, built once inside the lock in
            /// PropertyCollection.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined and reordered list returned by PropertyCollection; it is built once and the
            /// same list object is handed to every caller.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;

            #region Constructor

            /// <summary>
            /// Prepares the metadata collection before loaded children are added; any other
            /// collection index is passed to the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // This branch ends with return, so for the All collection the base method is never
                // called.
                if (collectionIndex == CollectionIndex.SerializableInputParameter_All)
                {
                    // By default the current collection must be read-only at this point; when the
                    // feature flag is on, a collection index that may hold system objects is also
                    // accepted.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    
                    // No existing items: a fresh sequence sized to the expected child count
                    // replaces the empty one.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Items already present must all come from the system structure; they are
                        // kept, not dropped.
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                       var previousCollection = _metadata;
                       // The new sequence is sized for both groups and the old items are copied in
                       // first, so loaded children follow them. Example: 2 existing items and
                       // capacity 5 give a sequence of capacity 7 with the old items at indices 0
                       // and 1.
                       _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousCollection.Count);
                       _metadata.AddAll(previousCollection);
                    }
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }         

            /// <summary>
            /// Only the All collection is answered here, from the Metadata collection; other
            /// indices go to the base.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.SerializableInputParameter_All)
                {
                    return Metadata.IsEmpty();
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion

            #region IParent

            /// <summary>
            /// Adds a metadata child. The collection change runs inside the owner's scope-cache
            /// wrapper, and the events are raised only after it returns, so handlers see the child
            /// already in place.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Metadata is passed through Collections.Initialize and reassigned before the
                    // add, so the add targets whatever sequence that call returns rather than the
                    // empty sequence set by the constructors.
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);

                    // The result of Add is checked, so a failed add is not silently ignored.
                    Metadata.Add(child).AndCheckResult();
                });

                // Child-added hook first, then the collection update with ChildCreated.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Removes a metadata child; its position is captured before removal because it can no
            /// longer be looked up afterwards.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index lookup result is checked, so the child is expected to be in this
                // collection.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();

                // The removal is not treated as lazy loading, unlike AddChild, which forwards its
                // caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });

                // Events run in the opposite order to AddChild: the collection update with
                // ChildDeleted first, then the removed hook with the old index. Example: removing
                // the child at index 2 reports 2 even though that slot now holds the next item.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Turns a property change inside a child into a ChildUpdated update of this
            /// collection, passing on the original metadata, owner and change-tracking flag so
            /// listeners can see where the change began.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The class has only this one child collection, so the child argument is not needed to
            /// choose it.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata; 
            }

            /// <summary>
            /// Same as above: the single Metadata collection is returned for any child.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            { 
                return Metadata;
            }

            #endregion

            #region ChildCollectionMetadata

            /// <summary>
            /// Any kind that is an AbstractMetadataKind, including derived kinds, maps to the
            /// metadata collection; other kinds are resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region Properties

            #region CreatedBy
#pragma warning disable FL0010

#pragma warning disable FL0020
            /// <summary>
            /// Backing field for CreatedBy, read and written directly by serialization, loading and
            /// saving below.
            /// </summary>
            private string _createdBy;
#pragma warning restore FL0020

        #region PropertyMetadata
        /// <summary>
        /// Metadata key for CreatedBy; the same object guards binary writes, XML attribute load and
        /// save, merge skipping and merge events.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        #endregion

        #region Getter/Setter
        /// <summary>
        /// Static accessor delegates that work on the backing field directly, not through the
        /// CreatedBy property.
        /// </summary>
        private static readonly Func<Variables.SerializableInputParameter, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<Variables.SerializableInputParameter, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        #endregion

            #region PropertyDescriptor
            /// <summary>
            /// Descriptor for CreatedBy shown as "Created By"; unlike the delegates above it reads
            /// and writes through the public property, and its default value function returns null.
            /// </summary>
            public static readonly StringPropertyDescriptor<Variables.SerializableInputParameter> CreatedByPropertyDescriptor =
                new StringPropertyDescriptor<Variables.SerializableInputParameter>(
                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, nameof(CreatedBy), "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                        o => CreatedByPropertyMetadata,
                        o => o.CreatedBy,
                        (o, val) => o.CreatedBy = val
                    );
            #endregion

            #endregion CreatedBy

            #region LastModifiedBy
#pragma warning disable FL0020
            /// <summary>
            /// Backing field for LastModifiedBy.
            /// </summary>
            private string _lastModifiedBy;
#pragma warning restore FL0020

            #region PropertyMetadata
            /// <summary>
            /// Metadata key for LastModifiedBy, used by every serialization and merge step below.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            #endregion

            #region Getter/Setter
            /// <summary>
            /// Field-level accessors for LastModifiedBy that bypass the property.
            /// </summary>
            private static readonly Func<Variables.SerializableInputParameter, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            private static readonly Action<Variables.SerializableInputParameter, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            #endregion

            #region PropertyDescriptor
            /// <summary>
            /// Descriptor for LastModifiedBy shown as "Last Modified By", going through the
            /// property with a null default.
            /// </summary>
            public static readonly StringPropertyDescriptor<Variables.SerializableInputParameter> LastModifiedByPropertyDescriptor =
                new StringPropertyDescriptor<Variables.SerializableInputParameter>(
                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, nameof(LastModifiedBy), "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                        o => LastModifiedByPropertyMetadata,
                        o => o.LastModifiedBy,
                        (o, val) => o.LastModifiedBy = val
                    );
            #endregion

            #endregion LastModifiedBy

                #region LastModifiedDate
#pragma warning disable FL0020
            /// <summary>
            /// Backing field for LastModifiedDate; as a DateTime it holds default(DateTime) until
            /// set or loaded.
            /// </summary>
            private DateTime _lastModifiedDate;
#pragma warning restore FL0020

            #region PropertyMetadata
            /// <summary>
            /// Metadata key for LastModifiedDate.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            #endregion

            #region Getter/Setter
            /// <summary>
            /// Field-level accessors for LastModifiedDate.
            /// </summary>
            private static readonly Func<Variables.SerializableInputParameter, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            private static readonly Action<Variables.SerializableInputParameter, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            #endregion

            #region PropertyDescriptor
            /// <summary>
            /// Descriptor for LastModifiedDate shown as "Last Modified Date"; its default value
            /// function returns default(DateTime).
            /// </summary>
            public static readonly DateTimePropertyDescriptor<Variables.SerializableInputParameter> LastModifiedDatePropertyDescriptor =
                new DateTimePropertyDescriptor<Variables.SerializableInputParameter>(
                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, nameof(LastModifiedDate), "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                        o => LastModifiedDatePropertyMetadata,
                        o => o.LastModifiedDate,
                        (o, val) => o.LastModifiedDate = val
                    );
            #endregion

            #endregion LastModifiedDate

            #region LastMergedBy
#pragma warning disable FL0020
            /// <summary>
            /// Backing field for LastMergedBy.
            /// </summary>
            private string _lastMergedBy;
#pragma warning restore FL0020

            #region PropertyMetadata
            /// <summary>
            /// Metadata key for LastMergedBy.
            /// </summary>
            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            #endregion

            #region Getter/Setter
            /// <summary>
            /// Field-level accessors for LastMergedBy.
            /// </summary>
            private static readonly Func<Variables.SerializableInputParameter, string> _lastMergedByGetter = obj => obj._lastMergedBy;
            private static readonly Action<Variables.SerializableInputParameter, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            #endregion

            #region PropertyDescriptor
            /// <summary>
            /// Descriptor for LastMergedBy shown as "Last Merged By", with a null default.
            /// </summary>
            public static readonly StringPropertyDescriptor<Variables.SerializableInputParameter> LastMergedByPropertyDescriptor =
                new StringPropertyDescriptor<Variables.SerializableInputParameter>(
                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, nameof(LastMergedBy), "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                        o => LastMergedByPropertyMetadata,
                        o => o.LastMergedBy,
                        (o, val) => o.LastMergedBy = val
                    );
            #endregion

            #endregion LastMergedBy

                #region LastMergedDate
#pragma warning disable FL0020
            /// <summary>
            /// Backing field for LastMergedDate, default(DateTime) until set or loaded.
            /// </summary>
            private DateTime _lastMergedDate;
#pragma warning restore FL0020

            #region PropertyMetadata
            /// <summary>
            /// Metadata key for LastMergedDate.
            /// </summary>
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, "", false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            #endregion

            #region Getter/Setter
            /// <summary>
            /// Field-level accessors for LastMergedDate.
            /// </summary>
            private static readonly Func<Variables.SerializableInputParameter, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            private static readonly Action<Variables.SerializableInputParameter, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            #endregion

            #region PropertyDescriptor
            /// <summary>
            /// Descriptor for LastMergedDate shown as "Last Merged Date", with default(DateTime) as
            /// default.
            /// </summary>
            public static readonly DateTimePropertyDescriptor<Variables.SerializableInputParameter> LastMergedDatePropertyDescriptor =
                new DateTimePropertyDescriptor<Variables.SerializableInputParameter>(
                        new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, nameof(LastMergedDate), "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                        o => LastMergedDatePropertyMetadata,
                        o => o.LastMergedDate,
                        (o, val) => o.LastMergedDate = val
                    );
            #endregion

        #endregion LastMergedDate

            #endregion Properties

            #region Collections

            #region Metadata
#pragma warning disable FL0020
            /// <summary>
            /// Child metadata elements; starts as the empty sequence and is replaced when children
            /// are loaded or added.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
#pragma warning restore FL0020

            /// <summary>
            /// Describes the child collection: it binds it to
            /// CollectionIndex.SerializableInputParameter_All, labels it "All" and gives
            /// AbstractMetadataKind as the element kind, which GetChildCollectionMetadataForKind
            /// matches against.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.SerializableInputParameter_All, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true);

            #region Getter/Setter
            /// <summary>
            /// Field-level accessors for the metadata sequence.
            /// </summary>
            private static readonly Func<Variables.SerializableInputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<Variables.SerializableInputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            #endregion

            #endregion  Metadata

            #endregion Collections

            #region Constructors

            /// <summary>
            /// Each typed constructor below limits at compile time which parents may own the
            /// parameter, then delegates to the IParent constructor with the same name.
            /// </summary>
            public SerializableInputParameter(Flows.WebServiceMethod parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(Flows.AbstractServiceAPIMethod parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(Nodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(Nodes.AbstractSMSContentNode parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(Nodes.WaitForMessage parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            public SerializableInputParameter(NRNodes.EmailScreen parent, string name) : this((IParent<SerializableInputParameter>)parent, name)
            {
            }

            // Constructor for new objects; the typed constructors above route through here.
            public SerializableInputParameter(IParent<SerializableInputParameter> parent, string name) : base(parent.AsAbstractObject, name)
            {
                // Every constructor resets the collection to the empty sequence so it is never
                // null after construction.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            // Constructor for new objects whose key is already known.
            [ModelAPIConstructor]
            internal SerializableInputParameter(IParent<SerializableInputParameter> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // Same empty start as the keyed constructor's siblings; children are added later
                // through IParent.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Key-only constructor; it takes no parent or name and starts with an empty metadata
            /// collection.
            /// </summary>
            private SerializableInputParameter(ObjectKey key)
                : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Rebuilds the object from an undo stream after the base has read its own part.
            /// </summary>
            public SerializableInputParameter(IUndoDeserializer reader) : base(reader)
            {
                // Set first so the collection is non-null even if a read below fails.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Values are read in a fixed order: CreatedBy, LastModifiedBy, LastModifiedDate,
                // LastMergedBy, LastMergedDate, then the collection; reordering these calls would
                // assign stream values to the wrong fields.
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _metadata);

                // The stream can yield a null sequence; it is replaced by the empty sequence to
                // keep the non-null rule.
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            #endregion

            #region SerializationXML

            /// <summary>
            /// Writes the base part first, then each property and the collection in the same order
            /// the undo constructor reads them, each only when the writer's ShouldSerialize accepts
            /// its metadata key.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
        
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
                    // Writes through the Metadata property, not the backing field.
                    writer.Write(Metadata);
                }
                }

            /// <summary>
            /// Reads the five properties from XML attributes keyed by their metadata, after the
            /// base has loaded its own; unlike saving, there is no per-property guard.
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
            /// Adds one XML attribute per property, each only when the saver's ShouldSave accepts
            /// this object and that property's metadata.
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
            /// Loads children into the All collection index, the same index that
            /// InitializeCollectionDuringLoad and ChildCollectionIsEmpty test for.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, CollectionIndex.SerializableInputParameter_All); }
            }

            /// <summary>
            /// Saves the metadata children with their count after the base children, when the saver
            /// allows this collection.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion

            #region Events
            #region Properties

            /// <summary>
            /// Called after a merge; it raises a property update for each of the five properties
            /// only where wasSet reports that the merge set it, after the base has done the same
            /// for its own properties.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(CreatedByPropertyMetadata)) { OnPropertyUpdate(CreatedByPropertyMetadata); }
                if (wasSet(LastModifiedByPropertyMetadata)) { OnPropertyUpdate(LastModifiedByPropertyMetadata); }
                if (wasSet(LastModifiedDatePropertyMetadata)) { OnPropertyUpdate(LastModifiedDatePropertyMetadata); }
                if (wasSet(LastMergedByPropertyMetadata)) { OnPropertyUpdate(LastMergedByPropertyMetadata); }
                if (wasSet(LastMergedDatePropertyMetadata)) { OnPropertyUpdate(LastMergedDatePropertyMetadata); }
            }

            #endregion
            #endregion

            #region MergeInfo

            /// <summary>
            /// Copies the five properties from the matched foreign object. Each one is either
            /// recorded in skippedProperties when the match says to skip it, or set from the
            /// foreign value with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The match's foreign object is cast to this class, so it must be a
                // SerializableInputParameter.
                var foreignParameter = (SerializableInputParameter)Match.ForeignObject;

                // Example: if only LastMergedBy is skipped, the other four take the foreign values
                // and skippedProperties gains one entry, LastMergedByPropertyMetadata.
                if (Match.SkipProperty(CreatedByPropertyMetadata)) { skippedProperties.Add(CreatedByPropertyMetadata); } else { SetCreatedBy(foreignParameter.CreatedBy, SetReason.Merge); }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { skippedProperties.Add(LastModifiedByPropertyMetadata); } else { SetLastModifiedBy(foreignParameter.LastModifiedBy, SetReason.Merge); }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { skippedProperties.Add(LastModifiedDatePropertyMetadata); } else { SetLastModifiedDate(foreignParameter.LastModifiedDate, SetReason.Merge); }
                if (Match.SkipProperty(LastMergedByPropertyMetadata)) { skippedProperties.Add(LastMergedByPropertyMetadata); } else { SetLastMergedBy(foreignParameter.LastMergedBy, SetReason.Merge); }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { skippedProperties.Add(LastMergedDatePropertyMetadata); } else { SetLastMergedDate(foreignParameter.LastMergedDate, SetReason.Merge); }
            }

            #endregion

            #region abstract method implementation

            /// <summary>
            /// The variable's type is the parameter's Type property, and its metadata key is the
            /// Type key declared on AbstractSerializableInputParameter.
            /// </summary>
            public override sealed AbstractType VariableType => Type;

            public override sealed PropertyMetadata VariableTypePropertyMetadata => AbstractSerializableInputParameter.TypePropertyMetadata;

            /// <summary>
            /// Never excludes this parameter from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected override sealed bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Builds a new scope entry on each call, wrapping this parameter under the given
            /// parent and context.
            /// </summary>
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
				return new SerializableInputParameterScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries are cached in a SerializableInputParameterScopeCache bound
            /// to this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SerializableInputParameterScopeCache(this);
            }

            /// <summary>
            /// Descriptors declared by this class: the five properties in declaration order, then a
            /// wrapper that exposes the All collection under the name Metadata.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    specificProperties ??= [
                        CreatedByPropertyDescriptor,LastModifiedByPropertyDescriptor,LastModifiedDatePropertyDescriptor,LastMergedByPropertyDescriptor,LastMergedDatePropertyDescriptor,
                       new ChildrenWrapperPropertyDescriptor(CollectionIndex.SerializableInputParameter_All, nameof(Metadata)),
                    ];
                    return specificProperties;
                }
            }

            /// <summary>
            /// Full descriptor list, built under a lock on the type object so concurrent first
            /// reads build it only once.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(SerializableInputParameter))
                    {
                        // Descriptors from the base types: name, default value, description, type
                        // and mandatory flag.
                        inheritedProperties ??= [
                            NamePropertyDescriptor, Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,DescriptionPropertyDescriptor,TypePropertyDescriptor,IsMandatoryPropertyDescriptor
                        ];
                        if (propertyCollection == null)
                        {
                            // Inherited descriptors come first, then this class's own;
                            // CustomizePropertiesOrder then reorders the list in place before it
                            // is cached.
                            propertyCollection = [.. inheritedProperties, .. SpecificPropertyCollection];
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }


            /// <summary>
            /// After the base invalidation, each SyntheticInputParameter that references this
            /// object and has it as its ConcreteInputParameter gets its CompilationInterface hash
            /// invalidated, so those parameters do not keep a hash of this interface from before
            /// the change.
            /// </summary>
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                ReferersOfType<SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == this).Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
            }

            protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            /// <summary>
            /// Every property is visible except IsMandatory and DefaultValue when the parent is a
            /// WebServiceMethod. Example: under a WebServiceMethod, IsMandatory returns false;
            /// under any other parent it returns true.
            /// </summary>
            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                return !prop.IsOneOf(AbstractInputParameter.IsMandatoryPropertyDescriptor, AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor) || (!(GetParent() is Flows.WebServiceMethod));
            }
            #endregion

        }
    }
}
