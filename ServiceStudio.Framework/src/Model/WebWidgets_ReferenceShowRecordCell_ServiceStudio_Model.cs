/*
 * Models one cell of a single-record display row in the widget tree, sitting under a
 * ReferenceShowRecordRow, which in turn sits under a table. It exposes itself through several
 * signature interfaces by forwarding each member to its own properties, converting culture,
 * enumeration and collection types where they differ. Visitors and parent-dependent actions are
 * sent to overloads typed for this cell, and widget visitors get it as IShowRecordCell. Type
 * queries report which of its three child collections (text resources, child widgets, extended
 * properties) may hold objects of a given type. Constructors that take a parent run OnAfterInit
 * under the write lock.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Model.Interfaces;
    using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.WeakReferences;
    using global::BridaNia.Internal.Db;
    using global::BridaNia.Model.Enumerations;
    using global::BridaNia.ObjectKeys;
    
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceShowRecordCell : AbstractReferenceSingleRecordCell, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, IShowRecordCell
        {
            /// <summary>
            /// TextResources may be null, so the signature view falls back to an empty sequence and
            /// callers can enumerate it without a null check.
            /// </summary>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            /// <summary>
            /// The signature uses a culture enumeration, which is converted to a CultureInfo before
            /// the call is forwarded to the model's own translation method.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
            int? BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan => ColumnSpan;
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height => Height;
            /// <summary>
            /// The signature's style classes are backed by this cell's Style property, the same one
            /// GetStyleProperty describes.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses => Style;
            /// <summary>
            /// This is a plain enumeration cast, so it converts by underlying number; both
            /// enumerations must give the same numbers to matching alignments, or the signature
            /// reports the wrong one.
            /// </summary>
            BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;
            /// <summary>
            /// OfType quietly drops any extended property that does not implement the signature
            /// interface, instead of throwing.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
            /// <summary>
            /// Only child widgets that implement the web widget signature appear here; any others
            /// are skipped.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();
            /// <summary>
            /// Returns the shared instance kept for Kind, so every cell of this class reports the
            /// same kind object.
            /// </summary>
            public sealed override AbstractReferenceSingleRecordCellKind AbstractReferenceSingleRecordCellKind
            {
                get { return AbstractReferenceSingleRecordCellKind<Kind>.Instance; }
            }
            /// <summary>
            /// Casts the untyped parent to a row. A parent of another type throws
            /// InvalidCastException, and a cell with no parent gives null.
            /// </summary>
            public ReferenceShowRecordRow Parent
            {
                get { return (ReferenceShowRecordRow) GetParent(); }
            }
            /// <summary>
            /// The concrete type is passed as the generic argument along with the parent and this
            /// cell, so the action runs its handling for this cell type.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<ReferenceShowRecordCell>(Parent, this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Overload resolution at compile time picks the Visit overload for
                // ReferenceShowRecordCell, not a base-class one.
                visitor.Visit(this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Hands back whatever the recursive visitor's OnEnter returns for this cell, so
                // the walk over its children follows the visitor's choice.
                return visitor.OnEnter(this);
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            /// <summary>
            /// Lists the child collections under which an object of type Type may appear at any
            /// depth below this cell. Matching is exact type equality, so a subtype of a listed
            /// type is not matched. For most types only child widgets can hold such objects.
            /// IIntermediateObject and IReferenceElement also yield extended properties, in
            /// different orders. The method is an iterator, so none of the checks run until the
            /// result is enumerated.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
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
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject, extended properties come first and child widgets
                    // second; the IReferenceElement branch below yields them in the reverse order.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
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
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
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
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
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
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. The check is handed the type, and after it
                // returns the enumeration ends with no collections.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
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
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Directly below the cell, IIntermediateObject objects are looked for only
                    // among the extended properties; the deeper query also searches child widgets.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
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
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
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
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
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
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractReferenceWebBlockInstance))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceImage))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferencePlaceholder))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Lists all three child collections in a fixed order. The type queries above never
            /// report text resources.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                { 
                    yield return TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
            }
            /// <summary>
            /// Forwards the row, typed as a parent of cells, to the constructor that does the
            /// initialization.
            /// </summary>
            public ReferenceShowRecordCell(ReferenceShowRecordRow parent) : this((IParent<ReferenceShowRecordCell>) parent)
            {
            }
            /// <summary>
            /// The base receives the parent as an AbstractObject. OnAfterInit runs while the write
            /// lock is held, and the finally block releases the lock even if OnAfterInit throws.
            /// </summary>
            public ReferenceShowRecordCell(IParent<ReferenceShowRecordCell> parent) : base(((IObject) parent).AsAbstractObject)
            {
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
            /// Sets only the key. It has no parent and does not run OnAfterInit.
            /// </summary>
            private ReferenceShowRecordCell(ObjectKey key) : base(key)
            {
            }
            /// <summary>
            /// Does the same as the parent-only constructor but uses the given key, running
            /// OnAfterInit under the write lock.
            /// </summary>
            [ModelAPIConstructor()]
            internal ReferenceShowRecordCell(IParent<ReferenceShowRecordCell> parent, ObjectKey key) : base(((IObject) parent).AsAbstractObject, key)
            {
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
            /// Rebuilds the cell from an undo deserializer and leaves all setup to the base
            /// constructor; OnAfterInit is not called here.
            /// </summary>
            public ReferenceShowRecordCell(global::ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
            }
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast makes widget visitors reach the IShowRecordCell overload rather than
                // one for this concrete class.
                visitor.Visit((IShowRecordCell) this);
            }
            /// <summary>
            /// Unlike the model visitor hooks above, the widget visitor hooks are not sealed. Both
            /// pass the cell as IShowRecordCell.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                return visitor.OnEnter((IShowRecordCell) this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit((IShowRecordCell) this);
            }
            /// <summary>
            /// Each call builds a new scope entry that ties this cell to the given parent entry and
            /// context.
            /// </summary>
            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceShowRecordCellScopeEntry(parent, context, this);
            }
            /// <summary>
            /// Supplies the cache that holds this cell's top-level scope entries.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceShowRecordCellScopeCache(this);
            }
            public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                return StylePropertyDescriptor;
            }
            /// <summary>
            /// Walks two levels up, from cell to row to the row's parent record. This needs the
            /// cell to be attached to a row and the row to a record; otherwise it throws.
            /// </summary>
            public override AbstractReferenceSingleRecordTable GetParentTable()
            {
                return Parent.Parent;
            }
        }
    }
}
