/*
 * Tells the model framework how a table-records header cell is laid out: which collections may
 * hold objects of a requested type, which collections it owns, and how it is built, visited,
 * rendered and scoped. The two type lookups are iterators that match the generic type argument by
 * exact type. Most branches point at the child-widgets collection inherited from
 * AbstractReferenceCell, and two types also get the extended-properties collection. Construction
 * from a parent runs OnAfterInit inside the write lock, while the key-only and undo-reader
 * constructors do not call it in their own bodies. Visitor calls pass the cell as
 * ITableRecordsHeaderCell, and the scope entry, scope cache and style property come from nested or
 * shared AbstractReferenceCell types.
 */
namespace ServiceStudio.Model
{
    using global::System.Collections.Generic;
    using global::BridaNia.ObjectKeys;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.DragDrop;
    using global::ServiceStudio.Import;
    using global::ServiceStudio.Merge;
    using global::ServiceStudio.Model.HtmlModel;
    using global::ServiceStudio.Model.Interfaces;
    using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Properties;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.Undo;
    using static global::ServiceStudio.Undo.Operations;
    using global::ServiceStudio.WeakReferences;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.Model.Implementation.Keys;
    using global::BridaNia.Model.UI;
    using global::BridaNia.Model.UI.Web.Widgets;
    using global::System.Collections;
    using global::System.Globalization;
    using global::System.ComponentModel;
    using global::System;
    using global::System.Reactive;
    using global::System.Drawing;
    using global::ServiceStudio.PluginAPI.DragDrop;
    using global::ServiceStudio.PluginAPI.Commands;
    using global::ServiceStudio.PluginAPI.Model.UI;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::BridaNia.Model.Enumerations;

    /// <content>
    /// Contains generated methods and properties for <see cref="WebWidgets.ReferenceTableRecordsHeaderCell"/>
    /// </content>
    public static partial class WebWidgets
    {
        /// <seealso cref="global::System.Collections.Generic.IEnumerable{BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature}"/>
        public sealed partial class ReferenceTableRecordsHeaderCell
        {
            /// <summary>
            /// Recursively retrieves the whole collections that may contain offsprings of the given type.
            /// </summary>
            /// <typeparam name="Type">The type of object that might exist in the collection.</typeparam>
            /// <returns>The list of collection metadata that can contain objects of type <typeparamref name="Type"/>.</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Each branch tests exact equality with typeof, not assignability, so a type
                // argument that only derives from or implements a listed type falls through to the
                // final else. Because the method is an iterator, none of these checks run until
                // the caller starts enumerating. The matching branch then yields its metadata in
                // the order written.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject two collections are yielded, extended properties
                    // first and child widgets second, so a caller that stops at the first result
                    // gets the extended-properties collection.
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // IObjectWithDefaultValue is answered here with child widgets but has no
                    // branch in the direct lookup below, so there it reaches the final else and
                    // yields nothing.
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    // IReferenceElement also yields both collections, but in the reverse order
                    // from the IIntermediateObject branch: child widgets first, then extended
                    // properties.
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // An unlisted type yields no collections. The type is only handed to
                    // AbstractObject's check method, whose result is not used, and the enumeration
                    // then ends empty.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Recursively retrieves the internal collections that may contain objects of the given type.
            /// </summary>
            /// <typeparam name="Type">The type of object that might exist in the collection.</typeparam>
            ///	<returns>The list of collection metadata that can contain offspring objects of type <typeparamref name="Type"/>.</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Uses the same exact-type dispatch as the recursive lookup, but answers for
                // objects held as immediate children. The type list differs in two places:
                // IObjectWithDefaultValue has no branch, and IIntermediateObject yields fewer
                // collections.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Unlike the recursive lookup, IIntermediateObject yields only the
                    // extended-properties collection here, without child widgets.
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    // As in the recursive lookup, IReferenceElement gets child widgets first and
                    // extended properties second.
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // Unmatched types, including IObjectWithDefaultValue, reach this check call
                    // and produce an empty sequence.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Gets all child collections for this object
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The order is text resources, child widgets, extended properties. The widget
                    // and property entries are the same AbstractReferenceCell metadata objects
                    // that the lookups above return.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ChildWidgetsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceCell.ExtendedPropertiesCollectionMetadata;
                }
            }

            /// <summary>
            /// Creates a new header cell inside the given header row.
            /// </summary>
            /// <param name="parent">The row that holds the new cell.</param>
            public ReferenceTableRecordsHeaderCell(WebWidgets.ReferenceTableRecordsHeaderRow parent)
                : this((IParent<WebWidgets.ReferenceTableRecordsHeaderCell>)parent)
            {
            }

            /// <summary>
            /// Creates a new header cell inside the given parent.
            /// </summary>
            /// <param name="parent">The parent that holds the new cell.</param>
            public ReferenceTableRecordsHeaderCell(IParent<WebWidgets.ReferenceTableRecordsHeaderCell> parent)
                : base(((IObject)parent).AsAbstractObject)
            {
                // OnAfterInit runs while the write lock is held, after the base constructor has
                // attached the cell to the parent's AbstractObject. The finally block releases the
                // lock even if initialization throws, so a failed construction does not leave it
                // taken.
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
            /// Takes only an object key and passes it to the base. Unlike the parent-based
            /// constructors, it neither takes the write lock nor calls OnAfterInit in its own body.
            /// </summary>
            private ReferenceTableRecordsHeaderCell(ObjectKey key)
                : base(key)
            {
            }

            /// <summary>
            /// Behaves like the parent constructor but also forwards a caller-supplied ObjectKey to
            /// the base together with the parent, and runs OnAfterInit under the same
            /// lock-and-finally pattern.
            /// </summary>
            [ModelAPIConstructor]
            internal ReferenceTableRecordsHeaderCell(IParent<WebWidgets.ReferenceTableRecordsHeaderCell> parent, ObjectKey key)
                : base(((IObject)parent).AsAbstractObject, key)
            {
                // The lock is paired with ExitWriteLock in the finally block below, so a throw
                // from OnAfterInit still releases it.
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
            /// Creates a header cell from undo data.
            /// </summary>
            /// <param name="reader">The reader holding the serialized cell.</param>
            public ReferenceTableRecordsHeaderCell(IUndoDeserializer reader)
                : base(reader)
            {
            }

            /// <summary>
            /// Accepts and calls the visit method of a widget visitor implementation.
            /// </summary>
            /// <param name="visitor">The visitor to be called. Cannot be null.</param>
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor)
            {
                // The cast makes the compiler pick the visitor's ITableRecordsHeaderCell overload,
                // so widget visitors handle this cell through that interface rather than through
                // the concrete class.
                visitor.Visit((ITableRecordsHeaderCell)this);
            }

            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Recursive visitors also receive the cell as ITableRecordsHeaderCell on entry,
                // and the VisitorResult they return is handed back unchanged to the traversal.
                return visitor.OnEnter((ITableRecordsHeaderCell)this);
            }

            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor)
            {
                // Exit uses the same interface cast as entry, so the OnEnter and OnExit overloads
                // chosen for this cell match each other.
                visitor.OnExit((ITableRecordsHeaderCell)this);
            }

            /// <summary>
            /// Gets the HTML tag used to render this cell.
            /// </summary>
            [DebuggerNonUserCode]
            public override string HtmlTag
            {
                [DebuggerNonUserCode]
                get
                {
                    // th is the standard HTML element for a table header cell, which sets this
                    // cell apart from data cells rendered in the same table.
                    return "th";
                }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // Each call builds a new scope entry that wraps the given parent entry, the
                // context object and this cell.
                return new WebWidgets.ReferenceTableRecordsHeaderCell.ReferenceTableRecordsHeaderCellScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // The cache is constructed around this cell instance, using the nested header-cell
                // cache type.
                return new WebWidgets.ReferenceTableRecordsHeaderCell.ReferenceTableRecordsHeaderCellScopeCache(this);
            }

            public override global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                // Style is described by the shared descriptor declared on AbstractReferenceCell,
                // so the same descriptor object is returned for every header cell.
                return WebWidgets.AbstractReferenceCell.StylePropertyDescriptor;
            }
        }
    }
}
