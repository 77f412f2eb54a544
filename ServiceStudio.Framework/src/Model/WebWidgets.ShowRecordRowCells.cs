/*
 * Manages ShowRecordRow's Cells child collection. This covers the undo-tracked Cells property, the
 * lookup tables that say which child collections may hold a given type, the
 * IParent<ShowRecordCell> add, remove and update notifications, merge ordering, and binary and XML
 * persistence. Every constructor starts Cells as an empty sequence from Collections.EmptySequence.
 * A sequence built for this row replaces it when a cell is added through AddChild or when loading
 * initializes the collection. Overrides keyed by collection index handle the Cells index
 * themselves and defer to the base class for any other index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.Model.HtmlModel;
using SkiaSharp;
namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        public sealed partial class ShowRecordRow
        {
            /// <summary>
            /// Returns the single shared instance of the generic kind class specialised with
            /// ShowRecordRow.Kind, so every row reports the same kind object.
            /// </summary>
            public sealed override ServiceStudio.Model.WebWidgets.AbstractSingleRecordRowKind AbstractSingleRecordRowKind
            {
                get { return ServiceStudio.Model.WebWidgets.AbstractSingleRecordRowKind<ServiceStudio.Model.WebWidgets.ShowRecordRow.Kind>.Instance; }
            }

            /// <summary>
            /// The record where this row resides.
            /// </summary>
            public new ShowRecord Parent
            {
                // Hides the base Parent with a ShowRecord-typed one. The cast throws if the stored
                // parent is not a ShowRecord, and code that holds the row through a base type
                // still sees the base property.
                get { return (ShowRecord)GetParent(); }
            }

            /// <summary>
            /// Asks this row to use a visitor that's specific for its kind, in the right order.
            /// </summary>
            /// <remarks>
            /// It can only be implemented by the visitable classes (that are inside the instatiable hierarchy)
            /// </remarks>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the typed parent along with this row, so the action runs with the context
                // of the ShowRecord that owns it.
                action.Execute(Parent, this);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Overload resolution sees ShowRecordRow here, so the visitor's row-specific Visit
                // overload runs.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The VisitorResult from the visitor's OnEnter overload for ShowRecordRow goes
                // back unchanged to the recursive traversal in the base class.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Exit counterpart of CallOnEnterOfVisitor, again dispatched to the
                // ShowRecordRow-specific overload.
                visitor.OnExit(this);
            }

            /// <summary>
            /// Maps a queried type to the child collections of this row under which objects of that
            /// type may be found. Matching uses exact typeof equality, not assignability. Each
            /// listed branch yields its collections and stops. Because this is an iterator, nothing
            /// runs until a caller enumerates the result, and the final check runs only for a type
            /// that matched no branch.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Widget types, widget interfaces and event types such as this one map to Cells
                // alone. Most of the branches below follow this pattern.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.CustomEventHandler))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty))
                {
                    // ExtendedProperty yields two collections: the row's own ExtendedProperties
                    // first, then Cells.
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the widest case: Metadata, then ExtendedProperties,
                    // then Cells. TextResources is never yielded by this method or by the direct
                    // variant.
                    yield return (CollectionMetadata)AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // Like ExtendedProperty: the row's ExtendedProperties, then Cells.
                    // IObjectWithMetadata and IReferenceableElement below yield the same pair.
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.ReferenceParameterArgument))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.OnNotify))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                // Concrete widget classes such as Button also map only to Cells. A subclass not
                // listed here would fall through, because the comparison is exact.
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                // Reached only when no branch matched, so the sequence stays empty and the
                // unmatched type is handed to the selector type check.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower table for collections that may hold the type as an immediate child. For
            /// ExtendedProperty it yields only ExtendedProperties, whereas the method above also
            /// yields Cells. Types such as Button are absent here, so they end at the final check
            /// with an empty result.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty))
                {
                    // Extended properties of a row live directly in the row's ExtendedProperties,
                    // so Cells is not listed for this type here.
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // Unlike the non-direct version, Cells is left out: the immediate intermediate
                    // children are only Metadata and ExtendedProperties entries.
                    yield return (CollectionMetadata)AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields both ExtendedProperties and Cells, in the same
                    // order as the non-direct table.
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement likewise yields ExtendedProperties before Cells.
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata; yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata; yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata; yield break;
                }

                // Same fallthrough as in the non-direct table: an empty result, followed by the
                // type check.
                ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Backing field for Cells. It starts as the empty sequence from
            /// Collections.EmptySequence, and InitializeCollectionDuringLoad expects it to be
            /// read-only until it is replaced by a sequence created for this row.
            /// </summary>
            private ISSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell> _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
            public ISSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell> Cells
            {
                get { return _cells; }
                // Compares by reference through the object cast, so no overloaded equality is
                // involved. An undo entry is registered only when a different sequence object is
                // assigned, and only here; in-place Add or RemoveAt on the same sequence does not
                // pass through this setter.
                private set
                {
                    if ((object)_cells != value)
                    {
                        // Registered before the assignment, while the field still holds the old
                        // sequence, through the static getter and setter delegates.
                        Undo.Operations.CreateChangeField(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                // The base class merges its own sequences first; Cells follows.
                base.MergeSequencesOrder();

                // The cast throws if the matched foreign object is not a ShowRecordRow.
                ShowRecordRow foreignObject = (ShowRecordRow)(Match.ForeignObject);
                // Merges only when the match does not skip the Cells index and Cells is non-null.
                // ChildMoved is raised only when MergeOrderWith reports that the order changed.
                if (!Match.SkipProperty(CellsCollectionMetadata.CollectionIndex) && Cells != null && Cells.MergeOrderWith(foreignObject.Cells))
                    OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            /// <summary>
            /// The base constructor runs first with the parent seen as an AbstractObject. Cells is
            /// then reset to the empty sequence, and OnAfterInit runs under the write lock, which
            /// the finally block releases even if OnAfterInit throws.
            /// </summary>
            public ShowRecordRow(IParent<ShowRecordRow> parent, string name) : base(parent.AsAbstractObject, name)
            {
                _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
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
            /// Same as the public constructor, but the caller supplies the ObjectKey instead of
            /// letting the base class assign one.
            /// </summary>
            [ModelAPIConstructor]
            internal ShowRecordRow(IParent<ShowRecordRow> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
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
            /// Key-only construction with no parent. It skips OnAfterInit and the write lock and
            /// only sets the empty Cells default.
            /// </summary>
            private ShowRecordRow(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                // Default values, that depend on the C# object instance
                _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
            }

            /// <summary>
            /// The cast to IParent&lt;ShowRecordRow&gt; is needed. Without it, overload resolution
            /// would pick this same constructor and the chain would call itself.
            /// </summary>
            public ShowRecordRow(ServiceStudio.Model.WebWidgets.ShowRecord parent, string name) : this((IParent<ServiceStudio.Model.WebWidgets.ShowRecordRow>)parent, name)
            {
            }

            /// <summary>
            /// Lists the row's child collections in a fixed order: TextResources, Cells,
            /// ExtendedProperties, Metadata. Callers that walk children by this property see them
            /// in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return (CollectionMetadata)AbstractRow.ExtendedPropertiesCollectionMetadata;
                    yield return (CollectionMetadata)AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// For Cells, both conditions must hold: the kind must be the ShowRecordCell kind
            /// singleton, compared by reference, and that kind's IsAllowedIn must accept this row.
            /// Any other kind returns false without calling IsAllowedIn, because &amp;&amp;
            /// short-circuits.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CellsCollectionMetadata.CollectionIndex)
                {
                    return (object)childKind == ServiceStudio.Model.WebWidgets.AbstractSingleRecordCellKind<ServiceStudio.Model.WebWidgets.ShowRecordCell.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field as it is, including the initial empty sequence.
            /// skipUnloadedObjects has no effect on the Cells branch.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CellsCollectionMetadata.CollectionIndex)
                {
                    return _cells;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares Cells before its contents are loaded. When the feature flag is off, the
            /// current sequence must be read-only. When it is on, the sequence may also be writable
            /// if the index may contain system objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CellsCollectionMetadata.CollectionIndex)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.IsReadOnly);
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }

                    // With nothing in place yet, a new sequence sized to the expected capacity
                    // replaces the empty default. The field is written directly, so no undo entry
                    // is made.
                    if (Collections.IsEmpty<ServiceStudio.Model.WebWidgets.ShowRecordCell>(_cells))
                    {
                        _cells = Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>(this, CellsCollectionMetadata, capacity);
                        return;
                    }

                    // Cells coming from the system structure are kept ahead of the loaded ones
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_cells.All(cell => cell.FromSystemStructure));
                    // Keeps the current sequence, whose cells the check above requires to come
                    // from the system structure, because _cells is overwritten on the next line.
                    ISSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell> systemCells = _cells;
                    // Room is made for both groups. For example, with 2 system cells and a
                    // capacity of 5 the new sequence is sized for 7, and the system cells take
                    // positions 0 and 1.
                    _cells = Collections.CreateSSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>(this, CellsCollectionMetadata, capacity + systemCells.Count);
                    ((C5.IExtensible<ServiceStudio.Model.WebWidgets.ShowRecordCell>)_cells).AddAll(systemCells);
                    return;
                }

                // Any collection other than Cells is initialized by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == CellsCollectionMetadata.CollectionIndex)
                {
                    // Collections.IsEmpty treats the initial empty default and a created but empty
                    // sequence alike.
                    return Collections.IsEmpty<ServiceStudio.Model.WebWidgets.ShowRecordCell>(Cells);
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a cell inside DoModelChangeAffectingScopeCaches. isLazyLoading is passed
            /// through so the lazy-loading state reaches that call.
            /// </summary>
            void IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>.AddChild(ServiceStudio.Model.WebWidgets.ShowRecordCell child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Goes through the Cells setter, so an undo entry is recorded only if
                    // Initialize returns a different sequence object than the current one.
                    Cells = Collections.Initialize<ServiceStudio.Model.WebWidgets.ShowRecordCell>(Cells, this, CellsCollectionMetadata, default(int?));
                    // Add returns a bool, which is passed to AndCheckResult rather than discarded.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.WebWidgets.ShowRecordCell>)Cells).Add(child));
                });
                // Notifications run after the cell is in the sequence: OnAfterChildAdded first,
                // then a ChildCreated collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>.RemoveChild(ServiceStudio.Model.WebWidgets.ShowRecordCell child)
            {
                // The position is looked up before removal, because it is needed again for
                // OnAfterChildRemoved after the cell is gone.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ServiceStudio.Model.WebWidgets.ShowRecordCell>)Cells).IndexOf(child));
                // The removal is done by index, in place on the existing sequence. It does not
                // pass through the Cells setter, and isLazyLoading is always false here.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ((C5.IList<ServiceStudio.Model.WebWidgets.ShowRecordCell>)Cells).RemoveAt(indexInParent);
                });
                // The order is reversed from AddChild: the ChildDeleted collection update comes
                // before OnAfterChildRemoved.
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>.OnChildUpdate(ServiceStudio.Model.WebWidgets.ShowRecordCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Forwards the original change metadata, its owner and the change-tracking flag
                // unchanged, so listeners above this row see the property and object where the
                // change began.
                OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>.GetChildCollectionMetadata(ServiceStudio.Model.WebWidgets.ShowRecordCell child)
            {
                // Every ShowRecordCell maps to Cells. The argument is not checked for membership.
                return CellsCollectionMetadata;
            }

            ISSCollection<ServiceStudio.Model.WebWidgets.ShowRecordCell> IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>.GetChildCollection(ServiceStudio.Model.WebWidgets.ShowRecordCell child)
            {
                // Returns the live Cells sequence, not a copy, for any cell passed in.
                return Cells;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // The kind is compared by reference with the ShowRecordCell kind singleton, the
                // same test AcceptsKindInCollection uses.
                if ((object)kind == ServiceStudio.Model.WebWidgets.AbstractSingleRecordCellKind<ServiceStudio.Model.WebWidgets.ShowRecordCell.Kind>.Instance)
                {
                    return CellsCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }

            // CollectionMetadata used to access collection 'Cells'
            public static readonly CollectionMetadata CellsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ServiceStudio.Model.WebWidgets.ShowRecordCell.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// The getter and setter delegates let the undo entry at the Cells setter read and
            /// restore the field directly. Replaying them does not go back through the setter, so
            /// no new undo entry is recorded.
            /// </summary>
            private static readonly Func<ServiceStudio.Model.WebWidgets.ShowRecordRow, ISSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>> _cellsGetter = obj => obj._cells;
            private static readonly Action<ServiceStudio.Model.WebWidgets.ShowRecordRow, ISSSequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>> _cellsSetter = (obj, val) => obj._cells = val;

            /// <summary>
            /// Reads a ShowRecordRow back from persistence.
            /// </summary>
            public ShowRecordRow(Undo.IUndoDeserializer reader) : base(reader)
            {
                // Default values, that depend on the C# object instance
                _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
                Debug.Assert((object)_cells != null);

                // Overwrites the default with the persisted sequence, which can come back null.
                reader.Read(out _cells);

                // A null read is replaced by the empty sequence, so _cells is never null after
                // construction.
                if (_cells == null)
                {
                    _cells = Collections.EmptySequence<ServiceStudio.Model.WebWidgets.ShowRecordCell>();
                }

                Debug.Assert(_cells != null);
            }

            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                // Base data is written before the cells, and the cells are written only when the
                // writer asks for the Cells collection.
                base.Serialize(writer);

                if (writer.ShouldSerialize(CellsCollectionMetadata))
                {
                    writer.Write(Cells);
                }
            }

            protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
            {
                // Base children are loaded first. Cells are loaded as children of this row only
                // when the loader selects that collection.
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(CellsCollectionMetadata))
                {
                    loader.LoadChildren(this, CellsCollectionMetadata.CollectionIndex);
                }
            }

            public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, CellsCollectionMetadata))
                {
                    // Passes the current Cells with its count, after the base class has saved its
                    // own children.
                    saver.SaveChildren(this, CellsCollectionMetadata, Cells, Cells.Count);
                }
            }
        }

    }
}
