/*
 * Models an output parameter that belongs to a Flows.Process and exposes it through the BridaNia
 * IParameter and IOutputParameter interfaces. It adds five audit properties and an owned sequence
 * of metadata children. Each audit setter follows one path: compare with the stored field, take
 * the write lock, record an undo change through static getter and setter delegates, store the
 * value, and raise a property update. The metadata sequence starts as a shared empty placeholder
 * and is replaced either during load or when the first child is added. Adding, removing or
 * updating a child each raises a collection update. A static constructor builds the property
 * metadata and descriptors that Properties, GetPropertyByName and the setters rely on, and merging
 * reorders metadata to follow the matched foreign output.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Types;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ModelFeatures = ServiceStudio.ModelFeatures.ModelFeatures;

#pragma warning disable 1591

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ProcessOutput : Variables.AbstractProcessOutput, BridaNia.Model.IParameter
        {
            /// <summary>
            /// Cache for the Properties getter. It stays null until the first read, then holds the
            /// combined array for the life of this instance.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Backing field for CreatedBy. It is written only by SetCreatedBy or by the undo
            /// setter delegate below, so normal writes always leave an undo record.
            /// </summary>
            private string _createdBy;
            private string _lastModifiedBy;
            private DateTime _lastModifiedDate;
            private string _lastMergedBy;
            private DateTime _lastMergedDate;
            #region Explicit Interface Members

            /// <summary>
            /// The getter hands back Type as the interface signature. The setter narrows the
            /// incoming value to AbstractConstantDBType through TryCast before assigning Type, and
            /// passes the property name along with it.
            /// </summary>
            BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameter.DataType
            {
                get { return this.Type; }
                set { this.Type = ((ServiceStudio.Model.AbstractObject)this).TryCast<AbstractConstantDBType>(value, "DataType"); }
            }

            /// <summary>
            /// Writes through the interface go through SetName, not a plain field assignment, so
            /// they share whatever handling SetName applies to names.
            /// </summary>
            string BridaNia.Model.IParameter.Name
            {
                get { return this.Name; }
                set { this.SetName(value); }
            }

            /// <summary>
            /// Each read builds a new wrapper. Its lambda reads this.Metadata on every access, so
            /// the wrapper still sees the current sequence after the field is replaced on load or
            /// on the first add.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IParameter.Metadata => new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                ()=> this.Metadata,
                c => c
            );

            /// <summary>
            /// Creation goes through ModelFactory with this object as the owner, so the new
            /// metadata ends up as a child of this output rather than standing alone.
            /// </summary>
            T BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// Read-only through the interface. A new default value can only come in as text
            /// through SetDefaultValue below.
            /// </summary>
            BridaNia.Model.IExpression BridaNia.Model.IOutputParameter.DefaultValue
            {
                get { return this.DefaultValue; }
            }

            /// <summary>
            /// Forwards to the class's own SetDefaultValue, which takes the value as a string.
            /// </summary>
            void BridaNia.Model.IOutputParameter.SetDefaultValue(string value)
            {
                this.SetDefaultValue(value);
            }

            string BridaNia.Model.IOutputParameter.Description
            {
                get { return this.Description; }
                set { this.Description = value; }
            }

            #endregion

            /// <summary>
            /// Returns the shared Kind singleton, so every ProcessOutput reports the same kind
            /// object.
            /// </summary>
            public sealed override Variables.AbstractProcessOutputKind AbstractProcessOutputKind { get { return Kind.Instance; } }

            #region Properties

            #region CreatedBy

            #region private void SetCreatedBy(string value, SetReason reason)

            /// <summary>
            /// The value is normalised before comparing, so a value that only differs by emptiness
            /// or newlines from the current one makes no change. The undo change is recorded before
            /// the field is written, inside the write lock, and the property update fires last.
            /// </summary>
            void SetCreatedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._createdBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The change must be recorded before the assignment. The getter delegate
                        // captures the old value at this point, and if this ran after the write,
                        // undo would restore the new value instead.
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                        this._createdBy = value;

                        // Raised after the write and still inside the lock, so listeners reading
                        // CreatedBy see the value just stored.
                        this.OnPropertyUpdate(CreatedByPropertyMetadata);
                    }
                    finally
                    {
                        // Running in finally releases the lock even when recording the change or
                        // notifying listeners throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// The public setter always passes SetReason.PropertyChanged, so every outside write
            /// goes through normalisation, undo recording and notification.
            /// </summary>
            public string CreatedBy
            {
                get { return this._createdBy; }
                set { this.SetCreatedBy(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// These accessors let undo read and restore the raw field without going through the
            /// setter, so undo itself records no new change.
            /// </summary>
            static internal readonly Func<ProcessOutput, string> _createdByGetter = obj => obj._createdBy;
            static internal readonly Action<ProcessOutput, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            
            #endregion

            #region LastModifiedBy

            #region private void SetLastModifiedBy(string value, SetReason reason)

            /// <summary>
            /// Same order as CreatedBy: normalise, compare, record the undo change, write, then
            /// notify, all under the write lock.
            /// </summary>
            void SetLastModifiedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Plain string equality after normalisation. A value that normalises to the stored
                // text leaves the object untouched and records nothing.
                if (this._lastModifiedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                        this._lastModifiedBy = value;

                        this.OnPropertyUpdate(LastModifiedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// Reads return the stored, already normalised text, which may differ from what was
            /// last assigned.
            /// </summary>
            public string LastModifiedBy
            {
                get { return this._lastModifiedBy; }
                set { this.SetLastModifiedBy(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Like the CreatedBy pair, these delegates let undo read and restore the raw field
            /// without a new undo record.
            /// </summary>
            static internal readonly Func<ProcessOutput, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            static internal readonly Action<ProcessOutput, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            
            #endregion

            #region LastModifiedDate

            #region private void SetLastModifiedDate(DateTime value, SetReason reason)

            /// <summary>
            /// Dates are compared as they are, with no normalisation; an unchanged date records no
            /// undo step and raises no update.
            /// </summary>
            void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // DateTime inequality compares ticks only and ignores Kind. A value that differs
                // only in Kind counts as unchanged and is not stored, so the stored Kind stays as
                // it was.
                if (this._lastModifiedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before the write so that undo captures the previous date rather
                        // than the new one.
                        Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                        this._lastModifiedDate = value;

                        this.OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// Assigning the same instant again is a no-op: no undo step and no update event.
            /// </summary>
            public DateTime LastModifiedDate
            {
                get { return this._lastModifiedDate; }
                set { this.SetLastModifiedDate(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Raw accessors for undo. They skip the comparison and the notification that the
            /// setter performs.
            /// </summary>
            static internal readonly Func<ProcessOutput, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            static internal readonly Action<ProcessOutput, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            
            #endregion

            #region LastMergedBy

            #region private void SetLastMergedBy(string value, SetReason reason)

            /// <summary>
            /// Same order as CreatedBy: normalise, compare, record the undo change, write, then
            /// notify, all under the write lock.
            /// </summary>
            void SetLastMergedBy(string value, SetReason reason)
            {
                value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // As with the other text properties, only a change that remains after
                // normalisation takes the lock.
                if (this._lastMergedBy != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                        this._lastMergedBy = value;

                        this.OnPropertyUpdate(LastMergedByPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            /// <summary>
            /// Outside writes always go through SetLastMergedBy with SetReason.PropertyChanged.
            /// </summary>
            public string LastMergedBy
            {
                get { return this._lastMergedBy; }
                set { this.SetLastMergedBy(value, SetReason.PropertyChanged); }
            }
            /// <summary>
            /// Raw accessors used by undo to read and restore LastMergedBy directly.
            /// </summary>
            static internal readonly Func<ProcessOutput, string> _lastMergedByGetter = obj => obj._lastMergedBy;
            static internal readonly Action<ProcessOutput, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            
            #endregion

            #region LastMergedDate

            #region private void SetLastMergedDate(DateTime value, SetReason reason)

            /// <summary>
            /// Same order as LastModifiedDate: compare, record the undo change, write, then notify
            /// under the write lock.
            /// </summary>
            void SetLastMergedDate(DateTime value, SetReason reason)
            {
                // Plain DateTime comparison, so this behaves like LastModifiedDate, including
                // ignoring Kind.
                if (this._lastMergedDate != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                        this._lastMergedDate = value;

                        this.OnPropertyUpdate(LastMergedDatePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion

            public DateTime LastMergedDate
            {
                get { return this._lastMergedDate; }
                set { this.SetLastMergedDate(value, SetReason.PropertyChanged); }
            }
            static internal readonly Func<ProcessOutput, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            /// <summary>
            /// Raw accessors used by undo for LastMergedDate.
            /// </summary>
            static internal readonly Action<ProcessOutput, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            
            #endregion

            #endregion

            /// <summary>
            /// A hard cast: it throws if the parent is some other kind of object, and passes a null
            /// parent through as null.
            /// </summary>
            public Flows.Process Parent { get { return (Flows.Process)this.GetParent(); } }

            public sealed override void Execute(ParentDependentAction action)
            {
                // Hands both the typed parent and this object to the action, so the action can run
                // logic that depends on the parent process.
                action.Execute(Parent, this);
            }
            
            /// <summary>
            /// Double dispatch. The call binds at compile time to the Visit overload for
            /// ProcessOutput, so visitors get the concrete type without a type test.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(global::ServiceStudio.Model.Visitor visitor)
            {
                visitor.Visit(this);
            }
            
            /// <summary>
            /// The RecursiveVisitor's result is returned to the caller, which uses it to decide how
            /// traversal continues below this node.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            /// <summary>
            /// Called once this node's traversal is finished, which lets the visitor pair it with
            /// OnEnter.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(global::ServiceStudio.Model.RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            
            #region IObjectWithProperties Members

            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Built once on first read and cached; the five audit descriptors always
                    // follow the base ones in this order.
                    if (properties == null)
                    {
                        // ToArray fixes the list at the first read, so base.Properties is
                        // enumerated once per instance and the cached array is returned from then
                        // on.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                        {
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>
            /// Names are checked against the audit descriptors first, then handed to the base
            /// lookup.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // Comparison uses string equality, so matching is case-sensitive. A null or
                // unknown name falls through to the base lookup.
                if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
                if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
                if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
                if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
                if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            #endregion
            
            #region IValidTypeFilter Members

            /// <summary>
            /// Every type is accepted unchanged.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                // A null argument comes back as null, because nothing here inspects the type.
                return type;
            }
            #endregion
            
            #region IModelObjectParent Members
            
            /// <summary>
            /// Only the intermediate-object type maps to a collection, the metadata one. For any
            /// other type the check runs and the sequence stays empty.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Needed for every type for mdd support.
                if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject))
                {
                    // yield break ends the sequence after its one item, so the type check below is
                    // skipped for this type.
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // This is an iterator method, so the check runs only when a caller enumerates the
                // result. Merely calling the method triggers nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

            }

            /// <summary>
            /// Same rule as the indirect lookup: only the intermediate-object type yields the
            /// metadata collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Needed for every type for mdd support.
                if (typeof(Type) == typeof(Model.Interfaces.IIntermediateObject))
                {
                    // The direct variant returns the same single collection for the
                    // intermediate-object type.
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // As in the indirect lookup, deferred execution means the check waits until the
                // sequence is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

            }
            #endregion
        }
    }
}

namespace ServiceStudio.Model
{
    partial class Variables
    {
        partial class ProcessOutput : Model.Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// Starts as the shared empty sequence. It is replaced by load-time initialisation or
            /// by Collections.Initialize on the first add, and never by direct assignment from
            /// outside this class.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// The five metadata fields are assigned in the static constructor before any
            /// descriptor that refers to them.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Each descriptor's getter and setter go through the public properties, so edits made
            /// through a descriptor also normalise, record undo and notify.
            /// </summary>
            public static readonly PropertyDescriptors.StringPropertyDescriptor<ProcessOutput> CreatedByPropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<ProcessOutput> LastModifiedByPropertyDescriptor;
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ProcessOutput> LastModifiedDatePropertyDescriptor;
            public static readonly PropertyDescriptors.StringPropertyDescriptor<ProcessOutput> LastMergedByPropertyDescriptor;
            public static readonly PropertyDescriptors.DateTimePropertyDescriptor<ProcessOutput> LastMergedDatePropertyDescriptor;
            #region Child collections

            #region Children collections

            /// <summary>
            /// The text resources collection always comes first, then metadata, then the default
            /// value.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The getter is an iterator, so each enumeration yields the three collections
                    // again in the same order.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    {
                        yield return MetadataCollectionMetadata;
                        yield return DefaultValueCollectionMetadata;
                    }
                }
            }

            #endregion

            #region Children general implementation

            /// <summary>
            /// Collection 398 is the metadata collection. It accepts only metadata kinds that also
            /// allow this object as their parent.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Only the metadata index is handled here. Every other index is left to the base
                // rules.
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    {
                        // Both tests must pass: the kind must be a metadata kind, and IsAllowedIn
                        // lets that kind refuse this particular parent.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    }
                }
                else
                {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // The field is returned as it is, which may be the shared empty placeholder.
                // skipUnloadedObjects matters only for collections handled by the base.
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    return _metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// The metadata collection must still be the read-only placeholder at this point. Any
            /// items already in it come from the system structure and are kept.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // A feature flag picks the assertion. With the flag on, a collection that may
                    // hold system objects may already be writable here.
                    if (Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        // COLLECTIONS - only collections with index bigger than or equal to ETContained (e.g. IndexesCollection) may be 
                        // read-only BEFORE calling 'initialize' while being loaded (only at the beginning or when loading updates), and only
                        // if it is a system object (connection with structure...)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    else
                    {
                        // We don't need to check if it may contain system objects because it throws in the first place.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(this._metadata.IsReadOnly);
                    }

                    // With no existing items, capacity is taken as given.
                    if (Collections.IsEmpty(this._metadata))
                    {
                        // The new sequence is owned by this object and tied to the metadata
                        // collection's description, unlike the shared placeholder.
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // In debug checks, every item kept from the placeholder must come from the
                        // system structure.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var existingItems = this._metadata;
                        // The capacity grows by the kept items, so 3 loaded plus 2 system items
                        // gives capacity 5.
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingItems.Count);
                        // The kept items are copied in after creation, so they come before any
                        // items that the load adds afterwards.
                        this._metadata.AddAll(existingItems);
                    }
                }
                else
                {
                    // Other indexes are initialised by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // Reads through the Metadata property, which returns the same field, so an
                    // unused placeholder reports empty.
                    return Collections.IsEmpty(this.Metadata);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// The collection is created on first add and registered with undo through the Metadata
            /// setter. This happens inside the scope-cache change, and the notifications come after
            /// it.
            /// </summary>
            void Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // isLazyLoading is passed along so the scope-cache wrapper can treat lazy loads
                // differently from user edits.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                    {
                        {
                            // The result is stored through the private Metadata setter, which
                            // records an undo entry only when a different sequence comes back.
                            this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                            // AndCheckResult checks the boolean returned by Add.
                            global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(this.Metadata.Add(child));
                        }
                    });
                // The child hook runs before the collection update, so per-child handling is done
                // by the time listeners hear of the new child.
                this.OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                {
                    // The index is read before removal because the removal notification needs the
                    // child's old position.
                    int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_metadata.IndexOf(child));
                    // Removal by index inside the scope-cache change, using the position captured
                    // just before.
                    this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => _metadata.RemoveAt(indexInParent));
                    // Unlike AddChild, the collection update is raised before the child hook here,
                    // and the hook receives the old index.
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                    OnAfterChildRemoved(child, indexInParent);
                }
            }

            void Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, global::ServiceStudio.Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change details and the ignore flag pass through unchanged, so the
                // collection update can point back to the child's own change.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every metadata child belongs to the single metadata collection, whatever child is
            /// passed.
            /// </summary>
            CollectionMetadata Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                // Returns the current sequence, which may still be the empty placeholder if
                // nothing has been added or loaded.
                return this.Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any kind that derives from AbstractMetadataKind maps to the metadata collection.
                // Other kinds go to the base.
                if (kind is AbstractMetadataKind /* Metadata */)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion

            #region General implementation

            #region MetadataCollectionMetadata

            /// <summary>
            /// Index 398 must match the literal index used by the collection methods in this class
            /// and by the merge skip check.
            /// </summary>
            static internal readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            #endregion

            #region Metadata

            /// <summary>
            /// Replacing the sequence is recorded for undo only when the reference changes. Edits
            /// made inside the same sequence are not recorded here.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return this._metadata; }
                // Private, so only this class can replace the sequence object, for example on the
                // first add.
                private set
                {
                    // Reference comparison: assigning the sequence that is already stored records
                    // nothing.
                    if (!ReferenceEquals(this._metadata, value))
                    {
                        // Recorded before the assignment so that undo captures the previous
                        // sequence object.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        this._metadata = value;
                    }
                }
            }
            /// <summary>
            /// These delegates bypass the reference check and write the field directly when undo
            /// restores a sequence.
            /// </summary>
            static internal readonly Func<ProcessOutput, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            static internal readonly Action<ProcessOutput, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            
            #endregion

            #region MergeSequencesOrder (collections)

            /// <summary>
            /// Metadata order is merged from the matched foreign output unless the match skips
            /// collection 398. A move update is raised only when the order actually changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base collections are merged first, then the metadata order.
                base.MergeSequencesOrder();

                // A hard cast, so the matched foreign object must be a ProcessOutput.
                var foreignProcessOutput = (ProcessOutput)this.Match.ForeignObject;

                // The merge runs only if the match does not skip this collection and a sequence is
                // present.
                if (!this.Match.SkipProperty((CollectionIndex)(ushort)398)
                    && this.Metadata != null)
                {
                    // The foreign output's Metadata is passed as it is, and only the local
                    // sequence is reordered.
                    if (this.Metadata.MergeOrderWith(foreignProcessOutput.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            #endregion

            #endregion

            #endregion

            #region Construction

            /// <summary>
            /// Property metadata is built before the descriptors because each descriptor returns it
            /// through a lambda.
            /// </summary>
            static ProcessOutput()
            {
                // Changed Properties

                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                // Only CreatedBy passes false as the third argument. The other four audit
                // properties pass true.
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
                


                // The info holds the property type, internal name, display label and a default
                // lambda that returns null. The remaining lambdas link the descriptor to its
                // metadata and to the public property.
                CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ProcessOutput>(
                                                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj => default(string)), null),
                                                    (o) => CreatedByPropertyMetadata,
                                                    obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val);
                LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ProcessOutput>(
                                                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj => default(string)), null),
                                                    (o) => LastModifiedByPropertyMetadata,
                                                    obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val);
                // The default lambda returns default(DateTime), which is DateTime.MinValue.
                LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ProcessOutput>(
                                                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj => default(DateTime)), null),
                                                    (o) => LastModifiedDatePropertyMetadata,
                                                    obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
                LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ProcessOutput>(
                                                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj => default(string)), null),
                                                    (o) => LastMergedByPropertyMetadata,
                                                    obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val);
                LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ProcessOutput>(
                                                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj => default(DateTime)), null),
                                                    (o) => LastMergedDatePropertyMetadata,
                                                    obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
                            
            }


            /// <summary>
            /// The cast picks the key-creating constructor through the parent interface.
            /// </summary>
            public ProcessOutput(Flows.Process parent, string name) : this((ServiceStudio.Model.Interfaces.IParent<ProcessOutput>)parent, name) {}
            
            /// <summary>
            /// Builds on the base with the parent as an AbstractObject. The placeholder is set
            /// before OnAfterInit so init code sees a non-null sequence.
            /// </summary>
            public ProcessOutput(IParent<ProcessOutput> parent, string name) : base(parent.AsAbstractObject, name)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    // Initialisation runs under the write lock, and finally releases the lock even
                    // if OnAfterInit throws.
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Same steps as the public constructor, but the key is supplied by the caller and
            /// passed to the base.
            /// </summary>
            internal ProcessOutput(IParent<ProcessOutput> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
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
            /// The constructor used when loading by key starts with the shared empty sequence,
            /// which the load-time initialisation later replaces.
            /// </summary>
            private ProcessOutput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // No OnAfterInit call and no lock here. The object is only given a non-null
                // placeholder until loading fills it.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            #endregion
        }
    }
}

#pragma warning restore 1591
