/*
 * Adds the behaviour of the web reference output parameter: property setters, parent and visitor
 * dispatch, the property list, and management of its metadata child collection. Each Set method
 * normalizes the value, skips unchanged values, takes the write lock, records an undo entry,
 * assigns the field, and raises a property update. Adding a child may replace the Metadata
 * sequence through its undo-recording setter before adding to it. Removing a child looks up the
 * child's index before it is removed. Loading replaces the empty placeholder sequence with a real
 * one, sized by the expected capacity.
 */
namespace ServiceStudio.Model
{
    using System.Linq;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Merge;

    public static partial class Variables
    {
        public sealed partial class WebReferenceGenericOutputParameter : ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// This caches the combined descriptor list per instance. It stays null until
            /// Properties is first read.
            /// </summary>
            private System.Collections.Generic.IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// The value is normalized before the comparison, so two inputs that normalize to the
            /// same text count as unchanged. An unchanged value takes no lock, records no undo
            /// entry and raises no update.
            /// </summary>
            private void SetOriginalName(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_originalName != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The undo entry is created while the field still holds its old value,
                        // before the assignment on the next lines.
                        Undo.Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);

                        _originalName = value;
                        // The notification comes after the field write, so handlers read the new
                        // value.
                        OnPropertyUpdate(OriginalNamePropertyMetadata);
                    }
                    finally
                    {
                        // This runs in finally, so the lock is released even when recording undo
                        // or notifying throws.
                        ExitWriteLock();
                    }
                }
            }

            private void SetMinOccurs(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                // The same rule applies as for the name. For example, if _minOccurs is "1" and the
                // normalized input is "1", the method returns without touching undo or
                // notifications.
                if (_minOccurs != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _minOccursGetter, _minOccursSetter, MinOccursPropertyDescriptor.PropertyCSharpType);

                        _minOccurs = value;
                        OnPropertyUpdate(MinOccursPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetMaxOccurs(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_maxOccurs != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _maxOccursGetter, _maxOccursSetter, MaxOccursPropertyDescriptor.PropertyCSharpType);

                        _maxOccurs = value;
                        OnPropertyUpdate(MaxOccursPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// There is no normalization for a boolean. Only a real flip between true and false
            /// takes the lock and records undo.
            /// </summary>
            private void SetNillable(bool value, SetReason reason)
            {
                if (_nillable != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _nillableGetter, _nillableSetter, NillablePropertyDescriptor.PropertyCSharpType);

                        _nillable = value;
                        OnPropertyUpdate(NillablePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            private void SetOriginalNameSpace(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_originalNameSpace != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _originalNameSpaceGetter, _originalNameSpaceSetter, OriginalNameSpacePropertyDescriptor.PropertyCSharpType);

                        _originalNameSpace = value;
                        OnPropertyUpdate(OriginalNameSpacePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string OriginalDescription
            {
                get
                {
                    return _originalDescription;
                }
                // The setter is private, so only this class, in practice its constructor, assigns
                // the original description.
                private set
                {
                    // Ignore reason here.
                    SetOriginalDescription(value, SetReason.PropertyChanged);
                }
            }
            public string OriginalName
            {
                get
                {
                    return _originalName;
                }
                private set
                {
                    // Ignore reason here.
                    SetOriginalName(value, SetReason.PropertyChanged);
                }
            }
            public string MinOccurs
            {
                get
                {
                    return _minOccurs;
                }
                // The setter is public and is used by MinOccursPropertyDescriptor's set lambda.
                // Every assignment goes through SetMinOccurs.
                set
                {
                    // Ignore reason here.
                    SetMinOccurs(value, SetReason.PropertyChanged);
                }
            }
            public string MaxOccurs
            {
                get
                {
                    return _maxOccurs;
                }
                set
                {
                    // Ignore reason here.
                    SetMaxOccurs(value, SetReason.PropertyChanged);
                }
            }
            public bool Nillable
            {
                get
                {
                    return _nillable;
                }
                set
                {
                    // Ignore reason here.
                    SetNillable(value, SetReason.PropertyChanged);
                }
            }
            public string OriginalNameSpace
            {
                get
                {
                    return _originalNameSpace;
                }
                private set
                {
                    // Ignore reason here.
                    SetOriginalNameSpace(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The generic parent is cast to a web reference method. A parent of any other type
            /// makes this getter throw InvalidCastException.
            /// </summary>
            public WebReferenceMethod Parent
            {
                get
                {
                    return (WebReferenceMethod)GetParent();
                }
            }

            /// <summary>
            /// The action receives the typed parent together with this parameter.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // This calls the Visit overload chosen for this exact type.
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

            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The base descriptors come first, then this type's six. ToArray
                        // materializes the list, so later reads don't rerun Concat or re-read
                        // base.Properties.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                            OriginalDescriptionPropertyDescriptor,
                            OriginalNamePropertyDescriptor,
                            MinOccursPropertyDescriptor,
                            MaxOccursPropertyDescriptor,
                            NillablePropertyDescriptor,
                            OriginalNameSpacePropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Each lookup is an exact, case-sensitive string comparison against the descriptor's
            /// Name. Names that match none of the six fall through to the base lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == OriginalDescriptionPropertyDescriptor.Name) return OriginalDescriptionPropertyDescriptor;
                if (name == OriginalNamePropertyDescriptor.Name) return OriginalNamePropertyDescriptor;
                if (name == MinOccursPropertyDescriptor.Name) return MinOccursPropertyDescriptor;
                if (name == MaxOccursPropertyDescriptor.Name) return MaxOccursPropertyDescriptor;
                if (name == NillablePropertyDescriptor.Name) return NillablePropertyDescriptor;
                if (name == OriginalNameSpacePropertyDescriptor.Name) return OriginalNameSpacePropertyDescriptor;

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// The type is returned unchanged, so every type passes this filter.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) { return type; }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Because this is an iterator, nothing here runs until the result is enumerated.
                // The metadata collection is yielded only when Type is exactly
                // IIntermediateObject. Any other type runs the check and yields nothing.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // This repeats the rule above for direct children: only IIntermediateObject maps
                // to the metadata collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Type: <<Sequence>> Abstract Metadata
            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // The setter records undo through the field delegates, but only when the sequence
                // reference changes. Unlike the Set methods, it takes no write lock and raises no
                // property update.
                private set
                {
                    if (_metadata != value)
                    {
                        Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                WebReferenceGenericOutputParameter foreignObject = (WebReferenceGenericOutputParameter)Match.ForeignObject;

                // Conditions are checked in order: the property must not be skipped, Metadata must
                // be non-null, and MergeOrderWith must report a change. Only then is a ChildMoved
                // update raised.
                if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex) &&
                    Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The three child collections are yielded in this fixed order. Text resources
                    // and default value come from the base class.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return DefaultValueCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    // Besides being a metadata kind, a child must also pass IsAllowedIn for this
                    // parameter.
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default: return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    // This returns the field itself, so skipUnloadedObjects has no effect for this
                    // collection.
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata: return _metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata:
                        // In debug checks, the placeholder must be read-only. When the feature
                        // flag is on, a collection whose index may contain system objects is also
                        // accepted.
                        DebugExtensions.MustBeTrue(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly ?
                            _metadata.IsReadOnly || collectionIndex.MayContainSystemObjects() : _metadata.IsReadOnly);
                        // An empty placeholder is simply replaced by a new sequence sized to the
                        // requested capacity.
                        if (_metadata.IsEmpty())
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> originalCollection = _metadata;
                            // Existing items, which must all be system-structure objects, are kept
                            // in front. For example, with 2 existing items and a capacity of 5,
                            // the new sequence is sized for 7 and starts with those 2.
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalCollection.Count);
                            _metadata.AddAll(originalCollection);
                        }
                        break;
                    default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    // This reads through Metadata, which is never null because every constructor
                    // and the undo reader guarantee it.
                    case BridaNia.Model.Implementation.CollectionIndex.Metadata: return Metadata.IsEmpty();
                    default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            // Type: List Of Abstract Metadata
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // The change runs inside the scope-cache wrapper. Collections.Initialize goes
                // through the private setter, so a replaced sequence is recorded for undo before
                // the child is added.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                // Hooks and notifications run after the add has completed. OnAfterChildAdded comes
                // before the ChildCreated update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            // Type: List Of Abstract Metadata
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index must be found first, because after RemoveAt the child can no longer be
                // located. That same index is then passed to OnAfterChildRemoved.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    Metadata.RemoveAt(indexInParent);
                });
                // Removal reverses the order used by AddChild: the ChildDeleted update fires
                // before the after-removal hook.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            // Type: List Of Abstract Metadata
            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata, its owner and the tracking flag are forwarded
                // unchanged, so the update keeps its source.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            // Type: List Of Abstract Metadata
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            // Type: List Of Abstract Metadata
            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                // Every metadata child lives in the same live Metadata sequence, whichever child
                // is passed.
                return this.Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                switch (kind)
                {
                    // The type pattern matches any instance of AbstractMetadataKind, including
                    // subclasses.
                    case AbstractMetadataKind: return MetadataCollectionMetadata;
                    default: return base.GetChildCollectionMetadataForKind(kind);
                }
            }

            /// <summary>
            /// These unquoted defaults feed the descriptors' default-value lambdas. They differ
            /// from the quoted "1" text stored in the property metadata.
            /// </summary>
            public string MinOccursDefaultValue => "1";

            public string MaxOccursDefaultValue => "1";

            public bool NillableDefaultValue => false;
        }
    }
}
