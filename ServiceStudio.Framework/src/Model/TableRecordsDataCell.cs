/*
 * Models a data cell of a records table: it renders with the td tag and finds its index in its
 * parent row's Cells collection. ChildCollections reports four child collections. Two generic
 * lookups map a requested element type to some of those collections. The Directly variant answers
 * for fewer types, and for ExtendedProperty and IIntermediateObject it leaves out
 * ChildWidgetsCollectionMetadata. Constructors that take a parent run OnAfterInit under the write
 * lock; the key-only and deserializing ones do not. Visitor, scope and style members pass this
 * cell to typed overloads or to cell-specific scope objects.
 */
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System.Collections.Generic;
using System.Drawing;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        [XmlSerialization(codeGenData = XmlSerialization.CodeGenData.ExcludedElement )]
        public sealed partial class TableRecordsDataCell : AbstractTableRecordsCell
        { 
            #region Properties & Metadata

            /// <summary>
            /// Each enumeration starts afresh and yields the same four metadata values in a fixed
            /// order: text resources, child widgets, extended properties, metadata. Nothing is
            /// cached between enumerations. A collection is reported to callers only if it is
            /// yielded here.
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

            /// <summary>
            /// Maps the generic argument to collections using exact typeof equality, so a subclass
            /// or implementer of a listed type matches only if it has its own branch. Each branch
            /// yields its collections, then ends the iterator with yield break. Most branches yield
            /// only ChildWidgetsCollectionMetadata. Because this is an iterator, no comparison runs
            /// until the result is enumerated. Example:
            /// GetCollectionsThatMayHaveChildrenOfType&lt;Button&gt;() yields one value,
            /// ChildWidgetsCollectionMetadata, while
            /// GetCollectionsThatMayHaveChildrenOfType&lt;string&gt;() yields nothing and only
            /// reaches the final check call.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
		    {
                // The checks run in sequence and the first equal type wins. Each type appears in
                // only one branch, so reordering the branches changes how many comparisons run,
                // not the result.
                if(typeof(Type) == typeof(AbstractWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // Argument, CustomEventHandler, CustomProperty and ReferenceParameterArgument are
                // answered here but have no branch in the Directly variant, where they yield
                // nothing.
                if(typeof(Type) == typeof(Argument))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(CustomEventHandler))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(CustomProperty))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // ExtendedProperty is answered with two collections:
                // ExtendedPropertiesCollectionMetadata first, then ChildWidgetsCollectionMetadata.
                // The Directly variant keeps only the first of these.
                if(typeof(Type) == typeof(ExtendedProperty))
                {
				    yield return ExtendedPropertiesCollectionMetadata;  
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IAjaxRefreshTarget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICustomEventsConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICustomObject))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IHtmlElementWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IIfWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IInlineExpressionWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IInputParametersConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // This is the only branch that yields three collections, in the order metadata,
                // extended properties, child widgets. The Directly variant drops child widgets and
                // keeps the other two in the same order.
                if(typeof(Type) == typeof(IIntermediateObject))
                {
				    yield return MetadataCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // IIntermediateObjectWithCommands, IObjectWithDestinationProperty and
                // IObjectWithTypeConversions have branches here but none in the Directly variant.
                if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // In this branch, and in those for IObjectWithMetadata and IReferenceableElement,
                // child widgets come before extended properties. Both lookups keep that order.
                if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithCalculatedName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithChangeTracking))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithMetadata))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithTypeConversions))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithTypeProperty))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithWritableName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IPlaceholderWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IRecordCompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IRecordListCompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferableWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferedByName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferenceableElement))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferenceParametersConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IServerPlaceholderWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IValidationWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWatchable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // IWidget and AbstractWidget both resolve to child widgets only. Matching is
                // exact, so a type that implements IWidget without its own branch does not reach
                // this answer.
                if(typeof(Type) == typeof(IWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWidgetWithVariables))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ReferenceParameterArgument))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // The two WebWidgetEvents types are answered only by this lookup;
                // GetCollectionsThatMayHaveChildrenOfTypeDirectly has no branch for them.
                if(typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // From here the branches test IAbstractTable and concrete widget classes such as
                // Button or TableRecords, and every one of them answers with
                // ChildWidgetsCollectionMetadata alone.
                if(typeof(Type) == typeof(IAbstractTable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractSingleRecordTable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractSubmitWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractWebBlockInstance))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Button))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ComboBox))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Container))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(CustomWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(EditRecord))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Image))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(InlineExpression))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Input))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(InputFilename))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Link))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ListBox))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ListRecords))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Placeholder))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ShowRecord))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(TableRecords))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(WebBlockInstance))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // Reached only when no branch matched. Nothing is yielded after this call, so an
                // unlisted type gives an empty sequence. Whatever the check does with typeof(Type)
                // happens while the sequence is enumerated, not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
		
            /// <summary>
            /// Uses the same exact-type matching as the lookup above, but over a shorter list and
            /// with narrower answers for two types. Types answered above but missing here, such as
            /// Argument or OnNotify, yield nothing. Example:
            /// GetCollectionsThatMayHaveChildrenOfTypeDirectly&lt;IIntermediateObject&gt;() yields
            /// MetadataCollectionMetadata and ExtendedPropertiesCollectionMetadata, while the other
            /// lookup also yields ChildWidgetsCollectionMetadata as a third value.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
		    {
                if(typeof(Type) == typeof(AbstractWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // Only the extended properties collection is named here, whereas the other lookup
                // also names child widgets for this type.
                if(typeof(Type) == typeof(ExtendedProperty))
                {
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IAjaxRefreshTarget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICustomEventsConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ICustomObject))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IHtmlElementWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IIfWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IInlineExpressionWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IInputParametersConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // Unlike the branch for the same type above, this one stops after two values, so
                // child widgets are not reported for IIntermediateObject.
                if(typeof(Type) == typeof(IIntermediateObject))
                {
				    yield return MetadataCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithCalculatedName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithChangeTracking))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithMetadata))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithTypeProperty))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IObjectWithWritableName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IPlaceholderWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IRecordCompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IRecordListCompositeWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferableWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferedByName))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferenceableElement))
                {
				    yield return ChildWidgetsCollectionMetadata;  
				    yield return ExtendedPropertiesCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IReferenceParametersConsumer))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IServerPlaceholderWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IValidationWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWatchable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IWidgetWithVariables))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(IAbstractTable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractSingleRecordTable))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractSubmitWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(AbstractWebBlockInstance))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Button))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ComboBox))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Container))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(CustomWidget))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(EditRecord))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Image))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(InlineExpression))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Input))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(InputFilename))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Link))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ListBox))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ListRecords))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(Placeholder))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(ShowRecord))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(TableRecords))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                if(typeof(Type) == typeof(WebBlockInstance))
                {
				    yield return ChildWidgetsCollectionMetadata;  
                    yield break;
                }

                // This is the same fallback as in the other lookup: an unmatched type yields
                // nothing, and the check runs only once enumeration reaches this point.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            #endregion Properties & Metadata

            #region Constructors

            /// <summary>
            /// The explicit cast makes this(...) select the IParent overload below; without it, the
            /// call would resolve back to this same constructor. The name defaults to null, and
            /// that null is passed on to the base constructor unchanged.
            /// </summary>
            public TableRecordsDataCell(TableRecordsDataRow parent, string name = null)
                : this((IParent<TableRecordsDataCell>)parent, name) {}

            /// <summary>
            /// The base constructor receives parent.AsAbstractObject, so a null parent fails with a
            /// NullReferenceException before the body runs. OnAfterInit is called only after the
            /// base constructor has completed.
            /// </summary>
            public TableRecordsDataCell(IParent<TableRecordsDataCell> parent, string name)
                  : base(parent.AsAbstractObject, name)
            {
                // OnAfterInit runs under the write lock, and the lock is released once
                // initialisation finishes, even if OnAfterInit throws.
                EnterWriteLock();
                // EnterWriteLock sits before the try, so if taking the lock throws, the finally
                // block does not run and ExitWriteLock is not called on a lock that was never
                // entered.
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
            /// Builds the cell from a key alone, with no parent or name. Unlike the parent-taking
            /// constructors, it neither takes the write lock nor calls OnAfterInit. Being private,
            /// it can be reached only from this class's own code across its partial declarations.
            /// </summary>
            private TableRecordsDataCell(ObjectKey key) : base(key) {}

            /// <summary>
            /// This constructor takes an explicit ObjectKey in place of the one the name-only
            /// constructor would get. Otherwise it follows the same write lock and
            /// OnAfterInit steps.
            /// </summary>
            [ModelAPIConstructor]
            internal TableRecordsDataCell(IParent<TableRecordsDataCell> parent, ObjectKey key, string name)
                : base(parent.AsAbstractObject, key, name)
            {
                // The base constructor has already run with the given key and name by the time the
                // lock is taken, so the lock covers only OnAfterInit.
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
            /// Builds the cell from an IUndoDeserializer. The body is empty, so no write lock is
            /// taken and OnAfterInit is not called here.
            /// </summary>
            public TableRecordsDataCell(IUndoDeserializer reader) : base(reader) {}

            #endregion Constructors

            #region Inherited Funcionality & Behaviours

            /// <summary>
            /// Double dispatch: passing this, typed as TableRecordsDataCell, makes overload
            /// resolution pick the most specific Visit overload that accepts this cell's type.
            /// </summary>
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Dispatches to the recursive visitor's OnEnter overload for this cell's type and
            /// returns its VisitorResult to the caller unchanged.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            
            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor: it dispatches to the OnExit overload for this
            /// cell's type and returns nothing.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Always reports td, the HTML table data cell element; the value does not depend on
            /// the cell's state.
            /// </summary>
            public override string HtmlTag => "td";

            #region Scope

            /// <summary>
            /// Both parameters are ignored. A cell is left out of scope exactly when
            /// StringUtils.IsEmpty judges its Name empty, whatever the context or the property
            /// being edited. Giving an unnamed cell a non-empty name therefore makes this method
            /// return false.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
            {
                return StringUtils.IsEmpty(Name);
            }

            /// <summary>
            /// Allocates a new TableRecordsDataCellScopeEntry on each call, tying the given parent
            /// entry and context to this cell; nothing is reused between calls.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new TableRecordsDataCellScopeEntry(parent, context, this);
            }
            
            /// <summary>
            /// Supplies the cell-specific cache type for top-level scope entries, constructed
            /// around this cell.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new TableRecordsDataCellScopeCache(this);
            }

            /// <summary>
            /// Returns StylePropertyDescriptor as the property through which this cell's style is
            /// described.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty() => StylePropertyDescriptor;

            /// <summary>
            /// Returns the cell's Parent as the AbstractRow the base type expects. No lookup or
            /// check is done, so the result is whatever Parent holds at the time.
            /// </summary>
            public override AbstractRow GetParentRow()
            {
                return Parent;
            }

            /// <summary>
            /// Computed on every read by searching Parent.Cells for this cell, so it follows
            /// reordering without being stored. It requires Parent to be non-null when read.
            /// </summary>
            public override int IndexInRowCellsCollection => Parent.Cells.IndexOf(this);

            #endregion
            #endregion

            /// <summary>
            /// This and the two helpers below each return one of the cell's collections, typed as a
            /// sequence of its element type. Together they cover three of the four collections that
            /// ChildCollections reports; text resources have no such helper here.
            /// </summary>
            private IEnumerable<AbstractMetadata> EnumerateMetadata()
            {
                return Metadata;
            }

            /// <summary>
            /// Returns ExtendedProperties as a sequence of ExtendedProperty, with no filtering or
            /// reordering applied.
            /// </summary>
            private IEnumerable<ExtendedProperty> EnumerateExtendedProperties()
            {
                return ExtendedProperties;
            }

            /// <summary>
            /// Returns ChildWidgets as a sequence of AbstractTopLevelWidget, with no filtering or
            /// reordering applied.
            /// </summary>
            private IEnumerable<AbstractTopLevelWidget> EnumerateChildWidgets()
            {
                return ChildWidgets;
            }
        }
    }
}
