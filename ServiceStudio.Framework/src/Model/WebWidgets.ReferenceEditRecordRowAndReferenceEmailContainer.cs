/*
 * Defines two reference (read-only) web widgets in the model: an edit-record row that owns an
 * ordered sequence of edit-record cells, and an e-mail container that adds only its kind and
 * visitor dispatch. For the row, every change to the cells goes through the IParent methods, which
 * change the sequence inside a scope-cache update, record undo through the static getter and
 * setter, and then raise collection-update events. Cells reach the row along four paths: XML
 * loading (InitializeCollectionDuringLoad and then LoadChildren), undo deserialization, binary and
 * XML saving, and merge reordering. All of these paths keep the cells field non-null, starting
 * from a shared empty sequence.
 */
namespace ServiceStudio.Model {
    using global::System;
    using global::System.Diagnostics;
    using global::System.ComponentModel;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Collections.Immutable;
    using global::System.Runtime.CompilerServices;
    using global::System.Reactive.Linq;
    
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.RuntimeCommon;
    
    using global::ServiceStudio.Model.Interfaces;
    
    using global::ServiceStudio.Model.PropertyDescriptors;
    using global::BridaNia.Model.Implementation;
    using global::BridaNia.Model.Enumerations;
    using global::BridaNia.Model;
    
    using C5;
    using global::Newtonsoft.Json;
    using global::BridaNia.ServiceStudio.Encryption;
    using global::ServiceStudio.Serialization;
    using global::ServiceStudio.CopyPaste;
    using global::ServiceStudio.WeakReferences;
    using global::ServiceStudio.UserSettings;
    using global::ServiceStudio.Scope;
    using global::ServiceStudio.Properties;
    using global::ServiceStudio.Undo;
    using global::ServiceStudio.Merge;
    using global::ServiceStudio.Common.FeatureManagement;
    public static partial class WebWidgets {
        public sealed partial class ReferenceEditRecordRow : WebWidgets.AbstractReferenceSingleRecordRow, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow, ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell> {
            /// <summary>
            /// Starts as the shared empty sequence and is swapped for a sequence built for this row
            /// only when AddChild initializes it or loading creates it, so reads never see null.
            /// </summary>
            private ISSSequence<ReferenceEditRecordCell> _cells = Collections.EmptySequence<ReferenceEditRecordCell>();
            /// <summary>
            /// Static accessor pair handed to the undo system so that it can read and later restore
            /// the cells field of any row without going through the Cells property.
            /// </summary>
            private static readonly Func<ReferenceEditRecordRow, ISSSequence<ReferenceEditRecordCell>> _cellsGetter;
            private static readonly Action<ReferenceEditRecordRow, ISSSequence<ReferenceEditRecordCell>> _cellsSetter;
            /// <summary>
            /// Describes the Cells collection to the framework and is compared by reference in
            /// InnerOnAfterCollectionUpdate, so this single instance must be the one passed with
            /// every Cells update.
            /// </summary>
            public static readonly CollectionMetadata CellsCollectionMetadata;
            /// <summary>
            /// Lazily built lists shared by all rows of this type; propertyCollection is filled
            /// once and then returned for every instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                get {
                    // A row with no text-resource holder yields an empty sequence instead of null,
                    // so callers of the interface can enumerate without checking.
                    return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // The interface passes a model culture enum, which is converted to a CultureInfo
                // before reaching the row's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            IEnumerable<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.Cells {
                get {
                    // OfType keeps only the cells that implement the signature interface and skips
                    // the others silently, unlike the Cast used for IAbstractRow.Cells further
                    // down.
                    return this.Cells.OfType<BridaNia.Model.UI.Web.Widgets.ICellWidgetSignature>();
                }
            }
            IEnumerable<BridaNia.Model.IExtendedPropertySignature> BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature.ExtendedProperties {
                get {
                    return this.ExtendedProperties.OfType<BridaNia.Model.IExtendedPropertySignature>();
                }
            }
            public sealed override WebWidgets.AbstractReferenceSingleRecordRowKind AbstractReferenceSingleRecordRowKind {
                get {
                    // Returns the one shared kind instance for this row type, so kinds can be
                    // compared by reference as AcceptsKindInCollection does for cells.
                    return WebWidgets.AbstractReferenceSingleRecordRowKind<WebWidgets.ReferenceEditRecordRow.Kind>.Instance;
                }
            }
            public WebWidgets.ReferenceEditRecord Parent {
                get {
                    // The cast throws InvalidCastException if the row was attached to a parent
                    // that is not a ReferenceEditRecord, so that property assumes the first
                    // constructor's parent type.
                    return (WebWidgets.ReferenceEditRecord)base.GetParent();
                }
            }
            public sealed override void Execute(ParentDependentAction action) {
                // Passes both the parent and the row so that the action can work on the row in the
                // context of its container.
                action.Execute<ReferenceEditRecordRow>(this.Parent, this);
            }
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if(typeof(Type) == typeof(AbstractWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ICustomObject)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IIfWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IIntermediateObject)) {
                    // Extended properties come before Cells here, so callers that stop at the
                    // first match search the extended properties first.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithDefaultValue)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IPlaceholderWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IReferedByName)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IReferenceElement)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IServerPlaceholderWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWatchable)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(WebWidgets.AbstractReferenceWebBlockInstance)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(WebWidgets.ReferenceImage)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(WebWidgets.ReferencePlaceholder)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                else {
                    // The else binds only to the last if, but each earlier branch ends with yield
                    // break, so this runs for every type that matched none of the checks above.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if(typeof(Type) == typeof(AbstractWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IIntermediateObject)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IReferenceElement)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWatchable)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                if(typeof(Type) == typeof(IWidget)) {
                    yield return CellsCollectionMetadata;
                    yield break;
                }
                else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            public ISSSequence<WebWidgets.ReferenceEditRecordCell> Cells {
                get {
                    return this._cells;
                }
                private set {
                    // The undo record is made only when the reference actually changes, and it is
                    // made before the assignment so that the undo system captures the old sequence
                    // through the getter.
                    if(this._cells != value) {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _cellsGetter, _cellsSetter);
                        this._cells = value;
                    }
                }
            }
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The foreign object is the matching row from the other side of the merge, and the
                // cast assumes the match pairs rows of the same type.
                var foreignObject = ((ReferenceEditRecordRow)this.Match.ForeignObject);
                if(!this.Match.SkipProperty(CollectionIndex.Cells) && this.Cells != null) {
                    // MergeOrderWith reorders the cells to follow the foreign row and reports
                    // whether anything moved. Only then is ChildMoved raised, so a merge with an
                    // unchanged order fires no event.
                    if(this.Cells.MergeOrderWith(foreignObject.Cells)) {
                        this.OnCollectionUpdate(ReferenceEditRecordRow.CellsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    // Yields the child collections in a fixed order: text resources, then cells,
                    // then the extended properties declared on the base row type.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                    yield return WebWidgets.AbstractReferenceRow.ExtendedPropertiesCollectionMetadata;
                }
            }
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch(collectionIndex) {
                    case CollectionIndex.Cells: {
                            // Cells accepts only the edit-record cell kind, and only when that
                            // kind also reports that this row is an allowed parent. Other
                            // collections defer to the base class.
                            return childKind == WebWidgets.AbstractReferenceSingleRecordCellKind<WebWidgets.ReferenceEditRecordCell.Kind>.Instance && childKind.IsAllowedIn(this);
                        }
                    default: {
                            return base.AcceptsKindInCollection(collectionIndex, childKind);
                        }
                }
            }
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch(collectionIndex) {
                    case CollectionIndex.Cells: {
                            // Returns the raw field, which may still be the shared empty sequence,
                            // and does not read through the Cells property.
                            return this._cells;
                        }
                    default: {
                            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                        }
                }
            }
            static ReferenceEditRecordRow() {
                // The lambdas bypass the Cells setter, so restoring a value through them records
                // no new undo step.
                _cellsGetter = (obj) => ((WebWidgets.ReferenceEditRecordRow)obj)._cells;
                _cellsSetter = (obj, val) => ((WebWidgets.ReferenceEditRecordRow)obj)._cells = val;
                // Built once per type in the static constructor, so every row shares the same
                // metadata instance for Cells.
                CellsCollectionMetadata = new CollectionMetadata(CollectionIndex.Cells, "Cells", false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceEditRecordCell.Kind), false, false, false, false, false, false, false, false, false, false);
            }
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch(collectionIndex) {
                    case CollectionIndex.Cells: {
                            // Checks that the current sequence is still the read-only placeholder
                            // before it is replaced. When the feature flag is on, a collection
                            // that may hold system objects is also allowed through.
                            if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                                this._cells.IsReadOnly.MustBeTrue();
                            else
                                (this._cells.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                            // In the common case nothing is preloaded, so a new sequence is
                            // created with the capacity that the loader announced.
                            if(Collections.IsEmpty<WebWidgets.ReferenceEditRecordCell>(this._cells)) {
                                this._cells = this.CreateSSSequence<WebWidgets.ReferenceEditRecordCell>(ReferenceEditRecordRow.CellsCollectionMetadata, capacity);
                            }
                            else {
                                // Cells already present must all come from the system structure.
                                // They are carried over by creating a larger sequence and
                                // re-adding them, so they stay ahead of the loaded ones: with
                                // capacity 3 and 2 system cells, the new sequence has room for 5,
                                // the 2 are added now and the loader then appends the 3.
                                this._cells.All(x => x.FromSystemStructure).MustBeTrue();
                                var evilCreamWalkaround = this._cells;
                                this._cells = this.CreateSSSequence<WebWidgets.ReferenceEditRecordCell>(ReferenceEditRecordRow.CellsCollectionMetadata, capacity + evilCreamWalkaround.Count);
                                this._cells.AddAll(evilCreamWalkaround);
                            }
                            break;
                        }
                    default: {
                            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                            break;
                        }
                }
            }
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch(collectionIndex) {
                    case CollectionIndex.Cells: {
                            return Collections.IsEmpty<WebWidgets.ReferenceEditRecordCell>(this.Cells);
                        }
                    default: {
                            return base.ChildCollectionIsEmpty(collectionIndex);
                        }
                }
            }
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell>.AddChild(WebWidgets.ReferenceEditRecordCell child, bool isLazyLoading) {
                // The sequence change runs inside the scope-cache helper, which receives the
                // lazy-loading flag. The events are raised only after that block returns, so
                // handlers see the final collection.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Initialize returns a sequence bound to this row and to the Cells metadata.
                    // Assigning it through the setter records undo when it replaces the empty
                    // placeholder on the first child.
                    this.Cells = this.Cells.Initialize<WebWidgets.ReferenceEditRecordCell>(this, ReferenceEditRecordRow.CellsCollectionMetadata, null);
                    // AndCheckResult asserts that Add succeeded, so a rejected child stops here
                    // rather than being reported as created.
                    this.Cells.Add(child).AndCheckResult();
                });
                this.OnAfterChildAdded(child);
                this.OnCollectionUpdate(ReferenceEditRecordRow.CellsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell>.RemoveChild(WebWidgets.ReferenceEditRecordCell child) {
                // The index is taken before removal because RemoveAt needs it and because
                // OnAfterChildRemoved reports the position the child held; a child not in Cells
                // fails the check here.
                int indexInParent = this.Cells.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => this.Cells.RemoveAt(indexInParent));
                // Unlike AddChild, the collection event is raised before the after-child hook.
                this.OnCollectionUpdate(ReferenceEditRecordRow.CellsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                this.OnAfterChildRemoved(child, indexInParent);
            }
            void ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell>.OnChildUpdate(WebWidgets.ReferenceEditRecordCell child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // A change inside a cell is passed up as a ChildUpdated change of Cells. The
                // original metadata and its owner travel with it, so listeners higher up can tell
                // what actually changed.
                this.OnCollectionUpdate(ReferenceEditRecordRow.CellsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                this.OnAfterChildUpdated(child);
            }
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell>.GetChildCollectionMetadata(WebWidgets.ReferenceEditRecordCell child) {
                // Every child of this type lives in Cells, so the metadata does not depend on
                // which child is passed.
                return ReferenceEditRecordRow.CellsCollectionMetadata;
            }
            ISSCollection<WebWidgets.ReferenceEditRecordCell> ServiceStudio.Model.Interfaces.IParent<WebWidgets.ReferenceEditRecordCell>.GetChildCollection(WebWidgets.ReferenceEditRecordCell child) {
                return this.Cells;
            }
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // The reference comparison works because kinds are shared singletons; any other
                // kind is resolved by the base class.
                if(kind == WebWidgets.AbstractReferenceSingleRecordCellKind<ReferenceEditRecordCell.Kind>.Instance) {
                    return ReferenceEditRecordRow.CellsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            public ReferenceEditRecordRow(WebWidgets.ReferenceEditRecord parent) : this(parent: (IParent<WebWidgets.ReferenceEditRecordRow>)parent) {
            }
            /// <summary>
            /// A row created in the editor runs OnAfterInit under the write lock, and the finally
            /// block releases the lock even if initialization throws.
            /// </summary>
            public ReferenceEditRecordRow(IParent<WebWidgets.ReferenceEditRecordRow> parent) : base(parent.AsAbstractObject) {
                this._cells = Collections.EmptySequence<WebWidgets.ReferenceEditRecordCell>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Creates a row from its key only. No OnAfterInit runs here, and cells start empty
            /// until loading fills them.
            /// </summary>
            private ReferenceEditRecordRow(ObjectKey key) : base(key) {
                this._cells = Collections.EmptySequence<WebWidgets.ReferenceEditRecordCell>();
            }
            public ReferenceEditRecordRow(IUndoDeserializer reader) : base(reader) {
                this._cells = Collections.EmptySequence<WebWidgets.ReferenceEditRecordCell>();
                // The base constructor reads the inherited state first, then the cells are read. A
                // null result becomes the empty sequence again, which keeps the field non-null.
                reader.Read(out this._cells);
                if(this._cells == null) {
                    this._cells = Collections.EmptySequence<WebWidgets.ReferenceEditRecordCell>();
                }
            }
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                // Cells are written after the base state, the same order in which the
                // undo-deserializing constructor reads them back. The writer can skip the
                // collection, depending on its metadata.
                if(writer.ShouldSerialize(ReferenceEditRecordRow.CellsCollectionMetadata)) {
                    writer.Write(this.Cells);
                }
            }
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(ReferenceEditRecordRow.CellsCollectionMetadata)) {
                    // Loading goes through the loader, which calls back into
                    // InitializeCollectionDuringLoad and the IParent methods for this collection
                    // index.
                    loader.LoadChildren(this, CollectionIndex.Cells);
                }
            }
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if(saver.ShouldSave(this, ReferenceEditRecordRow.CellsCollectionMetadata)) {
                    // The count is passed along with the sequence so that the saver knows the size
                    // before enumerating.
                    saver.SaveChildren(this, ReferenceEditRecordRow.CellsCollectionMetadata, this.Cells.AsEnumerable(), this.Cells.Count);
                }
            }
            [DebuggerNonUserCode]
            public sealed override void Accept(WidgetVisitor visitor) {
                // The cast makes the widget visitor pick its IEditRecordRow overload instead of
                // one for the concrete class.
                visitor.Visit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordRow)this);
            }
            protected override VisitorResult CallOnEnterOfVisitor(RecursiveWidgetVisitor visitor) {
                return visitor.OnEnter((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordRow)this);
            }
            protected override void CallOnExitOfVisitor(RecursiveWidgetVisitor visitor) {
                visitor.OnExit((ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEditRecordRow)this);
            }
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Only changes to Cells count as widget-collection updates. Updates to the text
                // resources or extended properties stop at the base handling.
                if(collection == CellsCollectionMetadata) {
                    this.OnWidgetCollectionUpdated(reason);
                }
            }
            // Scope cache and entry of the row, as ReferenceShowRecordRow has them: they add nothing to
            // those of a single-record row and only narrow the owner's type.
            private class ReferenceEditRecordRowScopeCache : AbstractReferenceSingleRecordRowScopeCache
            {
                /// <summary>
                /// Narrows the base owner to this row type, and the cast holds because the
                /// constructor only takes a ReferenceEditRecordRow.
                /// </summary>
                private ReferenceEditRecordRow Owner { get { return (ReferenceEditRecordRow)this.owner; } }

                public ReferenceEditRecordRowScopeCache(ReferenceEditRecordRow owner) : base(owner) { }

                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            private class ReferenceEditRecordRowScopeEntry : AbstractReferenceSingleRecordRowScopeEntry
            {
                private ReferenceEditRecordRow Owner
                {
                    get { return (ReferenceEditRecordRow)this.OwnerObject; }
                }

                public ReferenceEditRecordRowScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceEditRecordRow owner) : base(parent, context, owner) { }
            }

            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                // Each call creates a new entry bound to the given parent entry and context, with
                // this row as its owner.
                return new WebWidgets.ReferenceEditRecordRow.ReferenceEditRecordRowScopeEntry(parent, context, this);
            }
            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                // Supplies the row-specific cache type whenever the framework builds the top-level
                // scope entries for this row.
                return new WebWidgets.ReferenceEditRecordRow.ReferenceEditRecordRowScopeCache(this);
            }
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    // Built on first use and shared by all rows; the only specific property
                    // exposes the Cells collection as a child wrapper.
                    if(specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Cells, "Cells"),
                        };
                    }
                    return specificProperties;
                }
            }
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // Locking on the type object makes the one-time build of the shared list
                    // happen once even when rows are read from several threads. Each caller gets
                    // back the same list instance.
                    lock(typeof(WebWidgets.ReferenceEditRecordRow)) {
                        if(inheritedProperties == null) {
                            // Starts as an empty list when nothing has set it, so the combined
                            // list then holds only the specific properties.
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if(propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            // SpecificPropertyCollection is a virtual method, so we need to call it so that it's overriding implementation is used
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is adjusted once while the list is built, and the cached
                            // list keeps that order for every later read.
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetStyleProperty() {
                // Uses the same style property descriptor as every single-record row, not one of
                // its own.
                return WebWidgets.AbstractReferenceSingleRecordRow.StylePropertyDescriptor;
            }
            
            IEnumerable<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell> ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow.Cells {
                get {
                    // Cast throws InvalidCastException if any cell does not implement
                    // IAbstractCell, whereas the signature view of Cells above filters with
                    // OfType.
                    return this.Cells.Cast<ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractCell>();
                }
            }
        }
        public sealed partial class ReferenceEmailContainer : WebWidgets.AbstractReferenceContainer, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IEmailContainer {
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                get {
                    // A container with no text-resource holder yields an empty sequence instead of
                    // null.
                    return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
                // Converts the model culture to a CultureInfo before handing off to the
                // container's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            public sealed override WebWidgets.AbstractReferenceContainerKind AbstractReferenceContainerKind {
                get {
                    // Returns the one shared kind instance for e-mail containers, so kind checks
                    // can compare by reference.
                    return WebWidgets.AbstractReferenceContainerKind<WebWidgets.ReferenceEmailContainer.Kind>.Instance;
                }
            }
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) {
                // Double dispatch: the visitor runs its overload for ReferenceEmailContainer.
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                // Recursive visitors get a result from OnEnter, which controls how the walk goes
                // on; OnExit below runs when the walk leaves this container.
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }
        }
    }
}
