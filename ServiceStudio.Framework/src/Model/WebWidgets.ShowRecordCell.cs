/*
 * Models a cell inside a show-record row of the web widget tree and answers the structural queries
 * that generic model code asks of every widget. Visitor calls are routed to overloads that take a
 * ShowRecordCell, and navigation goes upward through Parent, first to the row and then to the
 * table. Whether the cell appears in scope lookup depends only on its Name. Two iterator methods
 * take a requested element type as a generic argument and yield the child collections that can
 * hold elements of that type: one covers elements anywhere beneath the cell, the other only
 * elements stored directly in the cell. The constructors that build a cell from a parent run
 * OnAfterInit while the cell's write lock is held. The undo constructor only hands its reader to
 * the base class.
 */
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using global::ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ShowRecordCell : AbstractSingleRecordCell
        {
            /// <summary>
            /// An explicit static constructor, even an empty one, makes the runtime run this
            /// class's static initialization exactly when the type is first accessed, rather than
            /// at an earlier moment of its choosing. Removing it would change when static field
            /// initializers in this class run.
            /// </summary>
            static ShowRecordCell()
            {
            }

            /// <summary>
            /// Visits the object implementing a type-safe visitor pattern
            /// </summary>
            /// <param name="visitor">The visitor being accepted</param>
            /// <criticality>Critical</criticality>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // This is double dispatch. Because `this` has the static type ShowRecordCell here,
                // overload resolution picks the visitor's ShowRecordCell-specific Visit method.
                // The visitor therefore handles the concrete cell type without casting or type
                // tests. The method is sealed, so every ShowRecordCell is visited through exactly
                // this overload.
                visitor.Visit(this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // The traversal in the base class calls this hook when it reaches the cell. The
                // ShowRecordCell overload of OnEnter is selected by the static type of `this`. Its
                // VisitorResult is returned unchanged, so how the walk continues depends entirely
                // on that visitor's decision for this cell.
                return visitor.OnEnter(this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // This is the exit counterpart of CallOnEnterOfVisitor and uses the same overload
                // selection. A visitor that keeps per-cell state in OnEnter can release it in the
                // matching OnExit(ShowRecordCell).
                visitor.OnExit(this);
            }

            /// <summary>
            /// Overrides the ExcludeFromScope to specify the ShowRecord Cell exclusion logic (only included if it has a name).
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                // Only the cell's own Name decides the result. Neither context nor
                // propertyInEdition is consulted, so an unnamed cell is hidden from every scope
                // query no matter where the lookup starts. Giving the cell a non-empty name makes
                // it visible through AsScopeEntry below.
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Creates the scope entry that represents this ShowRecord Cell.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // A new ShowRecordCellScopeEntry is built on each call; nothing is cached here.
                // The parent entry and the lookup context are passed through unchanged, so the
                // entry's position in the scope tree comes from the caller.
                return new ShowRecordCellScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // This is the factory for the cache that holds the cell's top-level scope entries.
                // The cache is bound to this particular cell instance.
                return new ShowRecordCellScopeCache(this);
            }

            public override PropertyDescriptor GetStyleProperty()
            {
                // Returns the style descriptor shared through AbstractCell rather than a
                // ShowRecordCell-specific one. Styling code therefore reads and writes the same
                // property that it uses for other cells that return this descriptor.
                return AbstractCell.StylePropertyDescriptor;
            }

            public override AbstractSingleRecordTable GetParentTable()
            {
                // The cell's Parent is its row, and the row's Parent is the table, so the table is
                // found two levels up. If the cell is not attached to a row, dereferencing Parent
                // throws a NullReferenceException.
                return Parent.Parent;
            }

            public override AbstractRow GetParentRow()
            {
                // The cell's direct parent is the row, returned here as AbstractRow. This matches
                // the first hop taken by GetParentTable.
                return Parent;
            }

            /// <summary>
            /// Gets the position of this cell in its row's cells collection
            /// </summary>
            public override int IndexInRowCellsCollection
            {
                get
                {
                    // The index is recomputed on every read by searching the parent row's Cells
                    // collection, so it always reflects the current order after cells are
                    // inserted, moved or removed. The cost grows with the number of cells in the
                    // row, and the cell must be attached to a row.
                    return Parent.Cells.IndexOf(this);
                }
            }

            /// <summary>
            /// Gets all the child collections of ShowRecord Cell
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Yields the cell's four child collections in a fixed order: text resources,
                    // child widgets, extended properties, then metadata. Code that walks the
                    // children sees them in this order. Because this is an iterator, the sequence
                    // is produced afresh each time it is enumerated.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns the collection metadata that is a subtype of or is assignable to the supplied type parameter.
            /// </summary>
            /// <criticality>Critical</criticality>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic parameter is named Type and is compared with == against each listed
                // type. Matching is therefore by exact type, not by assignability. For example,
                // <Button> yields only ChildWidgetsCollectionMetadata, while <ExtendedProperty>
                // yields ExtendedPropertiesCollectionMetadata and then
                // ChildWidgetsCollectionMetadata. A type derived from Button that is not itself
                // listed falls through to the check at the end. Because the method is an iterator,
                // none of these comparisons run until the result is enumerated.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Arguments can sit only inside widgets placed in the cell, so child widgets is
                // the one collection to search. The same reasoning applies to CustomEventHandler
                // and CustomProperty below.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Extended properties can be held in two places: directly in the cell's own
                // ExtendedProperties collection, and nested inside its child widgets. Both
                // collections are yielded, with the cell's own collection first.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This is the broadest case in this method. Intermediate objects can be found in
                // the cell's metadata, in its extended properties and beneath its child widgets.
                // All three collections are yielded in that order.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Both child widgets and extended properties can contain JavaScript, so both are
                // searched. The order is the reverse of the ExtendedProperty case: widgets first,
                // then extended properties.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // As with the JavaScript case, objects with metadata can be found among the child
                // widgets and among the extended properties. The metadata collection itself is not
                // yielded for this type.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Referenceable elements can sit among the child widgets or the extended
                // properties, so both collections are yielded, widgets first.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reference parameter arguments, like the two event types that follow, are
                // reachable only through child widgets. None of these three types appears in the
                // direct variant below, so that method yields nothing for them.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This point is reached only when no branch matched, because every match ends with
                // yield break. The sequence then yields nothing, and the type is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector before enumeration
                // finishes. Whatever that check does happens only once a caller actually
                // enumerates the result.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Returns the collection metadata intances whose items are directly of the supplied type
            /// </summary>
            /// <criticality>Critical</criticality>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // This variant is narrower: it yields only the collections whose items are
                // themselves of the requested type, not collections that merely contain such items
                // deeper down. Nine types handled by the method above have no branch here:
                // Argument, CustomEventHandler, CustomProperty, IIntermediateObjectWithCommands,
                // IObjectWithDestinationProperty, IObjectWithTypeConversions,
                // ReferenceParameterArgument, and the two WebWidgetEvents types. Those nine fall
                // through to the final check and yield nothing. Matching is again by exact type.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Only the cell's own ExtendedProperties collection is yielded here. Extended
                // properties that sit inside child widgets are nested, not direct, so ChildWidgets
                // is left out. The method above yields both collections for this type.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Metadata and extended properties are yielded, in that order. ChildWidgets is
                // dropped, unlike in the indirect variant, which also yields it for this type.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Both collections are kept in the direct case. Items in the cell's child widgets
                // and in its extended properties can each be of this type themselves.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Both collections are kept, as in the indirect variant. Items of either
                // collection can directly implement this interface, so neither is filtered out.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Both collections are kept, as in the indirect variant. Child widgets and
                // extended properties can each be referenceable elements in their own right.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Tables and every concrete widget type from here to the end are stored directly
                // in ChildWidgets, so each of these branches yields that single collection.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // This is the same fallback as in the indirect variant. An unmatched type yields
                // an empty sequence and is passed to the check when enumeration reaches this
                // point.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Unlike the public and internal constructors, this one takes only a key: it has no
            /// parent and no name, and it runs no OnAfterInit under the write lock. Being private,
            /// it can only be invoked from inside this class.
            /// </summary>
            private ShowRecordCell(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }
        }
    }
}
namespace ServiceStudio.Model
{
    using static WebWidgetEvents;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System.Diagnostics;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using System;
    
    using global::BridaNia.ObjectKeys;
    using ServiceStudio.Commands;
    using BridaNia.Model;
    using BridaNia.Communication;
    using C5;
    using BridaNia.Model.Plugins;
    using BridaNia.RuntimeCommon;
    using SkiaSharp;
    using ServiceStudio.Import;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Model;
    using System.ComponentModel.Design;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.HtmlModel;
    using global::ServiceStudio.CrashAPI;
    public static partial class WebWidgets
    {
        public sealed partial class ShowRecordCell : AbstractSingleRecordCell
        {
            /// <summary>
            /// <para>Constructor for a new ShowRecordCell</para>
            /// </summary>
            /// <param name="parent">ShowRecordCell's Parent</param>
            /// <param name="name">ShowRecordCell's Name</param>
            public ShowRecordCell(ServiceStudio.Model.WebWidgets.ShowRecordRow parent, string name) : this(
                (ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell>)parent, name)
            {
            }

            /// <summary>
            /// <para>Constructor for a new ShowRecordCell</para>
            /// </summary>
            /// <param name="parent">ShowRecordCell's Parent</param>
            /// <param name="name">ShowRecordCell's Name</param>
            public ShowRecordCell(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell> parent, string name) : base(parent.AsAbstractObject, name)
            {
                // The base constructor has already run with parent.AsAbstractObject and name, so a
                // null parent throws before this body starts. The ShowRecordRow overload also ends
                // up here, after casting the row to IParent<ShowRecordCell>. OnAfterInit runs
                // while the write lock is held, and the finally block releases the lock even if
                // OnAfterInit throws.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // The lock is released on both the normal path and the exception path. A
                    // failed initialization therefore never leaves the cell's write lock held.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// <para>Constructor for a new ShowRecordCell
            /// <para>WARNING! Internal use only! Avoid using this constructor 
            /// to build new ShowRecordCells excepting in Deserialization or 
            /// important modifications after the build</para>
            /// </para>
            /// </summary>
            /// <param name="parent">ShowRecordCell's Parent</param>
            /// <param name="key">ShowRecordCell's unique key</param>
            /// <param name="name">ShowRecordCell's Name</param>
            [ModelAPIConstructor]
            internal ShowRecordCell(ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.ShowRecordCell> parent, BridaNia.ObjectKeys.ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
            {
                // This uses the same lock discipline as the public constructor, but the key comes
                // from the caller instead of being generated by the base class. The cell's
                // identity can therefore be preserved when it is rebuilt.
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    // The release in finally mirrors the public constructor, so an exception from
                    // OnAfterInit still frees the write lock.
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// <para>Constructor for ShowRecordCell
            /// that is ONLY used in Undo operations</para>
            /// </summary>
            /// <param name="reader">Deserialization Reader</param>
            public ShowRecordCell(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
            }

            private System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractMetadata> GetMetadataAsEnumerable()
            {
                // Exposes Metadata as IEnumerable<AbstractMetadata>, so a caller can only iterate
                // it and cannot reach the members of the collection's own type.
                return this.Metadata;
            }

            private System.Collections.Generic.IEnumerable<ServiceStudio.Model.ExtendedProperty> GetExtendedPropertiesAsEnumerable()
            {
                // Exposes ExtendedProperties as IEnumerable<ExtendedProperty> for read-only
                // iteration.
                return this.ExtendedProperties;
            }

            private System.Collections.Generic.IEnumerable<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> GetChildWidgetsAsEnumerable()
            {
                // Exposes ChildWidgets as IEnumerable<AbstractTopLevelWidget>. This fixes the
                // element type that callers see when they iterate the cell's child widgets.
                return this.ChildWidgets;
            }
        }
    }
}
