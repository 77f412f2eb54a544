/*
 * Describes a records-table header cell: which of its child collections may directly hold a given
 * type, the fixed list of its child collections, its constructors, visitor dispatch and scope
 * hooks. The two public constructors that take a parent and the API constructor all run
 * OnAfterInit inside a write lock. The key-only and undo-deserializing constructors skip that
 * step. The cell renders as the HTML "th" element, and it drops out of scope lookups while its
 * name is empty. Its row and its position in that row both come from Parent on each call.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using C5;


namespace ServiceStudio.Model
{
    public static partial class WebWidgets {
        /// <summary>
        ///
        ///            Holds a header cell of a records' table within a Web Screen.<br/>
        ///            <br/>
        ///            Example in BridaNia 11:<br/>
        ///            <code>addTableRecordsHeaderCell(myTableRecordsHeaderRow0, name:"HeaderCell1");</code>
        ///            Example in BridaNia 10:<br/>
        ///            <code>tableRecordsHeaderRow0.AddTableRecordsHeaderCell("HeaderCell1");</code>
        ///
        ///            <div class="alert alert-info">
        ///                Since BridaNia 11, there will be no need for each widget to create lists to put their children.<br/>
        ///                This means that it will not be possible to call methods named addChildWidget or the like. (<i>e.g.</i> <code>myContainer0.AddChildContainer("ChildContainer0");</code> or <code>addChildContainer(myContainer0, name:"ChildContainer0");</code>).<br/>
        ///                Consequently, it will not be possible to access children via methods like getChildWidget (<code>getChildWidget(myContainer0, index:0);</code>).
        ///            </div>
        /// </summary>
        public sealed partial class TableRecordsHeaderCell : AbstractTableRecordsCell, Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell {

            /// <summary>
            /// Maps the type argument to the collections that may directly contain objects of that
            /// type. Each test uses exact Type equality, not assignability, so a subtype that is
            /// not listed falls through every branch. Branches end with yield break, so at most one
            /// branch yields. For example, Type = Button yields just
            /// ChildWidgetsCollectionMetadata. Type = IObjectWithMetadata yields
            /// ChildWidgetsCollectionMetadata and then ExtendedPropertiesCollectionMetadata. As an
            /// iterator, the body runs only when the result is enumerated.
            /// TextResourcesCollectionMetadata is never yielded here, although ChildCollections
            /// lists it.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The only branch that yields extended properties alone, without child widgets.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // The only branch that yields the metadata collection; it pairs it with extended
                // properties and yields no child widgets.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // Yields two collections, child widgets and then extended properties, as
                // IObjectWithMetadata and IReferenceableElement do.
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // From here the tests name concrete widget classes instead of interfaces; each one
                // still maps only to the child widgets collection.
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Button))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ComboBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Container))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(EditRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Image))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Input))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(InputFilename))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Link))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListBox))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ListRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Placeholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(TableRecords))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. Unless this check throws, the sequence ends
                // empty once it returns.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists all four child collections in a fixed order: text resources, child widgets,
            /// extended properties, metadata. This is a wider set than any single branch of the
            /// lookup above returns.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            #region clsConstructors
            /// <summary>
            /// Casts the row to IParent&lt;TableRecordsHeaderCell&gt; and forwards, so building
            /// from a concrete row shares the locked initialization path below.
            /// </summary>
            public TableRecordsHeaderCell(TableRecordsHeaderRow parent, string name) : this((IParent<TableRecordsHeaderCell>) parent, name)
            {
            }

            /// <summary>
            /// The parent reaches the base constructor as an AbstractObject through
            /// IObject.AsAbstractObject. The cast assumes the parent implements IObject.
            /// </summary>
            public TableRecordsHeaderCell(IParent<TableRecordsHeaderCell> parent, string name) : base(((IObject) parent).AsAbstractObject, name)
            {
                // OnAfterInit runs while the write lock is held, and the finally block releases
                // the lock even if OnAfterInit throws.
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
            /// Builds a cell from a key alone, with no parent and no name; unlike the parent-taking
            /// constructors it takes no lock and runs no OnAfterInit.
            /// </summary>
            private TableRecordsHeaderCell(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// The same as the public parent constructor, but the object key is supplied by the
            /// caller. TableRecordsHeaderRow's IRowWidget.CreateCell uses it after converting an
            /// IKey with AbstractObject.ToObjectKey.
            /// </summary>
            [ModelAPIConstructor]
            internal TableRecordsHeaderCell(IParent<TableRecordsHeaderCell> parent, ObjectKey key, string name) : base(((IObject) parent).AsAbstractObject, key, name)
            {
                // The same lock and finally pattern as the public constructor, so initialization
                // never leaves the lock held.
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
            /// Restores a cell from an undo reader; initialization is left entirely to the base
            /// constructor, and OnAfterInit is not called here.
            /// </summary>
            public TableRecordsHeaderCell(IUndoDeserializer reader) : base(reader)
            {
            }
            #endregion clsConstructors

            #region WidgetVisitorDispatching
            /// <summary>
            /// The cast makes C# overload resolution choose the visitor's ITableRecordsHeaderCell
            /// overload at compile time, rather than a more general one.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor) {
                visitor.Visit((Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell) this);
            }
            #endregion


            #region RecursiveWidgetVisitorDispatching
            /// <summary>
            /// The same interface cast selects the header-cell OnEnter overload, and the visitor's
            /// result is passed back so that the recursive walk can act on it.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter((Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell) this);
            }

            /// <summary>
            /// Pairs with CallOnEnterOfVisitor and uses the same interface cast to pick the
            /// header-cell OnExit overload.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit((Interfaces.WebWidgetInterfaces.ITableRecordsHeaderCell) this);
            }
            #endregion

            #region Methods
            /// <summary>
            /// A header cell renders as "th", the HTML table header cell element.
            /// </summary>
            public override string HtmlTag {
                get { return "th"; }
            }

            /// <summary>
            /// Ignores both the context and the property being edited, so an unnamed cell is left
            /// out of every scope, and a named one is not excluded by this check.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return Name.IsEmpty();
            }

            /// <summary>
            /// Each call creates a new TableRecordsHeaderCellScopeEntry that wraps this cell under
            /// the given parent entry and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new TableRecordsHeaderCellScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the cell-specific cache type used for this cell's top-level scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new TableRecordsHeaderCellScopeCache(this);
            }

            public override PropertyDescriptors.PropertyDescriptor GetStyleProperty() {
                return StylePropertyDescriptor;
            }

            /// <summary>
            /// The containing row is simply Parent, so the result always matches the row that owns
            /// this cell.
            /// </summary>
            public override AbstractRow GetParentRow() {
                return Parent;
            }

            /// <summary>
            /// Not stored: each read searches the parent's Cells collection, so the cost grows with
            /// the number of cells, and the value follows any reordering at once.
            /// </summary>
            public override int IndexInRowCellsCollection
            {
                get
                {
                    return Parent.Cells.IndexOf(this);
                }
            }
            #endregion
          
        }
    }
}
