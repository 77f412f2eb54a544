/*
 * Defines the trigger-event flow node: a model object with a name, a description, a reference to a
 * web block custom event (plus a saved previous value for when that reference is cleared), a
 * custom name with a suffix flag, and two child collections, Arguments and Metadata. The static
 * constructor builds the property and collection metadata and descriptors that the load, save,
 * undo and property-editing paths use to find each value. Both collections start as empty
 * placeholders in every constructor and are swapped for real collections either while loading
 * (InitializeCollectionDuringLoad) or on the first AddChild. Binary undo data is read in the
 * constructor in the same field order Serialize writes it, while XML goes through the attribute
 * and children load/save overrides.
 */
using C5;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using ServiceStudio.Common;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic.Nodes;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRNodes
    {
        /// <summary>Flow node that triggers an event.</summary>
		public sealed partial class TriggerEvent : AbstractNode, IObjectThatTriggersEvent, IParent<AbstractMetadata>, IParent<Argument>
        {
            /// <summary>
            /// Yields the node's child collections in a fixed order: text resources, arguments,
            /// metadata, then links.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            /// <summary>
            /// The Arguments collection accepts only the exact Argument kind singleton, whereas
            /// Metadata accepts any kind derived from AbstractMetadataKind. In both cases the kind
            /// must also pass IsAllowedIn for this node, and every other collection index is
            /// decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing fields rather than the public properties; skipUnloadedObjects
            /// only matters for collections handled by the base class.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return _arguments;
                    case CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Replaces the empty placeholder collection with a real one sized for the number of
            /// children about to be loaded. When the feature flag is off, the current collection
            /// must still be read-only (the placeholder). When it is on, a writable collection is
            /// also accepted if this collection index may hold system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _arguments.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // The common case: nothing has been added yet, so a fresh collection with
                        // exactly the requested capacity is created.
                        if (_arguments.IsEmpty())
                        {
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Any items already present must all come from the system structure;
                            // any other pre-existing item fails the assertion.
                            _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                            // A _arguments collection was already initialized during load
                            // This can happen for system model objects
                            // The collection will be reinitialized with the correct capacity and we add existing items to it
                            var previousCollection = _arguments;
                            // The capacity covers the incoming children plus the existing ones.
                            // For example, a load capacity of 3 with 2 system arguments already
                            // present gives a capacity of 5, and the 2 existing arguments are
                            // copied in before loading continues.
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + previousCollection.Count);
                            _arguments.AddAll(previousCollection);
                        }
                        break;
                    // Same procedure as for Arguments, except that Metadata is an ordered
                    // sequence, so the copied system items keep their order and come before
                    // anything loaded afterwards.
                    case CollectionIndex.Metadata:
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _metadata.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_metadata.IsEmpty())
                        {
                            // Creates a sequence rather than an unordered collection, which is
                            // what lets RemoveChild for metadata work by index.
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                            // A _metadata collection was already initialized during load
                            // This can happen for system model objects
                            // The collection will be reinitialized with the correct capacity and we add existing items to it
                            var previousCollection = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousCollection.Count);
                            _metadata.AddAll(previousCollection);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Returns true iff the given child collection is empty
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // Goes through the public Arguments and Metadata properties, so an untouched
                // placeholder reports as empty.
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return Arguments.IsEmpty();
                    case CollectionIndex.Metadata:
                        return Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            // Copied for Argument
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                // The change runs inside DoModelChangeAffectingScopeCaches so scope caches see the
                // mutation; isLazyLoading is passed through to it.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    // Initialize's result is stored back because it may be a different instance
                    // from the read-only placeholder. This is how the first added argument gets a
                    // writable collection.
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    // AndCheckResult asserts that Add reported success rather than silently
                    // ignoring a rejected child.
                    Arguments.Add(child).AndCheckResult();
                });

                // On add, the child hook runs before the collection-update notification with
                // ChildCreated. Removal below notifies in the opposite order.
                OnAfterChildAdded(child);

                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Copied for Argument
            void IParent<Argument>.RemoveChild(Argument child)
            {
                // Arguments is an unordered collection, so there is no position to report. The
                // index stays -1 and is passed as-is to OnAfterChildRemoved.
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
#pragma warning disable CA1508
                    // Removes by value, and asserts the argument was actually found and removed.
                    Arguments.Remove(child).AndCheckResult();
#pragma warning restore CA1508
                });

                // The ChildDeleted notification is raised before the after-removal hook, the
                // reverse of the add path.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                OnAfterChildRemoved(child, indexInParent);
            }

            // Copied for Argument
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Forwards the metadata and owner of the original change so the collection
                // notification describes the change that started it, then runs the per-child
                // update hook.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Copied for Argument
            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                // Every argument child maps to the same collection, so the child parameter is not
                // inspected.
                return ArgumentsCollectionMetadata;
            }

            // Copied for Argument
            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return Arguments;
            }

            // Copied for AbstractMetadata
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Mirrors argument addition: Metadata is re-initialized from its placeholder if
                // needed and the add is asserted, all within the scope-cache change.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
                {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });

                OnAfterChildAdded(child);

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            // Copied for AbstractMetadata
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The position is looked up before removal because Metadata is ordered and the
                // hook needs it. AndCheckResult asserts the child is present.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, delegate
                {
                    // Removes by the index found above.
                    Metadata.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                // Unlike arguments, a real position is passed here, so hooks can tell where in the
                // sequence the child was.
                OnAfterChildRemoved(child, indexInParent);
            }

            // Copied for AbstractMetadata
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Same forwarding as for arguments, but tagged with the metadata collection.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Copied for AbstractMetadata
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child maps to the same collection, whatever its concrete kind.
                return MetadataCollectionMetadata;
            }

            // Copied for AbstractMetadata
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Uses the same kind tests as AcceptsKindInCollection, but without the IsAllowedIn
            /// check. A kind can therefore map to a collection here and still be refused when
            /// added.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Argument.Kind.Instance) return ArgumentsCollectionMetadata;
                if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>The argument collection holds the arguments of the trigger event.</summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
			/// <summary>
			/// Describes the ordered collection of metadata children attached to this node.
			/// </summary>
			public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>Event name.</summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            /// <summary>
            /// Editing descriptor for Name; its setter goes through SetName instead of assigning
            /// the field.
            /// </summary>
            public static readonly PropertyDescriptor NamePropertyDescriptor;

            /// <summary>
            /// These getter/setter delegates read and write the backing fields directly, bypassing
            /// property setters and SetName.
            /// </summary>
            private static readonly Func<NRNodes.TriggerEvent, String> _nameGetter = (obj) => obj._name;
            private static readonly Action<NRNodes.TriggerEvent, String> _nameSetter = (obj, val) => obj._name = val;

            /// <summary>Description of the trigger event.</summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            /// <summary>
            /// Descriptor used to read and edit the description through the generic property
            /// machinery.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<NRNodes.TriggerEvent> DescriptionPropertyDescriptor;

            private static readonly Func<NRNodes.TriggerEvent, String> _descriptionGetter = (obj) => obj._description;
            private static readonly Action<NRNodes.TriggerEvent, String> _descriptionSetter = (obj, val) => obj._description = val;

            /// <summary>
            /// Metadata and descriptor for the reference to the web block custom event this node
            /// triggers.
            /// </summary>
            public static readonly PropertyMetadata EventPropertyMetadata;
            public static readonly EventPropertyDescriptor EventPropertyDescriptor;

            private static readonly Func<NRNodes.TriggerEvent, WebBlockCustomEvent> _eventGetter = (obj) => obj._event;
            private static readonly Action<NRNodes.TriggerEvent, WebBlockCustomEvent> _eventSetter = (obj, val) => obj._event = val;

            /// <summary>Previous value of the referenced event, saved when the event reference is no longer set.</summary>
            public static readonly PropertyMetadata PreviousEventValuePropertyMetadata;
            /// <summary>
            /// Descriptor for the saved previous event value; it is built from the event descriptor
            /// in the static constructor.
            /// </summary>
            public static readonly PropertyDescriptor PreviousEventValuePropertyDescriptor;

            private static readonly Func<NRNodes.TriggerEvent, PreviousValue> _previousEventValueGetter = (obj) => obj._previousEventValue;
            private static readonly Action<NRNodes.TriggerEvent, PreviousValue> _previousEventValueSetter = (obj, val) => obj._previousEventValue = val;

            /// <summary>
            /// Metadata and descriptor for the custom name string.
            /// </summary>
            public static readonly PropertyMetadata CustomNamePropertyMetadata;
            public static readonly PropertyDescriptor CustomNamePropertyDescriptor;

            private static readonly Func<NRNodes.TriggerEvent, String> _customNameGetter = (obj) => obj._customName;
            private static readonly Action<NRNodes.TriggerEvent, String> _customNameSetter = (obj, val) => obj._customName = val;

            /// <summary>
            /// Metadata and descriptor for the flag paired with the custom name.
            /// </summary>
            public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
            public static readonly PropertyDescriptor CustomNameIsSuffixPropertyDescriptor;

            private static readonly Func<NRNodes.TriggerEvent, Boolean> _customNameIsSuffixGetter = (obj) => obj._customNameIsSuffix;
            private static readonly Action<NRNodes.TriggerEvent, Boolean> _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;

            /// <summary>
            /// Direct accessors for the two child collection fields, typed as an unordered
            /// collection and an ordered sequence respectively.
            /// </summary>
            private static readonly Func<NRNodes.TriggerEvent, ISSCollection<Argument>> _argumentsGetter = (obj) => obj._arguments;
            private static readonly Action<NRNodes.TriggerEvent, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;

			private static readonly Func<NRNodes.TriggerEvent, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
            private static readonly Action<NRNodes.TriggerEvent, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Static field initializers such as the getter/setter delegates run before this body.
            /// Inside it, EventPropertyDescriptor must be assigned before the previous-value
            /// descriptor, because that descriptor is built from it.
            /// </summary>
            static TriggerEvent()
            {
                // Arguments metadata, naming Argument.Kind as the allowed child kind.
                ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, "Arguments", false, false, false, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.Argument.Kind), false, false, false, false, false, false, false, false, false, false);
                // Metadata collection metadata has no name and allows AbstractMetadataKind and its
                // derived kinds.
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
                // Name metadata with String.Empty as its default.
                NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
                // Its setter calls SetName, so edits made through the descriptor follow the same
                // path as the constructors.
                NamePropertyDescriptor = new NamePropertyDescriptor<NRNodes.TriggerEvent>(
                             new PropertyDescriptorInfo(PropertyType.Identifier, "Name", "Name",
                                       null,
                                       null,
                                       false, false, true, true, true, false,
                                       false,
                                       defaultValue: obj => null,
                                       null),
                             o => NamePropertyMetadata, o => o.Name, (o, val) => o.SetName(val));
                // Description metadata, again with String.Empty as its default.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<NRNodes.TriggerEvent>(
                             new PropertyDescriptorInfo(PropertyType.LongString, "Description", "Description",
                                       null,
                                       null,
                                       false, false, false, true, true, true,
                                       false,
                                       defaultValue: obj => null,
                                       null),
                             o => DescriptionPropertyMetadata, o => o.Description, (o, val) => o.Description = val);
                // The last argument is a factory that returns the custom-event kind for
                // WebBlockCustomEvent, which tells consumers what kind of object the reference may
                // point to.
                EventPropertyMetadata = new PropertyMetadata("Event", "Event", false, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, (obj) => AbstractCustomEventKind<ServiceStudio.Model.WebBlockCustomEvent.Kind>.Instance);
                // This descriptor receives accessors for both Event and PreviousEventValue, so
                // reference handling can read and write the saved previous value alongside the
                // event.
                EventPropertyDescriptor = new EventPropertyDescriptor(
                             new PropertyDescriptorInfo(PropertyType.CustomEvent, "Event", "Event",
                                       null,
                                       null,
                                       false, false, false, true, true, false,
                                       false,
                                       defaultValue: obj => null,
                                       null),
                             o => EventPropertyMetadata, o => o.Event, (o, val) => o.Event = val, o => o.PreviousEventValue, (o, val) => o.PreviousEventValue = val);
                PreviousEventValuePropertyMetadata = new PropertyMetadata("PreviousEventValue", String.Empty, false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                // No setter is supplied here; the previous value is tied to
                // EventPropertyDescriptor instead.
                PreviousEventValuePropertyDescriptor = new PreviousValuePropertyDescriptor<NRNodes.TriggerEvent>(
                             new PropertyDescriptorInfo(PropertyType.Reference, "PreviousEventValue", "PreviousEventValue",
                                       null,
                                       null,
                                       true, false, false, false, false, false,
                                       false,
                                       defaultValue: obj => null,
                                       null),
                             o => PreviousEventValuePropertyMetadata, o => o.PreviousEventValue, EventPropertyDescriptor);
                // Custom name metadata.
                CustomNamePropertyMetadata = new PropertyMetadata("CustomName", String.Empty, false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
                // The trailing false is passed through to the string descriptor unchanged.
                CustomNamePropertyDescriptor = new StringPropertyDescriptor<NRNodes.TriggerEvent>(
                             new PropertyDescriptorInfo(PropertyType.String, "CustomName", "CustomName",
                                       null,
                                       null,
                                       false, false, false, false, false, true,
                                       false,
                                       defaultValue: obj => null,
                                       null),
                             o => CustomNamePropertyMetadata, o => o.CustomName, (o, val) => o.CustomName = val, false);
                // Suffix-flag metadata, using the same flag pattern as the custom name.
                CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", String.Empty, false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
                // Defaults to false when no value is present.
                CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<NRNodes.TriggerEvent>(
                             new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix",
                                       null,
                                       null,
                                       false, false, false, false, false, false,
                                       false,
                                       defaultValue: obj => false,
                                       null),
                             o => CustomNameIsSuffixPropertyMetadata, o => o.CustomNameIsSuffix, (o, val) => o.CustomNameIsSuffix = val);
            }

            /// <summary>Constructs the triggerEvent with the given parent and name.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public TriggerEvent(AbstractEntity parent, String name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>Constructs the triggerEvent with the given parent and name.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public TriggerEvent(AbstractFlow parent, String name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>Constructs the triggerEvent with the given parent and name.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public TriggerEvent(NRNodes.AbstractWebInteractiveContentNode parent, String name) : this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>Constructs the triggerEvent with the given parent and name.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="name">The name.</param>
            public TriggerEvent(IParent<AbstractNode> parent, String name) : base(parent)
            {
                // The placeholders are set so neither collection field is ever null; AddChild or
                // loading replaces them later.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The write lock covers naming and OnAfterInit, and finally releases it even if
                // SetName throws.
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

            /// <summary>Constructor only used internally by the framework: constructs the triggerEvent with the given key.</summary>
            /// <param name="key">The key.</param>
            private TriggerEvent(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // Used for key-based creation: only the placeholders are set, with no name, no
                // OnAfterInit and no lock, so the remaining state must come from a later load.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>Constructs the triggerEvent with the given parent and key and initializes it with the provided name.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="key">The key.</param>
            /// <param name="name">The name.</param>
            [ModelAPIConstructor]
            internal TriggerEvent(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, String name) : base(parent, key)
            {
                // Same steps as the public parent/name constructor, but with a caller-supplied
                // key.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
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
            /// Initializes this object by reading the serialization info from the binary.
            /// </summary>
            /// <param name="reader">Binary deserializer.</param>
            public TriggerEvent(IUndoDeserializer reader)
                : base(reader)
            {
                // Placeholders are set first, and then the reads below overwrite the collection
                // fields.
                _arguments = Collections.EmptyCollection<Argument>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Fields are read in the same order Serialize writes them: name, description,
                // event, previous value, custom name, suffix flag, arguments, metadata.
                reader.Read(out _name);
                reader.Read(out _description);
                reader.Read(out _event);
                reader.Read(out _previousEventValue);
                reader.Read(out _customName);
                reader.Read(out _customNameIsSuffix);
                reader.Read(out _arguments);
                // A null collection from the reader is replaced by the empty placeholder, so the
                // non-null rule still holds after deserialization.
                if (_arguments == null) _arguments = Collections.EmptyCollection<Argument>();
                reader.Read(out _metadata);
                if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        /// <summary>
        /// Serializes the object info for a binary save.
        /// <param name="writer">Binary serializer.</param>
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base state is written first, matching the base(reader) call that reads it back
            // first.
            base.Serialize(writer);
            // The name is written only for undo data.
            if (writer.ForUndo)
            {
                writer.Write(_name);
            }
            // Each remaining value is written only when the writer asks for that metadata. The
            // collections are written through their public properties.
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) writer.Write(_description);
            if (writer.ShouldSerialize(EventPropertyMetadata)) writer.Write(_event);
            if (writer.ShouldSerialize(PreviousEventValuePropertyMetadata)) writer.Write(_previousEventValue);
            if (writer.ShouldSerialize(CustomNamePropertyMetadata)) writer.Write(_customName);
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata)) writer.Write(_customNameIsSuffix);
            if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) writer.Write(Arguments);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }
            /// <summary>Loads the given attributes into the instance variables.</summary>
            /// <param name="loader">The attribute loader (Contains the attributes to be deserialized).</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Name is not read here. The event is loaded as a reference resolved for this
                // object, and the previous value is read with its own dedicated getter.
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                _event = loader.LoadReference<WebBlockCustomEvent>(this, EventPropertyMetadata);
                _previousEventValue = loader.GetPreviousValue(PreviousEventValuePropertyMetadata);
                _customName = loader.GetString(CustomNamePropertyMetadata);
                _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            }

            /// <summary>Saves the current instance variables into the given attribute saver.</summary>
            /// <param name="saver">The saver to save the attributes.</param>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // Only a doc saver gets the name as an attribute.
                if (saver.IsDocSaver)
                {
                    saver.AddAttribute(NamePropertyMetadata, Name);
                }
                if (saver.ShouldSave(this, DescriptionPropertyMetadata)) saver.AddAttribute(DescriptionPropertyMetadata, _description);
                // The event reference is saved together with the previous-value metadata, so the
                // saver can record the previous value when the reference is set.
                if (saver.ShouldSave(this, EventPropertyMetadata)) saver.SaveReference(this, EventPropertyMetadata, PreviousEventValuePropertyMetadata, _event == null ? null : _event);
                // A standalone previous-value attribute is written only when the event reference
                // is null and a previous value exists.
                if (saver.ShouldSave(this, PreviousEventValuePropertyMetadata) && _previousEventValue != null && _event == null) saver.AddAttribute(PreviousEventValuePropertyMetadata, _previousEventValue);
                if (saver.ShouldSave(this, CustomNamePropertyMetadata)) saver.AddAttribute(CustomNamePropertyMetadata, _customName);
                if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata)) saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            }

            /// <summary>
            /// Children are loaded after the base: arguments first, then metadata, each only if the
            /// loader requests that collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Arguments);
                if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                // Arguments are sorted by Key before saving, so the XML order does not depend on
                // how the unordered collection iterates. Metadata is saved in its sequence order,
                // and each call passes the count separately.
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
    }
}
