/*
 * Two sealed model classes for parameters: an output parameter owned by a script task, and a
 * serializable input parameter. Each exposes a BridaNia.Model parameter view whose members forward
 * to its own model properties. Each also keeps a child sequence of metadata objects in
 * `_metadata`. That field starts as an empty sequence and is replaced with a real sequence when
 * children are added, loaded from XML or read back from binary data. Swaps of the sequence are
 * recorded for undo through static getter/setter delegates. Adding or removing a child runs inside
 * the owning eSpace's scope-cache change block and then raises collection-update notifications.
 * The input parameter also carries audit fields (creator, last modifier, last merger and dates)
 * whose setters normalize, lock, record undo and notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        /// <summary>
        /// Represents a parameter of a ScriptNodes.Task.
        /// This parameter will belong to a tree and cannot be shared with other tasks.
        /// </summary>
        public sealed partial class ScriptTaskOutputParameter : AbstractGenericOutputParameter, BridaNia.Model.IParameter, Interfaces.IParent<AbstractMetadata>, BridaNia.Model.IOutputParameter
        {
            /// <summary>
            /// Lazily built on the first read of `SpecificPropertyCollection` and shared by every
            /// instance, since the field is static.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Built under the type lock inside `PropertyCollection` and shared by every instance.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Combined list of inherited and specific descriptors, reordered once by
            /// `CustomizePropertiesOrder` and then returned unchanged on every later read.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            #region IParameterSignature

            /// <summary>
            /// ITypeSignature that defines the type of the parameter.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get
                {
                    return Type;
                }
                set
                {
                    // Converts the incoming signature with `TryCast` to `AbstractType`, passing
                    // "DataType" as the property name, then assigns the result through the model's
                    // `Type` property.
                    Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractType>(this, value, "DataType");
                }
            }
            /// <summary>
            /// Name of the parameter (identifier).
            /// </summary>
            string BridaNia.Model.IParameter.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Goes through `SetName` rather than a direct field write; the getter above
                    // returns `Name` unchanged.
                    SetName(value);
                }
            }

            /// <summary>
            /// Returns the metadata list for this parameter.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Creates a metadata and include it in this parameter.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata with this parameter as its owner and null as the second
                // argument, and passes `managedBy` wrapped in an object array as the extra
                // creation arguments.
                return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            #endregion

            #region IOutputParameter

            /// <summary>
            /// Expression to which this parameter is set, if any. Null otherwise.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue
            {
                // Read-only from the interface side; changes go through `SetDefaultValue` below.
                get { return DefaultValue; }
            }

            /// <summary>
            /// Sets the Expression to which this parameter will return the value it is given.
            /// </summary>
            void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
            {
                // Forwards the raw string to the model's own `SetDefaultValue`.
                SetDefaultValue(value);
            }

            /// <summary>
            /// Description of the parameter.
            /// </summary>
            string BridaNia.Model.IOutputParameter.Description
            {
                get
                {
                    return Description;
                }
                set
                {
                    // Plain assignment to the model's `Description` property; no extra handling
                    // happens here.
                    Description = value;
                }
            }

            #endregion
            #region Kind

            /// <inheritdoc/>
            public sealed override AbstractGenericOutputParameterKind AbstractGenericOutputParameterKind => AbstractGenericOutputParameterKind<Kind>.Instance;

            /// <inheritdoc/>
            public override bool IsMetaObject => true;

            /// <inheritdoc/>
            public ScriptNodes.Task Parent => (ScriptNodes.Task) GetParent();

            /// <inheritdoc/>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands the action the parent cast to `ScriptNodes.Task` along with this
                // parameter, so the action sees the typed owner.
                action.Execute(Parent, this);
            }

            #endregion

            #region visitors
            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: selects the visitor overload for `ScriptTaskOutputParameter`.
                visitor.Visit(this);
            }

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Returns the visitor's decision from `OnEnter`, which the recursive walk uses to
                // decide how to continue.
                return visitor.OnEnter(this);
            }

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Called after the children have been visited, mirroring `CallOnEnterOfVisitor`.
                visitor.OnExit(this);
            }
            #endregion

            #region filters

            /// <inheritdoc/>
            public AbstractType FilterValidType(AbstractType type)
            {
                // Returns every type unchanged, so no type is filtered out for this parameter.
                return type;
            }
            #endregion


            #region collections

            // GetCollectionsThatMayHaveChildrenOfType
            //      Used for find element

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Only a query for `IIntermediateObject` yields a collection, and that collection
                // is the metadata one. Because this is an iterator, the body runs only when the
                // result is enumerated.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // For any other requested type the check is run and the sequence ends empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same rule as the non-direct variant: metadata is the only collection reported,
                // and only for `IIntermediateObject`.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Other types get the check and an empty result.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region relationships

            /// <summary>
            /// Sequence containing all the child objects of type Metadata
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // Skips the undo record when the same sequence instance is assigned again, so
                    // reassigning is a no-op.
                    if (ReferenceEquals(_metadata, value) == false)
                    {
                        // The undo entry is taken before the field write so that undo can restore
                        // the previous sequence instance through the static delegates.
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// Aligns the order of metadata children with the matched foreign object during a
            /// merge, after the base class has merged its own sequences.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The cast expects `Match.ForeignObject` to be the same class; any other type
                // would throw `InvalidCastException` here.
                var foreignParameter = ((ScriptTaskOutputParameter) Match.ForeignObject);

                // Nothing is done when the match skips the metadata collection or the sequence is
                // null. A true result from `MergeOrderWith` leads to a `ChildMoved` notification.
                if (Match.SkipProperty(CollectionIndex.Metadata) == false &&
                    Metadata != null && Metadata.MergeOrderWith(foreignParameter.Metadata)
                )
                {
                    // Reports the reorder as a child move with no original change metadata and
                    // change tracking not ignored.
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <inheritdoc/>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields the metadata collection first and the default value collection second;
                // callers that walk children see them in this order.
                get
                {
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            /// <inheritdoc/>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex,
                AbstractObjectKind childKind)
            {
                // For the metadata slot, only metadata kinds that also pass their own
                // `IsAllowedIn` check for this parameter are accepted. Every other slot is decided
                // by the base class.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    return childKind is AbstractMetadataKind &&
                        childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <inheritdoc/>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex,
                bool skipUnloadedObjects)
            {
                // Returns the field directly, whatever `skipUnloadedObjects` says, so the result
                // may be the shared empty sequence.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    return _metadata;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <inheritdoc/>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // Prepares the metadata sequence before XML children are loaded into it.
                // `capacity` is the number of children about to be loaded.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    // With the feature flag off, the current sequence must be read-only. With it
                    // on, it may instead be writable when this collection index can hold system
                    // objects. `MustBeTrue` asserts the condition.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || (collectionIndex.MayContainSystemObjects())).MustBeTrue();
                    }

                    // When nothing is present yet, a fresh sequence sized for the incoming
                    // children replaces the empty one.
                    if (_metadata.IsEmpty())
                    {
                        //
                        // if the collection is empty we just create a brand new one.
                        // otherwise all elements of the collection must be from system structure which means the collection
                        // is readonly, but in this case we may have more elements comming from external dependencies.
                        // for that, we create a brand new collection and move all defaults to the new one.
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        (_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                        // Existing items, which must all come from the system structure, are kept
                        // and copied first into a larger sequence. For example, with capacity 3
                        // and 2 system items, the new capacity is 5 and the loaded items land
                        // after the 2 defaults.
                        var defaults = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + defaults.Count);
                        ((C5.IExtensible<AbstractMetadata>) _metadata).AddAll(defaults);
                    }
                    // Returns early so the base class does not also try to initialize the metadata
                    // index.
                    return;
                }
                // Other collection indexes are handled by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <inheritdoc/>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // The metadata emptiness check uses the property; other indexes defer to the base
                // class.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    return this.Metadata.IsEmpty();
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a metadata child. The sequence swap and insertion run inside the eSpace's
            /// scope-cache change block, which receives `isLazyLoading`.
            /// </summary>
            void Interfaces.IParent<AbstractMetadata>
                .AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        // `Initialize` is given the current sequence; if it returns a different
                        // instance, the private setter records the swap for undo before the add.
                        Metadata = Metadata.Initialize<AbstractMetadata>(this, MetadataCollectionMetadata);
                        // `AndCheckResult` checks the outcome of `Add`.
                        Metadata.Add(child).AndCheckResult();

                    }
                );
                // Notifications are raised after the change block, first the per-child hook and
                // then the `ChildCreated` collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void Interfaces.IParent<AbstractMetadata>
                .RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because it is needed both for `RemoveAt` and
                // for `OnAfterChildRemoved` afterwards. `AndCheckResult` checks that the lookup
                // succeeded.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();

                // Removal always runs as a non-lazy-loading change of the scope caches.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
                       {
                           Metadata.RemoveAt(indexInParent);
                       }
                );

                // Here the collection update comes before the per-child hook, the reverse of the
                // order used in `AddChild`.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void Interfaces.IParent<AbstractMetadata>
                .OnChildUpdate(AbstractMetadata child,
                    Metadata originalChangeMetadata,
                    AbstractObject originalChangeMetadataOwner,
                    bool ignoreChangeTracking)
            {
                // Passes the child's original change metadata, its owner and the change-tracking
                // flag through unchanged, so the update is attributed to where it started.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Interfaces.IParent<AbstractMetadata>
                .GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child lives in the single metadata collection, so the child
                // argument is not inspected.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>
                .GetChildCollection(AbstractMetadata child)
            {
                // Returns the current sequence, which may still be the shared empty one.
                return Metadata;
            }

            /// <inheritdoc/>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the metadata collection; other kinds are resolved by
                // the base class.
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region access setters

            /// <summary>
            /// Static accessors used by the undo records to read and restore `_metadata` without
            /// going through the property setter.
            /// </summary>
            private static readonly Func<ScriptTaskOutputParameter, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<ScriptTaskOutputParameter, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            #endregion

            #region private_fields
            /// <summary>
            /// Field backing Metadata property
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            #endregion

            #region Collection Metadata

            /// <summary>
            /// Listing of existing collections for this type, for serialization and deserialization.
            /// </summary>
            public new static readonly CollectionMetadata MetadataCollectionMetadata;

            /// <summary>
            /// Builds the collection descriptor once for the type. The flags and the "All" string
            /// are passed positionally as shown, and `AbstractMetadataKind` is named as the child
            /// kind. The `new` keyword hides the base descriptor of the same name.
            /// </summary>
            static ScriptTaskOutputParameter()
            {
                MetadataCollectionMetadata = new CollectionMetadata(
                    CollectionIndex.Metadata,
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
                    false
                );
            }
            #endregion

            #region creation
            /// <inheritdoc/>
            public ScriptTaskOutputParameter(ScriptNodes.Task parent, string name)
                : this((Interfaces.IParent<ScriptTaskOutputParameter>) parent, name)
            {
            }
            #endregion
            #region default_constructor
            /// <summary>
            /// The parent's `AsAbstractObject` becomes the base owner. `OnAfterInit` runs under the
            /// write lock, and the `finally` releases the lock even when initialization throws.
            /// </summary>
            public ScriptTaskOutputParameter(ServiceStudio.Model.Interfaces.IParent<ScriptTaskOutputParameter> parent, string name) : base(parent.AsAbstractObject, name)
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

            /// <inheritdoc/>
            private ScriptTaskOutputParameter(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                // Key-based construction only resets the metadata to the empty sequence; it
                // neither takes the lock nor calls `OnAfterInit`.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            #endregion
            #region serialization
            /// <inheritdoc/>
            public ScriptTaskOutputParameter(Undo.IUndoDeserializer reader)
                : base(reader)
            {
                // The base constructor reads the inherited fields first, then the metadata
                // sequence is read; a null result falls back to the empty sequence so `Metadata`
                // is never null.
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <inheritdoc/>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                // The base data is written before the metadata so the reading constructor, which
                // calls `base(reader)` first, consumes the fields in the same order.
                base.Serialize(writer);

                // The metadata sequence is written only when the writer accepts this collection.
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(Metadata);
                }
            }

            /// <inheritdoc/>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                // Base children load first; metadata children are loaded only when the loader
                // accepts this collection, which routes through `InitializeCollectionDuringLoad`.
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            /// <inheritdoc/>
            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                // The base collections are saved before the metadata, passing the count so the
                // saver knows how many children follow.
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion
            #region def_convenience_methods

            /// <inheritdoc/>
            public sealed override AbstractType VariableType => Type;

            /// <inheritdoc/>
            public sealed override PropertyMetadata VariableTypePropertyMetadata => TypePropertyMetadata;

            #endregion

            #region overrides
            /// <inheritdoc/>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context,
                                                                     PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                // Never excluded from scope, regardless of the context or the property being
                // edited.
                return false;
            }

            /// <inheritdoc/>
            public sealed override Scope.ScopeEntry AsScopeEntry(Scope.ScopeEntry parent, AbstractObject context)
            {
                // Wraps this parameter in its own scope entry type under the given parent and
                // context.
                return new ScriptTaskOutputParameterScopeEntry(parent, context, this);
            }

            /// <inheritdoc/>
            protected override Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // Supplies the parameter-specific cache for top-level scope entries.
                return new ScriptTaskOutputParameterScopeCache(this);
            }
            #endregion
            #region Property descriptors
            /// <summary>
            /// Child collection properties.
            /// </summary>
            protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first read without a lock; at worst two threads each build an equal
                    // one-item list.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                        {
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
                        };
                    }
                    return specificProperties;
                }
            }

            /// <inheritdoc/>
            protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object so that the two static caches are built together,
                    // once, for all instances.
                    lock (typeof(ScriptTaskOutputParameter))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                            {
                                {NamePropertyDescriptor},

                                {DefaultValuePropertyDescriptor},
                    
                                {DescriptionPropertyDescriptor},

                                {TypePropertyDescriptor},
                            };
                        }

                        // Inherited descriptors come first and specific ones after, then
                        // `CustomizePropertiesOrder` may rearrange the combined list before it is
                        // cached.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();

                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }
            #endregion

            #region edition_statistics

            /// <inheritdoc />
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Records the `ElementsMetadata` feature once, with no property descriptor, when
                // any metadata child's kind has a feature that is null or different from
                // `ElementsMetadata`. For example, two children both tagged `ElementsMetadata` add
                // nothing, while one child with a null feature adds the usage.
                if (Metadata.Any(
                    c =>
                    c.AbstractObjectKind.ModelFeature == null ||
                    c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            #endregion
        }

        /// <summary>
        /// Represents a serializable input parameter of a specific object
        /// </summary>
        public sealed partial class SerializableInputParameter : AbstractSerializableInputParameter, BridaNia.Model.IParameter, BridaNia.Model.IInputParameter
        {
            /// <summary>
            /// Per-instance cache for `Properties`, filled on the first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// The interface members map straight onto the model's `IsMandatory`, `SetDefaultValue`
            /// and `Description`.
            /// </summary>
            bool BridaNia.Model.IInputParameter.IsMandatory { get { return IsMandatory; } set { IsMandatory = value; } }
            void BridaNia.Model.IInputParameter.SetDefaultValue(string value) { SetDefaultValue(value); }
            string BridaNia.Model.IInputParameter.Description { get { return Description; } set { Description = value; } }
            #region IParameterSignature

            /// <summary>
            /// ITypeSignature that defines the type of the parameter.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get
                {
                    return Type;
                }
                set
                {
                    // Unlike the output parameter, the incoming signature must convert to
                    // `AbstractSerializableType`.
                    Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractSerializableType>(this, value, "DataType");
                }
            }
            /// <summary>
            /// Name of the parameter (identifier).
            /// </summary>
            string BridaNia.Model.IParameter.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    SetName(value);
                }
            }

            /// <summary>
            /// Returns the metadata list for this parameter.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

            /// <summary>
            /// Creates a metadata and include it in this parameter.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // Same creation call as the output parameter: this parameter as owner, null as the
                // second argument and `managedBy` as the extra argument.
                return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            #endregion
            #region Kind

            /// <inheritdoc/>
            public sealed override AbstractSerializableInputParameterKind AbstractSerializableInputParameterKind => AbstractSerializableInputParameterKind<Kind>.Instance;

            #endregion

            #region CreatedBy

            /// <summary>
            /// Shared pattern of the audit setters: normalize the value, skip if unchanged, then
            /// under the write lock record undo, assign and notify.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                // Normalizing before the comparison means a value that normalizes to the current
                // one causes no undo entry and no notification.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_createdBy != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        // The undo entry is recorded before the assignment and carries the
                        // descriptor's C# type along with the accessors.
                        Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                        _createdBy = value;

                        // Notification happens while the lock is still held, before `finally`
                        // releases it.
                        this.OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastModifiedBy

            /// <summary>
            /// Same pattern as `SetCreatedBy`, applied to the last-modifier name.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastModifiedBy != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        _lastModifiedBy = value;

                        this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastModifiedDate

            /// <summary>
            /// Dates skip string normalization and compare by `DateTime` equality before locking,
            /// recording undo and notifying.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                if (_lastModifiedDate != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        _lastModifiedDate = value;

                        this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastMergedBy

            /// <summary>
            /// Same normalize, compare, lock, undo and notify sequence, applied to the last-merger
            /// name.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_lastMergedBy != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                        _lastMergedBy = value;

                        this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion

            #region LastMergedDate

            /// <summary>
            /// Same as `SetLastModifiedDate`, applied to the merge date.
            /// </summary>
            private void SetLastMergedDate(DateTime value, SetReason reason)
            {
                if (_lastMergedDate != value)
                {
                    this.EnterWriteLock();

                    try
                    {
                        Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        _lastMergedDate = value;

                        this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Date and time when this object was last merged.
            /// </summary>
            public DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }
                set
                {
                    // Every public audit setter passes `SetReason.PropertyChanged` to its private
                    // setter.
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Name of the user who last merged this object.
            /// </summary>
            public string LastMergedBy
            {
                get
                {
                    return _lastMergedBy;
                }
                set
                {
                    SetLastMergedBy(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Date and time when this object was last modified.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get
                {
                    return _lastModifiedDate;
                }
                set
                {
                    SetLastModifiedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Name of the user who last modified the object.
            /// </summary>
            public string LastModifiedBy
            {
                get
                {
                    return _lastModifiedBy;
                }
                set
                {
                    SetLastModifiedBy(value, SetReason.PropertyChanged);
                }
            }

            
            
            /// <summary>
            /// Name of the user who created the object.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

            #endregion

            #region properties

            /// <inheritdoc/>
            public new Interfaces.IParent<SerializableInputParameter> Parent => (Interfaces.IParent<SerializableInputParameter>) GetParent();

            /// <inheritdoc/>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the parent as the `IParent<SerializableInputParameter>` view together
                // with this parameter.
                action.Execute(Parent, this);
            }
            #endregion


            #region visitors
            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch to the `SerializableInputParameter` overload of the visitor.
                visitor.Visit(this);
            }

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Returns the visitor's decision from `OnEnter`.
                return visitor.OnEnter(this);
            }

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Called after the children have been visited.
                visitor.OnExit(this);
            }
            #endregion
            #region properties
            /// <inheritdoc/>
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Appends the five audit descriptors after the base ones; `ToArray` fixes the
                    // result so later reads do not re-run `Concat` over `base.Properties`.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                            {
                                CreatedByPropertyDescriptor,
                                LastModifiedByPropertyDescriptor,
                                LastModifiedDatePropertyDescriptor,

                                LastMergedByPropertyDescriptor,
                                LastMergedDatePropertyDescriptor,

                            }).ToArray();
                    }
                    return properties;
                }
            }

            /// <inheritdoc/>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // The five audit names are checked first; any other name falls through to the base
                // lookup.
                if (name == CreatedByPropertyDescriptor.Name)
                {
                    return CreatedByPropertyDescriptor;
                }
                else if (name == LastModifiedByPropertyDescriptor.Name)
                {
                    return LastModifiedByPropertyDescriptor;
                }
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                {
                    return LastModifiedDatePropertyDescriptor;
                }
                else if (name == LastMergedByPropertyDescriptor.Name)
                {
                    return LastMergedByPropertyDescriptor;
                }
                else if (name == LastMergedDatePropertyDescriptor.Name)
                {
                    return LastMergedDatePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion

            #region filters

            /// <inheritdoc/>
            public AbstractType FilterValidType(AbstractType type)
            {
                // Returns every type unchanged.
                return type;
            }
            #endregion


            #region collections

            // GetCollectionsThatMayHaveChildrenOfType
            //      Used for find element

            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // As in the output parameter, only an `IIntermediateObject` query yields the
                // metadata collection.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Other types get the check and an empty result.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            /// <inheritdoc/>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata>
                GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The direct variant follows the same rule.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Other types get the check and an empty result.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region relationships

            /// <summary>
            /// Sequence containing all the child objects of type Metadata
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                private set
                {
                    // Undo is recorded only when a different sequence instance is assigned.
                    if (ReferenceEquals(_metadata, value) == false)
                    {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The cast expects the matched foreign object to be a
                // `SerializableInputParameter`.
                var foreignParameter = ((SerializableInputParameter) Match.ForeignObject);

                // Nothing is done when the metadata collection is skipped or the sequence is null;
                // a true result from `MergeOrderWith` triggers the move notification.
                if (Match.SkipProperty(CollectionIndex.Metadata) == false &&
                    Metadata != null && Metadata.MergeOrderWith(foreignParameter.Metadata)
                )
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            /// <inheritdoc/>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Unlike the output parameter, the text resources collection is listed first,
                    // then metadata, then the default value.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            /// <inheritdoc/>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex,
                AbstractObjectKind childKind)
            {
                // Metadata slots accept only metadata kinds that pass `IsAllowedIn`; other slots
                // are decided by the base class.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    return childKind is AbstractMetadataKind &&
                        childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <inheritdoc/>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex,
                bool skipUnloadedObjects)
            {
                // Returns the field directly, regardless of `skipUnloadedObjects`.
                if (collectionIndex== CollectionIndex.Metadata)
                {
                    return _metadata;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            #endregion

            }
    }
}
