/*
 * Defines a table-records header row as a model element that owns an ordered, undoable sequence of
 * header cells. Its type lookups tell the framework which collections may hold objects of a given
 * type, either anywhere below the row or as direct children. Those collections are the cells and
 * the extended properties inherited from AbstractReferenceRow. The Cells property, merge ordering,
 * AcceptsKindInCollection and TryGetChildCollection all work on the single _cells field, so edits,
 * undo recording, merges and collection queries see the same sequence. Explicit interface members
 * expose the row through the public widget signatures, converting cultures and filtering cells and
 * extended properties down to the signature types.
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
    /// Contains generated methods and properties for <see cref="WebWidgets.ReferenceTableRecordsHeaderRow"/>
    /// </content>
    public static partial class WebWidgets
    {
        /// <seealso cref="global::System.Collections.Generic.IEnumerable{BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature}"/>
        /// <seealso cref="global::System.Collections.Generic.IEnumerable{BridaNia.Model.IExtendedPropertySignature}"/>
        public sealed partial class ReferenceTableRecordsHeaderRow
        {
            /// <summary>
            /// Starts as an empty sequence rather than null, so Cells and TryGetChildCollection
            /// return an empty sequence for a row that has no cells yet. It is replaced through the
            /// private Cells setter, which records an undo step.
            /// </summary>
            private ISSSequence<ReferenceTableRecordsHeaderCell> _cells = Collections.EmptySequence<ReferenceTableRecordsHeaderCell>();
            /// <summary>
            /// Gets the kind of this specific abstract reference table records row.
            /// </summary>
            public sealed override WebWidgets.AbstractReferenceTableRecordsRowKind AbstractReferenceTableRecordsRowKind => WebWidgets.AbstractReferenceTableRecordsRowKind<WebWidgets.ReferenceTableRecordsHeaderRow.Kind>.Instance;
            /// <summary>
            /// The parent of the current instance in the model tree.
            /// </summary>
            /// <returns>The direct parent of the current instance, or <c>null</c>.</returns>
            public WebWidgets.ReferenceTableRecords Parent => (WebWidgets.ReferenceTableRecords)this.GetParent();

            /// <summary>
            /// Executes the given parent-dependent action, with this model element as a parameter.
            /// </summary>
            /// <param name="action">Action to be executed.</param>
            public sealed override void Execute(ServiceStudio.Model.ParentDependentAction action)
            {
                // Reading Parent casts GetParent() directly. If the row's parent is any other
                // type, that cast raises InvalidCastException here, while a null parent is passed
                // on as null. The row type is given as the generic argument.
                action.Execute<ReferenceTableRecordsHeaderRow>(Parent, this);
            }

            /// <summary>
            /// Accepts and calls the visit method of a visitor implementation.
            /// </summary>
            /// <param name="visitor">The visitor to be called. Cannot be null.</param>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Overload resolution on the static type ReferenceTableRecordsHeaderRow picks the
                // visitor's method for this row class.
                visitor.Visit(this);
            }

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Recursive visitors get the concrete row on entry and exit, whereas the header
                // cell passes itself as an interface.
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Recursively retrieves the whole collections that may contain offsprings of the given type.
            /// </summary>
            /// <typeparam name="Type">The type of object that might exist in the collection.</typeparam>
            /// <returns>The list of collection metadata that can contain objects of type <typeparamref name="Type"/>.</returns>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Uses exact typeof comparisons, as in the header cell, with the cells collection
                // taking the place of child widgets. A type that only derives from a listed one
                // gets no branch. Results are produced lazily, when the caller enumerates.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject, and for IReferenceElement below, extended
                    // properties come before cells. In the header cell, by contrast, the
                    // IReferenceElement branch lists child widgets first.
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferenceImage))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(WebWidgets.ReferencePlaceholder))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield no collections after the check call.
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
                // The direct lookup covers only six types. For example, IIfWidget is answered with
                // the cells collection by the recursive lookup above, but it falls to the final
                // else here and yields nothing.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject directly yields only extended properties, while the
                    // recursive lookup also yields cells.
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    // IReferenceElement keeps the same two collections and order as in the
                    // recursive lookup.
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            /// <summary>
            /// List of Model.Cell that are child of this element.
            /// </summary>
            public ISSSequence<WebWidgets.ReferenceTableRecordsHeaderCell> Cells
            {
                get
                {
                    return _cells;
                }

                private set
                {
                    // Assigning the same reference does nothing, so a no-op set records no undo
                    // step.
                    if (_cells != value)
                    {
                        // The undo change is created before _cells is overwritten, while the field
                        // still holds the old sequence. It uses the row's getter and setter
                        // delegates for this field.
                        ServiceStudio.Undo.Operations.CreateChangeField<ReferenceTableRecordsHeaderRow, ISSSequence<WebWidgets.ReferenceTableRecordsHeaderCell>>(this, _cellsGetter, _cellsSetter);
                        _cells = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                // The base merge runs first. Then the match's foreign object is cast to this row
                // type, which throws if the match pairs this row with an object of another type.
                base.MergeSequencesOrder();
                ReferenceTableRecordsHeaderRow match = (ReferenceTableRecordsHeaderRow)Match.ForeignObject;
                // Conditions are evaluated left to right. A skipped Cells property or a null Cells
                // sequence stops before MergeOrderWith is called, and the collection update is
                // raised only when MergeOrderWith returns true.
                if (
                    !Match.SkipProperty(CollectionIndex.Cells)
                    &&
                    (this.Cells != null && this.Cells.MergeOrderWith(match.Cells))
                )
                {
                    // Listeners are notified on the cells collection metadata with the ChildMoved
                    // reason.
                    OnCollectionUpdate(CellsCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            /// <summary>
            /// Gets all child collections for this object
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Uses the same order as the header cell: text resources, then the row's
                    // cells, then the AbstractReferenceRow extended properties.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                }
            }
            /// <summary>
            /// Checks if an object of the given kind can be added to the given collection.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection.</param>
            /// <param name="childKind">The kind of the child object to check if it can be added to the collection.</param>
            /// <inheritdoc />
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // For the cells collection, the kind must equal the single header-cell kind
                // instance and must also pass IsAllowedIn for this row. For example, any other
                // cell kind gets false here, and && skips IsAllowedIn for it. Every other
                // collection index is decided by the base.
                if (collectionIndex == CollectionIndex.Cells)
                {
                    return childKind == WebWidgets.AbstractReferenceTableRecordsCellKind<WebWidgets.ReferenceTableRecordsHeaderCell.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.Cells)
                {
                    // Returns the backing field itself, ignoring skipUnloadedObjects for this
                    // collection.
                    return _cells;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            // Interface Members
            
            // IWidget
            /// <seealso cref="global::BridaNia.Model.UI.IWidgetSignature.TextResources"/>
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // The null-conditional access covers a missing TextResources object, and the
                    // ?? fallback covers a null Resources, so callers get an empty sequence
                    // instead of null.
                    System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            /// <seealso cref="global::BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture, System.String, System.String)"/>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            /// <seealso cref="global::BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(System.String, BridaNia.Model.Enumerations.TranslationBehavior)"/>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            // IRowWidget
            /// <seealso cref="global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells"/>
            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells
            {
                get
                {
                    // OfType filters lazily, dropping null entries and any cell that does not
                    // implement ICellWidgetSignature, so the signature view can be shorter than
                    // Cells.
                    return Cells.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>();
                }
            }
            /// <seealso cref="global::BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties"/>
            System.Collections.Generic.IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties
            {
                get
                {
                    // Applies the same lazy OfType filtering to the inherited extended properties,
                    // keeping only entries that implement IExtendedPropertySignature.
                    return ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
                }
            }
        }
    }
}
