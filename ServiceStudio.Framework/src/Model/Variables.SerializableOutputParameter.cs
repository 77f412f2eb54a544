/*
 * Implements a serializable output parameter that adds audit fields (creator, last modifier, last
 * merger and their dates) and an owned metadata child collection, and exposes it through the
 * BridaNia parameter interfaces. Each audit setter normalizes strings, skips unchanged values and,
 * under a write lock, records an undoable change field before assigning and raising a property
 * update. The metadata sequence starts as an empty sequence and is replaced by a real one during
 * load or when a child is added. The IParent members add, remove and report updates on that
 * sequence, and merging reorders it against the matched foreign object. The property list and name
 * lookup extend the base with the five audit descriptors.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using IModelExpression = BridaNia.Model.IExpression;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        [BridaNia.Model.ExternalConcept("SerializableOutputParameter", "ServiceStudio.Framework.Model", false, false)]
        [DebuggerDisplay("SerializableOutputParameter - {Name.Value,nq}")]
        public sealed partial class SerializableOutputParameter : AbstractSerializableOutputParameter, IParent<AbstractMetadata>, BridaNia.Model.IOutputParameter, BridaNia.Model.IParameter
        {
            /// <summary>
            /// The audit backing fields are written only through the Set* methods below, so each
            /// change goes through CreateChangeField.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            /// <summary>
            /// Starts as an empty sequence; InitializeCollectionDuringLoad and AddChild swap in a
            /// real sequence.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Cache for the Properties getter, filled on first access and kept for the object's
            /// lifetime.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IOutputParameter
            /// <see cref="BridaNia.Model.IParameter.DataType"/>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get => Type;
                // The setter narrows the interface type signature to AbstractSerializableType
                // through TryCast, passing the interface property name to that call.
                set => Type = this.TryCast<AbstractSerializableType>(value, nameof(BridaNia.Model.IParameter.DataType));
            }

            /// <see cref="BridaNia.Model.IParameter.Name"/>
            string BridaNia.Model.IParameter.Name
            {
                get => Name;
                // Renaming goes through SetName rather than a direct field write.
                set => SetName(value);
            }

            /// <see cref="BridaNia.Model.IParameter.Metadata"/>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata
            {
                // The lambda reads Metadata on every access, so the view follows the current
                // sequence even after _metadata is replaced; c => c is an identity projection.
                get => new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }

            /// <see cref="BridaNia.Model.IParameter.CreateMetadata{T}(string, string)"/>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                // The factory receives this parameter as the owner, null as its second argument,
                // and the caller's name and managedBy values.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <see cref="BridaNia.Model.IOutputParameter.DefaultValue"/>
            IModelExpression BridaNia.Model.IOutputParameter.DefaultValue => DefaultValue;

            /// <see cref="BridaNia.Model.IOutputParameter.SetDefaultValue(string)"/>
            void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
            {
                // Forwards to the class's own SetDefaultValue.
                SetDefaultValue(value);
            }
            #endregion

            #region IOutputParameterSignature
            string BridaNia.Model.IOutputParameter.Description
            {
                get => Description;
                set => Description = value;
            }
            #endregion

            #region AbstractSerializableOutputParameter
            /// <inheritdoc cref="AbstractSerializableOutputParameter.AbstractSerializableOutputParameterKind"/>
            public sealed override Variables.AbstractSerializableOutputParameterKind AbstractSerializableOutputParameterKind { get => Kind.Instance; }
            #endregion

            #region ICreateUpdateMetadata

            #region CreatedBy

            /// <summary>
            /// The value is normalized before the comparison, so an input that normalizes to the
            /// stored value causes no change record and no update event. CreateChangeField is
            /// called before the field is overwritten, so the undo entry is created while the old
            /// value is still in place. The same pattern is used by the other four setters.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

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
                // Same normalization as CreatedBy, applied before the equality test.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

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
            /// Dates are not normalized; DateTime inequality compares ticks only, so two values
            /// that differ only in Kind count as equal and are not written.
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
                // The string is normalized before comparison, as in the other name setters.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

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
                // Same tick-based comparison as LastModifiedDate.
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
            /// The name of the user that created the variable.
            /// </summary>
            public string CreatedBy
            {
                get => _createdBy;
                // Every public audit setter passes SetReason.PropertyChanged.
                set => SetCreatedBy(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The name of the user that last modified the variable.
            /// </summary>
            public string LastModifiedBy
            {
                get => _lastModifiedBy;
                set => SetLastModifiedBy(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The last time the variable was modified.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get => _lastModifiedDate;
                set => SetLastModifiedDate(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The name of the user that last merged the variable.
            /// </summary>
            public string LastMergedBy
            {
                get => _lastMergedBy;
                set => SetLastMergedBy(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// The last time the variable was merged.
            /// </summary>
            public DateTime LastMergedDate
            {
                get => _lastMergedDate;
                set => SetLastMergedDate(value, SetReason.PropertyChanged);
            }
            #endregion

            #endregion

            #region IParent

            /// <see cref="IParent{Child}.Parent"/>
            public new IParent<SerializableOutputParameter> Parent => (IParent<SerializableOutputParameter>)GetParent();
            #endregion

            #region Visit feature
            /// <see cref="AbstractObject.Execute"/>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Execute hands the action the parent cast to
                // IParent<SerializableOutputParameter>, so a parent of any other type makes the
                // cast throw.
                action.Execute(Parent, this);
            }

            /// <see cref="AbstractObject.Accept(Visitor)"/>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's overload for SerializableOutputParameter is
                // chosen at compile time, and OnEnter and OnExit below work the same way.
                visitor.Visit(this);
            }

            /// <see cref="AbstractObject.CallOnEnterOfVisitor(RecursiveVisitor)"/>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <see cref="AbstractObject.CallOnExitOfVisitor(RecursiveVisitor)"/>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion

            #region Properties
            /// <see cref="AbstractObject.Properties"/>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once: the base descriptors followed by the five audit descriptors,
                    // materialized with ToArray. Later changes in what base.Properties yields are
                    // not reflected for this instance.
                    return properties ??= base.Properties.Concat(
                    [
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor
                    ]).ToArray();
                }
            }

            /// <see cref="AbstractObject.GetPropertyByName(string)"/>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The five audit names are checked before the base lookup, so a base property with
                // the same name would be shadowed by the audit descriptor.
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
                else
                {
                    return base.GetPropertyByName(name);
                }
            }
            #endregion

            #region IValueCreator
            /// <see cref="IValueCreator.FilterValidType(AbstractType)"/>
            public AbstractType FilterValidType(AbstractType type) => type;
            #endregion

            #region Debug
            /// <see cref="AbstractObject.GetCollectionsThatMayHaveChildrenOfType{Type}"/>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // For IIntermediateObject only the metadata collection is yielded. Any other type
                // yields nothing after the check runs. Because this is an iterator, the check runs
                // only when the result is enumerated.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <see cref="AbstractObjectSuperType.GetCollectionsThatMayHaveChildrenOfTypeDirectly{Type}"/>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Same rule as GetCollectionsThatMayHaveChildrenOfType: metadata for
                // IIntermediateObject, otherwise the check and an empty result, deferred until
                // enumeration.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion

            #region Metadata
            /// <see cref="Metadata"/>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get => _metadata;
                private set
                {
                    // The undo change is recorded only when the reference actually changes. No
                    // property update is raised here; callers such as AddChild raise collection
                    // updates themselves.
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            #region Merge
            /// <see cref="MergeSequencesOrder"/>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The cast assumes the matched foreign object is also a
                // SerializableOutputParameter; any other type throws InvalidCastException.
                SerializableOutputParameter otherObject = (SerializableOutputParameter)Match.ForeignObject;

                if (!Match.SkipProperty(CollectionIndex.Metadata))
                {
                    // A ChildMoved update is raised only when MergeOrderWith reports that it
                    // changed the order.
                    if (Metadata is not null && Metadata.MergeOrderWith(otherObject.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
            #endregion

            #region Child Collection Handling

            /// <see cref="AbstractObject.ChildCollections"/>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields three collections, but the overrides in this class serve only
                    // Metadata; the other indexes fall through to the base implementations.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            /// <see cref="AbstractObject.AcceptsKindInCollection(CollectionIndex, AbstractObjectKind)"/>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) => collectionIndex switch
            {
                CollectionIndex.Metadata => childKind is AbstractMetadataKind && childKind.IsAllowedIn(this),
                _ => base.AcceptsKindInCollection(collectionIndex, childKind)
            };

            /// <see cref="AbstractObject.TryGetChildCollection(CollectionIndex, bool)"/>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) => collectionIndex switch
            {
                CollectionIndex.Metadata => _metadata,
                _ => base.TryGetChildCollection(collectionIndex, skipUnloadedObjects)
            };

            /// <see cref="AbstractObject.InitializeCollectionDuringLoad(CollectionIndex, int)"/>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex is CollectionIndex.Metadata)
                {
                    // With the feature off, the collection must still be read-only before loading.
                    // With it on, a writable collection is also accepted if this index may contain
                    // system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _metadata.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty collection is simply replaced by a new sequence sized to the load
                    // capacity.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing children must all come from the system structure. They are
                        // copied first into a sequence sized for both groups. For example, a
                        // capacity of 3 with 2 system children allocates 5 slots, and the system
                        // children keep the first two positions.
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> children = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + children.Count);
                        _metadata.AddAll(children);
                    }
                    // Returning here keeps the base class from also initializing the Metadata
                    // index.
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <see cref="AbstractObject.ChildCollectionIsEmpty(CollectionIndex)"/>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) => collectionIndex switch
            {
                CollectionIndex.Metadata => Metadata.IsEmpty(),
                _ => base.ChildCollectionIsEmpty(collectionIndex)
            };

            /// <see cref="IParent{Child}.AddChild(Child, bool)"/>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // The collection is prepared through Collections.Initialize and assigned via the
                // private setter, which records undo only if the reference changes. The add result
                // is then checked. Both steps run inside the scope-cache wrapper with the caller's
                // lazy-loading flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });

                // Notifications are raised only after the wrapped change completes: first the
                // child-added hook, then the ChildCreated update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <see cref="IParent{Child}.RemoveChild(Child)"/>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is captured before removal because OnAfterChildRemoved needs the
                // child's former position after it is gone.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();

                // Removal is always reported as non-lazy, unlike AddChild, which forwards its
                // flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
                // Removal raises the collection update before the after-removed hook, the reverse
                // of the order used in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <see cref="IParent{Child}.OnChildUpdate(Child, Metadata, AbstractObject, bool)"/>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata, its owner and the tracking flag are passed through
                // unchanged, so the parent's update reflects the child's change rather than a new
                // one.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <see cref="IParent{Child}.GetChildCollectionMetadata(Child)"/>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) => MetadataCollectionMetadata;

            /// <see cref="IParent{Child}.GetChildCollection(Child)"/>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) => Metadata;

            /// <see cref="AbstractObject.GetChildCollectionMetadataForKind(AbstractObjectKind)"/>
            public override CollectionMetadata? GetChildCollectionMetadataForKind(AbstractObjectKind kind) => kind switch
            {
                AbstractMetadataKind => MetadataCollectionMetadata,
                _ => base.GetChildCollectionMetadataForKind(kind)
            };

            #endregion
        }
    }
}
