/*
 * IfBranch is a widget node that owns one ordered sequence of top-level child widgets and connects
 * it to the model's metadata-driven collection machinery: type queries, accepted kinds, load-time
 * initialization, undo, merge ordering, and binary and XML serialization. Child additions,
 * removals and updates arrive through the explicit IParent members. These members change the
 * sequence inside a scope-cache-aware model change, then raise OnCollectionUpdate and the OnAfter
 * hooks. Moves and removals of plain widgets are forwarded to a lazily built grid layout helper.
 * Branch is true only when this instance is its parent's TrueBranch, and that choice drives the
 * icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using GoldParser;
using BridaNia.Model.Implementation;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using C5;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Model.HtmlModel;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class IfBranch : AbstractNRWebWidget, Interfaces.ITopLevelWebWidgetParent, Interfaces.IParent<AbstractTopLevelWidget>
        {
            /// <summary>
            /// Cache for the GridLayout property; null means the helper must be rebuilt on next
            /// access, which InvalidateGridLayout forces.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;

            /// <summary>
            /// Exit hook for RecursiveVisitor; passing this resolves the OnExit overload for
            /// IfBranch at compile time.
            /// </summary>
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }


            #region Parenting
            #region Collections

            /// <summary>
            /// Starts as a shared empty placeholder sequence, not a real collection; it is swapped
            /// for a real sequence by InitializeCollectionDuringLoad or by Collections.Initialize
            /// in AddChild before anything is added.
            /// </summary>
            private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();

            // ChildWidgets
            private static readonly Func<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsGetter = obj => obj._childWidgets;
            /// <summary>
            /// Getter and setter delegates handed to Undo.Operations.CreateChangeField so the undo
            /// operation can read the current field value and later write it back.
            /// </summary>
            private static readonly Action<IfBranch, ISSSequence<AbstractTopLevelWidget>> _childWidgetsSetter = (obj, val) => { obj._childWidgets = val; };
            /// <summary>
            /// Descriptor for the child widget collection; it is compared by reference in
            /// InnerOnAfterCollectionUpdate, so the same static instance must be used everywhere.
            /// The new modifier hides a base member of the same name.
            /// </summary>
            public static readonly new CollectionMetadata ChildWidgetsCollectionMetadata = new CollectionMetadata((CollectionIndex)CollectionIndex.ChildWidgets, "Widgets", false, false, true, false, false, true, false, null, "All", false, typeof(AbstractTopLevelWidgetKind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Built on first read through AbstractGridLayoutHelper.CreateInstance(this) and reused
            /// until InvalidateGridLayout clears it; the move and remove hooks read it, so they may
            /// trigger the creation.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            /// <summary>
            /// Clearing the cache makes the next GridLayout read build a fresh helper from the
            /// widget's current state instead of reusing an outdated one.
            /// </summary>
            public void InvalidateGridLayout()
            {
                gridLayout = null;
            }

            /// <summary>
            /// Lists the collections of this object that may hold objects of type Type at any
            /// depth. Matching uses exact type equality, so only the listed types match and a type
            /// derived from one of them gets nothing. Because this is an iterator, nothing runs,
            /// including the final check, until the result is enumerated.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // AbstractVariable is answered here but not in the direct variant, so such objects
                // are expected only as deeper descendants reached through ChildWidgets.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the one case that yields two collections, the inherited
                // Metadata collection first and then ChildWidgets, in that order.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only for unlisted types; after this check the iterator ends with no
                // items, so callers get an empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }


            /// <summary>
            /// Direct variant: names only the collections that can hold Type as an immediate child.
            /// The list is shorter than the one above, and IIntermediateObject maps to the Metadata
            /// collection alone rather than also to ChildWidgets.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IClientPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Unlike the indirect query, ChildWidgets is not yielded here, because
                // intermediate objects only sit directly in the Metadata collection.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Same fallthrough as the indirect query: the check runs and the result is empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The setter is private and compares references, so assigning the same sequence
            /// records no undo step. Adding to or removing from the sequence does not pass through
            /// this setter.
            /// </summary>
            public ISSSequence<AbstractTopLevelWidget> ChildWidgets
            {
                get
                {
                    return _childWidgets;
                }
                private set
                {
                    if (_childWidgets != value)
                    {
                        #region Undo
                        // The undo change is recorded before the assignment so it captures the old
                        // sequence through the getter delegate.
                        Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        #endregion
                        _childWidgets = value;
                    }
                }
            }
            /// <summary>
            /// Merge step: after the base class merges its own sequences, ChildWidgets is reordered
            /// to follow the matched foreign object's order, and ChildMoved is raised only when
            /// MergeOrderWith reports that something moved.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The explicit cast assumes the match pairs this object with another IfBranch; any
                // other type throws InvalidCastException here.
                ServiceStudio.Model.NRWebWidgets.IfBranch foreignObject = (ServiceStudio.Model.NRWebWidgets.IfBranch)Match.ForeignObject;
                #region Self

                // Skipped when the match excludes this collection or the sequence is null.
                if (!Match.SkipProperty((CollectionIndex)CollectionIndex.ChildWidgets) && ChildWidgets != null)
                {
                    if (ChildWidgets.MergeOrderWith(foreignObject.ChildWidgets))
                    {
                        OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
                #endregion
            }

            /// <summary>
            /// Fixed order in which this object exposes its child collections: text resources, then
            /// child widgets, then metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }
            #endregion
        #region Collection access


            #region Accepted kinds
            /// <summary>
            /// ChildWidgets accepts a kind only if it is an AbstractTopLevelWidgetKind and that
            /// kind's IsAllowedIn(this) agrees; every other collection index is decided by the base
            /// class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        return childKind is AbstractTopLevelWidgetKind &&
                            ((AbstractTopLevelWidgetKind)childKind).IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
                #endregion
            #region Child collections
            /// <summary>
            /// ChildWidgets returns the raw field, which can still be the empty placeholder;
            /// skipUnloadedObjects is only passed on for other indices.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                    return _childWidgets;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// Prepares ChildWidgets to receive capacity loaded items. Debug checks expect the
            /// placeholder (read-only) sequence, or, when the feature flag is on, an index that may
            /// contain system objects. An empty collection gets a new sequence of that capacity.
            /// Otherwise every existing item must come from the system structure, and they are
            /// copied into a larger sequence. For example, with 2 system widgets and capacity 5,
            /// the new sequence has capacity 7 and already holds those 2.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if (_childWidgets.IsEmpty())
                        {
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_childWidgets.All(x => x.FromSystemStructure));
                            var oldCollection = _childWidgets;
                            _childWidgets = Collections.CreateSSSequence<AbstractTopLevelWidget>(this, ChildWidgetsCollectionMetadata, capacity + oldCollection.Count);
                            _childWidgets.AddAll(oldCollection);
                        }
                        break;

                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            /// <summary>
            /// ChildWidgets.IsEmpty() is also true for the placeholder sequence, so callers need
            /// not know whether the collection was ever initialized.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.ChildWidgets:
                        return ChildWidgets.IsEmpty();
                    default:
                        {
                            return base.ChildCollectionIsEmpty(collectionIndex);
                        }
                }
            }
            #endregion
            #endregion

        #region IParent/IChildWidgets
            /// <summary>
            /// Inside the scope-cache-aware change, Collections.Initialize turns the placeholder
            /// into a real sequence; the assignment goes through the setter, so undo is recorded
            /// when the reference changes. Add is then run, and its result is checked with
            /// AndCheckResult. The after-added hook and the ChildCreated notification run after the
            /// change block.
            /// </summary>
            void Interfaces.IParent<AbstractTopLevelWidget>.AddChild(AbstractTopLevelWidget child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    ChildWidgets = Collections.Initialize<AbstractTopLevelWidget>(ChildWidgets, this, ChildWidgetsCollectionMetadata);
                    ChildWidgets.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(Model.NRWebWidgets.IfBranch.ChildWidgetsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// The index is found before removal because OnAfterChildRemoved needs the child's old
            /// position, and the grid layout uses it. AndCheckResult checks the lookup result
            /// before anything is removed. Unlike AddChild, the collection notification here comes
            /// before the after-removed hook.
            /// </summary>
            void Interfaces.IParent<AbstractTopLevelWidget>.RemoveChild(AbstractTopLevelWidget child)
            {
                int indexInParent = ChildWidgets.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ChildWidgets.RemoveAt(indexInParent);
                });

                OnCollectionUpdate(Model.NRWebWidgets.IfBranch.ChildWidgetsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child is reported as a ChildUpdated update of ChildWidgets,
            /// passing on the original metadata, its owner and the change-tracking flag, and then
            /// the after-updated hook runs.
            /// </summary>
            void Interfaces.IParent<AbstractTopLevelWidget>.OnChildUpdate(AbstractTopLevelWidget child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(Model.NRWebWidgets.IfBranch.ChildWidgetsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Returns ChildWidgets metadata for any child, since this is the only collection
            /// holding top-level widgets.
            /// </summary>
            CollectionMetadata Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollectionMetadata(AbstractTopLevelWidget child)
            {
                return Model.NRWebWidgets.IfBranch.ChildWidgetsCollectionMetadata;
            }

            /// <summary>
            /// Returns ChildWidgets for every child without checking that the child is actually in
            /// it.
            /// </summary>
            ISSCollection<AbstractTopLevelWidget> Interfaces.IParent<AbstractTopLevelWidget>.GetChildCollection(AbstractTopLevelWidget child)
            {
                return ChildWidgets;
            }

            /// <summary>
            /// Any AbstractTopLevelWidgetKind, including subclasses since this uses is, maps to
            /// ChildWidgets; other kinds are resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractTopLevelWidgetKind)
                {
                    return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    return base.GetChildCollectionMetadataForKind(kind);
                }
            }
            #endregion
            #region Creation/Destruction
            /// <summary>
            /// Convenience constructor for an If parent; it casts the parent to
            /// IParent&lt;IfBranch&gt; and chains to the general constructor.
            /// </summary>
            public IfBranch(NRWebWidgets.If parent)
                : this((Model.Interfaces.IParent<NRWebWidgets.IfBranch>)parent)
            {
            }

            /// <summary>
            /// Creation path for a new branch: the sequence starts as the placeholder, and
            /// OnAfterInit runs under the write lock, which the finally block releases even if
            /// initialization throws.
            /// </summary>
            public IfBranch(ServiceStudio.Model.Interfaces.IParent<IfBranch> parent) : base(parent.AsAbstractObject)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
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
            /// Key-based construction only sets the placeholder; unlike the public constructor it
            /// neither takes the write lock nor calls OnAfterInit.
            /// </summary>
            private IfBranch(ObjectKey key): base (key)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
            }
            
            /// <summary>
            /// Undo restore path: the child sequence is read after the base fields, so the read
            /// order must match the writer. A null read is replaced by the placeholder so
            /// ChildWidgets is never null afterwards.
            /// </summary>
            public IfBranch(Undo.IUndoDeserializer reader):base(reader)
            {
                _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                reader.Read(out _childWidgets);
                if (this._childWidgets == null)
                {
                    _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                }
            }
            #endregion
            #region Serialization


            /// <summary>
            /// Base fields are written first, and ChildWidgets follows only if the writer asks for
            /// that collection; the order must mirror the undo deserializing constructor.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(ChildWidgetsCollectionMetadata))
                {
                    writer.Write(ChildWidgets);
                }
            }

            /// <summary>
            /// XML load: after the base children, the loader fills ChildWidgets by collection index
            /// when it decides that collection should be loaded.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ChildWidgetsCollectionMetadata))
                {
                    loader.LoadChildren(this, (CollectionIndex)CollectionIndex.ChildWidgets);
                }
            }

            /// <summary>
            /// XML save writes ChildWidgets together with its count, after the base children and
            /// only if the saver wants this collection for this object.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ChildWidgetsCollectionMetadata))
                {
                    saver.SaveChildren(this, ChildWidgetsCollectionMetadata, ChildWidgets, ChildWidgets.Count);
                }
            }

            #endregion
            #endregion
            /// <summary>
            /// Dispatches through the IIfBranch interface so the visitor's interface-typed Visit
            /// overload is chosen.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((Interfaces.NRWebWidgetInterfaces.IIfBranch)this);
            }

            /// <summary>
            /// Enter hook for widget visitors; the cast selects the IIfBranch overload, and the
            /// returned VisitorResult is passed back to the caller.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((Interfaces.NRWebWidgetInterfaces.IIfBranch)this);
            }

            /// <summary>
            /// Exit counterpart of the enter hook above, using the same interface cast.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((Interfaces.NRWebWidgetInterfaces.IIfBranch)this);
            }

        }
    }
}
namespace ServiceStudio.Model
{
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System.Collections.Generic;

    namespace Interfaces
    {
        public static partial class NRWebWidgetInterfaces
        {
            /// <summary>
            /// Public interface of an if branch that combines the if-branch, HTML element and NR
            /// web widget contracts; the visitor hooks above cast to it.
            /// </summary>
            [ForESpaceElementSelector("If Branch", "NRWebWidgets")]
            public interface IIfBranch
                : IIfBranchWidget
                , IHtmlElementWidget
                , IAbstractNRWebWidget
            {
            }
        }
    }

    public static partial class NRWebWidgets
    {
        public sealed partial class IfBranch
            : NRWebWidgetInterfaces.IIfBranch
            , IExpandableWidget
            , IWidgetThatCanHandleDrop
        {
            /// <summary>
            /// Per-instance cache of this class's own property descriptors, filled by
            /// SpecificPropertyCollection.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static and shared by all instances; in this code it is only ever created empty
            /// inside PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Per-instance merged list of inherited and specific descriptors, built once by
            /// PropertyCollection.
            /// </summary>
            private List<IPropertyDescriptor> propertyCollection;
            #region ICustomElement
            #region Attributes
            /// <summary>
            /// Rendered as a div element.
            /// </summary>
            public string HtmlTag
            {
                get
                {
                    return "div";
                }
            }
            #endregion

            #region Styles

            // Nothing to do here, the current implementation is done via the tree.

            #region Tree Dependents Styles
            public void GetCssPropertiesFromWidgetProperties(
                CssPropertyDictionary dictionary)
            {
            }
            #endregion

            #endregion
            #endregion ICustomElement
            #region Widget Tree Dependents Styles

            /// <summary>
            /// Contributes no inherited CSS properties; the dictionary is left as received.
            /// </summary>
            public void GetInheritedCssPropertiesFromWidgetProperties(
                    CssPropertyDictionary dictionary)
            {
            }
            #endregion

            #region Tree dependencies
            /// <summary>
            /// After the base handling, the grid layout learns of the move only for children that
            /// are widgets and not grid-child widgets, using the old and new indices.
            /// </summary>
            internal override void OnAfterChildMoved(AbstractObject child, int oldIndexInParent, int newIndexInParent)
            {
                base.OnAfterChildMoved(child, oldIndexInParent, newIndexInParent);

                if (child is ServiceStudio.Model.Interfaces.IWidget &&
                    !(child is ServiceStudio.Model.Interfaces.IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetMoved(oldIndexInParent, newIndexInParent);
                }
            }

            /// <summary>
            /// Same filter as moves: only non-grid-child widgets update the grid layout, which
            /// receives the index the child had before removal.
            /// </summary>
            protected override void OnAfterChildRemoved(AbstractObject child, int oldIndexInParent)
            {
                base.OnAfterChildRemoved(child, oldIndexInParent);

                if (child is ServiceStudio.Model.Interfaces.IWidget &&
                    !(child is ServiceStudio.Model.Interfaces.IGridChildWidget))
                {
                    GridLayout.OnAfterChildWidgetRemoved(oldIndexInParent);
                }
            }
            #endregion

            /// <summary>
            /// Reference comparison with the static metadata means only ChildWidgets changes call
            /// OnWidgetCollectionUpdated, and they pass the update reason on.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);

                if (ReferenceEquals(collection, ChildWidgetsCollectionMetadata))
                {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }

            #region Scoping
            /// <summary>
            /// Scope lookups treat this branch through a dedicated IfBranchScopeEntry bound to the
            /// given parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new NRWebWidgets.IfBranch.IfBranchScopeEntry(parent, context, this);
            }

            /// <summary>
            /// The top-level scope cache for this object is an IfBranchScopeCache built around this
            /// instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new NRWebWidgets.IfBranch.IfBranchScopeCache(this);
            }
            #endregion
            #region Properties

            /// <summary>
            /// Built once per instance; it holds a single descriptor that exposes ChildWidgets as a
            /// children wrapper.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (this.specificProperties == null)
                    {
                        this.specificProperties = new List<IPropertyDescriptor>() 
                        {
                              new ChildrenWrapperPropertyDescriptor((CollectionIndex)CollectionIndex.ChildWidgets, "ChildWidgets"),
                        };
                    }
                    return this.specificProperties;
                }
            }

            /// <summary>
            /// The lock on the type object serializes this getter across all instances. The first
            /// call per instance joins the shared inherited list with the specific list, applies
            /// CustomizePropertiesOrder, and caches the result, so later changes to either source
            /// list are not reflected.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(NRWebWidgets.IfBranch))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (this.propertyCollection == null)
                        {
                            this.propertyCollection = new List<IPropertyDescriptor>();
                            this.propertyCollection.AddRange(inheritedProperties);
                            this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(this.propertyCollection);
                        }

                        return this.propertyCollection;
                    }
                }
            }
            #endregion Properties

            #region IIfBranchWidget
            /// <summary>
            /// True only when this exact instance is the parent's TrueBranch; any other branch,
            /// such as the false one, yields false.
            /// </summary>
            public bool Branch
            {
                get
                {
                    return this == Parent.TrueBranch;
                }
            }
            ServiceStudio.Model.Interfaces.IIfWidget
                    ServiceStudio.Model.Interfaces.IIfBranchWidget.Parent
            {
                get
                {
                    return Parent;
                }
            }
            /// <summary>
            /// Empty when ChildWidgets has no items, which includes the never-initialized
            /// placeholder.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IIfBranchWidget.IsEmpty
            {
                get
                {
                    return this.ChildWidgets.IsEmpty();
                }
            }

            /// <summary>
            /// The branch flag picks the icon: the True icon when Branch is true, otherwise the
            /// False icon.
            /// </summary>
            public override global::ServiceStudio.Model.Icon Icon
            {
                get
                {
                    if (!Branch)
                    {
                        return "ServiceStudio.Framework/Images/False.ico".ToIcon();
                    }
                    return "ServiceStudio.Framework/Images/True.ico".ToIcon();
                }
            }
            #endregion /IIfBranchWidget

            #region IExpandableWidget
            /// <summary>
            /// Delegates to the IsExpanded extension for this widget.
            /// </summary>
            bool ServiceStudio.Model.Interfaces.IExpandableWidget.IsExpanded
            {
                get
                {
                    return this.IsExpanded();
                }
            }
            /// <summary>
            /// The parent widget owns the design-mode expansion state for this branch.
            /// </summary>
            IWidgetWithDesignMode ServiceStudio.Model.Interfaces.IExpandableWidget.ExpandingOwner
            {
                get
                {
                    return Parent;
                }
            }
            #endregion

            #region DnD
            /// <summary>
            /// A branch always accepts drops inside itself.
            /// </summary>
            public override bool CanDropInside()
            {
                return true;
            }
            #endregion

            #region IWidgetThatCanHandleDrop
            /// <summary>
            /// Reports the drop as Handled and returns a null result for every call, whatever the
            /// parameters or target.
            /// </summary>
            DragDrop.DropResult Interfaces.IWidgetThatCanHandleDrop.TryHandleDrop(
                DragDrop.DropParameters dropParameters,
                AbstractWidget realDropTarget,
                out DragDrop.DropHandleType handleType)
            {
                handleType = DragDrop.DropHandleType.Handled;
                return null;
            }
            #endregion
        }
    }
}
