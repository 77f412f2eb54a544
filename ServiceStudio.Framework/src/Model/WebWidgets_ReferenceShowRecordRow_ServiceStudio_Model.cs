/*
 * Models a row of a single-record display widget: its parent is a ReferenceShowRecord, and it
 * holds an ordered sequence of ReferenceShowRecordCell children plus extended properties. It
 * presents itself through signature interfaces by forwarding to its own members. It routes
 * visitors and parent-dependent actions to overloads typed for this row. Type queries report
 * whether objects of a given type can be found among the cells or the extended properties.
 * Assigning the cells sequence records an undo step before the field changes. During a merge, the
 * cells are reordered to match the matched foreign row.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Merge;
    using global::ServiceStudio.Model.Interfaces;
    using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.WeakReferences;
    using global::BridaNia.Internal.Db;
    using global::BridaNia.Model.Enumerations;
    using global::BridaNia.ObjectKeys;
    
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordRow : AbstractReferenceSingleRecordRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, IShowRecordRow
        {
            /// <summary>
            /// A null TextResources becomes an empty sequence, so signature callers can always
            /// enumerate it.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
            /// <summary>
            /// Only cells that implement the cell signature are shown. ReferenceShowRecordCell does
            /// implement it, so in practice every cell appears.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells => Cells.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>();
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
            /// <summary>
            /// Every row of this class returns the same shared kind instance.
            /// </summary>
            public sealed override AbstractReferenceSingleRecordRowKind AbstractReferenceSingleRecordRowKind
            {
                get { return AbstractReferenceSingleRecordRowKind<Kind>.Instance; }
            }
            /// <summary>
            /// Casts the untyped parent to a ReferenceShowRecord.
            /// ReferenceShowRecordCell.GetParentTable goes through this property to reach the
            /// table.
            /// </summary>
            public ReferenceShowRecord Parent
            {
                get { return (ReferenceShowRecord) GetParent(); }
            }
            public sealed override void Execute(ParentDependentAction action)
            {
                // Passes the record parent and this row, with the concrete type as the generic
                // argument.
                action.Execute<ReferenceShowRecordRow>(Parent, this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Dispatches statically to the Visit overload for ReferenceShowRecordRow.
                visitor.Visit(this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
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
                // When no type matched, the check receives the type and the enumeration yields
                // nothing.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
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
                    // A direct IIntermediateObject child can only be an extended property here,
                    // while the deeper query also searches the cells.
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
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Backing field for the ordered cell sequence. It can be null, which
            /// MergeSequencesOrder checks before using it.
            /// </summary>
            private ISSSequence<ReferenceShowRecordCell> _cells;
            public ISSSequence<ReferenceShowRecordCell> Cells
            {
                get { return _cells; }
                private set
                {
                    // Assigning the reference already stored does nothing and records no undo
                    // step.
                    if (_cells != value)
                    {
                        // The undo change is recorded before the field is overwritten, so it can
                        // save the previous sequence through the getter and setter delegates it is
                        // given. Swapping these two lines would record the new value instead.
                        global::ServiceStudio.Undo.Operations.CreateChangeField<ReferenceShowRecordRow, ISSSequence<ReferenceShowRecordCell>>(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }
            /// <summary>
            /// Runs the base class merge first, then aligns this row's cell order with that of the
            /// matched foreign row.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // Match.ForeignObject is expected to be a row of the same class; any other type
                // makes this cast throw.
                ReferenceShowRecordRow foreignObject = (ReferenceShowRecordRow)Match.ForeignObject;
                // The cells are left as they are when the match says to skip the collection index
                // passed here.
                if (!Match.SkipProperty((global::BridaNia.Model.Implementation.CollectionIndex)115))
                {
                    // Only this row's Cells is checked for null; the foreign row's Cells is handed
                    // to MergeOrderWith as it is.
                    if (Cells != null && Cells.MergeOrderWith(foreignObject.Cells))
                    {
                        // A ChildMoved update for the cells collection is raised only when
                        // MergeOrderWith returns true.
                        OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
        }
    }
}
