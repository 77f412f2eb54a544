/*
 * Implements an activity output parameter in the model. Calls made through the plugin and model
 * interfaces (IParameter, IOutputParameter, IActivityOutputParameter) are passed on to this
 * class's own properties, so interface writes follow the same paths as direct writes. Five history
 * fields (who created, modified and merged it, and when) each have a setter that normalizes the
 * value, skips unchanged values, and records an undo step under the write lock before raising an
 * update. The metadata child collection is held in the _metadata field. Loading, merging, child
 * add and remove, and the collection lookups all read or replace that one field.
 */
#nullable disable
using C5;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes;
using BridaNia.Model.Types;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    partial class Variables
    {
        public sealed partial class ActivityOutput : AbstractActivityOutput,
                                                     IActivityOutputParameter, IParent<AbstractMetadata>
        {
            /// <summary>
            /// Null until Properties is first read, then holds the combined array. Changes to
            /// base.Properties after that first read are not picked up.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The getter returns the same Type value that IActivityOutputParameter.DataType
            /// returns, so both interfaces see one stored type.
            /// </summary>
            ITypeSignature global::BridaNia.Model.IParameter.DataType
            {
                get { return Type; }
                // TryCast takes the property name, so a value of the wrong type can be reported
                // against the DataType property.
                set { Type = this.TryCast<AbstractConstantDBType>(value, "DataType"); }
            }

            /// <summary>
            /// Reads come from the Name property, but writes go through SetName rather than a
            /// property setter.
            /// </summary>
            string global::BridaNia.Model.IParameter.Name
            {
                get { return Name; }
                set { SetName(value); }
            }

            /// <summary>
            /// Wraps the Metadata collection on each access instead of copying it, exposing each
            /// AbstractMetadata as IMetadata.
            /// </summary>
            ISequence<IMetadata> global::BridaNia.Model.IParameter.Metadata =>
                new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, (AbstractMetadata c) => c);

            /// <summary>
            /// managedBy is passed to the factory as the only extra constructor argument.
            /// </summary>
            T global::BridaNia.Model.IParameter.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, new object[] { managedBy });

            /// <summary>
            /// Both default-value members pass straight to the inherited default value and keep no
            /// state here.
            /// </summary>
            IExpression IOutputParameter.DefaultValue => DefaultValue;

            void IOutputParameter.SetDefaultValue(string value) => SetDefaultValue(value);

            /// <summary>
            /// Writing through the interface reaches the public property setter, so any check or
            /// event on that setter also applies here.
            /// </summary>
            string IOutputParameter.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            /// <summary>
            /// Setting CreatedBy here reaches SetCreatedBy, so the newline stripping, undo record
            /// and update event all apply to interface callers as well.
            /// </summary>
            string IActivityOutputParameter.CreatedBy
            {
                get { return CreatedBy; }
                set { CreatedBy = value; }
            }

            /// <summary>
            /// nameof gives "DataType", the same name the IParameter version passes to TryCast, so
            /// a bad value is reported the same way from either interface.
            /// </summary>
            IBasicType IActivityOutputParameter.DataType
            {
                get { return Type; }
                set { Type = this.TryCast<AbstractConstantDBType>(value, nameof(IActivityOutputParameter.DataType)); }
            }

            /// <summary>
            /// Maps between two separate ActivityInputType enums by their underlying number. Enum
            /// casts do not check the value, so the two enums must keep matching numeric values or
            /// the result is an undefined member.
            /// </summary>
            ActivityInputType IActivityOutputParameter.IsCloseActivityInput 
            { 
                get
                { 
                    return (BridaNia.Model.Enumerations.ActivityInputType)ActivityInput; 
                }
                set
                {
                    ActivityInput = (BridaNia.Model.Implementation.Enumerations.ActivityInputType)value; 
                }
            }

            string IActivityOutputParameter.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime IActivityOutputParameter.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string IActivityOutputParameter.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime IActivityOutputParameter.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }

            /// <summary>
            /// Returns whatever GetTextResourcesIds produces, without caching it.
            /// </summary>
            IEnumerable<string> IActivityOutputParameter.TextResourcesIds => GetTextResourcesIds();

            IEnumerable<ITextResource> IActivityOutputParameter.TextResources
            {
                get
                {
                    // With no text-resource container, ?. yields null here, and the next line
                    // turns that null into an empty sequence.
                    IEnumerable<ITextResource> resources = this.TextResources?.Resources;
                    // With no text resources this returns an empty sequence, never null.
                    return resources ?? Enumerable.Empty<ITextResource>();
                }
            }

            /// <summary>
            /// The API culture is turned into a CultureInfo before it is forwarded, because the
            /// model's translation method takes CultureInfo.
            /// </summary>
            void IActivityOutputParameter.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            /// <summary>
            /// Forwards unchanged. Only the parameter type differs from the model method.
            /// </summary>
            void IActivityOutputParameter.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Every ActivityOutput returns the same shared kind instance, so kind-level data such
            /// as the tag name and property order is common to all of them.
            /// </summary>
            public override sealed AbstractActivityOutputKind AbstractActivityOutputKind => Variables.AbstractActivityOutputKind<ActivityOutput.Kind>.Instance;

            /// <summary>
            /// Outputs generated by events are read-only even when the base allows editing.
            /// </summary>
            public override bool IsReadOnly => base.IsReadOnly || IsEventGenerated;

            /// <summary>
            /// Casts the untyped parent. A parent that does not implement
            /// IParent&lt;ActivityOutput&gt; throws InvalidCastException, and a null parent gives
            /// null.
            /// </summary>
            public IParent<ActivityOutput> Parent => (IParent<ActivityOutput>)GetParent();

            /// <summary>
            /// Passes both the typed parent and this object, so the action can act on the child
            /// within its parent without looking the parent up again.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action) => action.Execute(Parent, this);

            /// <summary>
            /// The Visit overload is chosen at compile time from the static type ActivityOutput,
            /// which is why each sealed class has its own copy of this method. DebuggerNonUserCode
            /// lets the debugger step over it.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor) => visitor.Visit(this);

            /// <summary>
            /// OnEnter's result tells the recursive visitor whether to continue. This method
            /// returns that result unchanged.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            /// <summary>
            /// OnExit runs after the visitor has finished with this object.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            /// <summary>
            /// Appends the authorship and history descriptors after the base ones and caches the
            /// array on first use.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties =>
                properties ??= base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                {
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor
                }).ToArray();

            /// <summary>
            /// Resolves the five history properties by exact, case-sensitive name before deferring
            /// to the base.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // A null name matches none of the five names and falls through to the base lookup.
                if (name == CreatedByPropertyDescriptor.Name)
                    return CreatedByPropertyDescriptor;
                else if (name == LastModifiedByPropertyDescriptor.Name)
                    return LastModifiedByPropertyDescriptor;
                else if (name == LastModifiedDatePropertyDescriptor.Name)
                    return LastModifiedDatePropertyDescriptor;
                else if (name == LastMergedByPropertyDescriptor.Name)
                    return LastMergedByPropertyDescriptor;
                else if (name == LastMergedDatePropertyDescriptor.Name)
                    return LastMergedDatePropertyDescriptor;
                else
                    return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Accepts every type, including null, by returning its argument unchanged.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }

            #region Child Collections

            /// <summary>
            /// Setters for the history fields follow one pattern. The value is normalized first,
            /// and an unchanged value does nothing, so it records no undo step and raises no event.
            /// Otherwise, under the write lock, the undo operation is recorded before the field
            /// changes, and then the update is announced. The reason argument is accepted but
            /// unused.
            /// </summary>
            private void SetCreatedBy(string value, SetReason reason)
            {
                // An empty string becomes the normalized empty form and newlines are removed, so
                // "a\nb" is stored without its line break.
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // String != compares by value, ordinally. Setting "x" twice makes the second call
                // return here with no lock, undo step or event.
                if (_createdBy != value)
                {
                    // ExitWriteLock sits in finally, so the lock is released even if the undo
                    // record or an update handler throws.
                    EnterWriteLock();
                    try
                    {

                        // Recorded before the assignment, so the old value is still in the field
                        // when the change operation is created.
                        Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                        _createdBy = value;
                        // Raised while the lock is still held, after the field already has the new
                        // value.
                        OnPropertyUpdate(CreatedByPropertyMetadata);

                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same pattern as SetCreatedBy: normalize, compare, then lock, record
            /// undo, assign and notify.
            /// </summary>
            private void SetLastModifiedBy(string value, SetReason reason)
            {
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
            /// Dates are not normalized; any differing DateTime, including a change only in Kind,
            /// counts as a change.
            /// </summary>
            private void SetLastModifiedDate(DateTime value, SetReason reason)
            {
                // DateTime equality compares ticks only. Two values that differ only in Kind are
                // equal, so no change is recorded.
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

            /// <summary>
            /// Same pattern as SetCreatedBy, for the merge author.
            /// </summary>
            private void SetLastMergedBy(string value, SetReason reason)
            {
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

            /// <summary>
            /// Same as SetLastModifiedDate. A value differing only in Kind is ignored here as well.
            /// </summary>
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
            /// Returns the raw field, which is null until something sets it.
            /// </summary>
            public string CreatedBy
            {
                get
                {
                    return _createdBy;
                }
                // Every public setter passes SetReason.PropertyChanged, and the private setters
                // ignore the reason.
                set
                {
                    SetCreatedBy(value, SetReason.PropertyChanged);
                }
            }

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
            /// Until set, this holds default(DateTime), which is DateTime.MinValue.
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
            /// Like LastModifiedDate, this starts at DateTime.MinValue.
            /// </summary>
            public DateTime LastMergedDate
            {
                get
                {
                    return _lastMergedDate;
                }
                set
                {
                    SetLastMergedDate(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Only intermediate objects can live in a child collection, the metadata one. For any
            /// other type nothing is yielded, after the type is checked against the eSpace element
            /// selector types.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // typeof equality is exact. Only IIntermediateObject itself matches, not a type
                // that implements or extends it.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                // This is an iterator method, so the check runs only when the caller enumerates
                // the result. The method yields nothing either way.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Has the same body as GetCollectionsThatMayHaveChildrenOfType. Metadata is a direct
            /// collection of this object, so both answers are the same.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #region Metadata

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // Swapping the collection itself is recorded as an undo step. Assigning the same
                // instance records nothing.
                private set
                {
                    // This is a reference comparison on the sequence object, not a comparison of
                    // its contents.
                    if (_metadata != value)
                    {
                        // No property update is raised here. Callers such as AddChild raise the
                        // collection event themselves after the swap.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// Reorders local metadata to follow the foreign order. Only an actual reorder raises
            /// the child-moved event, and a null local collection is skipped.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base runs first, so inherited collections are reordered before the metadata
                // collection.
                base.MergeSequencesOrder();

                // Assumes the merge match pairs this with another ActivityOutput. Any other
                // foreign type throws InvalidCastException.
                var foreign = (ActivityOutput)Match.ForeignObject;

                // The match can leave this collection out of the merge. If it does, the local
                // order is kept.
                if (!Match.SkipProperty(CollectionIndex.Metadata))
                {
                    // The event is raised only when MergeOrderWith reports a reorder. If the order
                    // already matches, nothing is raised.
                    if (Metadata != null && Metadata.MergeOrderWith(foreign.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            #endregion
            #endregion

            #region Child Collections Management

            /// <summary>
            /// The order in which collections are reported is also the order used when children are
            /// listed.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                // Kind.Children lists the metadata collection first, but this list puts text
                // resources first, the same order as GetNonEmptyCollections.
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // && short-circuits, so IsAllowedIn is only asked of metadata kinds. The
                        // kind then decides whether this output may hold it.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // Returns the field directly, without creating a collection.
                        // skipUnloadedObjects plays no part for metadata.
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// During load, the metadata collection may already hold only system-structure items.
            /// Those are carried into the new collection, which gets extra capacity for them, so
            /// loaded children are added after them.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    // The feature flag sets how strict the check is. When the flag is off, the
                    // existing collection must be read-only. When it is on, a writable collection
                    // is also allowed if this index may contain system objects.
                    case CollectionIndex.Metadata:
                        //Metadata are read only
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        // If nothing is there yet, a fresh sequence is created with exactly the
                        // capacity the loader asked for.
                        if (_metadata.IsEmpty())
                        {
                            _metadata = (ISSSequence<AbstractMetadata>)Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Only system-structure items may be present before loading. They are
                            // kept rather than dropped.
                            DebugExtensions.MustBeTrue(_metadata.All((x) => { return x.FromSystemStructure; }));
                            var oldMetadata = _metadata;
                            // With capacity 4 and 2 existing items, the new sequence gets capacity
                            // 6. The 2 items go in first, and the 4 loaded ones follow them.
                            _metadata = (ISSSequence<AbstractMetadata>)Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                            _metadata.AddAll(oldMetadata);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // Reads through the Metadata property, which returns the same _metadata
                        // field that TryGetChildCollection returns.
                        return this.Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Metadata

            /// <summary>
            /// The collection is created lazily on the first child. The add runs inside the
            /// scope-cache change so cached scopes see the new child.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // isLazyLoading is passed on, so the scope-cache update can behave differently
                // while children are being lazily loaded.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // If Initialize returns the existing instance, the private setter records
                    // nothing. A new instance is recorded as an undo step.
                    this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata);
                    // AndCheckResult asserts that Add reported success, so a rejected or duplicate
                    // add is flagged by the debug check.
                    DebugExtensions.AndCheckResult(this.Metadata.Add(child));
                });
                // Notifications run outside the scope-cache change, after the child is in the
                // collection.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal, because the removal callback needs the
                // child's former position.
                int indexInParent = DebugExtensions.AndCheckResult(this.Metadata.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    // Removes by the index captured earlier rather than by value, so the position
                    // reported to OnAfterChildRemoved is the one that was actually removed.
                    this.Metadata.RemoveAt(indexInParent);
                });
                // The collection update is raised before the removal callback, which is the
                // reverse of the order in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata and its owner are passed along, so listeners can
                // tell which nested change set off this update. The ignoreChangeTracking flag is
                // passed through unchanged.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Returns the metadata collection for any child, without checking that the child
                // is actually in it.
                return MetadataCollectionMetadata;
            }

            #endregion

            #endregion
        }
    }
}
