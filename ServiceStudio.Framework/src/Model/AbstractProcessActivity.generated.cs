/*
 * Holds the members that process activity nodes share: five audit values (who created the node,
 * who last modified or merged it and when) and a child sequence of AbstractMetadata items. Each
 * value has a static PropertyMetadata that decides whether it is written in binary serialization,
 * saved to XML, merged and announced through change events, plus a typed descriptor used to build
 * the property list. Data comes in through the undo-deserializer constructor,
 * LoadPropertyAttributes and InnerLoadChildren, and goes out through Serialize,
 * SavePropertyAttributes and SaveChildren; each of these calls the base class first, so ancestor
 * data always comes before this class's data. Metadata children are added and removed through the
 * IParent<AbstractMetadata> members, which make the change inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection notifications. Activity
 * element actions are resynchronized after initialization and whenever a child is moved.
 */
using System;
using System.Collections.Generic;
using C5;
using System.Linq;
using System.Text;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Properties;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using System.Collections.Concurrent;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using MEnumerations = BridaNia.Model.Implementation.Enumerations;
using MKeys = BridaNia.Model.Implementation.Keys;
using ModelFeatures = ServiceStudio.ModelFeatures;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public abstract partial class AbstractProcessActivity : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.Model.Interfaces.IObjectWithChangeTracking, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// Shared by all instances; built on first read of SpecificPropertyCollection and
            /// reused afterwards.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Only ever set to an empty list here, so propertyCollection gets its contents from
            /// the specific descriptors alone, before reordering.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined descriptor list, built once under the type lock in PropertyCollection and
            /// returned to every instance after that.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
#region Collection Methods
            /// <summary>
            /// Returns the child sequence indicated by the collectionIndex or null if no such sequence exists.
            /// </summary>
            protected override global::ServiceStudio.Model.ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Only the Metadata index is resolved at this level; any other index falls through
                // to the base class, so collections declared by ancestors are still found.
                // skipUnloadedObjects matters only to the base call.
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        return _metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Replaces the Metadata placeholder with a real sequence sized for the number of items
            /// about to be loaded; other indices are handed to the base class.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // With this feature on, the current collection may be writable as long as
                        // this index may hold system objects; with it off, the collection must
                        // still be read-only (the empty placeholder or a read-only sequence) when
                        // loading starts.
                        if ( ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly )
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }

                        // Nothing was there before loading, so a fresh sequence of exactly the
                        // requested capacity is enough.
                        if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Items already present must all come from the system structure; they
                            // are copied into a larger sequence so they are kept and stay ahead of
                            // the loaded items. For example, capacity 4 with 2 system items gives
                            // a sequence of capacity 6 that starts with those 2.
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var oldCollection = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                            _metadata.AddAll(oldCollection);
                        }
                        // Returns early so the base class does not also try to initialize an index
                        // it does not own.
                        return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Reports on the Metadata collection itself; an object without metadata items reports
            /// empty. Other indices are answered by the base class.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        return Collections.IsEmpty<AbstractMetadata>(Metadata);
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }
#endregion

#region Parent Methods
            /// <summary>
            /// The collection change runs inside DoModelChangeAffectingScopeCaches; the after-add
            /// hook and the ChildCreated notification follow it, in that order.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate() {
                    // Metadata is reassigned with the result of Collections.Initialize, so the Add
                    // below acts on the sequence that call returns, owned by this object, and not
                    // on the shared empty placeholder.
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    // AndCheckResult asserts that Add reported success and passes the result
                    // through.
                    DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
                });

                OnAfterChildAdded(child);

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal and checked with AndCheckResult, so
                // OnAfterChildRemoved still receives the child's former position.
                int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
                // Removal always passes false for isLazyLoading, unlike AddChild, which passes on
                // its caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate() {
                    ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
                });

                // Here the ChildDeleted notification comes before the after-remove hook, the
                // reverse of AddChild, where the hook runs before ChildCreated.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a metadata child is raised as a ChildUpdated change of the whole
            /// Metadata collection, carrying the original change metadata, its owner and the
            /// change-tracking flag, and the per-child hook runs after that.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every AbstractMetadata child lives in the one Metadata collection, so the child
            /// argument is not consulted.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the live Metadata collection for any child, matching
            /// GetChildCollectionMetadata.
            /// </summary>
            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Maps an object kind to the collection that holds it: any AbstractMetadataKind goes
            /// to Metadata, and other kinds are resolved by the base class.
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
#region Fields
#region CreatedBy
            /// Singleton that holds meta-data for the CreatedBy property.
            public static PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
                       "CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Backing field for CreatedBy; it is written directly by the constructors, the loaders
            /// and the setter delegate below.
            /// </summary>
            private string _createdBy;
                /// <summary>
                /// Static accessor pair that reads and writes the backing field directly, with no
                /// setter logic or change events; the other audit fields have the same kind of
                /// pair.
                /// </summary>
                static readonly Func<ProcessNodes.AbstractProcessActivity, string> _createdByGetter = obj => obj._createdBy;
                static readonly Action<ProcessNodes.AbstractProcessActivity, string> _createdBySetter = (obj, val) => { obj._createdBy = val; };
#endregion
#region LastModifiedBy
            /// Singleton that holds meta-data for the LastModifiedBy property.
            public static PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
                       "LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Backing field for LastModifiedBy.
            /// </summary>
            private string _lastModifiedBy;
                static readonly Func<ProcessNodes.AbstractProcessActivity, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
                static readonly Action<ProcessNodes.AbstractProcessActivity, string> _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };
#endregion
#region LastModifiedDate
            /// Singleton that holds meta-data for the LastModifiedDate property.
            public static PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
                       "LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Backing field for LastModifiedDate; as a DateTime it is never null, and the
            /// descriptor's default for it is DateTime.MinValue.
            /// </summary>
            private DateTime _lastModifiedDate;
                static readonly Func<ProcessNodes.AbstractProcessActivity, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
                static readonly Action<ProcessNodes.AbstractProcessActivity, DateTime> _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };
#endregion
#region LastMergedBy
            /// Singleton that holds meta-data for the LastMergedBy property.
            public static PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
                       "LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Backing field for LastMergedBy.
            /// </summary>
            private string _lastMergedBy;
                static readonly Func<ProcessNodes.AbstractProcessActivity, string> _lastMergedByGetter = obj => obj._lastMergedBy;
                static readonly Action<ProcessNodes.AbstractProcessActivity, string> _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };
#endregion
#region LastMergedDate
            /// Singleton that holds meta-data for the LastMergedDate property.
            public static PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
                       "LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Backing field for LastMergedDate.
            /// </summary>
            private DateTime _lastMergedDate;
                static readonly Func<ProcessNodes.AbstractProcessActivity, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
                static readonly Action<ProcessNodes.AbstractProcessActivity, DateTime> _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };
#endregion
#region Metadata
            /// <summary>
            /// Starts as the shared empty sequence, which AddChild and
            /// InitializeCollectionDuringLoad replace with an owned sequence.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
                static readonly Func<ProcessNodes.AbstractProcessActivity, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
                static readonly Action<ProcessNodes.AbstractProcessActivity, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };

            /// Singleton that holds meta-data for Metadata collection.
            public static CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata,
                null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
#endregion

#region Propertydescriptors CreatedBy
            /// <summary>
            /// Descriptor used for CreatedBy in the property list; it reads and writes through the
            /// public property, not the raw field, and gives null as its default through obj =&gt;
            /// null.
            /// </summary>
            public static StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity> CreatedByPropertyDescriptor =
                 new StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity>(
                                   new PropertyDescriptorInfo(propertyType: PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, modelFeature: null),
                                   (o) => CreatedByPropertyMetadata,
                                   propertyGetter: obj => obj.CreatedBy,
                                   propertySetter: (obj, val) => obj.CreatedBy = val);
#endregion


#region Propertydescriptors LastModifiedBy
            /// <summary>
            /// Same shape as the CreatedBy descriptor, bound to LastModifiedBy and its metadata.
            /// </summary>
            public static StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity> LastModifiedByPropertyDescriptor =
                 new StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity>(
                                   new PropertyDescriptorInfo(propertyType: PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, modelFeature: null),
                                   (o) => LastModifiedByPropertyMetadata,
                                   propertyGetter: obj => obj.LastModifiedBy,
                                   propertySetter: (obj, val) => obj.LastModifiedBy = val);
#endregion


#region Propertydescriptors LastModifiedDate
            /// <summary>
            /// Date descriptor whose default value is DateTime.MinValue, not null.
            /// </summary>
            public static DateTimePropertyDescriptor<ProcessNodes.AbstractProcessActivity> LastModifiedDatePropertyDescriptor =
                 new DateTimePropertyDescriptor<ProcessNodes.AbstractProcessActivity>(
                                   new PropertyDescriptorInfo(propertyType: PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => DateTime.MinValue, modelFeature: null),
                                   (o) => LastModifiedDatePropertyMetadata,
                                   propertyGetter: obj => obj.LastModifiedDate,
                                   propertySetter: (obj, val) => obj.LastModifiedDate = val);
#endregion


#region Propertydescriptors LastMergedBy
            /// <summary>
            /// Same shape as the CreatedBy descriptor, bound to LastMergedBy and its metadata.
            /// </summary>
            public static StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity> LastMergedByPropertyDescriptor =
                 new StringPropertyDescriptor<ProcessNodes.AbstractProcessActivity>(
                                   new PropertyDescriptorInfo(propertyType: PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, modelFeature: null),
                                   (o) => LastMergedByPropertyMetadata,
                                   propertyGetter: obj => obj.LastMergedBy,
                                   propertySetter: (obj, val) => obj.LastMergedBy = val);
#endregion


#region Propertydescriptors LastMergedDate
            /// <summary>
            /// Date descriptor for LastMergedDate, also defaulting to DateTime.MinValue.
            /// </summary>
            public static DateTimePropertyDescriptor<ProcessNodes.AbstractProcessActivity> LastMergedDatePropertyDescriptor =
                 new DateTimePropertyDescriptor<ProcessNodes.AbstractProcessActivity>(
                                   new PropertyDescriptorInfo(propertyType: PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => DateTime.MinValue, modelFeature: null),
                                   (o) => LastMergedDatePropertyMetadata,
                                   propertyGetter: obj => obj.LastMergedDate,
                                   propertySetter: (obj, val) => obj.LastMergedDate = val);
#endregion

#endregion

            /// <summary>
            /// Each typed-parent constructor casts its parent to IParent&lt;AbstractNode&gt;, so
            /// all of them go through one common constructor.
            /// </summary>
            protected AbstractProcessActivity(AbstractEntity parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }
            protected AbstractProcessActivity(AbstractFlow parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }
            protected AbstractProcessActivity(NRNodes.AbstractWebInteractiveContentNode parent)
                : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }

            protected AbstractProcessActivity(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                : base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Builds an object from its key alone, with no parent, and starts with an empty
            /// Metadata sequence.
            /// </summary>
            protected AbstractProcessActivity(ObjectKey key)
                : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            protected internal AbstractProcessActivity(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key)
                : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Reads the fields in exactly the order Serialize writes them (the three strings and
            /// two dates, then the metadata), so the two methods have to change together.
            /// </summary>
            protected AbstractProcessActivity(ServiceStudio.Undo.IUndoDeserializer reader)
                 : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _metadata);
                // A null sequence from the reader becomes the empty sequence, so later code can
                // call Count, Any or IsEmpty without a null check.
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            /// <summary>
            /// Writes the base data first, then each audit value and the Metadata collection only
            /// if the writer accepts that metadata through ShouldSerialize.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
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
                    writer.Write(Metadata);
                }

                // When the output is used to hash the compilation interface, the parent's name is
                // added, so renaming the parent changes the hash.
                if (writer.ForCompilationInterfaceHash)
                {
                    writer.Write(GetParent().Name);
                }
            }

            /// <summary>
            /// Loads the properties from the loader strongly assuming the instance property metadata comes from a higher system version.
            /// Therefore, the type of the property should not be a non imported enum type.
            /// </summary>
            public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
            {
                // Every audit value is read from the loader without a ShouldLoad check; the
                // Metadata children are loaded separately in InnerLoadChildren.
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Each attribute is saved only when saver.ShouldSave allows it for this object and its
            /// metadata; the base attributes are written first.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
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
            /// Loads the Metadata children after the base children, and only if the loader accepts
            /// this collection.
            /// </summary>
            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                     loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }
            /// <summary>
            /// Saves the Metadata children after the base children, passing the current count along
            /// with the sequence.
            /// </summary>
            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// After a merge, an update event is raised only for the properties that wasSet reports
            /// as changed, after the base class has raised its own.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(CreatedByPropertyMetadata))
                {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }

                if (wasSet(LastModifiedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }

                if (wasSet(LastModifiedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }

                if (wasSet(LastMergedByPropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }

                if (wasSet(LastMergedDatePropertyMetadata))
                {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }
            /// <summary>
            /// Copies each audit value from the matched foreign object through its setter with
            /// SetReason.Merge, unless Match.SkipProperty says to skip it; skipped properties are
            /// collected into skippedProperties for the caller. The Metadata collection is not
            /// merged here.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast assumes the matched foreign object is also a process activity; any
                // other type throws InvalidCastException.
                var foreignObject = (ProcessNodes.AbstractProcessActivity)Match.ForeignObject;

                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
                }

                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
                }
            }

            /// <summary>
            /// Built on first use and then shared; the last entry, a
            /// ChildrenWrapperPropertyDescriptor, exposes the Metadata collection next to the five
            /// audit descriptors.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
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

            /// <summary>
            /// The type object is the lock, so all instances share one lock while the cached list
            /// is built and read.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ProcessNodes.AbstractProcessActivity))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited entries come before specific ones; with
                            // inheritedProperties empty, the list is the six specific descriptors,
                            // which CustomizePropertiesOrder may then reorder.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Records the ElementsMetadata feature as used if any metadata child's kind has no
            /// model feature or has a different one. For example, children whose kinds all report
            /// ElementsMetadata add nothing, one child with a null feature adds it once, and an
            /// empty collection adds nothing.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Defaults to false; subclasses that can really be watched override this.
            /// </summary>
            public virtual bool IsIndeedWatchable
            {
                get { return false; }
            }

            /// <summary>
            /// Runs after base initialization so the activity element actions match the object's
            /// state from the start.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();

                RefreshActivityElementActions();
            }

            /// <summary>
            /// Only ChildMoved causes a resync; created, deleted and updated children leave the
            /// actions as they are at this level.
            /// </summary>
            protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.OnAfterCollectionUpdate(collection, reason);

                if (reason == UpdateReason.ChildMoved)
                {
                    RefreshActivityElementActions();
                }
            }

            /// <summary>
            /// Does nothing unless the concrete type is also a parent of
            /// AbstractActivityElementAction, in which case the shared synchronization routine
            /// handles that parent.
            /// </summary>
            public void RefreshActivityElementActions()
            {
                ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction> actionParent =
                    this as ServiceStudio.Model.Interfaces.IParent<AbstractActivityElementAction>;
                if (actionParent != null)
                {
                    AbstractActivityElementAction.SynchronizeActivityElementActions(actionParent);
                }
            }

            /// <summary>
            /// Builds a new two-element array of Manual and Schedule on every read, so callers
            /// cannot change a shared instance.
            /// </summary>
            public IEnumerable<Trigger> AllowedEventTriggers
            {
                get { return new[] { Trigger.Manual, Trigger.Schedule }; }
            }

            /// <summary>
            /// Defaults to false; subclasses whose activities can be skipped override this.
            /// </summary>
            public virtual bool GetSkippable()
            {
                return false;
            }

            private IEnumerable<AbstractMetadata> GetMetadataItems()
            {
                return Metadata;
            }
        }
    }
}
