/*
 * Models two reference widgets of a records table inside the static WebWidgets container: a data
 * row that owns an ordered sequence of data cells, and a header cell that sits under a header row.
 * The row keeps its cells in a private sequence field that starts out empty and is reassigned
 * through Collections.Initialize before each add, or rebuilt when a load sizes it. Writes through
 * the Cells setter are recorded with Operations so they can be undone. Loading, saving, merging,
 * change notification, kind lookup and type-keyed queries all identify the cells through the one
 * static CellsCollectionMetadata, so the collection index, that metadata and the field must stay
 * in step. Each type has a nested Kind that limits its parent kind, creates instances by key and
 * lists its child collections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
using IIfWidget = ServiceStudio.Model.Interfaces.IIfWidget;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        #region A.1

        public sealed partial class ReferenceTableRecordsDataRow : AbstractReferenceTableRecordsRow, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ITableRecordsDataRow, IParent<ReferenceTableRecordsDataCell>, IWidgetSignature, IAbstractRow
        {
            /// <summary>
            /// Static getter and setter delegates for the _cells field, handed to
            /// Operations.CreateChangeField by the Cells setter so the change machinery can read
            /// the old value and write a value back into any row instance. One pair serves every
            /// row because the instance is passed in as an argument.
            /// </summary>
            private static readonly Func<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>> _cellsGetter;
            private static readonly Action<ReferenceTableRecordsDataRow, ISSSequence<ReferenceTableRecordsDataCell>> _cellsSetter;
            /// <summary>
            /// Metadata for the Cells collection, built once in the static constructor. It is the
            /// value compared in serialization checks, merge skipping, collection-update
            /// notifications, kind-to-collection lookup and every type-keyed query, so each of
            /// these depends on this single instance.
            /// </summary>
            public static readonly CollectionMetadata CellsCollectionMetadata;
            /// <summary>
            /// Per-type descriptor caches shared by every row instance. specificProperties is built
            /// lazily by SpecificPropertyCollection; inheritedProperties and propertyCollection are
            /// built under the type lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// When TextResources is null, an empty sequence is returned instead, so signature
            /// consumers never have to null-check. The two translation members convert the Culture
            /// to a CultureInfo or forward the id and behavior to the row's own translation
            /// methods.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }

            /// <summary>
            /// OfType filters rather than casts, so a cell that does not implement
            /// ICellWidgetSignature is silently left out instead of causing an exception during
            /// enumeration.
            /// </summary>
            IEnumerable<ICellWidgetSignature> IRowWidgetSignature.Cells { get { return Cells.OfType<ICellWidgetSignature>(); } }

            /// <summary>
            /// Extended properties go through the same OfType filter, so only those implementing
            /// IExtendedPropertySignature reach signature consumers.
            /// </summary>
            IEnumerable<IExtendedPropertySignature> IRowWidgetSignature.ExtendedProperties { get { return this.ExtendedProperties.OfType<IExtendedPropertySignature>(); } }


            /****** Constructors *******/
            static ReferenceTableRecordsDataRow()
            {
                // The lambdas take the row as a parameter, which is what lets the static delegates
                // reach the private instance field of any row.
                _cellsGetter = obj => obj._cells;
                _cellsSetter = (obj, val) => { obj._cells = val; };
                // The arguments are positional. Here only the Cells index, the "Cells" name and
                // the cell Kind type can be read directly; what the boolean flags mean is defined
                // by CollectionMetadata. Reordering them changes how every consumer of this
                // metadata treats the collection.
                CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceTableRecordsDataCell.Kind), false, false, false, false, false, false, false, false, false, false);
            }

            /// <summary>
            /// Convenience overload that views the table as IParent of rows and delegates to the
            /// general constructor.
            /// </summary>
            public ReferenceTableRecordsDataRow(ReferenceTableRecords parent) : this((IParent<ReferenceTableRecordsDataRow>)parent) { }

            /// <summary>
            /// Construction path for newly created rows. The base receives the parent's
            /// AbstractObject view, and initialization then finishes under the row's write lock.
            /// </summary>
            public ReferenceTableRecordsDataRow(IParent<ReferenceTableRecordsDataRow> parent) : base(parent.AsAbstractObject)
            {
                // OnAfterInit runs while the write lock is held. The finally block releases the
                // lock even if OnAfterInit throws, so a failed initialization does not leave the
                // row locked.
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
            /// Key-only constructor used by both Kind factories for loading and merging. It does
            /// not run OnAfterInit and leaves _cells at its field initializer, an empty sequence;
            /// the cells are filled later through InitializeCollectionDuringLoad and AddChild.
            /// </summary>
            private ReferenceTableRecordsDataRow(ObjectKey key) : base(key) { }

            /// <summary>
            /// Rebuilds a row from an undo stream. The base reads its own state first and the cell
            /// sequence is read afterwards, so the order of reads here must match the order in
            /// which the stream was written.
            /// </summary>
            public ReferenceTableRecordsDataRow(IUndoDeserializer reader) : base(reader)
            {
                reader.Read<ISSSequence<ReferenceTableRecordsDataCell>>(out _cells);
                // A null sequence coming from the stream is replaced by an empty one. This keeps
                // the invariant that Cells is never null, which SaveChildren (Cells.Count),
                // IsEmpty and the IParent members depend on.
                if (_cells == null)
                {
                    _cells = Collections.EmptySequence<ReferenceTableRecordsDataCell>();
                }
            }

            /****** Kind *******/
            public override sealed AbstractReferenceTableRecordsRowKind AbstractReferenceTableRecordsRowKind { get { return AbstractReferenceTableRecordsRowKind<Kind>.Instance; } }

            /****** Parent *******/
            new public ReferenceTableRecords Parent { get { return (ReferenceTableRecords)GetParent(); } }

            /// <summary>
            /// Hands the action both the typed parent table and this row, so the action can run
            /// logic that depends on the concrete parent and child pair.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action)
            {
                action.Execute<ReferenceTableRecordsDataRow>(Parent, this);
            }

            /****** Serialization *******/
            #region IXmlSerializable Methods

            public override void Serialize(IBinarySerializer writer)
            {
                // Base state is written first, and the cells are written only when the writer
                // agrees for this metadata. Anything that reads this output has to expect the
                // cells after the base data, and only when they were written.
                base.Serialize(writer);
                if (writer.ShouldSerialize(CellsCollectionMetadata))
                {
                    writer.Write<ReferenceTableRecordsDataCell>(Cells);
                }
            }

            /// <summary>
            /// XML loading: the base children are loaded first, then the Cells collection is loaded
            /// by index, but only if the loader accepts this metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(CellsCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Cells);
                }
            }

            /// <summary>
            /// Passes both the sequence and its Count to the saver, so Cells must be non-null here.
            /// The constructors and the field initializer guarantee that.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, CellsCollectionMetadata))
                {
                    saver.SaveChildren<ReferenceTableRecordsDataCell>(this, CellsCollectionMetadata, Cells, Cells.Count);
                }
            }

            #endregion // IXmlSerializable Methods

            /****** VisitorPattern *******/
            #region VisitorPattern

            #region Visitor.Accept

            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                // Double dispatch: because this is the concrete row type, the compiler selects the
                // Visit overload for ReferenceTableRecordsDataRow.
                visitor.Visit(this);
            }

            /// <summary>
            /// Widget visitors receive the row only through ITableRecordsDataRow, so a widget
            /// visitor needs no overload for the concrete model class.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed void Accept(WidgetVisitor visitor)
            {
                visitor.Visit((ITableRecordsDataRow)this);
            }

            #endregion // Visitor.Accept

            #region RecursiveVisitor.Accept

            /// <summary>
            /// Entry hook for recursive traversal. The visitor's VisitorResult is returned
            /// unchanged, so the visitor alone decides whether the walk descends into the cells.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit hook paired with the entry hook above. It runs after the children have been
            /// visited.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// The widget-visitor hooks use the same interface cast as Accept(WidgetVisitor).
            /// Unlike the hooks above, they carry no DebuggerNonUserCode attribute, so a debugger
            /// will step into them.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((ITableRecordsDataRow)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((ITableRecordsDataRow)this);
            }

            #endregion // RecursiveVisitor.Accept

            #endregion // VisitorPattern

            #region IMergeableObject

            /// <summary>
            /// Answers which of this row's collections could contain an element of Type at any
            /// depth. The first matching branch yields its collections and stops. Only
            /// IIntermediateObject and IReferenceElement also yield ExtendedProperties, ahead of
            /// Cells. For example, Type = IWidget yields only Cells, while Type = IReferenceElement
            /// yields ExtendedProperties and then Cells.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                // This is one of the two types for which extended properties can hold matches as
                // well as cells, so both collections are yielded.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched. The type is passed to the selector check
                // and the sequence then ends with nothing yielded.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower variant that covers only immediate children. It is not the same table as
            /// the deep variant: IIntermediateObject yields only ExtendedProperties here, and types
            /// such as IIfWidget or IInlineExpressionWidget fall through to the check and yield
            /// nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return CellsCollectionMetadata;
                    yield break;
                }

                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// During a merge, the base reorders its own sequences first. Then the cells are
            /// reordered to follow the matched foreign row's order. A ChildMoved notification is
            /// raised only when MergeOrderWith reports a change. This step is skipped when the
            /// match marks Cells to be skipped or when Cells is null. The cast assumes the foreign
            /// object is also a ReferenceTableRecordsDataRow and throws otherwise.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                var foreignRow = (ReferenceTableRecordsDataRow)Match.ForeignObject;
                if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Cells) && Cells != null && SSCollectionsExtensions.MergeOrderWith(Cells, foreignRow.Cells))
                {
                    OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            #endregion IMergeableObject

            /****** Children *******/
            public ISSSequence<ReferenceTableRecordsDataCell> Cells
            {
                // Returns the live sequence itself, not a copy, so callers see later adds and
                // removals.
                get { return _cells; }
                // Private setter. Nothing happens when the same reference is assigned. Otherwise
                // the old value is first recorded with CreateChangeField and then replaced, so
                // each reference change to the sequence can be undone.
                private set
                {
                    if (_cells != value)
                    {
                        Operations.CreateChangeField(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }

            /// <summary>
            /// Lists every child collection of an instance in a fixed order: text resources, then
            /// cells, then extended properties.
            /// </summary>
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// The Cells collection accepts only the data-cell kind, and only when that kind also
            /// allows this row as its parent. For example, offering the header-cell kind for Cells
            /// returns false. Other collection indices are decided by the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    return childKind == AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsDataCell.Kind>.Instance && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the raw field for Cells, whatever the value of skipUnloadedObjects.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    return _cells;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares _cells before a load adds up to capacity children. The check requires the
            /// current sequence to be read-only; when the feature flag is on, it also accepts a
            /// collection that may contain system objects. An empty sequence is simply replaced by
            /// a new one sized to capacity. Otherwise every existing cell must come from the system
            /// structure; those cells are copied to the front of a larger sequence. Example: 2
            /// system cells with capacity 5 give a sequence sized 7 that starts with those 2.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_cells.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_cells.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // Fast path: with nothing to keep, a fresh owned sequence is created. The
                    // early return skips the system-cell checks below.
                    if (Collections.IsEmpty<ReferenceTableRecordsDataCell>(_cells))
                    {
                        _cells = Collections.CreateSSSequence<ReferenceTableRecordsDataCell>(this, CellsCollectionMetadata, capacity);
                        return;
                    }
                    // Only system-structure cells may already be present at load time. Keeping
                    // them in systemCells before replacing the field is what lets them be added
                    // back.
                    DebugExtensions.MustBeTrue(_cells.All(x => x.FromSystemStructure));
                    var systemCells = _cells;
                    _cells = Collections.CreateSSSequence<ReferenceTableRecordsDataCell>(this, CellsCollectionMetadata, capacity + systemCells.Count);
                    _cells.AddAll(systemCells);
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Emptiness is tested on the Cells sequence through Collections.IsEmpty. Any other
            /// index is answered by the base.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    return Collections.IsEmpty<ReferenceTableRecordsDataCell>(Cells);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adding a cell happens inside DoModelChangeAffectingScopeCaches, which receives
            /// isLazyLoading. Cells is reassigned from Collections.Initialize through the setter,
            /// so a replaced sequence is recorded for undo. AndCheckResult then checks that Add
            /// returned true. The child-added hook and the ChildCreated notification run only after
            /// the change block has finished.
            /// </summary>
            void IParent<ReferenceTableRecordsDataCell>.AddChild(ReferenceTableRecordsDataCell child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Cells = Collections.Initialize(Cells, this, CellsCollectionMetadata, null);
                    DebugExtensions.AndCheckResult(((C5.IList<ReferenceTableRecordsDataCell>)Cells).Add(child));
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// The cell's index is taken before removal and later passed to OnAfterChildRemoved, so
            /// handlers know the position the cell held. The order here is the reverse of AddChild:
            /// the ChildDeleted notification fires before the removal hook. The change block always
            /// passes false for lazy loading.
            /// </summary>
            void IParent<ReferenceTableRecordsDataCell>.RemoveChild(ReferenceTableRecordsDataCell child)
            {
                int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ReferenceTableRecordsDataCell>)Cells).IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ((C5.IList<ReferenceTableRecordsDataCell>)Cells).RemoveAt(indexInParent);
                });
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A cell's own change is reported upward as a ChildUpdated update of Cells. The
            /// original metadata, owner and change-tracking flag are passed on unchanged, and the
            /// per-child hook runs after that notification.
            /// </summary>
            void IParent<ReferenceTableRecordsDataCell>.OnChildUpdate(ReferenceTableRecordsDataCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every child of this type lives in Cells, so the child argument is never examined,
            /// here or in GetChildCollection.
            /// </summary>
            CollectionMetadata IParent<ReferenceTableRecordsDataCell>.GetChildCollectionMetadata(ReferenceTableRecordsDataCell child)
            {
                return CellsCollectionMetadata;
            }

            ISSCollection<ReferenceTableRecordsDataCell> IParent<ReferenceTableRecordsDataCell>.GetChildCollection(ReferenceTableRecordsDataCell child)
            {
                return Cells;
            }

            /// <summary>
            /// Maps the data-cell kind to Cells and leaves every other kind to the base. It follows
            /// the same rule as AcceptsKindInCollection.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractReferenceTableRecordsCellKind<ReferenceTableRecordsDataCell.Kind>.Instance)
                {
                    return CellsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /****** Html *******/
            [DebuggerNonUserCode]
            public override string[] CssClasses
            {
                // A data row contributes no CSS classes, and the getter returns an empty array.
                [DebuggerNonUserCode]
                get { return EmptyArray<string>.Instance; }
            }

            /// <summary>
            /// After the base has handled the update, only changes to Cells are also passed to the
            /// widget-level handler. Changes to any other collection stop at the base.
            /// </summary>
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                if (collection == CellsCollectionMetadata)
                {
                    WidgetExtensions.OnWidgetCollectionUpdated(this, reason);
                }
            }

            /****** Scope *******/
            public override sealed ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call builds a new scope entry that wraps this row under the given parent
                // entry and context.
                return new ReferenceTableRecordsDataRowScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the row-specific cache type. That cache adds nothing beyond the base
            /// entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceTableRecordsDataRowScopeCache(this);
            }

            /****** Properties *******/
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                // Built lazily on first use, without a lock of its own. PropertyCollection reads
                // it while holding the type lock.
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor> { new ChildrenWrapperPropertyDescriptor(CollectionIndex.Cells, "Cells") };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locks on the Type object, so all rows on all threads share one lock while the list
            /// is built once. inheritedProperties is created empty and nothing here fills it, so
            /// the result is the Cells descriptor after CustomizePropertiesOrder has run.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(ReferenceTableRecordsDataRow))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Uses Cast, not OfType, so every cell must implement IAbstractCell. Otherwise
            /// enumeration throws InvalidCastException instead of skipping the cell.
            /// </summary>
            IEnumerable<IAbstractCell> IAbstractRow.Cells { get { return Cells.Cast<IAbstractCell>(); } }

            /// <summary>
            /// A row counts as empty when it has no cells. Extended properties and text resources
            /// do not affect this.
            /// </summary>
            bool ITableRecordsDataRow.IsEmpty { get { return Collections.IsEmpty<ReferenceTableRecordsDataCell>(Cells); } }

            #region Kind class
            public sealed partial class Kind : AbstractReferenceTableRecordsRowKind<Kind> {
                /// <summary>
                /// Tag name and display names for this kind. DisplayName and DocName both return
                /// "Row".
                /// </summary>
                public override String TagName { get { return "WebWidgets.ReferenceTableRecordsDataRow"; } }
                public override String DisplayName { get { return "Row"; } }
                /// <summary>
                /// Both factories use the key-only constructor. Rows created by loading or by
                /// merging therefore skip OnAfterInit and start with an empty cell sequence.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceTableRecordsDataRow(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                    return new ReferenceTableRecordsDataRow(key);
                }

                #region Filters
                /// <summary>
                /// A row is allowed only directly under the ReferenceTableRecords table kind, and
                /// only when the base rules also pass.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.BaseIsAllowedInKind(parentKind) &&
                        (parentKind == WebWidgets.AbstractReferenceTableKind<WebWidgets.ReferenceTableRecords.Kind>.Instance);
                }
                #endregion

                public override String DocName { get { return "Row"; } }
                public override SoftwareUnitClass SoftwareUnitClass { get { return ((SoftwareUnitClass.WebWidgets_ReferenceTableRecordsDataCell)); } }
                /// <summary>
                /// The only property this kind lists is the custom style.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return  Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    }
                }
                /// <summary>
                /// No runtime properties are declared, and the getter returns an empty sequence.
                /// </summary>
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<String, Boolean, String>>();
                    }
                }
                #pragma warning restore 162
                /// <summary>
                /// The kind lists extended properties before cells and leaves out text resources.
                /// The instance-level ChildCollections uses a different order, so the two lists
                /// should not be compared position by position.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return CellsCollectionMetadata;
                    }
                }
        }

        #endregion


            /// <summary>
            /// Scope cache for a row. AddEntries defers entirely to the base, and Owner only
            /// narrows the type of the stored owner with a cast.
            /// </summary>
            private class ReferenceTableRecordsDataRowScopeCache : WebWidgets.AbstractReferenceTableRecordsRow.AbstractReferenceTableRecordsRowScopeCache {
                private new ReferenceTableRecordsDataRow Owner {
                    get { return ((ReferenceTableRecordsDataRow)this.owner); }
                }
                public ReferenceTableRecordsDataRowScopeCache(ReferenceTableRecordsDataRow owner) : base(owner) {}
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Scope entry for a row. It passes everything to the base and only gives a typed Owner
            /// through a cast.
            /// </summary>
            private class ReferenceTableRecordsDataRowScopeEntry : WebWidgets.AbstractReferenceTableRecordsRow.AbstractReferenceTableRecordsRowScopeEntry {
                private new ReferenceTableRecordsDataRow Owner {
                    get { return ((ReferenceTableRecordsDataRow)this.OwnerObject); }
                }
                public ReferenceTableRecordsDataRowScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRecordsDataRow owner) : base(parent, context, owner) { }
            }

            /// <summary>
            /// The initializer ensures Cells is non-null from construction onward, which the
            /// key-only constructor relies on. The empty sequence is swapped for a writable one by
            /// InitializeCollectionDuringLoad or by Collections.Initialize in AddChild.
            /// </summary>
            private ISSSequence<WebWidgets.ReferenceTableRecordsDataCell> _cells = Collections.EmptySequence<WebWidgets.ReferenceTableRecordsDataCell>();
            #region ExpressionReferenceableProperties
            /// <summary>
            /// Uses the same type-to-collection table as GetCollectionsThatMayHaveChildrenOfType,
            /// but names extended properties through AbstractReferenceRow. Example: TElement =
            /// ReferenceImage yields only Cells, and an unlisted type yields nothing once the check
            /// has run.
            /// </summary>
            public override IEnumerable<CollectionMetadata> ExpressionReferenceableProperties<TElement>() {
                    if (typeof(TElement) == typeof(AbstractWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(ICustomObject))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IHtmlElementWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IIfWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IInlineExpressionWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IIntermediateObject))
                    {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IObjectWithDefaultValue))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IObjectWithPropertiesReferedByName))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IObjectWithWritableName))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IPlaceholderWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IReferedByName))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IReferenceElement))
                    {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IServerPlaceholderWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IServerWebBlockInstanceWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(ISignatureVisibleReferenceElement))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IUserVisibleReferenceElement))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWatchable))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWebBlockInstanceWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IAbstractTable))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(AbstractReferenceWebBlockInstance))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(ReferenceImage))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(ReferencePlaceholder))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
                    yield break;
            }

            /// <summary>
            /// Public counterpart of the direct-children query with an identical table.
            /// IReferenceElement yields ExtendedProperties then Cells, and IIntermediateObject
            /// yields only ExtendedProperties.
            /// </summary>
            public IEnumerable<CollectionMetadata> DirectChildCollectionsOfType<TElement>() {
                    if (typeof(TElement) == typeof(AbstractWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IHtmlElementWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IIntermediateObject))
                    {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IReferenceElement))
                    {
                        yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWatchable))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWidget))
                    {
                        yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                        yield break;
                    }
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
                    yield break;
            }

            /// <summary>
            /// Same three collections, in the same order, as ChildCollections.
            /// </summary>
            public IEnumerable<CollectionMetadata> AllChildCollections {
                get {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgets.ReferenceTableRecordsDataRow.CellsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                }
            }
        #endregion
        }

        public sealed partial class ReferenceTableRecordsHeaderCell : AbstractReferenceTableRecordsCell, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ITableRecordsHeaderCell, IWidgetSignature
        {
            /// <summary>
            /// Same translation forwarding as on the row. A null TextResources becomes an empty
            /// sequence.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); } }
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) { this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) { this.CreateOrUpdateTranslationBehavior(id, behavior); }
            /// <summary>
            /// Signature view of the cell. Column span and height pass straight through,
            /// StyleClasses is taken from Style, and the vertical alignment is cast between the two
            /// enums, which assumes their underlying values line up.
            /// </summary>
            int? ICellWidgetSignature.ColumnSpan { get { return ColumnSpan; } }
            string ICellWidgetSignature.Height { get { return Height; } }
            string ICellWidgetSignature.StyleClasses { get { return Style; } }
            VerticalAlignment ICellWidgetSignature.VerticalAlignment { get { return (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment; } }
            IEnumerable<IExtendedPropertySignature> ICellWidgetSignature.ExtendedProperties { get { return this.ExtendedProperties.OfType<IExtendedPropertySignature>(); } }
            /// <summary>
            /// Child widgets are filtered with OfType, so any widget that is not an
            /// IWebWidgetSignature is left out.
            /// </summary>
            IEnumerable<IWebWidgetSignature> ICellWidgetSignature.Widgets { get { return ChildWidgets.OfType<IWebWidgetSignature>(); } }

            /****** Kind *******/
            public override sealed AbstractReferenceTableRecordsCellKind AbstractReferenceTableRecordsCellKind { get { return AbstractReferenceTableRecordsCellKind<Kind>.Instance; } }

            /****** Parent *******/
            new public ReferenceTableRecordsHeaderRow Parent { get { return (ReferenceTableRecordsHeaderRow)GetParent(); } }

            /// <summary>
            /// Parent casts the stored parent to ReferenceTableRecordsHeaderRow and throws if it is
            /// any other type. The action receives that typed header row and this cell.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action)
            {
                action.Execute<ReferenceTableRecordsHeaderCell>(Parent, this);
            }

            /****** VisitorPattern *******/
            #region VisitorPattern

            #region Visitor.Accept

            [DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                // Double dispatch that selects the Visit overload for
                // ReferenceTableRecordsHeaderCell. No WidgetVisitor override appears in this type.
                visitor.Visit(this);
            }

            #endregion // Visitor.Accept

            #region RecursiveVisitor.Accept

            /// <summary>
            /// Recursive entry hook. The visitor's result is returned as-is, so the visitor decides
            /// whether to enter the cell's children.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Recursive exit hook, run after this cell's children have been visited.
            /// </summary>
            [DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion // RecursiveVisitor.Accept

            #endregion // VisitorPattern

            #region Kind class
            public sealed partial class Kind : AbstractReferenceTableRecordsCellKind<Kind> {
                public override String TagName { get { return "WebWidgets.ReferenceTableRecordsHeaderCell"; } }
                /// <summary>
                /// Only the loader factory is overridden here. Unlike the row kind, this kind has
                /// no CreateInstanceOnMerge override, so merge creation is left to the base kind.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                    return new ReferenceTableRecordsHeaderCell(key);
                }

                #region Filters
                /// <summary>
                /// A header cell is allowed only under the header-row kind, and only when the base
                /// rules also pass.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                    return base.BaseIsAllowedInKind(parentKind) &&
                        (parentKind == WebWidgets.AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsHeaderRow.Kind>.Instance);
                }
                #endregion
                public override SoftwareUnitClass SoftwareUnitClass { get { return ((SoftwareUnitClass.WebWidgets_ReferenceListRecords)); } }
                /// <summary>
                /// Like the row kind, the only property listed is the custom style, and the runtime
                /// property list is empty.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return  Pair.Create(CustomStylePropertyDescriptor, CustomStylePropertyMetadata);
                    }
                }
                public override IEnumerable<Triplet<String, Boolean, String>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<Triplet<String, Boolean, String>>();
                    }
                }
                #pragma warning restore 162
                /// <summary>
                /// Lists child widgets first, then extended properties, both taken from
                /// AbstractReferenceCell.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    }
                }
        }

        #endregion


            /// <summary>
            /// Scope cache for a header cell. It adds no entries of its own, and Owner only narrows
            /// the type of the stored owner with a cast.
            /// </summary>
            private class ReferenceTableRecordsHeaderCellScopeCache : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeCache {
                private new ReferenceTableRecordsHeaderCell Owner {
                    get { return ((ReferenceTableRecordsHeaderCell)this.owner); }
                }
                public ReferenceTableRecordsHeaderCellScopeCache(ReferenceTableRecordsHeaderCell owner) : base(owner) {}
                protected override void AddEntries() {
                    base.AddEntries();
                }
            }
            /// <summary>
            /// Scope entry for a header cell. It passes everything to the base and only gives a
            /// typed Owner.
            /// </summary>
            private class ReferenceTableRecordsHeaderCellScopeEntry : WebWidgets.AbstractReferenceTableRecordsCell.AbstractReferenceTableRecordsCellScopeEntry {
                private new ReferenceTableRecordsHeaderCell Owner {
                    get { return ((ReferenceTableRecordsHeaderCell)this.OwnerObject); }
                }
                public ReferenceTableRecordsHeaderCellScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceTableRecordsHeaderCell owner) : base(parent, context, owner) { }
            }

        #region ExpressionReferenceableProperties
            /// <summary>
            /// Maps an element type to the header cell's collections. IIntermediateObject and
            /// IReferenceElement yield only ExtendedProperties, and every other listed type,
            /// including ReferenceTableRecordsDataCell, yields only ChildWidgets. Example: TElement
            /// = IWidget yields ChildWidgets, while an unlisted type such as IIfWidget yields
            /// nothing after the selector check.
            /// </summary>
            public override IEnumerable<CollectionMetadata> ExpressionReferenceableProperties<TElement>() {
                    if (typeof(TElement) == typeof(AbstractWidget))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(ReferenceTableRecordsDataCell))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IHtmlElementWidget))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IIntermediateObject))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IReferenceElement))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWatchable))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    if (typeof(TElement) == typeof(IWidget))
                    {
                        yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(TElement));
                    yield break;
            }
        #endregion
        }

        #endregion
    }
}
