/*
 * Models a local variable as a node in the model tree, with a description, a data type, the
 * previous type value, authorship and merge fields, and one child collection of metadata objects.
 * The IParent members and the collection overrides route every add, remove, update and lookup for
 * metadata children to the single _metadata sequence and raise collection-update notifications for
 * each change. New objects start with an empty sequence and the text type as their data type, set
 * under the write lock. The binary serializer, the deserializing constructor and
 * LoadPropertyAttributes handle the scalar fields, while InitializeCollectionDuringLoad prepares
 * the metadata sequence before loading fills it. The static constructor builds one property
 * descriptor for each scalar property from the generated metadata.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class LocalVariable : IParent<AbstractMetadata>
        {
            /// <summary>
            /// Property descriptors shared by all instances; each is assigned once in the static
            /// constructor and pairs a PropertyMetadata with accessor lambdas that go through the
            /// public properties.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<LocalVariable> DescriptionPropertyDescriptor;
            public static readonly TypePropertyDescriptor<LocalVariable, AbstractType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<LocalVariable> PreviousTypeValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<LocalVariable> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<LocalVariable> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<LocalVariable> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<LocalVariable> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<LocalVariable> LastMergedDatePropertyDescriptor;
            #region IParent<Metadata,Metadata> Members

            /// <summary>
            /// Attribute marks the method as non-user code, so the debugger steps over it.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only the IIntermediateObject type can live in a collection here, and only in the
                // metadata collection. The method is an iterator, so neither this test nor the
                // check below runs until a caller enumerates the result.
                if (typeof (Type) == typeof (IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;

                    yield break;
                }

                // Any other type yields an empty sequence after this check runs.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }

            /// <summary>
            /// Same logic as GetCollectionsThatMayHaveChildrenOfType. The only collection that can
            /// hold intermediate objects is the direct metadata collection, so both methods return
            /// the same answer.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof (Type) == typeof (IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;

                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }

            /// <summary>
            /// Public read, private write; outside code changes the contents through AddChild and
            /// RemoveChild rather than by swapping the sequence.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    // The reference comparison skips undo bookkeeping when the same sequence is
                    // assigned again. CreateChangeField is called while the field still holds the
                    // old reference, and the getter and setter pair lets undo read and restore it.
                    if (!ReferenceEquals(_metadata, value)) {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// After the base merge, the order of the metadata children is aligned with the
            /// matching foreign object's sequence.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var mergedObject = (LocalVariable) Match.ForeignObject;

                // The checks short-circuit in order: a skipped metadata property or a null
                // sequence stops MergeOrderWith from running. A ChildMoved update is raised only
                // when MergeOrderWith returns true.
                if(!Match.SkipProperty(MetadataCollectionMetadata.Index)
                && Metadata != null && Metadata.MergeOrderWith(mergedObject.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }

            /// <summary>
            /// Child collections are listed in a fixed order: text resources, then metadata, then
            /// the default value. Anything that walks children sees them in this sequence.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;

                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            /// <summary>
            /// The metadata collection accepts a kind only if it is an AbstractMetadataKind and
            /// IsAllowedIn confirms it for this variable. Every other collection index is left to
            /// the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MetadataCollectionMetadata.Index)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field directly for the metadata index, so skipUnloadedObjects has no
            /// effect on that collection.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == MetadataCollectionMetadata.Index)
                    return _metadata;

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Runs before loading fills a collection, and replaces the metadata sequence with one
            /// sized for the incoming children.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == MetadataCollectionMetadata.Index) {
                    // With the feature flag off, the current sequence must be read-only. With it
                    // on, it may instead be writable if the metadata index can hold system
                    // objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _metadata.IsReadOnly.MustBeTrue();
                    else
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();

                    // An empty sequence is simply replaced with a fresh one of the given capacity.
                    // The field is assigned directly, so this code records no undo change.
                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    } else {
                        // A non-empty sequence at this point may only hold objects from the system
                        // structure, and MustBeTrue checks that every element qualifies.
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                        // The existing items are kept and copied to the front of the larger
                        // sequence. For example, with capacity 5 and 2 system items, the new
                        // sequence gets capacity 7 and holds those 2 items before loading adds the
                        // rest.
                        var tempSequence = _metadata;

                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata,
                                                                                   capacity + tempSequence.Count);
                        _metadata.AddAll(tempSequence);
                    }

                    // Returning here keeps the base class from handling the metadata index a
                    // second time.
                    return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Reports on the metadata sequence itself for its index and defers to the base class
            /// for every other collection.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == MetadataCollectionMetadata.Index)
                    return Metadata.IsEmpty();

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a metadata child. isLazyLoading is passed to the scope-cache wrapper, which
            /// runs the mutation.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                                                              () => {
                                                                  // Initialize may return a different sequence (for
                                                                  // example, in place of the shared empty one).
                                                                  // Assigning through the Metadata setter records that
                                                                  // swap for undo before the child is added.
                                                                  Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                                                                  // AndCheckResult is applied to the result of Add.
                                                                  Metadata.Add(child).AndCheckResult();
                                                              });
                // The after-added hook runs before the ChildCreated notification. RemoveChild uses
                // the opposite order for its notification and hook.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Removes a metadata child by position. The position is found before the removal so it
            /// can still be passed to OnAfterChildRemoved once the child is gone.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // AndCheckResult is applied to the IndexOf result.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                // Removal is never a lazy-load operation, so false is passed to the scope-cache
                // wrapper.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
                // The ChildDeleted notification fires before the after-removed hook receives the
                // child and its old index.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a child's change upward as a ChildUpdated collection update, keeping the
            /// original change metadata, its owner and the change-tracking flag, and then runs the
            /// after-updated hook.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata,
                                                         AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated,
                                   originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every AbstractMetadata child belongs to the one metadata collection, so the child
            /// argument is not inspected.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the live sequence for any child, with no check that the child is actually in
            /// it.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Metadata kinds map to the metadata collection, and every other kind is resolved by
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            /// <summary>
            /// Computed on each read from the owning eSpace, so it follows that eSpace's text type
            /// rather than a cached value.
            /// </summary>
            public AbstractType TypeDefaultValue
            {
                get { return BasicTypes.GetTextType(OwnerESpace); }
            }

            /// <summary>
            /// Fills in the text type only when no type is set, so an existing type is never
            /// overwritten.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Type == null) {
                    Type = TypeDefaultValue;
                }
            }

            // Constructor for new objects
            public LocalVariable(Flows.AbstractStandaloneActionFlow parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(Flows.OnSubmitAction parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(Flows.AbstractScreenActionFlow parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(Nodes.AbstractContentNode parent, string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(Nodes.WaitForMessage parent, string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(NRNodes.AbstractContentNode parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(ScriptFlows.UserScriptAction parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(ScriptFlows.AbstractTaskValidations parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects
            public LocalVariable(TutorialWidgets.SubTask parent,
                                 string name) : this((IParent<LocalVariable>) parent, name) {}

            // Constructor for new objects; the typed constructors above route through here.
            public LocalVariable(IParent<LocalVariable> parent, string name) : base(parent.AsAbstractObject, name)
            {
                // Starts with the empty sequence so that _metadata is non-null before anything
                // reads it.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Default values are set while holding the write lock. The finally block releases
                // the lock even if InitializeDefaultValues throws.
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // Constructor for new objects whose key is already known.
            [ModelAPIConstructor]
            internal LocalVariable(IParent<LocalVariable> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // Same set-up as the name-only constructor, except the base class receives the
                // supplied object key.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The key-only constructor sets just the empty metadata sequence. It takes no lock and
            /// does not set a default type.
            /// </summary>
            private LocalVariable(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            // Constructor for load and undo
            public LocalVariable(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                // Sets the empty sequence first, in case reading fails before the metadata is
                // read.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Fields are read in the same order that Serialize writes them: description, type,
                // previous type value, created by, last modified by and date, last merged by and
                // date, and finally metadata.
                reader.Read(out _description);
                reader.Read(out _type);
                reader.Read(out _previousTypeValue);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _metadata);
                // A null sequence from the reader is replaced with the empty one, so the rest of
                // the class can read Metadata without a null check.
                if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Writes the base state and then each field, each only if ShouldSerialize approves its
            /// metadata. The order must stay aligned with the deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DescriptionPropertyMetadata)) {
                    writer.Write(_description);
                }
                if (writer.ShouldSerialize(TypePropertyMetadata)) {
                    writer.Write(_type);
                }
                if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata)) {
                    writer.Write(_previousTypeValue);
                }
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
                    // Writes through the Metadata property, which returns the same sequence held
                    // in _metadata.
                    writer.Write(Metadata);
                }
            }

            /// <summary>
            /// Loads the scalar properties from the attribute reader after the base attributes. The
            /// metadata collection is not touched here, because InitializeCollectionDuringLoad and
            /// the child methods handle it.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
                // The type is loaded as a reference owned by this variable rather than as a plain
                // value.
                _type = loader.LoadReference<AbstractType>(this, TypePropertyMetadata);
                // The previous type value has its own reader call, GetPreviousValue, and is stored
                // separately from the type itself.
                _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            }

            #region Generated Metadata

            /// <summary>
            /// Generated descriptor of the Description property: its name, display name, default
            /// value text and a fixed set of flags.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata =
                new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true,
                                     false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Backing field of Description. Each backing field below has a static getter and
            /// setter pair that is shared by all instances.
            /// </summary>
            private string _description;

            private static readonly Func<LocalVariable, string> _descriptionGetter = obj => obj._description;
            private static readonly Action<LocalVariable, string> _descriptionSetter = (obj, val) => obj._description = val;

            /// <summary>
            /// The default-value text of the type property names the same text-type default that
            /// TypeDefaultValue computes.
            /// </summary>
            public static readonly PropertyMetadata TypePropertyMetadata =
                new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false,
                                     true, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Backing field of Type. It is filled with the text type for new objects, by the
            /// reader for loaded objects, and by the loader for attribute loads.
            /// </summary>
            private AbstractType _type;

            private static readonly Func<LocalVariable, AbstractType> _typeGetter = obj => obj._type;
            private static readonly Action<LocalVariable, AbstractType> _typeSetter = (obj, val) => obj._type = val;

            /// <summary>
            /// Generated descriptor of the PreviousTypeValue property. It has no display name.
            /// </summary>
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue",
                                                                                                             string.Empty, false,
                                                                                                             string.Empty, true,
                                                                                                             false, false, false,
                                                                                                             true, false, true,
                                                                                                             false, false, false,
                                                                                                             false, false, false,
                                                                                                             true);

            /// <summary>
            /// Holds the previous type value. The type descriptor reads and writes it through the
            /// PreviousTypeValue property.
            /// </summary>
            private PreviousValue _previousTypeValue;

            private static readonly Func<LocalVariable, PreviousValue> _previousTypeValueGetter = obj => obj._previousTypeValue;

            private static readonly
                Action<LocalVariable, PreviousValue> _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;

            /// <summary>
            /// Generated descriptor of the CreatedBy property, with an empty default.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata =
                new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false,
                                     true, false, true, false, false, false, false, true);

            /// <summary>
            /// Backing field of CreatedBy, filled from the reader or the attribute loader.
            /// </summary>
            private string _createdBy;

            private static readonly Func<LocalVariable, string> _createdByGetter = obj => obj._createdBy;
            private static readonly Action<LocalVariable, string> _createdBySetter = (obj, val) => obj._createdBy = val;

            /// <summary>
            /// Generated descriptor of the LastModifiedBy property.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy",
                                                                                                          "LastModifiedBy", true,
                                                                                                          string.Empty, false,
                                                                                                          false, false, false,
                                                                                                          true, false, true, false,
                                                                                                          true, false, false,
                                                                                                          false, false, true);

            /// <summary>
            /// Backing field of LastModifiedBy.
            /// </summary>
            private string _lastModifiedBy;

            private static readonly Func<LocalVariable, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            private static readonly Action<LocalVariable, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

            /// <summary>
            /// Generated descriptor of the LastModifiedDate property.
            /// </summary>
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate",
                                                                                                            "LastModifiedDate", true,
                                                                                                            string.Empty, false,
                                                                                                            false, false, false,
                                                                                                            true, false, true, false,
                                                                                                            true, false, false,
                                                                                                            false, false, true);

            /// <summary>
            /// A DateTime value; until it is assigned it holds default(DateTime).
            /// </summary>
            private DateTime _lastModifiedDate;

            private static readonly Func<LocalVariable, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            private static readonly Action<LocalVariable, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

            /// <summary>
            /// Generated descriptor of the LastMergedBy property.
            /// </summary>
            public static readonly PropertyMetadata LastMergedByPropertyMetadata =
                new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false,
                                     true, false, true, false, false, false, false, true);

            /// <summary>
            /// Backing field of LastMergedBy.
            /// </summary>
            private string _lastMergedBy;

            private static readonly Func<LocalVariable, string> _lastMergedByGetter = obj => obj._lastMergedBy;
            private static readonly Action<LocalVariable, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

            /// <summary>
            /// Generated descriptor of the LastMergedDate property.
            /// </summary>
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata =
                new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false,
                                     true, false, true, false, false, false, false, true);

            /// <summary>
            /// Backing field of LastMergedDate, also default(DateTime) until it is assigned.
            /// </summary>
            private DateTime _lastMergedDate;

            private static readonly Func<LocalVariable, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            private static readonly Action<LocalVariable, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

            /// <summary>
            /// Generated descriptor of the metadata collection. It uses the Metadata collection
            /// index and ties the collection to AbstractMetadataKind children, so the collection
            /// overrides above compare against its Index.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata =
                new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All",
                                       false, typeof (AbstractMetadataKind), false, true, false, false, true, false, false, false,
                                       false, false);

            /// <summary>
            /// The field initializer gives every instance an empty sequence, and each constructor
            /// also sets it explicitly.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            /// <summary>
            /// This getter and setter pair is what the Metadata setter passes to the undo
            /// operation.
            /// </summary>
            private static readonly Func<LocalVariable, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<LocalVariable, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Static field initializers run before this body, and each descriptor reaches its
            /// PropertyMetadata through a lambda.
            /// </summary>
            static LocalVariable()
            {
                // Description's descriptor has a null default value and reads and writes through
                // the public Description property.
                DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false,
                                               false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val);

                // The type descriptor's default comes from the instance's TypeDefaultValue, so it
                // depends on the owning eSpace. It also gets accessors for PreviousTypeValue,
                // which links the two properties.
                TypePropertyDescriptor = new TypePropertyDescriptor<LocalVariable, AbstractType>(
                    new PropertyDescriptorInfo(PropertyType.Type, "Type", "Data Type", null, null, false, false, false, true, true,
                                               false, false, obj => ((LocalVariable) obj).TypeDefaultValue, null),
                    o => TypePropertyMetadata, obj => obj.Type, (obj, val) => obj.Type = val,
                    obj => obj.PreviousTypeValue, (obj, val) => obj.PreviousTypeValue = val);

                // Receives TypePropertyDescriptor, so it must be built after the type descriptor.
                // Reordering these statements would pass null.
                PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.PreviousTypeValue, "PreviousTypeValue", "PreviousTypeValue", null, null,
                                               true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousTypeValuePropertyMetadata, obj => obj.PreviousTypeValue, TypePropertyDescriptor);

                // Authorship descriptors use null defaults and read and write through the public
                // properties.
                CreatedByPropertyDescriptor = new StringPropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false,
                                               false, false, true, false, obj => null, null), o => CreatedByPropertyMetadata,
                    obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val);

                LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false,
                                               false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val);

                // Date descriptors use new DateTime() as their default, the same value as an unset
                // DateTime field.
                LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null,
                                               false, false, false, false, false, true, false, obj => new DateTime(), null),
                    o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

                LastMergedByPropertyDescriptor = new StringPropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false,
                                               false, false, false, true, false, obj => null, null), o => LastMergedByPropertyMetadata,
                    obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val);

                // Built last, after the LastMergedBy descriptor, and it follows the same pattern
                // as the LastModifiedDate descriptor.
                LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<LocalVariable>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false,
                                               false, false, false, false, true, false, obj => new DateTime(), null),
                    o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            }

            #endregion
        }
    }
}
