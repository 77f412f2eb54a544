/*
 * Adapts an edit-record cell in the widget model to the read-only signature interfaces, and routes
 * visitors, parent-dependent actions and scope lookups to code built for this exact cell type. The
 * type-lookup methods tell a search which of the cell's collections to descend into for a
 * requested type: ChildWidgets for widget-like types, and ExtendedProperties for the two types
 * that can live there. A cell's parent is read through GetParent and cast to a
 * ReferenceEditRecordRow, and GetParentTable climbs one more level from that row. The constructors
 * that take a parent run OnAfterInit under the cell's own write lock; the key-only and undo-reader
 * constructors skip it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using System;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.WeakReferences;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class ReferenceEditRecordCell : AbstractReferenceSingleRecordCell, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordCell
        {
            /// <summary>
            /// If there are no text resources, an empty sequence is returned, so callers never get
            /// null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// The signature passes a Culture enumeration value. It is turned into a CultureInfo
            /// before the translation is stored.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            /// <summary>
            /// The signature calls this operation SetTranslationBehavior, while the model method is
            /// CreateOrUpdateTranslationBehavior. The id and behavior are passed on unchanged, with
            /// no conversion like the one the culture needs above.
            /// </summary>
            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            /// <summary>
            /// These are read-only views for the signature interface. StyleClasses returns the raw
            /// Style string, not the split class list.
            /// </summary>
            int? BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ColumnSpan => ColumnSpan;
            /// <summary>
            /// Height is handed over as the stored string, with no parsing or unit handling. A
            /// caller gets exactly what was set, including null.
            /// </summary>
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Height => Height;
            string BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.StyleClasses => Style;
            /// <summary>
            /// Casting between the two VerticalAlignment enumerations maps by underlying number,
            /// not by member name, so the member order of both enums must stay in step. In C# such
            /// a cast never checks its value, so a number with no matching member passes through
            /// instead of throwing.
            /// </summary>
            BridaNia.Model.Enumerations.VerticalAlignment BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.VerticalAlignment => (BridaNia.Model.Enumerations.VerticalAlignment)VerticalAlignment;
            /// <summary>
            /// Only items that implement the signature interfaces are exposed. Other extended
            /// properties or child widgets are filtered out silently.
            /// </summary>
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.ExtendedProperties => ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
            /// <summary>
            /// The signature calls the collection Widgets, while the model calls it ChildWidgets.
            /// OfType is deferred, so each enumeration reads the current ChildWidgets again rather
            /// than a snapshot taken when the property was read.
            /// </summary>
            IEnumerable<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature> BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature.Widgets => ChildWidgets.OfType<BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature>();

            /// <summary>
            /// Every cell returns the Instance of the generic kind built over its nested Kind
            /// class. That kind lists ChildWidgets and ExtendedProperties as collections and
            /// CustomStyle as the only property, so a cell's metadata comes from there and not from
            /// per-instance state.
            /// </summary>
            public sealed override AbstractReferenceSingleRecordCellKind AbstractReferenceSingleRecordCellKind => AbstractReferenceSingleRecordCellKind<Kind>.Instance;
            /// <summary>
            /// The cast assumes a cell always sits under a ReferenceEditRecordRow. Both public
            /// constructors take that parent type.
            /// </summary>
            public WebWidgets.ReferenceEditRecordRow Parent => (WebWidgets.ReferenceEditRecordRow)GetParent();

            /// <summary>
            /// Parent-dependent actions get the typed row together with the cell.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Reading Parent performs the cast to ReferenceEditRecordRow. If the cell's parent
                // is some other type, an InvalidCastException is thrown before the action runs.
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: passing this with its static type ReferenceEditRecordCell picks the
            /// visitor overload for this exact cell. Overloads for base types are not chosen.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Same dispatch as Accept, but for the recursive visitor's enter step. The
            /// VisitorResult that visitor.OnEnter produces is returned as is, with nothing changed
            /// here.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Counterpart of CallOnEnterOfVisitor, which calls the recursive visitor's exit hook
            /// for this cell type.
            /// </summary>
            [DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Lists the collections of this cell whose subtree may contain objects of the
            /// requested type. Every widget-like type is found only under ChildWidgets.
            /// IIntermediateObject and IReferenceElement can also be found under
            /// ExtendedProperties. The order in which collections are yielded differs between those
            /// two types.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each check compares types by exact equality, not by assignability. A type that
                // derives from AbstractWidget, or implements a listed interface, still matches
                // nothing unless it is listed itself. For example, ReferenceImage has its own
                // branch, while an unlisted widget class falls through to the final check.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // The branches from here down to ReferencePlaceholder all resolve to ChildWidgets
                // only, except for the IIntermediateObject and IReferenceElement branches. A newly
                // supported widget-like type needs its own branch here, and usually also in the
                // Directly variant below.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // This is one of two branches that yield both collections, with ExtendedProperties
                // first. A search for IIntermediateObject therefore looks in the extended
                // properties before it descends into the child widgets.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // The reverse order of the IIntermediateObject branch: ChildWidgets is yielded
                // before ExtendedProperties. A search that stops at the first hit can therefore
                // end in a different collection than it would for IIntermediateObject.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // If the type is not listed, nothing is yielded. The type is then passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same as above, but only for direct children of this cell. IIntermediateObject maps
            /// only to ExtendedProperties here. IObjectWithDefaultValue is not listed, so it falls
            /// through to the final check.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Exact type equality again, so subtypes of the listed types match only if they
                // have a branch of their own. Only the cell's own collections are meant here, not
                // their subtrees.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Unlike the recursive variant, ChildWidgets is not yielded for
                // IIntermediateObject. An intermediate object held inside a child widget is found
                // by GetCollectionsThatMayHaveChildrenOfType, not by this method.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Both collections are yielded here too, in the same order as the recursive
                // variant: ChildWidgets, then ExtendedProperties.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IUserVisibleReferenceElement)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield break;
                }

                // Types not listed here yield no collections and are passed to the same check.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The order is text resources, then child widgets, then extended properties.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                // This getter is an iterator, so each enumeration yields the three metadata
                // entries again, and nothing is cached on the cell.
                get {
                    // TextResourcesCollectionMetadata is reached without qualification. The other
                    // two entries are read from AbstractReferenceCell, the same entries the
                    // type-lookup methods above return.
                    yield return TextResourcesCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Casting to the IParent form sends this call to the constructor that takes an
            /// IParent.
            /// </summary>
            public ReferenceEditRecordCell(WebWidgets.ReferenceEditRecordRow parent) : this((IParent<WebWidgets.ReferenceEditRecordCell>)parent)
            {
            }

            /// <summary>
            /// OnAfterInit runs while the write lock is held. The lock is released in a finally
            /// block, so it is freed even if initialization throws.
            /// </summary>
            public ReferenceEditRecordCell(IParent<WebWidgets.ReferenceEditRecordCell> parent) : base(parent.AsAbstractObject)
            {
                // The base constructor has already run with the parent's AbstractObject by the
                // time the lock is taken. OnAfterInit therefore works on a cell whose base state
                // is set, while the lock holds off concurrent access to the new cell.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// This constructor takes only a key and sets no parent. It also does not call
            /// OnAfterInit.
            /// </summary>
            private ReferenceEditRecordCell(ObjectKey key) : base(key)
            {
            }

            /// <summary>
            /// This does the same as the IParent constructor, but with a given key instead of a new
            /// one.
            /// </summary>
            [ModelAPIConstructor()]
            internal ReferenceEditRecordCell(IParent<WebWidgets.ReferenceEditRecordCell> parent, ObjectKey key) : base(parent.AsAbstractObject, key)
            {
                // Same lock-then-init sequence as the IParent-only constructor. The only
                // difference is that the base constructor receives the given key, so both paths
                // leave the cell in the same initialized state.
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// The undo reader rebuilds state from stored data, so OnAfterInit is not run here.
            /// </summary>
            public ReferenceEditRecordCell(IUndoDeserializer reader) : base(reader)
            {
            }

            /// <summary>
            /// Widget visitors form a dispatch path separate from the Visitor and RecursiveVisitor
            /// methods above. Both paths must be kept if the cell is to be reachable from either
            /// kind of traversal.
            /// </summary>
            [DebuggerNonUserCode()]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Enter step for recursive widget visitors, using the same overload selection on the
            /// static type as the other visitor methods.
            /// </summary>
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // The VisitorResult from the widget visitor is returned unchanged.
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Exit step paired with the widget-visitor OnEnter above.
            /// </summary>
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// A new scope entry is created on each call. It is linked to the given parent entry
            /// and context, and wraps this cell, so nothing is shared between calls.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ReferenceEditRecordCellScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Factory for the cache of this cell's top-level scope entries. The cache is built
            /// around this cell, and each call creates a new instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ReferenceEditRecordCellScopeCache(this);
            }

            /// <summary>
            /// The style property is AbstractReferenceCell's StylePropertyDescriptor, the
            /// descriptor for the same Style value that StyleClasses exposes to the signature
            /// interface.
            /// </summary>
            public override PropertyDescriptor GetStyleProperty()
            {
                return AbstractReferenceCell.StylePropertyDescriptor;
            }

            /// <summary>
            /// The table is the row's parent. The cell goes up two levels: cell, then row, then
            /// record.
            /// </summary>
            public override WebWidgets.AbstractReferenceSingleRecordTable GetParentTable()
            {
                // Two typed hops: Parent casts GetParent to ReferenceEditRecordRow, and that row's
                // Parent gives the table. For a cell built with new ReferenceEditRecordCell(row),
                // the result is row.Parent, returned as AbstractReferenceSingleRecordTable.
                return Parent.Parent;
            }
        }
    }
}
