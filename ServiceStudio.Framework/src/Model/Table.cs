/*
 * Models a table widget in the page model that owns an ordered, undo-tracked sequence of TableRow
 * children and exposes its Name, Align, Style and Height properties through static metadata and
 * descriptor objects. Row changes (add, remove, child update, merge reordering) mutate the
 * sequence and then raise OnCollectionUpdate with RowsCollectionMetadata, so every row
 * notification names the same collection. Add and remove wrap the mutation in
 * OwnerESpace.DoModelChangeAffectingScopeCaches, and undo-tracked field changes go through static
 * getter and setter delegates. The two type-query methods tell callers which child collections may
 * hold objects of a requested type, either anywhere below the table or as direct members.
 */
namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.UI.Web.Widgets;
    using BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model;
    using ServiceStudio.Model.Exceptions;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.WeakReferences;

    public static partial class WebWidgets
    {
        public sealed partial class Table : AbstractTable,
            BridaNia.Model.UI.IWidget,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.IWebWidget,
            BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature,
            BridaNia.Model.UI.Web.Widgets.ITableWidget,
            BridaNia.Model.UI.Web.Widgets.ITableWidgetSignature,
            ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IGridChildWidgetWithHeight,
            ServiceStudio.Model.Interfaces.IGridChildWidget,
            ServiceStudio.Model.Interfaces.IObjectWithSizeProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITable,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties,
            ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractServerWebWidget,
            ServiceStudio.Model.Interfaces.IServerWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget,
            ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>
        {
            // Starts as the sequence returned by Collections.EmptySequence, so Rows is never null
            // before the first row exists. It is replaced by a sequence created with this table as
            // owner, either in InitializeCollectionDuringLoad or through Rows.Initialize in
            // AddChild. The load path asserts that the sequence it finds is read-only, or that the
            // Rows index may contain system objects when the feature flag allows that.
            private ISSSequence<TableRow> _rows = Collections.EmptySequence<TableRow>();
            // Matches the requested type by exact Type equality, not by assignability, and each
            // branch yields its collections and then stops, so at most one branch applies per
            // call. For example, Type = ExtendedProperty yields
            // ExtendedPropertiesCollectionMetadata and then RowsCollectionMetadata. Because the
            // body is an iterator, none of it runs until the caller enumerates the result. That
            // includes the fall-through check at the end.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            
            {
                // Exact comparison means a derived widget type does not match this branch. Asking
                // for Button only yields Rows because Button has its own branch further down.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Argument)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.CustomEventHandler)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.CustomProperty)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // Both the table's own ExtendedProperties collection and Rows are reported, in
                // that order. Content inside rows can also be reached for this type.
                if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // This is the only branch in this method that yields MetadataCollectionMetadata,
                // and it is one of the few that yields three collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.ReferenceParameterArgument)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgetEvents.OnNotify)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractSubmitWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Button)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ComboBox)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Container)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.CustomWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.EditRecord)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Image)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InlineExpression)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Input)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.InputFilename)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Link)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListBox)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ListRecords)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.Placeholder)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.ShowRecord)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.TableRecords)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.WebWidgets.WebBlockInstance)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, so the enumeration ends with no collections
                // from this table. The call is made purely for its check on the requested type.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

            }

            // Same dispatch as the method above, but restricted to collections whose own members
            // may be of the type. The branch list is therefore a smaller set. For example, Button
            // and Argument have no branch here and yield nothing, while the transitive method
            // yields Rows for them.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            
            {
                // The Rows collection's members themselves qualify for AbstractWidget, so Rows is
                // reported as a direct container.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // Unlike the transitive variant, only the table's own ExtendedProperties
                // collection is reported; Rows is left out here.
                if (typeof(Type) == typeof(ServiceStudio.Model.ExtendedProperty)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // Contrast with the transitive variant: here Rows is not included, only the
                // Metadata and ExtendedProperties collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // One of the two direct branches that still report both ExtendedProperties and
                // Rows.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return RowsCollectionMetadata;
                    yield break;
                }
                // Unmatched types end here with an empty result, and the check runs only once the
                // caller enumerates.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

            }

            // Read access is public, but only this class can swap the sequence, and the swap is
            // recorded for undo. Rows are added and removed one at a time through the
            // IParent<TableRow> members.
            public ISSSequence<TableRow> Rows
            {
                get
                {
                    // Returns the field as is, which may still be the empty starting sequence.
                    return _rows;
                }

                // Only AddChild assigns through this setter. The load path writes _rows directly,
                // so load-time replacements leave no undo entry.
                private set
                {
                    // Reference equality guards against redundant undo records. When
                    // Rows.Initialize hands back the instance already stored, as on every add
                    // after the first if it does so, nothing is recorded.
                    if (!object.ReferenceEquals(_rows, value)) {
                        // The change record is created before the field is overwritten, so the
                        // getter delegate still reads the old sequence when the record is made.
                        Undo.Operations.CreateChangeField<Table, ISSSequence<TableRow>>(this, _rowsGetter, _rowsSetter);
                        _rows = value;
                    }
                }
            }

            /// <summary>
            /// See base class for details.
            /// </summary>
            internal override void MergeSequencesOrder() {
                // Base-class sequences are merged first; this override then handles only the Rows
                // order.
                base.MergeSequencesOrder();

                // The matched foreign object is cast straight to Table, so the match must pair a
                // Table with a Table or the cast throws.
                Table other = (Table)Match.ForeignObject;

                // When the merge marks the Rows property as skipped, the local row order is left
                // untouched.
                if (!MergeExtensions.SkipProperty(Match, CollectionIndex.Rows)) {
                    // The null test short-circuits, so MergeOrderWith is not called on a null
                    // sequence. A notification follows only when MergeOrderWith returns true.
                    if (this.Rows != null && this.Rows.MergeOrderWith(other.Rows)) {
                        // Passes no change metadata or owner and false for ignoring change
                        // tracking, so the reorder is reported as a plain ChildMoved update.
                        this.OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            /// <summary>
            /// Returns all child collections.
            /// </summary>
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                // Callers walking all children see the collections in this fixed order: text
                // resources, rows, extended properties, then metadata.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return RowsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Returns whether objects of the given kind are accepted in the given child collection.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                // Rows accepts a kind only if it is the TableRow kind singleton and that kind also
                // allows this particular table as parent. Failing either test rejects the kind.
                if (collectionIndex == CollectionIndex.Rows) {
                    return childKind == AbstractRowKind<TableRow.Kind>.Instance && childKind.IsAllowedIn(this);
                }

                // Every collection other than Rows is judged by the base class.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <see cref="AbstractObject.TryGetChildCollection(CollectionIndex)"/>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                // Hands back the field itself, possibly the empty starting sequence. For Rows the
                // skipUnloadedObjects flag has no effect.
                if (collectionIndex == CollectionIndex.Rows) {
                    return _rows;
                }

                // Collections not owned by this class are resolved by the base.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// See <see cref="AbstractObject.InitializeCollectionDuringLoad(CollectionIndex, int)" />
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                // Prepares Rows before loaded rows are inserted, by creating a sequence sized for
                // the expected count.
                if (collectionIndex == CollectionIndex.Rows) {
                    // With the feature off, the existing sequence must be read-only. With it on, a
                    // non-read-only sequence is also accepted when the Rows index may hold system
                    // objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        // This is a debug assertion through DebugExtensions; it does not change
                        // _rows.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_rows.IsReadOnly);
                    }
                    else {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_rows.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // No pre-existing rows: a fresh sequence owned by this table is created with
                    // exactly the requested capacity.
                    if (_rows.IsEmpty()) {
                        this._rows = Collections.CreateSSSequence<TableRow>(this, RowsCollectionMetadata, capacity);
                    }
                    else {
                        // Any rows already present before loading must all come from the system
                        // structure. This holds because only system rows are expected to exist at
                        // this point.
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_rows.All(x => x.FromSystemStructure));

                        // The old sequence is kept so its rows can be carried into the new one.
                        var oldCollection = _rows;
                        // Capacity covers both groups: for example, 3 rows to load plus 2 existing
                        // system rows gives a capacity of 5.
                        this._rows = Collections.CreateSSSequence<TableRow>(this, RowsCollectionMetadata, capacity + oldCollection.Count());
                        // The existing system rows are copied in first and so sit at positions 0
                        // and up, ahead of the rows added by the load.
                        this._rows.AddAll(oldCollection);
                    }
                }
                else {
                    // Other collection indexes are initialized by the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            /// <see cref="AbstractObject.ChildCollectionIsEmpty" />
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                // Goes through Rows, so the empty starting sequence also counts as empty.
                if (collectionIndex == CollectionIndex.Rows) {
                    return Rows.IsEmpty();
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <see cref="IParent{T}.AddChild"/>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>.AddChild(ServiceStudio.Model.WebWidgets.TableRow child, bool isLazyLoading) {
                // The mutation runs inside the owner's scope-cache wrapper, with isLazyLoading
                // passed through unchanged.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate {
                    // Ensures Rows is a real sequence owned by this table before the add.
                    // Assigning through the property records an undo entry only when the instance
                    // actually changes.
                    Rows = Rows.Initialize(this, RowsCollectionMetadata);
                    // AndCheckResult checks the result of Rows.Add, so an add the sequence refuses
                    // trips the check.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Rows.Add(child));
                });

                // The after-add hook runs outside the wrapper and before the ChildCreated
                // notification. This order is the reverse of RemoveChild, where the notification
                // comes first.
                OnAfterChildAdded(child);

                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <see cref="IParent{T}.RemoveChild(T)"/>
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>.RemoveChild(ServiceStudio.Model.WebWidgets.TableRow child) {
                // The index is taken before removal, because once the row is removed it can no
                // longer be located. The index is also passed to OnAfterChildRemoved afterwards.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Rows.IndexOf(child));

                // Removal is never flagged as lazy loading, unlike AddChild, which forwards its
                // caller's flag.
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate {
                    // Removes by the index found above rather than by value.
                    Rows.RemoveAt(indexInParent);
                });
        
                // Listeners are told of the deletion before the after-remove hook runs.
                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildDeleted);

                // The hook receives the row's former position, which is no longer valid in Rows at
                // this point.
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <see cref="IParent{T}.OnChildUpdate" />.
            void ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>.OnChildUpdate(ServiceStudio.Model.WebWidgets.TableRow child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // The originating change metadata, its owner and the change-tracking flag are
                // forwarded as received. Listeners on the table therefore see the row's original
                // change, not a new one.
                OnCollectionUpdate(RowsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                // The per-child hook runs only after the collection-level notification.
                OnAfterChildUpdated(child);
            }

            /// <see cref="IParent{T}.GetChildCollectionMetadata" />
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>.GetChildCollectionMetadata(ServiceStudio.Model.WebWidgets.TableRow child) {
                // Every TableRow child maps to the Rows collection, whatever row is passed.
                return RowsCollectionMetadata;
            }

            /// <see cref="IParent{T}.GetChildCollection" />
            ISSCollection<ServiceStudio.Model.WebWidgets.TableRow> ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.WebWidgets.TableRow>.GetChildCollection(ServiceStudio.Model.WebWidgets.TableRow child) {
                // Returns the property value, which may still be the empty starting sequence if no
                // row has been added or loaded.
                return Rows;
            }
            
            /// <see cref="AbstractObject.GetChildCollectionMetadataForKind" />
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // The check compares against the TableRow kind singleton, so only that exact kind
                // maps to Rows.
                if (kind == AbstractRowKind<TableRow.Kind>.Instance) {
                    return RowsCollectionMetadata;
                }

                // All other kinds are resolved by the base class.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// Returns the default value for the <see cref="Align" /> property.
            /// </summary>
            public Align AlignDefaultValue {
                // Fixed at Align.Default. The Align descriptor's default lambda and
                // InitializeDefaultValues both read this value.
                get {
                    return Align.Default;
                }
            }

            /// <summary>
            /// Initializer for <see cref="_nameGetter"/>.
            /// </summary>
            static readonly System.Func<ServiceStudio.Model.WebWidgets.Table, string> _nameGetter = (ServiceStudio.Model.WebWidgets.Table obj) => obj._name;

            /// <summary>
            /// Initializer for <see cref="_nameSetter"/>.
            /// </summary>
            static readonly System.Action<ServiceStudio.Model.WebWidgets.Table, string> _nameSetter = (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj._name = val;};

            /// <summary>
            /// Initializer for <see cref="_alignGetter"/>.
            /// </summary>
            static readonly System.Func<ServiceStudio.Model.WebWidgets.Table, Align> _alignGetter = (ServiceStudio.Model.WebWidgets.Table obj) => obj._align;

            /// <summary>
            /// Initializer for <see cref="_alignSetter"/>.
            /// </summary>
            static readonly System.Action<ServiceStudio.Model.WebWidgets.Table, Align> _alignSetter = (ServiceStudio.Model.WebWidgets.Table obj, Align val) => {obj._align = val;};

            /// <summary>
            /// Initializer for <see cref="_styleGetter"/>.
            /// </summary>
            static readonly System.Func<ServiceStudio.Model.WebWidgets.Table, string> _styleGetter = (ServiceStudio.Model.WebWidgets.Table obj) => obj._style;

            /// <summary>
            /// Initializer for <see cref="_styleSetter"/>.
            /// </summary>
            static readonly System.Action<ServiceStudio.Model.WebWidgets.Table, string> _styleSetter = (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj._style = val;};

            /// <summary>
            /// Initializer for <see cref="_heightGetter"/>.
            /// </summary>
            static readonly System.Func<ServiceStudio.Model.WebWidgets.Table, string> _heightGetter = (ServiceStudio.Model.WebWidgets.Table obj) => obj._height;

            /// <summary>
            /// Initializer for <see cref="_heightSetter"/>.
            /// </summary>
            static readonly System.Action<ServiceStudio.Model.WebWidgets.Table, string> _heightSetter = (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj._height = val;};

        

            // Each property has one metadata instance shared by all tables; the matching
            // descriptor returns it from its metadata lambda regardless of the object passed.
            private static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, @"", false, false, false, false, false, true, true, false, false, false, false, true, false, false, null);

            private static readonly PropertyMetadata AlignPropertyMetadata = new PropertyMetadata("Align", "Align", false, @"", false, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            private static readonly PropertyMetadata StylePropertyMetadata = new PropertyMetadata("Style", "Style", false, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            private static readonly PropertyMetadata HeightPropertyMetadata = new PropertyMetadata("Height", "Height", false, @"", true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

            // Passed, together with _rowsSetter, to the undo change record in the Rows setter.
            static readonly System.Func<ServiceStudio.Model.WebWidgets.Table, ISSSequence<TableRow>> _rowsGetter = (ServiceStudio.Model.WebWidgets.Table obj) => obj._rows;
            
            // Writes the field directly, so restoring a value through this delegate bypasses the
            // reference check and undo recording in the Rows setter. Otherwise restoring would
            // record a new change.
            static readonly System.Action<ServiceStudio.Model.WebWidgets.Table, ISSSequence<TableRow>> _rowsSetter = (ServiceStudio.Model.WebWidgets.Table obj, ISSSequence<TableRow> val) => obj._rows = val;

            
            // Ties CollectionIndex.Rows to TableRow.Kind. This object is passed to every row
            // notification and returned from both row lookup methods.
            private static readonly CollectionMetadata RowsCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Rows, 
                "Rows",
                false, false, true, false, false,
                false, false, null, "All", false, typeof(TableRow.Kind),
                false, false, false, false, false, false, false, false, false, false);

            // Writes go through SetName rather than a property setter, and the default-value
            // lambda yields null.
            private static readonly ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ServiceStudio.Model.WebWidgets.Table> NamePropertyDescriptor = 
                new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<ServiceStudio.Model.WebWidgets.Table>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Name, 
                        name: "Name",
                        "Name",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        _ => null,
                        null),
                    o => NamePropertyMetadata,
                    (ServiceStudio.Model.WebWidgets.Table obj) => obj.Name,
                    (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj.SetName(val);});

            // The default comes from AlignDefaultValue on the object passed in. That object is
            // cast to Table, so using this descriptor with any other type throws.
            private static readonly ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.Table, Align> AlignPropertyDescriptor = 
                new ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<ServiceStudio.Model.WebWidgets.Table, Align>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.WebAlign, 
                        name: "Align",
                        "Align",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        _ => ((ServiceStudio.Model.WebWidgets.Table)_).AlignDefaultValue,
                        null),
                    o => AlignPropertyMetadata,
                    (ServiceStudio.Model.WebWidgets.Table obj) => obj.Align,
                    (ServiceStudio.Model.WebWidgets.Table obj, Align val) => {obj.Align = val;});

            // Stored under the key "Style" but labelled "Style Classes"; its default-value lambda
            // yields null.
            private static readonly ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ServiceStudio.Model.WebWidgets.Table> StylePropertyDescriptor = 
                new ServiceStudio.Model.PropertyDescriptors.StylePropertyDescriptor<ServiceStudio.Model.WebWidgets.Table>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Style, 
                        name: "Style",
                        "Style Classes",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        true,
                        true,
                        false,
                        _ => null,
                        null),
                    o => StylePropertyMetadata,
                    (ServiceStudio.Model.WebWidgets.Table obj) => obj.Style,
                    (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj.Style = val;});

            // Height uses the size descriptor meant for widgets outside a grid layout, and has no
            // default value (the lambda yields null).
            private static readonly ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<ServiceStudio.Model.WebWidgets.Table> HeightPropertyDescriptor = 
                new ServiceStudio.Model.PropertyDescriptors.NonGridSizePropertyDescriptor<ServiceStudio.Model.WebWidgets.Table>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Height, 
                        name: "Height",
                        "Height",
                        null,
                        null,
                        false,
                        false,
                        false,
                        true,
                        false,
                        true,
                        false,
                        _ => null,
                        null),
                    o => HeightPropertyMetadata,
                    (ServiceStudio.Model.WebWidgets.Table obj) => obj.Height,
                    (ServiceStudio.Model.WebWidgets.Table obj, string val) => {obj.Height = val;});

            // Writes only when Align currently equals Align.Default. Because AlignDefaultValue is
            // also Align.Default, any other loaded Align value is left unchanged.
            private void InitializeDefaultValues() {
                // Avoid non-null default value overriding values that were loaded and should be the same or null
                if (Align == Align.Default) {
                    // Assigns through the Align property rather than the _align field, so the
                    // property's setter logic applies.
                    Align = AlignDefaultValue;
                }
            }

            // Every constructor casts its parent to IParent<AbstractTopLevelWidget> and chains to
            // the constructor taking that interface. The explicit cast is checked at run time and
            // throws if the parent does not implement it; a null parent passes through as null.
            public Table(Nodes.AbstractWebContentNode parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // Same chaining as above, for a custom placeholder parent.
            public Table(ServiceStudio.Model.WebWidgets.CustomPlaceholderWidget parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // Same chaining as above, for a cell parent.
            public Table(ServiceStudio.Model.WebWidgets.AbstractCell parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // Same chaining as above, for a container parent.
            public Table(ServiceStudio.Model.WebWidgets.AbstractContainer parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }

            // Same chaining as above, for an if-branch parent.
            public Table(ServiceStudio.Model.WebWidgets.IfBranch parent, string name) : this((IParent<AbstractTopLevelWidget>)parent, name) {
            }
        }
    }
}
