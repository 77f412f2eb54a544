/*
 * Models a style sheet element that keeps up to four css expression slots (main, final, user and
 * generated css), audit names and dates, and a sequence of metadata children. Every field change
 * goes through a private setter that takes the write lock, records an undo change through static
 * getter/setter delegates, then raises a property update. The same fields move through binary undo
 * serialization, XML attributes or child elements, and merge. A cache flag for the final css is
 * invalidated on init, import, merge and css edits, and RefreshCacheProperties recomputes it. Css
 * urls are scanned for module, image and resource references, both for tracking and for
 * verification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Concurrency;
using C5;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel;
using System.Text.RegularExpressions;
using NRNodes = ServiceStudio.Model.NRNodes;
using Match = System.Text.RegularExpressions.Match;
using Nodes = ServiceStudio.Model.Nodes;
using ServiceStudio.ModelFeatures;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.MetaModel.ModelFeatures;
using static ServiceStudio.Undo.Operations;
using System.Text;
using NRModel = ServiceStudio.Model.NewRuntime;
using ServiceStudio.Common.FeatureManagement;
using System.Xml.XPath;
using ServiceStudio.Merge;

namespace ServiceStudio.Model {
    public sealed partial class WebStyleSheet : AbstractStyleSheet, IReferenceableElement, IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, IObjectWithChangeTracking, IParent<AbstractMetadata>, IParent<AbstractLightweightExpression>, IObjectWithLightweightExpressions {
        /// <summary>
        /// Style class usage per widget kind: each class name maps to the keys of the widgets that
        /// use it, and the size of that set ranks the class. It stays null until
        /// GetStyleClassSuggestions first runs, then a null kind rebuilds it whole and a given kind
        /// adds only that kind.
        /// </summary>
        private Dictionary<AbstractWidgetKind, Dictionary<string, System.Collections.Generic.HashSet<BridaNia.ObjectKeys.GlobalObjectKey>>> styleClassSuggestions;
        /// <summary>
        /// Set only by InvalidateStyleSuggestions and cleared only after a rebuild under a theme
        /// parent; while set, a request from a different widget drops the previous consumer's kind
        /// from the cache.
        /// </summary>
        private bool styleSuggestionsAreInvalid;
        /// <summary>
        /// Static and built on first use by the ResourceRegex getter, so every sheet shares one
        /// instance; the group names come from the ESpace, FullResource, Folder and Resource
        /// constants below.
        /// </summary>
        private static Regex resourceRegex;
        /// <summary>
        /// Kind of the widget that last asked for suggestions; paired with
        /// lastStyleSuggestionsConsumer to decide which cached kind to drop once suggestions are
        /// invalid.
        /// </summary>
        private AbstractWidgetKind lastStyleSuggestionsConsumerKind;
        /// <summary>
        /// Global key of the widget that last asked for suggestions; a request from the same key
        /// never drops the cached kind, even while suggestions are marked invalid.
        /// </summary>
        private BridaNia.ObjectKeys.GlobalObjectKey lastStyleSuggestionsConsumer;
        /// <summary>
        /// Static and built on first use by CompooundIdentifierRegex, shared by every sheet; it
        /// splits an image name into producer, file name and extension.
        /// </summary>
        private static Regex compoundIdentifierRegex;
        private bool _comesFromElsewhere;
        /// <summary>
        /// The four css slots each hold at most one expression child, and each acts as a
        /// single-element child collection keyed by its own CollectionIndex; null means the slot is
        /// empty.
        /// </summary>
        private AbstractLightweightExpression _cssSource;
        private AbstractLightweightExpression _finalCssSource;
        private AbstractLightweightExpression _userCssSource;
        private AbstractLightweightExpression _generatedCssSource;
        /// <summary>
        /// Audit strings are stored after FixEmptyStringAndRemoveNewLines when set through the
        /// setters, but the XML loader assigns them directly without that normalization.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Starts as the shared empty sequence; it is swapped for a real owned sequence on the
        /// first metadata child added or when the loader initializes the collection.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Validity of the cached FinalCssSource: false means the next RefreshCacheProperties
        /// recomputes it. Undo records it through its own getter/setter pair, and loading sets it
        /// straight to true.
        /// </summary>
        private bool _finalCssSourceValueIsValid;
        /// <summary>
        /// Per-instance cache for the Properties getter; it is built on first access and then
        /// reused.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These three lists are static and built once for the type; PropertyCollection builds its
        /// list under a lock on the type, and specificProperties is reached from inside that lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        /// <summary>
        /// Every instance reports the same Kind singleton, which holds the type-level facts such as
        /// tag name, allowed parents and default property.
        /// </summary>
        public sealed override AbstractStyleSheetKind AbstractStyleSheetKind {
            get { return Kind.Instance; }
        }

        /// <summary>
        /// Pattern shared by every private setter: when the value differs, under the write lock it
        /// records an undo change through the getter/setter delegates before assigning, so the
        /// getter still reads the old value, then raises the property update. An equal value
        /// records nothing and raises nothing.
        /// </summary>
        private void SetComesFromElsewhere(bool value, SetReason reason) {
            if (_comesFromElsewhere != value) {
                // The finally block releases the lock even when the undo record or an update
                // handler throws.
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _comesFromElsewhereGetter, _comesFromElsewhereSetter, ComesFromElsewherePropertyDescriptor.PropertyCSharpType);
                    _comesFromElsewhere = value;
                    OnPropertyUpdate(ComesFromElsewherePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Takes the expression object itself; the public SetCssSource(string) overload instead
        /// hands text to LightweightExpression.SetLightweightExpression. Passing null empties the
        /// slot, which RemoveChild uses.
        /// </summary>
        private void SetCssSource(AbstractLightweightExpression value, SetReason reason) {
            if (_cssSource != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _cssSourceGetter, _cssSourceSetter, CssSourcePropertyDescriptor.PropertyCSharpType);
                    _cssSource = value;
                    OnPropertyUpdate(CssSourcePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Called with a string from RefreshCacheProperties, which selects the public overload
        /// rather than this one.
        /// </summary>
        private void SetFinalCssSource(AbstractLightweightExpression value, SetReason reason) {
            if (_finalCssSource != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _finalCssSourceGetter, _finalCssSourceSetter, FinalCssSourcePropertyDescriptor.PropertyCSharpType);
                    _finalCssSource = value;
                    OnPropertyUpdate(FinalCssSourcePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Also reached through UserEffectiveValue, SetCorrectCssSource and SetGeneratedCss via the
        /// public string overload.
        /// </summary>
        private void SetUserCssSource(AbstractLightweightExpression value, SetReason reason) {
            if (_userCssSource != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _userCssSourceGetter, _userCssSourceSetter, UserCssSourcePropertyDescriptor.PropertyCSharpType);
                    _userCssSource = value;
                    OnPropertyUpdate(UserCssSourcePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same lock, undo and update order as the other css setters; the string overload used by
        /// SetGeneratedCss ends up here only if the expression machinery calls back into AddChild.
        /// </summary>
        private void SetGeneratedCssSource(AbstractLightweightExpression value, SetReason reason) {
            if (_generatedCssSource != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _generatedCssSourceGetter, _generatedCssSourceSetter, GeneratedCssSourcePropertyDescriptor.PropertyCSharpType);
                    _generatedCssSource = value;
                    OnPropertyUpdate(GeneratedCssSourcePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetCreatedBy(string value, SetReason reason) {
            // Empty input is normalized and line breaks are dropped before the comparison, so
            // setting an equivalent value records no change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Normalized the same way as CreatedBy, so a value that differs only by line breaks or
        /// emptiness records no change.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// DateTime values are compared by value, so setting the same date again records nothing.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Merge also calls this setter, passing SetReason.Merge, so a merged value gets the same
        /// normalization and undo record as an edit.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetLastModifiedDate; merge copies the foreign sheet's value through
        /// here.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public properties pass SetReason.PropertyChanged; the descriptors' setter lambdas
        /// call these properties, so edits from property grids also get normalization and undo.
        /// </summary>
        public bool ComesFromElsewhere {
            get { return _comesFromElsewhere; }
            set { SetComesFromElsewhere(value, SetReason.PropertyChanged); }
        }

        public string CreatedBy {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The cast result depends on GetParent: a null parent gives null, and a parent that does
        /// not implement IParent&lt;WebStyleSheet&gt; throws InvalidCastException.
        /// </summary>
        public IParent<WebStyleSheet> Parent {
            get { return (IParent<WebStyleSheet>)GetParent(); }
        }

        public override sealed void Execute(ParentDependentAction action) {
            // Hands both the parent and this sheet to the action, so parent-dependent behavior is
            // chosen by the action rather than here.
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode()]
        public override sealed void Accept(Visitor visitor) {
            // Double dispatch: the overload of Visit for WebStyleSheet is picked at compile time
            // here.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode()]
        protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            // Enter and exit hooks let a recursive visitor see this sheet with its exact type
            // before and after its children.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Base descriptors come first, then the ten specific ones in a fixed order; ToArray
        /// materializes the result so later reads do not concatenate again.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (this.properties == null) {
                    this.properties = base.Properties.Concat(new PropertyDescriptor[] { ComesFromElsewherePropertyDescriptor, CssSourcePropertyDescriptor, FinalCssSourcePropertyDescriptor, UserCssSourcePropertyDescriptor, GeneratedCssSourcePropertyDescriptor, CreatedByPropertyDescriptor, LastModifiedByPropertyDescriptor, LastModifiedDatePropertyDescriptor, LastMergedByPropertyDescriptor, LastMergedDatePropertyDescriptor }).ToArray();
                }

                return this.properties;
                
            }
        }
        
        /// <summary>
        /// Specific names are checked before the base, so a specific descriptor wins over a base
        /// one with the same name; an unknown name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == ComesFromElsewherePropertyDescriptor.Name) {
                return ComesFromElsewherePropertyDescriptor;
            }

            if (name == CssSourcePropertyDescriptor.Name) {
                return CssSourcePropertyDescriptor;
            }

            if (name == FinalCssSourcePropertyDescriptor.Name) {
                return FinalCssSourcePropertyDescriptor;
            }

            if (name == UserCssSourcePropertyDescriptor.Name) {
                return UserCssSourcePropertyDescriptor;
            }

            if (name == GeneratedCssSourcePropertyDescriptor.Name) {
                return GeneratedCssSourcePropertyDescriptor;
            }

            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            }

            if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            }

            if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            }

            if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            }

            if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Only the four expression descriptors are validated on top of the base; the audit and
        /// ComesFromElsewhere properties add no messages here.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            CssSourcePropertyDescriptor.Validate(this, addMessage);
            FinalCssSourcePropertyDescriptor.Validate(this, addMessage);
            UserCssSourcePropertyDescriptor.Validate(this, addMessage);
            GeneratedCssSourcePropertyDescriptor.Validate(this, addMessage);
        }

        [DebuggerNonUserCode()]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // For IIntermediateObject only the metadata collection is yielded. Any other type runs
            // the selector check and the sequence then ends with no results.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode()]
        public override sealed IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same rule as the indirect variant: metadata children are the only direct collection
            // reported.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter records an undo change but takes no lock and raises no event;
        /// AddChild calls it inside the scope-cache change and raises the collection events itself.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Takes the metadata order from the merged counterpart and raises a move event only when
        /// the order actually changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            // The merge match pairs this sheet with a foreign sheet of the same type, so the cast
            // holds for a matched WebStyleSheet.
            var otherWebStyleSheet = (WebStyleSheet)Match.ForeignObject;
            // MergeOrderWith returns true only when the local order changed; a skipped collection
            // or a null sequence leaves the order untouched and raises no event.
            if (!MergeExtensions.SkipProperty(Match, MetadataCollectionMetadata.CollectionIndex) && Metadata != null && Metadata.MergeOrderWith(otherWebStyleSheet.Metadata)) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
            }
        }

        /// <summary>
        /// Enumeration order is fixed: text resources, metadata, then the four css slots.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return CssSourceCollectionMetadata;
                yield return FinalCssSourceCollectionMetadata;
                yield return UserCssSourceCollectionMetadata;
                yield return GeneratedCssSourceCollectionMetadata;
            }
        }

        /// <summary>
        /// The css slot indexes come from the descriptors, which were built with
        /// CollectionIndex.CssSource and the matching values. Each slot accepts only a lightweight
        /// expression kind that also passes IsAllowedIn. Other indexes go to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == CssSourcePropertyDescriptor.CollectionIndex) {
                return childKind is LightweightExpression.Kind && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == FinalCssSourcePropertyDescriptor.CollectionIndex) {
                return childKind is LightweightExpression.Kind && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == UserCssSourcePropertyDescriptor.CollectionIndex) {
                return childKind is LightweightExpression.Kind && childKind.IsAllowedIn(this);
            }
            if (collectionIndex == GeneratedCssSourcePropertyDescriptor.CollectionIndex) {
                return childKind is LightweightExpression.Kind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Each css slot is wrapped in a new sequence view of its single expression on every call.
        /// Only the base lookup receives skipUnloadedObjects.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex) {
                return _metadata;
            }
            if (collectionIndex == CssSourcePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence(CssSource);
            }
            if (collectionIndex == FinalCssSourcePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence(FinalCssSource);
            }
            if (collectionIndex == UserCssSourcePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence(UserCssSource);
            }
            if (collectionIndex == GeneratedCssSourcePropertyDescriptor.CollectionIndex) {
                return Collections.ToSSSequence(GeneratedCssSource);
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// The preloaded sequence may only hold system objects; when it is not empty they are kept,
        /// and the new sequence is sized for them plus the loaded children.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex) {
                // The feature flag picks how strict the check is: without it the preloaded
                // sequence must be read-only; with it, a collection that may hold system objects
                // is also accepted.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    ISSSequence<AbstractMetadata> oldSequence = _metadata;
                    // Example: capacity 3 with 2 preloaded system objects makes a sequence sized
                    // 5, and the two old objects are added first so they keep their leading place.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldSequence.Count);
                    _metadata.AddAll(oldSequence);
                }
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// A css slot counts as empty when its expression is null; metadata uses the sequence's
        /// IsEmpty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == MetadataCollectionMetadata.CollectionIndex) {
                return Metadata.IsEmpty();
            }
            if (collectionIndex == CssSourcePropertyDescriptor.CollectionIndex) {
                return CssSource == null;
            }
            if (collectionIndex == FinalCssSourcePropertyDescriptor.CollectionIndex) {
                return FinalCssSource == null;
            }
            if (collectionIndex == UserCssSourcePropertyDescriptor.CollectionIndex) {
                return UserCssSource == null;
            }
            if (collectionIndex == GeneratedCssSourcePropertyDescriptor.CollectionIndex) {
                return GeneratedCssSource == null;
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The sequence is initialized lazily inside the scope-cache change, so the first child
        /// replaces the shared empty sequence.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            // The after-child hook and the collection event run after the scope-cache change has
            // finished, so listeners see the child already in the sequence.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            // The index is taken before removal so listeners get the child's former position.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null);
            // The collection event is raised before the after-removal hook, which receives the
            // index captured earlier.
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a metadata child is reported as a ChildUpdated event on the metadata
        /// collection, carrying the original metadata, owner and change-tracking flag through
        /// unchanged.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single metadata collection, so the child argument is
        /// not examined.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the metadata collection; expression kinds are resolved through
        /// the base or by associated property elsewhere.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Overload resolution matters: a string argument picks this public method, which goes
        /// through the expression helper, while an expression argument picks the private setter.
        /// </summary>
        public void SetCssSource(string value){
            LightweightExpression.SetLightweightExpression(this, CssSourcePropertyDescriptor, value);
        }

        /// <summary>
        /// Read-only access to the expression; text is read with GetText, as EffectiveValue does,
        /// and replaced through SetCssSource.
        /// </summary>
        public AbstractLightweightExpression CssSource {
            get { return _cssSource; }
        }

        public void SetFinalCssSource(string value){
            LightweightExpression.SetLightweightExpression(this, FinalCssSourcePropertyDescriptor, value);
        }

        public AbstractLightweightExpression FinalCssSource {
            get { return _finalCssSource; }
        }

        public void SetUserCssSource(string value){
            LightweightExpression.SetLightweightExpression(this, UserCssSourcePropertyDescriptor, value);
        }

        public AbstractLightweightExpression UserCssSource {
            get { return _userCssSource; }
        }

        public void SetGeneratedCssSource(string value){
            LightweightExpression.SetLightweightExpression(this, GeneratedCssSourcePropertyDescriptor, value);
        }

        public AbstractLightweightExpression GeneratedCssSource {
            get { return _generatedCssSource; }
        }

        /// <summary>
        /// All four descriptors share one matcher; a descriptor that is none of them throws
        /// InvalidOperationException instead of returning an empty result.
        /// </summary>
        IEnumerable<IExpressionMatch> IObjectWithLightweightExpressions.GetMatches(PropertyDescriptor associatedProperty, string value) {
            if (associatedProperty == CssSourcePropertyDescriptor) {
                return GetMatchesInCssSourceLightweightExpression(value);
            }
            if (associatedProperty == FinalCssSourcePropertyDescriptor) {
                return GetMatchesInFinalCssSourceLightweightExpression(value);
            }
            if (associatedProperty == UserCssSourcePropertyDescriptor) {
                return GetMatchesInUserCssSourceLightweightExpression(value);
            }
            if (associatedProperty == GeneratedCssSourcePropertyDescriptor) {
                return GetMatchesInGeneratedCssSourceLightweightExpression(value);
            }
            throw new InvalidOperationException("Don't know what to do with this expression");
        }

        /// <summary>
        /// Every css slot accepts the same rebind targets; an unknown descriptor throws like
        /// GetMatches does.
        /// </summary>
        bool IObjectWithLightweightExpressions.IsValidObjectForRebind(PropertyDescriptor associatedProperty, AbstractObject obj) {
            if (associatedProperty == CssSourcePropertyDescriptor) {
                return IsValidObjectForRebindInCssSourceLightweightExpression(obj);
            }
            if (associatedProperty == FinalCssSourcePropertyDescriptor) {
                return IsValidObjectForRebindInFinalCssSourceLightweightExpression(obj);
            }
            if (associatedProperty == UserCssSourcePropertyDescriptor) {
                return IsValidObjectForRebindInUserCssSourceLightweightExpression(obj);
            }
            if (associatedProperty == GeneratedCssSourcePropertyDescriptor) {
                return IsValidObjectForRebindInGeneratedCssSourceLightweightExpression(obj);
            }
            throw new InvalidOperationException("Don't know what to do with this expression");
        }

        /// <summary>
        /// Each css expression must arrive into an empty slot; the associated property picks which
        /// of the four slots it fills.
        /// </summary>
        void IParent<AbstractLightweightExpression>.AddChild(AbstractLightweightExpression child, bool isLazyLoading) {
            // The checks are separate ifs compared by descriptor reference, so a child whose
            // property matches none of the four is passed over with no assertion and no event.
            if (child.AssociatedProperty == CssSourcePropertyDescriptor) {
                CssSource.MustNotBeSet();
                SetCssSource(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            if (child.AssociatedProperty == FinalCssSourcePropertyDescriptor) {
                FinalCssSource.MustNotBeSet();
                SetFinalCssSource(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            if (child.AssociatedProperty == UserCssSourcePropertyDescriptor) {
                UserCssSource.MustNotBeSet();
                SetUserCssSource(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
            if (child.AssociatedProperty == GeneratedCssSourcePropertyDescriptor) {
                GeneratedCssSource.MustNotBeSet();
                SetGeneratedCssSource(child, SetReason.PropertyChanged);
                OnAfterChildAdded(child);
            }
        }

        /// <summary>
        /// Removal requires the slot to be set and only clears it; no removal event is raised here.
        /// </summary>
        void IParent<AbstractLightweightExpression>.RemoveChild(AbstractLightweightExpression child) {
            if (child.AssociatedProperty == CssSourcePropertyDescriptor) {
                // The slot must already hold an expression; the setter then empties it, which
                // records undo and raises the slot's property update.
                CssSource.MustBeSet();
                SetCssSource(null, SetReason.PropertyChanged);
            }
            if (child.AssociatedProperty == FinalCssSourcePropertyDescriptor) {
                FinalCssSource.MustBeSet();
                SetFinalCssSource(null, SetReason.PropertyChanged);
            }
            if (child.AssociatedProperty == UserCssSourcePropertyDescriptor) {
                UserCssSource.MustBeSet();
                SetUserCssSource(null, SetReason.PropertyChanged);
            }
            if (child.AssociatedProperty == GeneratedCssSourcePropertyDescriptor) {
                GeneratedCssSource.MustBeSet();
                SetGeneratedCssSource(null, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Updates inside an expression are reported as property updates on this sheet, and the
        /// change must come from the expression itself.
        /// </summary>
        void IParent<AbstractLightweightExpression>.OnChildUpdate(AbstractLightweightExpression child, Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            // The update must originate in the expression itself, and the reported property update
            // reuses that expression's metadata cast to PropertyMetadata.
            originalChangeMetadataOwner.MustBe(child);
            if (child.AssociatedProperty == CssSourcePropertyDescriptor) {
                CssSource.MustBeSet();
                OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
            }
            if (child.AssociatedProperty == FinalCssSourcePropertyDescriptor) {
                FinalCssSource.MustBeSet();
                OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
            }
            if (child.AssociatedProperty == UserCssSourcePropertyDescriptor) {
                UserCssSource.MustBeSet();
                OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
            }
            if (child.AssociatedProperty == GeneratedCssSourcePropertyDescriptor) {
                GeneratedCssSource.MustBeSet();
                OnPropertyUpdate((PropertyMetadata)originalChangeMetadata);
            }
        }

        /// <summary>
        /// Maps the child to the collection metadata of its slot; a child of no known slot throws
        /// InvalidOperationException.
        /// </summary>
        CollectionMetadata IParent<AbstractLightweightExpression>.GetChildCollectionMetadata(AbstractLightweightExpression child) {
            if (child.AssociatedProperty == CssSourcePropertyDescriptor) {
                return CssSourceCollectionMetadata;
            }
            if (child.AssociatedProperty == FinalCssSourcePropertyDescriptor) {
                return FinalCssSourceCollectionMetadata;
            }
            if (child.AssociatedProperty == UserCssSourcePropertyDescriptor) {
                return UserCssSourceCollectionMetadata;
            }
            if (child.AssociatedProperty == GeneratedCssSourcePropertyDescriptor) {
                return GeneratedCssSourceCollectionMetadata;
            }
            throw new InvalidOperationException("Couldn't find collection metadata for this expression");
        }

        ISSCollection<AbstractLightweightExpression> IParent<AbstractLightweightExpression>.GetChildCollection(AbstractLightweightExpression child) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Constant false; read by InitializeDefaultValues and by the ComesFromElsewhere
        /// descriptor's default-value lambda.
        /// </summary>
        public bool ComesFromElsewhereDefaultValue { get { return false; } }

        /// <summary>
        /// Static delegate pairs handed to CreateChangeField; they read and write the raw fields
        /// directly, so applying undo skips normalization, locking and update events.
        /// </summary>
        private static readonly Func<WebStyleSheet, bool> _comesFromElsewhereGetter = obj => obj._comesFromElsewhere;
        private static readonly Action<WebStyleSheet, bool> _comesFromElsewhereSetter = (obj, val) => { obj._comesFromElsewhere = val; };
        private static readonly Func<WebStyleSheet, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<WebStyleSheet, string> _createdBySetter = (obj, val) => { obj._createdBy = val; };
        private static readonly Func<WebStyleSheet, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<WebStyleSheet, string> _lastModifiedBySetter = (obj, val) => { obj._lastModifiedBy = val; };
        private static readonly Func<WebStyleSheet, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<WebStyleSheet, DateTime> _lastModifiedDateSetter = (obj, val) => { obj._lastModifiedDate = val; };
        private static readonly Func<WebStyleSheet, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<WebStyleSheet, string> _lastMergedBySetter = (obj, val) => { obj._lastMergedBy = val; };
        private static readonly Func<WebStyleSheet, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<WebStyleSheet, DateTime> _lastMergedDateSetter = (obj, val) => { obj._lastMergedDate = val; };


        /// <summary>
        /// This metadata describes the 'ComesFromElsewhere' property.
        /// </summary>
        public static readonly PropertyMetadata ComesFromElsewherePropertyMetadata =
            new PropertyMetadata(
                "ComesFromElsewhere",
                null,
                false,
                "false",
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                 false,
                false,
                true,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'CssSource' property.
        /// </summary>
        public static readonly PropertyMetadata CssSourcePropertyMetadata =
            new PropertyMetadata(
                "CssSource",
                "Value",
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                 false,
                false,
                false,
                false,
                false
                );


        /// <summary>
        /// This metadata describes the 'FinalCssSource' property.
        /// </summary>
        public static readonly PropertyMetadata FinalCssSourcePropertyMetadata =
            new PropertyMetadata(
                "FinalCssSource",
                null,
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                 false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'FinalCssSourceWasSkipped' property.
        /// </summary>
        public static readonly PropertyMetadata FinalCssSourceWasSkippedPropertyMetadata =
            new PropertyMetadata(
                "FinalCssSourceWasSkipped",
                null,
                false,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                  true,
                false,
                true,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'UserCssSource' property.
        /// </summary>
        public static readonly PropertyMetadata UserCssSourcePropertyMetadata =
            new PropertyMetadata(
                "UserCssSource",
                null,
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                 false,
                false,
                false,
                false,
                false
                );


        /// <summary>
        /// This metadata describes the 'GeneratedCssSource' property.
        /// </summary>
        public static readonly PropertyMetadata GeneratedCssSourcePropertyMetadata =
            new PropertyMetadata(
                "GeneratedCssSource",
                null,
                false,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                 false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'CreatedBy' property.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata =
            new PropertyMetadata(
                "CreatedBy",
                "CreatedBy",
                false,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'LastModifiedBy' property.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata =
            new PropertyMetadata(
                "LastModifiedBy",
                "LastModifiedBy",
                true,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'LastModifiedDate' property.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata =
            new PropertyMetadata(
                "LastModifiedDate",
                "LastModifiedDate",
                true,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'LastMergedBy' property.
        /// </summary>
        public static readonly PropertyMetadata LastMergedByPropertyMetadata =
            new PropertyMetadata(
                "LastMergedBy",
                "LastMergedBy",
                true,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'LastMergedDate' property.
        /// </summary>
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata =
            new PropertyMetadata(
                "LastMergedDate",
                "LastMergedDate",
                true,
                string.Empty,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false,
                true
                );


        /// <summary>
        /// This metadata describes the 'Metadata' collection.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
                );


        #pragma warning restore 169

        #pragma warning disable 1591
        #pragma warning disable 1607

        /// <summary>
        /// Used only by the Metadata private setter, so undo can swap the whole sequence reference
        /// back.
        /// </summary>
        private static readonly Func<WebStyleSheet, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<WebStyleSheet, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
        /// <summary>
        /// The css slot pairs let undo restore the expression reference held by each slot.
        /// </summary>
        private static readonly Func<WebStyleSheet, AbstractLightweightExpression> _cssSourceGetter = obj => obj._cssSource;
        private static readonly Action<WebStyleSheet, AbstractLightweightExpression> _cssSourceSetter = (obj, val) => { obj._cssSource = val; };
        private static readonly Func<WebStyleSheet, AbstractLightweightExpression> _finalCssSourceGetter = obj => obj._finalCssSource;
        private static readonly Action<WebStyleSheet, AbstractLightweightExpression> _finalCssSourceSetter = (obj, val) => { obj._finalCssSource = val; };
        private static readonly Func<WebStyleSheet, AbstractLightweightExpression> _userCssSourceGetter = obj => obj._userCssSource;
        private static readonly Action<WebStyleSheet, AbstractLightweightExpression> _userCssSourceSetter = (obj, val) => { obj._userCssSource = val; };
        private static readonly Func<WebStyleSheet, AbstractLightweightExpression> _generatedCssSourceGetter = obj => obj._generatedCssSource;
        private static readonly Action<WebStyleSheet, AbstractLightweightExpression> _generatedCssSourceSetter = (obj, val) => { obj._generatedCssSource = val; };    
        

        /// <summary>
        /// This metadata describes the 'CssSource' collection.
        /// </summary>
        public static readonly CollectionMetadata CssSourceCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.CssSource,
                "Value",
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(LightweightExpression.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
                );
        

        /// <summary>
        /// This metadata describes the 'FinalCssSource' collection.
        /// </summary>
        public static readonly CollectionMetadata FinalCssSourceCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.FinalCssSource,
                null,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(LightweightExpression.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                 true,
                false
                );
        

        /// <summary>
        /// This metadata describes the 'UserCssSource' collection.
        /// </summary>
        public static readonly CollectionMetadata UserCssSourceCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.UserCssSource,
                null,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(LightweightExpression.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
                );
        

        /// <summary>
        /// This metadata describes the 'GeneratedCssSource' collection.
        /// </summary>
        public static readonly CollectionMetadata GeneratedCssSourceCollectionMetadata =
            new CollectionMetadata(
                CollectionIndex.GeneratedCssSource,
                null,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                null,
                null,
                false,
                typeof(LightweightExpression.Kind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                 true,
                false
                );
        

        /// <summary>
        /// Used by the FinalCssSourceValueIsValid setter so undo restores the cache flag along with
        /// the css it describes.
        /// </summary>
        private static readonly Func<WebStyleSheet, bool> _finalCssSourceValueIsValidGetter = obj => obj._finalCssSourceValueIsValid;
        private static readonly Action<WebStyleSheet, bool> _finalCssSourceValueIsValidSetter = (obj, val) => { obj._finalCssSourceValueIsValid = val; };

        /// <summary>
        /// Group names are inserted into both regex patterns with string.Format and read back
        /// through Groups[...]; one constant names a group in both places, so renaming it here
        /// changes both sides.
        /// </summary>
        private static readonly string ESpaceGroup = "ESpace";
        private static readonly string FolderGroup = "Folder";
        private static readonly string FullResourceGroup = "FullResource";
        private static readonly string ResourceGroup = "Resource";
        private static readonly string ProducerGroup = "Producer";
        private static readonly string FileNameGroup = "FileName";
        private static readonly string ExtensionGroup = "Extension";

        /// <summary>
        /// The getter and setter lambdas go through the public property, so edits made through the
        /// descriptor get undo and events; the default comes from ComesFromElsewhereDefaultValue.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<WebStyleSheet> ComesFromElsewherePropertyDescriptor =
            new BooleanPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.ComesFromElsewhere, "ComesFromElsewhere", "Comes from elsewhere?", null, null, false, false, false, false, false, false, false, obj => ((WebStyleSheet)obj).ComesFromElsewhereDefaultValue, null),
                o => ComesFromElsewherePropertyMetadata,
                obj => obj.ComesFromElsewhere,
                (obj, val) => { obj.ComesFromElsewhere = val; });

        /// <summary>
        /// The two delegate arguments after the getter are null, so the value is changed through
        /// the expression child under CollectionIndex.CssSource; the metadata object passed in must
        /// stay the same as CssSourcePropertyMetadata.
        /// </summary>
        public static readonly LightweightExpressionPropertyDescriptor<WebStyleSheet> CssSourcePropertyDescriptor =
            new LightweightExpressionPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.StyleSheet, "CssSource", "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, false, false, false, true, true, true, false, obj => null, null),
                o => CssSourcePropertyMetadata,
                obj => obj.CssSource,
                null,
                null,
                CollectionIndex.CssSource,
                CssSourcePropertyMetadata,
                PropertyType.Text);

        /// <summary>
        /// Tied to the ThemeEditor model feature, which InnerAddModelFeaturesUsages reports when
        /// this slot holds a value saved to the file.
        /// </summary>
        public static readonly LightweightExpressionPropertyDescriptor<WebStyleSheet> FinalCssSourcePropertyDescriptor =
            new LightweightExpressionPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.StyleSheet, "FinalCssSource", "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, true, false, true, false, false, true, false, obj => null, ModelFeatures.ModelFeatures.ThemeEditor),
                o => FinalCssSourcePropertyMetadata,
                obj => obj.FinalCssSource,
                null,
                null,
                CollectionIndex.FinalCssSource,
                FinalCssSourcePropertyMetadata,
                PropertyType.Text);

        /// <summary>
        /// Shares the "Style Sheet" label with CssSource; PropertyIsUserVisible shows exactly one
        /// of the two, depending on whether generated css is in use.
        /// </summary>
        public static readonly LightweightExpressionPropertyDescriptor<WebStyleSheet> UserCssSourcePropertyDescriptor =
            new LightweightExpressionPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.StyleSheet, "UserCssSource", "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, false, false, false, true, true, true, false, obj => null, ModelFeatures.ModelFeatures.ThemeEditor),
                o => UserCssSourcePropertyMetadata,
                obj => obj.UserCssSource,
                null,
                null,
                CollectionIndex.UserCssSource,
                UserCssSourcePropertyMetadata,
                PropertyType.Text);

        /// <summary>
        /// Labelled "(Theme Editor)" and also tied to the ThemeEditor feature; its text decides
        /// IsGeneratedEffectiveValueInUse.
        /// </summary>
        public static readonly LightweightExpressionPropertyDescriptor<WebStyleSheet> GeneratedCssSourcePropertyDescriptor =
            new LightweightExpressionPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.StyleSheet, "GeneratedCssSource", "(Theme Editor)", "ServiceStudio.Framework/Images/CSS.ico", null, true, false, true, false, false, true, false, obj => null, ModelFeatures.ModelFeatures.ThemeEditor),
                o => GeneratedCssSourcePropertyMetadata,
                obj => obj.GeneratedCssSource,
                null,
                null,
                CollectionIndex.GeneratedCssSource,
                GeneratedCssSourcePropertyMetadata,
                PropertyType.Text);

        /// <summary>
        /// The setter goes through the CreatedBy property, so descriptor edits are normalized and
        /// undoable; the default value is null.
        /// </summary>
        public static readonly StringPropertyDescriptor<WebStyleSheet> CreatedByPropertyDescriptor =
            new StringPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => { obj.CreatedBy = val; },
                false);

        public static readonly StringPropertyDescriptor<WebStyleSheet> LastModifiedByPropertyDescriptor =
            new StringPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => { obj.LastModifiedBy = val; },
                false);

        /// <summary>
        /// The default is default(DateTime), so a sheet never edited reports the minimum date.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<WebStyleSheet> LastModifiedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => { obj.LastModifiedDate = val; });

        public static readonly StringPropertyDescriptor<WebStyleSheet> LastMergedByPropertyDescriptor =
            new StringPropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => { obj.LastMergedBy = val; },
                false);

        public static readonly DateTimePropertyDescriptor<WebStyleSheet> LastMergedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<WebStyleSheet>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => { obj.LastMergedDate = val; });


        /// <summary>
        /// Setting the default only when the value is false never overwrites a true value.
        /// </summary>
        private void InitializeDefaultValues() {
            if (!ComesFromElsewhere) {
                ComesFromElsewhere = ComesFromElsewhereDefaultValue;
            }
        }

        #region Constructors

        /// <summary>
        /// Four typed constructors match the four parent kinds allowed by Kind.IsAllowedInKind and
        /// all funnel into the IParent&lt;WebStyleSheet&gt; constructor through a cast.
        /// </summary>
        public WebStyleSheet(Nodes.AbstractWebContentNode parent) : this((IParent<WebStyleSheet>)parent) {}
        public WebStyleSheet(NRNodes.AbstractWebContentNode parent) : this((IParent<WebStyleSheet>)parent) {}
        public WebStyleSheet(Theme parent) : this((IParent<WebStyleSheet>)parent) {}
        public WebStyleSheet(NRModel.Theme parent) : this((IParent<WebStyleSheet>)parent) {}

        /// <summary>
        /// Invalidation here makes a new sheet compute its final css on the next refresh.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            // Trace: the flag is set false, which notifies the module, then
            // AfterInvalidateFinalCssSource sets it to !IsGeneratedEffectiveValueInUse(); a new
            // sheet has no generated css, so the flag ends up true again.
            InvalidateAllCacheProperties();
        }

        
        #endregion

        #region Object Keys

        #endregion

        /// <summary>
        /// The metadata sequence is set before defaults and OnAfterInit run under the write lock,
        /// so anything they touch sees a non-null Metadata.
        /// </summary>
        public WebStyleSheet(IParent<WebStyleSheet> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Objects made by the loader or merge start with an empty metadata sequence until their
        /// children are loaded.
        /// </summary>
        private WebStyleSheet(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

        }

        #region Serialization and Undo/Redo

        /// <summary>
        /// Fields are read in the same order Serialize writes them; the order must change in both
        /// places together. The validity flag of the final css sits right after it, matching the
        /// undo-only write.
        /// </summary>
        public WebStyleSheet(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _comesFromElsewhere);
            reader.Read(out _cssSource);
            reader.Read(out _finalCssSource);
            reader.Read(out _finalCssSourceValueIsValid);
            reader.Read(out _userCssSource);
            reader.Read(out _generatedCssSource);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
            // An absent metadata sequence is replaced by an empty one, so Metadata is never null.
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Fields are written in the order the undo-reading constructor reads them; each one is
        /// written only when ShouldSerialize allows it, after the base fields.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize( ComesFromElsewherePropertyMetadata)){
                writer.Write(_comesFromElsewhere);
            }
            if (writer.ShouldSerialize( CssSourcePropertyMetadata)){
                writer.Write(_cssSource);
            }
            if (writer.ShouldSerialize( FinalCssSourcePropertyMetadata)){
                writer.Write(_finalCssSource);
                // The cache validity flag is written only for undo, so undo restores cache state
                // while files never store it.
                if (writer.ForUndo) {
                    writer.Write(_finalCssSourceValueIsValid);
                }
            }
            if (writer.ShouldSerialize( UserCssSourcePropertyMetadata)){
                writer.Write(_userCssSource);
            }
            if (writer.ShouldSerialize( GeneratedCssSourcePropertyMetadata)){
                writer.Write(_generatedCssSource);
            }
            if (writer.ShouldSerialize( CreatedByPropertyMetadata)){
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize( LastModifiedByPropertyMetadata)){
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize( LastModifiedDatePropertyMetadata)){
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize( LastMergedByPropertyMetadata)){
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize( LastMergedDatePropertyMetadata)){
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize( MetadataCollectionMetadata)){
                writer.Write(Metadata);
            }
        }

        #endregion

        #region XML Serialization

        /// <summary>
        /// Audit values are assigned straight to the fields, bypassing setters, so loading records
        /// no undo and raises no events; css slots go through ExecuteDuringLoadOrImport instead.
        /// </summary>
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader) {

            base.LoadPropertyAttributes(loader);
            _comesFromElsewhere = loader.GetBoolean(ComesFromElsewherePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

            // Css stored as an attribute is set here; css stored as a child element is loaded in
            // InnerLoadChildren instead.
            if (!loader.LoadExpressionOrSQLExpressionAsElement(CssSourcePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => SetCssSource(loader.GetString(CssSourcePropertyMetadata)));
            }

            if (!loader.LoadExpressionOrSQLExpressionAsElement(FinalCssSourcePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => SetFinalCssSource(loader.GetString(FinalCssSourcePropertyMetadata)));
            }

            if (!loader.LoadExpressionOrSQLExpressionAsElement(UserCssSourcePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => SetUserCssSource(loader.GetString(UserCssSourcePropertyMetadata)));
            }

            if (!loader.LoadExpressionOrSQLExpressionAsElement(GeneratedCssSourcePropertyMetadata)) {
                ExecuteDuringLoadOrImport(() => SetGeneratedCssSource(loader.GetString(GeneratedCssSourcePropertyMetadata)));
            }
        }


        /// <summary>
        /// Mirrors LoadPropertyAttributes: audit values become attributes when ShouldSave allows,
        /// and a css slot becomes an attribute only when it is not saved as a child element.
        /// </summary>
        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, ComesFromElsewherePropertyMetadata)){
                saver.AddAttribute(ComesFromElsewherePropertyMetadata, _comesFromElsewhere);
            }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)){
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)){
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)){
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)){
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)){
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }

            if (!saver.SaveExpressionOrSQLExpressionAsElement(CssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, CssSourcePropertyMetadata)) saver.AddAttribute(CssSourcePropertyMetadata, _cssSource);
            }

            if (!saver.SaveExpressionOrSQLExpressionAsElement(FinalCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, FinalCssSourcePropertyMetadata)) saver.AddAttribute(FinalCssSourcePropertyMetadata, _finalCssSource);
            }

            if (!saver.SaveExpressionOrSQLExpressionAsElement(UserCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, UserCssSourcePropertyMetadata)) saver.AddAttribute(UserCssSourcePropertyMetadata, _userCssSource);
            }

            if (!saver.SaveExpressionOrSQLExpressionAsElement(GeneratedCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, GeneratedCssSourcePropertyMetadata)) saver.AddAttribute(GeneratedCssSourcePropertyMetadata, _generatedCssSource);
            }
        }

        /// <summary>
        /// Runs after attributes are loaded; each css slot is read as a child element only when
        /// stored that way, and metadata children load last, gated by ShouldLoad.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.LoadExpressionOrSQLExpressionAsElement(CssSourcePropertyMetadata)) {
                loader.LoadChildren(this, CssSourcePropertyDescriptor.CollectionIndex);
            }

            if (loader.LoadExpressionOrSQLExpressionAsElement(FinalCssSourcePropertyMetadata)) {
                loader.LoadChildren(this, FinalCssSourcePropertyDescriptor.CollectionIndex);
            }

            if (loader.LoadExpressionOrSQLExpressionAsElement(UserCssSourcePropertyMetadata)) {
                loader.LoadChildren(this, UserCssSourcePropertyDescriptor.CollectionIndex);
            }

            if (loader.LoadExpressionOrSQLExpressionAsElement(GeneratedCssSourcePropertyMetadata)) {
                loader.LoadChildren(this, GeneratedCssSourcePropertyDescriptor.CollectionIndex);
            }

            if (loader.ShouldLoad( MetadataCollectionMetadata)){
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }

        }


        /// <summary>
        /// Mirrors InnerLoadChildren: element-form css slots are saved as single children, then the
        /// metadata sequence is saved with its count.
        /// </summary>
        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.SaveExpressionOrSQLExpressionAsElement(CssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, CssSourcePropertyMetadata)) saver.SaveChild(CssSourcePropertyMetadata, CssSourcePropertyDescriptor.CollectionIndex, CssSource);
            }

            if (saver.SaveExpressionOrSQLExpressionAsElement(FinalCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, FinalCssSourcePropertyMetadata)) saver.SaveChild(FinalCssSourcePropertyMetadata, FinalCssSourcePropertyDescriptor.CollectionIndex, FinalCssSource);
            }

            if (saver.SaveExpressionOrSQLExpressionAsElement(UserCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, UserCssSourcePropertyMetadata)) saver.SaveChild(UserCssSourcePropertyMetadata, UserCssSourcePropertyDescriptor.CollectionIndex, UserCssSource);
            }

            if (saver.SaveExpressionOrSQLExpressionAsElement(GeneratedCssSourcePropertyMetadata)) {
                if (saver.ShouldSave(this, GeneratedCssSourcePropertyMetadata)) saver.SaveChild(GeneratedCssSourcePropertyMetadata, GeneratedCssSourcePropertyDescriptor.CollectionIndex, GeneratedCssSource);
            }

            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises one property update per property that merge actually set, after the base's
        /// events; the metadata collection raises its own event in MergeSequencesOrder.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ComesFromElsewherePropertyMetadata)) {
                OnPropertyUpdate(ComesFromElsewherePropertyMetadata);
            }
            if (wasSet(CssSourcePropertyMetadata)) {
                OnPropertyUpdate(CssSourcePropertyMetadata);
            }
            if (wasSet(FinalCssSourcePropertyMetadata)) {
                OnPropertyUpdate(FinalCssSourcePropertyMetadata);
            }
            if (wasSet(UserCssSourcePropertyMetadata)) {
                OnPropertyUpdate(UserCssSourcePropertyMetadata);
            }
            if (wasSet(GeneratedCssSourcePropertyMetadata)) {
                OnPropertyUpdate(GeneratedCssSourcePropertyMetadata);
            }
            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// Each plain property is either added to skippedProperties or copied from the foreign
        /// sheet with SetReason.Merge; the css slots are merged in
        /// MergeExpressionsAndSQLExpressions instead.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var otherWebStyleSheet = (WebStyleSheet)Match.ForeignObject;
            if (MergeExtensions.SkipProperty(Match, ComesFromElsewherePropertyMetadata)) {
                skippedProperties.Add(ComesFromElsewherePropertyMetadata);
            } else {
                SetComesFromElsewhere(otherWebStyleSheet.ComesFromElsewhere, SetReason.Merge);
            }

            if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }else{
                SetCreatedBy(otherWebStyleSheet.CreatedBy, SetReason.Merge);
            }

            if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }else{
                SetLastModifiedBy(otherWebStyleSheet.LastModifiedBy, SetReason.Merge);
            }

            if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }else{
                SetLastModifiedDate(otherWebStyleSheet.LastModifiedDate, SetReason.Merge);
            }

            if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }else{
                SetLastMergedBy(otherWebStyleSheet.LastMergedBy, SetReason.Merge);
            }

            if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }else{
                SetLastMergedDate(otherWebStyleSheet.LastMergedDate, SetReason.Merge);
            }

        }

        /// <summary>
        /// The css slots are merged here, apart from the plain properties, because their
        /// expressions reference other objects that must be mapped to local ones.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);

            var otherWebStyleSheet = (WebStyleSheet)Match.ForeignObject;

            if (MergeExtensions.SkipProperty(Match, CssSourcePropertyMetadata)) {
                skippedProperties.Add(CssSourcePropertyMetadata);
            }else{
                // Foreign references in the other sheet's expression are mapped to local objects,
                // and the match record is moved to the new local expression so later merge steps
                // find it.
                LightweightExpression.SetLightweightExpression(this, CssSourcePropertyDescriptor, otherWebStyleSheet.CssSource, obj => MatchTree.ForeignToLocal(obj));
                if (otherWebStyleSheet.CssSource != null) {
                    CssSource.Match = otherWebStyleSheet.CssSource.Match;
                    CssSource.Match.LocalObject = CssSource;
                }
            }

            if (MergeExtensions.SkipProperty(Match, FinalCssSourcePropertyMetadata)) {
                skippedProperties.Add(FinalCssSourcePropertyMetadata);
            }else{
                // Same mapping and match handover as CssSource; a null foreign slot goes through
                // the same helper call and no match is moved.
                LightweightExpression.SetLightweightExpression(this, FinalCssSourcePropertyDescriptor, otherWebStyleSheet.FinalCssSource, obj => MatchTree.ForeignToLocal(obj));
                if (otherWebStyleSheet.FinalCssSource != null) {
                    FinalCssSource.Match = otherWebStyleSheet.FinalCssSource.Match;
                    FinalCssSource.Match.LocalObject = FinalCssSource;
                }
            }

            if (MergeExtensions.SkipProperty(Match, UserCssSourcePropertyMetadata)) {
                skippedProperties.Add(UserCssSourcePropertyMetadata);
            }else{
                LightweightExpression.SetLightweightExpression(this, UserCssSourcePropertyDescriptor, otherWebStyleSheet.UserCssSource, obj => MatchTree.ForeignToLocal(obj));
                if (otherWebStyleSheet.UserCssSource != null) {
                    UserCssSource.Match = otherWebStyleSheet.UserCssSource.Match;
                    UserCssSource.Match.LocalObject = UserCssSource;
                }
            }

            if (MergeExtensions.SkipProperty(Match, GeneratedCssSourcePropertyMetadata)) {
                skippedProperties.Add(GeneratedCssSourcePropertyMetadata);
            }else{
                LightweightExpression.SetLightweightExpression(this, GeneratedCssSourcePropertyDescriptor, otherWebStyleSheet.GeneratedCssSource, obj => MatchTree.ForeignToLocal(obj));
                if (otherWebStyleSheet.GeneratedCssSource != null) {
                    GeneratedCssSource.Match = otherWebStyleSheet.GeneratedCssSource.Match;
                    GeneratedCssSource.Match.LocalObject = GeneratedCssSource;
                }
            }
        }

        #endregion

        #region Scopes

        /// <summary>
        /// A new scope entry is created on every call, wrapping this sheet with the given parent
        /// and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new WebStyleSheetScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Adds nothing to the base entry except typed access to the owning sheet.
        /// </summary>
        private sealed class WebStyleSheetScopeEntry : AbstractStyleSheetScopeEntry {

            private WebStyleSheet Owner { get { return (WebStyleSheet)OwnerObject; } }

            public WebStyleSheetScopeEntry(ScopeEntry parent, AbstractObject context, WebStyleSheet owner) : base(parent, context, owner) {
            }

        }

        /// <summary>
        /// The top-level scope cache is a type-specific subclass whose AddEntries only calls the
        /// base.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new WebStyleSheetScopeCache(this);
        }

        private sealed class WebStyleSheetScopeCache : AbstractStyleSheetScopeCache {

            private WebStyleSheet Owner { get { return (WebStyleSheet)owner; } }

            public WebStyleSheetScopeCache(WebStyleSheet owner) : base (owner) {
            }
            
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        #endregion

        #region Cache

        #region FinalCssSource

        private bool FinalCssSourceValueIsValid {
            get {
                return _finalCssSourceValueIsValid;
            }
            // An invalidation notifies the module on every false assignment, even when already
            // false. The change is recorded for undo only when the value actually changes.
            set {
                if (!value) {
                    OwnerESpace.OnCachePropertyInvalidation(this);
                }
                if (value != _finalCssSourceValueIsValid) {
                    Operations.CreateChangeField(this, _finalCssSourceValueIsValidGetter, _finalCssSourceValueIsValidSetter, typeof(bool));
                    _finalCssSourceValueIsValid = value;
                }
            }
        }

        /// <summary>
        /// Example: with the theme editor usable and generated css "a{}", the flag stays false and
        /// the next refresh recomputes; with generated css empty, it becomes true at once.
        /// </summary>
        private void AfterInvalidateFinalCssSource() {
            // The cached final css is treated as valid whenever generated css is not in use, so it
            // is only recomputed while the theme editor supplies generated css.
            FinalCssSourceValueIsValid = !IsGeneratedEffectiveValueInUse();
        }

        /// <summary>
        /// Setting the flag to false first always notifies the module of the invalidation, even
        /// when the next line marks it valid again.
        /// </summary>
        internal void InvalidateFinalCssSource () {
            FinalCssSourceValueIsValid = false;
            AfterInvalidateFinalCssSource();
        }

        #endregion

        #region Cache methods

        /// <summary>
        /// Sets all cached properties as invalid.
        /// </summary>
        internal override void InvalidateAllCacheProperties() {
            base.InvalidateAllCacheProperties();
            // When generated css is not in use the final css flag is true again by the time this
            // returns, so only the base's invalid caches remain.
            InvalidateFinalCssSource();
        }

        /// <summary>
        /// True if there is at least one cache property that is invalid.
        /// </summary>
        internal override bool HasInvalidCacheProperties {
            // Reports invalid when the base has invalid caches or the final css flag is false.
            get {
                return base.HasInvalidCacheProperties || !FinalCssSourceValueIsValid;
            }
        }

        /// <summary>
        /// Refreshes all cached properties if they are invalid.
        /// </summary>
        internal override void RefreshCacheProperties() {
            base.RefreshCacheProperties();
            // The flag is set before recalculating so a nested refresh triggered by the
            // recalculation does not run it again.
            if (!FinalCssSourceValueIsValid) {
                FinalCssSourceValueIsValid = true;
                // Example: generated "a{}" and user "b{}" make CalculateFinalCssSource write
                // "a{}\r\nb{}" into CssSource, and FinalCssSource is then set to the empty string
                // it returns.
                SetFinalCssSource(CalculateFinalCssSource());
            }
        }

        /// <summary>
        /// After the load of an element 
        /// we already have deployed values for the cached properties.
        /// </summary>
        internal override void OnAfterLoad() {
            // Loaded files already hold the final css, so the flag is set directly on the field
            // without an undo record or invalidation notice.
            base.OnAfterLoad();
            // no need to touch in the properties tracked
            _finalCssSourceValueIsValid = true;
        }
        #endregion

        #endregion


        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
            // Imported and merged sheets get fresh cached values, since the loaded final css may
            // not fit the new sources.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                InvalidateAllCacheProperties();
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }


        /// <summary>
        /// Built once for the type with the ten descriptors in Properties order plus a wrapper for
        /// the Metadata children; PropertyCollection reaches it from inside its lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null){
                    specificProperties = new List<IPropertyDescriptor>{
                          ComesFromElsewherePropertyDescriptor
                        , CssSourcePropertyDescriptor
                        , FinalCssSourcePropertyDescriptor
                        , UserCssSourcePropertyDescriptor
                        , GeneratedCssSourcePropertyDescriptor
                        , CreatedByPropertyDescriptor
                        , LastModifiedByPropertyDescriptor
                        , LastModifiedDatePropertyDescriptor
                        , LastMergedByPropertyDescriptor
                        , LastMergedDatePropertyDescriptor
                        , new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }


        /// <summary>
        /// inheritedProperties is created empty here, so the combined list is the specific
        /// properties, reordered once by CustomizePropertiesOrder and shared by every instance.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type guards the shared lists, built once per type and then
                // reused.
                lock (typeof(WebStyleSheet))
                {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Reports the ThemeEditor feature for each of the final, user and generated css slots
        /// whose value would be saved to the file; the main CssSource never counts toward it.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (ServiceStudio.Serialization.BaseXmlSerializer.ValueIsSavedInOml(_finalCssSource)) {
                addUsage.Invoke(ModelFeatures.ModelFeatures.ThemeEditor, FinalCssSourcePropertyDescriptor);
            }

            if (ServiceStudio.Serialization.BaseXmlSerializer.ValueIsSavedInOml(_userCssSource)) {
                addUsage.Invoke(ModelFeatures.ModelFeatures.ThemeEditor, UserCssSourcePropertyDescriptor);
            }

            if (ServiceStudio.Serialization.BaseXmlSerializer.ValueIsSavedInOml(_generatedCssSource)) {
                addUsage.Invoke(ModelFeatures.ModelFeatures.ThemeEditor, GeneratedCssSourcePropertyDescriptor);
            }

            // Any metadata child whose kind belongs to another feature, or to none, counts as a
            // use of the elements metadata feature.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)){
                addUsage.Invoke(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

        }

        public static Regex ResourceRegex {
            get {
                if (resourceRegex == null) {
                    // The pattern matches "/<module>/<path>" inside a css url: the first segment
                    // is captured as the ESpace group, the rest as FullResource, which splits at
                    // the last slash into an optional Folder and a final Resource. Example:
                    // "/MyApp/img/MyApp.logo.png" gives ESpace "MyApp", Folder "img", Resource
                    // "MyApp.logo.png". The RegexOptions value is passed as a format argument, not
                    // to the Regex constructor, so the regex is built without options.
                    var rgPattern = @"^\/(?<{0}>[a-zA-Z_0-9]+)\/(?<{1}>(?:(?<{2}>[^\s]+)\/)?(?<{3}>[^\s]+))";
                    resourceRegex = new Regex(string.Format(rgPattern, ESpaceGroup, FullResourceGroup, FolderGroup, ResourceGroup, RegexOptions.Compiled));
                }
                return resourceRegex;
            }
        }

        /// <summary>
        /// Example: "Other.icon.svg" gives Producer "Other", FileName "icon", Extension "svg"; the
        /// greedy FileName makes "A.b.c.png" give FileName "b.c" and Extension "png". A name with
        /// fewer than two dots does not match.
        /// </summary>
        public static Regex CompooundIdentifierRegex {
            get {
                if (compoundIdentifierRegex == null) {
                    var rgPattern = @"^(?<{0}>[^\s\.]+)\.(?<{1}>[^\s]+)\.(?<{2}>[^\s]+)";
                    compoundIdentifierRegex = new Regex(string.Format(rgPattern, ProducerGroup, FileNameGroup, ExtensionGroup, RegexOptions.Compiled));
                }
                return compoundIdentifierRegex;
            }
        }

        /// <summary>
        /// Match start is the sum of the group indexes because each group was matched inside the
        /// text of the previous one; for a url group at 10, a compound group at 6 inside it and a
        /// producer group at 0 inside that, the match starts at 16. Length covers the last group
        /// plus the suffix, so "MyApp" with suffix "." spans 6 characters.
        /// </summary>
        private IExpressionMatch CreateMatch(AbstractObject obj, String suffix, params Group[] groups) {
            var lastG = groups.Last();
            return new ExpressionMatch(groups.Aggregate(0, (a, gr) => a + gr.Index), lastG.Length + suffix.Length, lastG.Value, suffix, obj);
        }

        /// <summary>
        /// The compound match starts where its first part starts and its length is the sum of the
        /// part lengths, which relies on the parts being contiguous and ordered.
        /// </summary>
        private CompoundExpressionMatch CreateCompoundMatch(List<IExpressionMatch> expressions, String match) {
            return new CompoundExpressionMatch(expressions.First().Start, expressions.Aggregate(0, (a, ex) => a + ex.Length), match, expressions);
        }

        /// <summary>
        /// Removes one leading slash and then one trailing slash; values that do not start with a
        /// slash are returned untouched, even if they end with one. Example: "/img/" becomes "img",
        /// "img/" stays "img/".
        /// </summary>
        private string WithoutForwardSlash(String value) {
            if (!value.IsNullOrEmpty() && value.StartsWith("/")) {
                var valueNoSlash = value.Substring(1);
                if (valueNoSlash.EndsWith("/")) {
                    return valueNoSlash.Substring(0, valueNoSlash.Length - 1);
                }
                return valueNoSlash;
            }
            return value;
        }

        /// <summary>
        /// The owning module wins over a reference with the same name; the comparison ignores case
        /// and null means no producer was found.
        /// </summary>
        private AbstractObject GetProducerObject(String name) {
            if (StringUtils.EqualsIgnoreCase(OwnerESpace.Name, name)) {
                return OwnerESpace.Sentinel;
            }
            Reference reference = OwnerESpace.References.FirstOrDefault(r => StringUtils.EqualsIgnoreCase(r.Name, name));
            if (reference != null) {
                return reference.Sentinel;
            }
            return null;
        }

        /// <summary>
        /// Reference tracking in css is limited to new-runtime modules; when false, the css matcher
        /// returns no matches.
        /// </summary>
        public override bool SupportsReferenceTrackingInCss {
            get { return OwnerESpace.IsNewRuntime;  }
        }

        /// <summary>
        /// Rebinding an image or resource also rebinds the module part of the url: images from a
        /// reference map to that reference's sentinel, anything else to the sentinel of its owning
        /// module.
        /// </summary>
        public void ReplaceExtraReferences(AbstractObject previousObject, AbstractObject newObject, Action<AbstractObject, AbstractObject> replacement) {

            AbstractObject previousResPro = null;
            if (previousObject is ReferenceImage) {
                // A ReferenceImage's parent is cast to Reference, so an image whose parent is not
                // a Reference throws InvalidCastException here.
                previousResPro = ((Reference)previousObject.GetParent()).Sentinel;
            }
            else
            {
                previousResPro = previousObject.OwnerESpace.Sentinel;
            }

            if (newObject is ReferenceImage) {
                // The replacement callback receives the old and new module-level objects, so the
                // url's module segment follows the rebound image or resource.
                replacement(previousResPro, ((Reference)newObject.GetParent()).Sentinel );
            }else {
                replacement(previousResPro, newObject.OwnerESpace.Sentinel);
            }
        }

        /// <summary>
        /// After an image rebind the file part's suffix becomes the new image's extension, so the
        /// url keeps a matching extension.
        /// </summary>
        public void ReplaceSuffixes(LightweightReferenceElement element, AbstractObject newObject) {
            // Objects other than images leave the element's suffix unchanged.
            if (newObject is AbstractImage) {
                element.Suffix = (newObject as AbstractImage).Extension;
            }
        }

        /// <summary>
        /// The four slot wrappers share one matcher, so every css slot tracks references the same
        /// way.
        /// </summary>
        private IEnumerable<IExpressionMatch> GetMatchesInCssSourceLightweightExpression(string value) {
            return GetMatchesInCssLightweightExpression(value);
        }

        private IEnumerable<IExpressionMatch> GetMatchesInFinalCssSourceLightweightExpression(string value) {
            return GetMatchesInCssLightweightExpression(value);
        }

        private IEnumerable<IExpressionMatch> GetMatchesInUserCssSourceLightweightExpression(string value) {
            return GetMatchesInCssLightweightExpression(value);
        }

        private IEnumerable<IExpressionMatch> GetMatchesInGeneratedCssSourceLightweightExpression(string value) {
            return GetMatchesInCssLightweightExpression(value);
        }

        /// <summary>
        /// Finds resource references inside every css url so they can be tracked and rebound. With
        /// reference tracking off the result is always empty. For each resource url it first adds a
        /// match for the module segment, then either an image match made of a producer part and a
        /// file part (only for the "img" folder with a three-part name) or a single resource match
        /// on the full path.
        /// </summary>
        private IEnumerable<IExpressionMatch> GetMatchesInCssLightweightExpression(string value) {
            // UrlRegex is matched even with tracking off, but its matches are only walked when
            // tracking is on; the "url" group holds the text inside each url.
            var matchesUrl = UrlRegex.Matches(value);
            var matchList = new List<IExpressionMatch>();
            if (SupportsReferenceTrackingInCss) {
                foreach (Match m in matchesUrl) {
                    var urlGroup = m.Groups["url"];
                    var urlValue = urlGroup.Value;
                    // ResourceRegex is anchored at the start, so each url gives at most one match;
                    // a url without a leading "/" and module segment gives none and adds no match.
                    var matchesReferetialResource = ResourceRegex.Matches(urlValue);
                    foreach (Match m2 in matchesReferetialResource) {
                        var producerGroup = m2.Groups[ESpaceGroup];
                        var resourceGroup = m2.Groups[FullResourceGroup];
                        var compoundGroup = m2.Groups[ResourceGroup];
                        var folderGroup = m2.Groups[FolderGroup];
                        var fullResourceValue = resourceGroup.Value;
                        var compoundValue = compoundGroup.Value;
                        var folderValue = folderGroup.Value;
                        // The compound split runs on the last path segment only; whether it
                        // succeeds picks the image branch or the plain resource branch below.
                        var compoundMatch = CompooundIdentifierRegex.Match(compoundValue);

                        AbstractObject eSpaceSentinel = null;
                        // Only the owning module is resolved here; any other module name yields a
                        // match whose object is null.
                        if (StringUtils.EqualsIgnoreCase(OwnerESpace.Name, producerGroup.Value)) {
                            eSpaceSentinel = OwnerESpace.Sentinel;
                        }
                        // Example: a url group at index 10 whose module segment starts at index 1
                        // in the url gives a module match starting at 11 with the module name's
                        // length.
                        matchList.Add(CreateMatch(eSpaceSentinel, String.Empty, new Group[] { urlGroup, producerGroup }));

                        AbstractObject obj = null;
                        if (compoundMatch.Success) {
                            // A compound name outside the "img" folder adds nothing beyond the
                            // module match.
                            if (folderValue == "img") {
                                var producerGroup2 = compoundMatch.Groups[ProducerGroup];
                                var fileNameGroup2 = compoundMatch.Groups[FileNameGroup];
                                var extensionGroup2 = compoundMatch.Groups[ExtensionGroup];
                                var fileNameValue = fileNameGroup2.Value;
                                var producerObject = GetProducerObject(producerGroup2.Value);

                                // Images are searched only as direct children of the producer: the
                                // owning module itself, or the parent of a reference sentinel.
                                // Name comparison ignores case, but the extension must equal the
                                // original format exactly.
                                if (producerObject != null) {
                                    AbstractObject resourceOwner;
                                    if (producerObject == OwnerESpace.Sentinel) {
                                        resourceOwner = OwnerESpace;
                                    } else {
                                        resourceOwner = producerObject.GetParent();
                                    }
                                    // Example: producer "Other" resolves to the sentinel of the
                                    // reference named "Other", and the image is then searched
                                    // among the direct children of that sentinel's parent.
                                    obj = resourceOwner.GetAllChildrenOfType<AbstractImage>().FirstOrDefault(img => StringUtils.EqualsIgnoreCase(img.NameForResourceURL, fileNameValue) && img.GetParent() == resourceOwner && img.OriginalFormat == extensionGroup2.Value);
                                }

                                // The producer part carries "." as suffix and the file part
                                // carries "." plus the extension, so together they cover the whole
                                // compound name.
                                List<IExpressionMatch> resChild = new List<IExpressionMatch>();
                                // Example: for "/MyApp/img/Other.icon.svg" with the url at 10, the
                                // producer part starts at 10+11+0=21 with length 5+1=6, the file
                                // part at 10+11+6=27 with length 4+4=8, and the compound spans 14
                                // from 21.
                                resChild.Add(CreateMatch(producerObject, ".", new Group[] { urlGroup, compoundGroup, producerGroup2 }));
                                resChild.Add(CreateMatch(obj, "."+extensionGroup2.Value, new Group[] { urlGroup, compoundGroup, fileNameGroup2 }));
                                matchList.Add(CreateCompoundMatch(resChild, compoundValue));
                            }
                        } else {
                            // Plain resources are matched by name, ignoring case, and by a path
                            // compared with its outer slashes removed; a null path counts as
                            // empty, so it only matches a url with no folder.
                            obj = OwnerESpace.GetAllChildrenOfType<AbstractResource>().FirstOrDefault(res => {
                                var resPath = res.Path ?? string.Empty;
                                return StringUtils.EqualsIgnoreCase(res.NameForResourceURL, fullResourceValue) && WithoutForwardSlash(resPath) == folderValue;
                                }
                            );
                            // The resource match covers the whole path after the module segment,
                            // with no suffix, so a rebind replaces folder and name together.
                            matchList.Add(CreateMatch(obj, String.Empty, new Group[] { urlGroup, resourceGroup }));
                        }
                    }
                }
            }
            return matchList;
        }

        /// <summary>
        /// The name shown for this expression owner is the parent's name, not the sheet's.
        /// </summary>
        string IObjectWithLightweightExpressions.DisplayName {
            get { return GetParent().Name; }
        }

        private bool IsValidObjectForRebindInCssSourceLightweightExpression(AbstractObject obj) {
            return IsValidObjectForRebindInCssLightweightExpression(obj);
        }

        private bool IsValidObjectForRebindInFinalCssSourceLightweightExpression(AbstractObject obj) {
            return IsValidObjectForRebindInCssLightweightExpression(obj);
        }

        private bool IsValidObjectForRebindInUserCssSourceLightweightExpression(AbstractObject obj) {
            return IsValidObjectForRebindInCssLightweightExpression(obj);

        }

        private bool IsValidObjectForRebindInGeneratedCssSourceLightweightExpression(AbstractObject obj) {
            return IsValidObjectForRebindInCssLightweightExpression(obj);

        }

        /// <summary>
        /// Only module sentinels, reference sentinels, images and resources may replace a tracked
        /// part of a css url.
        /// </summary>
        private bool IsValidObjectForRebindInCssLightweightExpression(AbstractObject obj) {
            return (obj is ESpaceSentinel
                || obj is ReferenceSentinel
                || obj is AbstractImage
                || obj is AbstractResource);
        }


        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter) {
            
            // The base runs first, then this sheet reacts only to the css properties the refresh
            // says were set.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // A change to user or generated css makes the final css stale.
            if (wasSet(UserCssSourcePropertyMetadata) || wasSet(GeneratedCssSourcePropertyMetadata)) {
                InvalidateFinalCssSource();
            }

            // A change to the main css also clears style definitions and tells the module that a
            // top-level referenceable parent, such as a theme, changed, so dependants refresh.
            if (wasSet(CssSourcePropertyMetadata)) {
                InvalidateStyleSheetDefinitionsCache();
                // When the parent is not a top-level referenceable element, only the definitions
                // cache is cleared; the notification otherwise starts with an empty set of
                // already-visited elements.
                var theme = Parent as ITopLevelReferenceableElement;
                if (theme != null) {
                    OwnerESpace.OnTopLevelReferenceableElementChanged(theme, new System.Collections.Generic.HashSet<ITopLevelReferenceableElement>());
                }
            }
        }

        /// <summary>
        /// These three overrides map the base type's abstract css roles onto this type's
        /// descriptors, which DefaultProperty and IsValidPropertyForFind compare against.
        /// </summary>
        public override PropertyDescriptor CssPropertyDescriptor {
            get { return CssSourcePropertyDescriptor;  }
        }

        public override PropertyDescriptor UserCssPropertyDescriptor {
            get { return UserCssSourcePropertyDescriptor; }
        }

        public override PropertyDescriptor GeneratedCssPropertyDescriptor {
            get { return GeneratedCssSourcePropertyDescriptor; }
        }

        /// <summary>
        /// While generated css is in use, the user css is the property opened by default, since
        /// CssSource then holds the combined text.
        /// </summary>
        public override PropertyDescriptor DefaultProperty {
            get {
                if (!IsGeneratedEffectiveValueInUse()) {
                    return base.DefaultProperty;
                }
                return UserCssPropertyDescriptor;
            }
        }

        /// <summary>
        /// The &amp;&amp; binds tighter than ||, so any property other than CssSource is always
        /// valid for find, and CssSource is valid only while generated css is not in use.
        /// </summary>
        public override bool IsValidPropertyForFind(PropertyDescriptor property) {
            return (property.IsUserVisible(this) || property == GeneratedCssPropertyDescriptor) && !IsGeneratedEffectiveValueInUse() || property != CssPropertyDescriptor;
        }

        #region Widgets Style Suggestions
        /// <summary>
        /// Only marks the flag; nothing is rebuilt until the next GetStyleClassSuggestions, and
        /// then only the previous consumer's kind is dropped.
        /// </summary>
        internal void InvalidateStyleSuggestions() {
            styleSuggestionsAreInvalid = true;
        }

        /// <summary>
        /// Suggests up to five style classes for a widget, taken from classes used by other widgets
        /// of the same kind under this theme and ranked by how many widgets use them; classes the
        /// widget already has are left out. Returns an empty array when the parent is not a theme
        /// or no widget of that kind has classes.
        /// </summary>
        public string[] GetStyleClassSuggestions(AbstractWidget widget) {
            var kind = widget.AbstractWidgetKind;
            var key = widget.GetGlobalObjectKey();
            // The first call builds suggestions for every kind. Later calls rebuild only the
            // missing kind.
            if (styleClassSuggestions == null) {
                CacheWidgetsStylesOccurrencesByKind(null);
            } else{
                // When the suggestions are invalid and a different widget is now asking, the
                // previous consumer's kind is dropped so it is rebuilt on its next request. Asking
                // again from the same widget keeps the cached list.
                if (lastStyleSuggestionsConsumer != null && lastStyleSuggestionsConsumerKind != null && key != lastStyleSuggestionsConsumer && styleSuggestionsAreInvalid) {
                    styleClassSuggestions.Remove(lastStyleSuggestionsConsumerKind);
                }
                if (!styleClassSuggestions.ContainsKey(kind)) {
                    CacheWidgetsStylesOccurrencesByKind(kind);
                }
            }
            // The consumer is recorded after any rebuild, so the next call compares against this
            // widget.
            lastStyleSuggestionsConsumer = key;
            lastStyleSuggestionsConsumerKind = kind;

            // Example: classes "a" used by 3 widgets, "c" by 2 and "b" by 1, asked for by a widget
            // that already has "c", give ["a", "b"].
            if (styleClassSuggestions != null && styleClassSuggestions.TryGetValue(kind, out var suggestions)) {
                var previousStyles = widget.GetWidgetStyleClasses();

                // ToDictionary keeps the ordering of the sorted pairs in practice, and Take(5)
                // then caps the suggestions at five.
                return suggestions
                    .Where(s => !previousStyles.Contains(s.Key))
                    .OrderByDescending(s => s.Value.Count)
                    .ToDictionary()
                    .Keys
                    .Take(5)
                    .ToArray();
            }
            return new string[] { };
        }

        /// <summary>
        /// A null kind rebuilds the whole cache, replacing the dictionary; a given kind adds to the
        /// existing one. Each class maps to the set of widget keys using it, so one widget counts
        /// once per class. Nothing changes when the parent is not a theme.
        /// </summary>
        private void CacheWidgetsStylesOccurrencesByKind(AbstractWidgetKind abstractWidgetKind) {
            if (GetParent() is ITheme theme) {
                var affectedWidgets = theme.GetAffectedWidgets(OwnerESpace);
                if (abstractWidgetKind != null) {
                    // Filtering compares kinds by reference, so only widgets of exactly the
                    // requested kind are counted.
                    affectedWidgets = affectedWidgets.Where((w) => w.AbstractWidgetKind == abstractWidgetKind);
                }
                else {
                    styleClassSuggestions = new Dictionary<AbstractWidgetKind, Dictionary<string, System.Collections.Generic.HashSet<BridaNia.ObjectKeys.GlobalObjectKey>>>();
                }

                foreach (var widget in affectedWidgets) {
                    var styles = widget.GetWidgetStyleClasses();
                    if (styles.Any()) {
                        // GetOrAdd creates the per-kind and per-class containers on first use, so
                        // a kind with no styled widgets never gets an entry and TryGetValue later
                        // fails for it.
                        var widgetSuggestions = styleClassSuggestions.GetOrAdd(widget.AbstractWidgetKind, () => new Dictionary<string, System.Collections.Generic.HashSet<BridaNia.ObjectKeys.GlobalObjectKey>>());
                        foreach (var style in styles) {
                            widgetSuggestions.GetOrAdd(style, () => new System.Collections.Generic.HashSet<BridaNia.ObjectKeys.GlobalObjectKey>()).Add(widget.GetGlobalObjectKey());
                        }
                    }       
                }
                // Reached only when the parent is a theme, so an invalid flag on another parent
                // stays set.
                styleSuggestionsAreInvalid = false;
            }
        }
        #endregion

        /// <summary>
        /// Reads the CssSource text, empty when there is none. Writing goes through
        /// SetCorrectCssSource, so with generated css in use the text lands in the user css
        /// instead.
        /// </summary>
        public override string EffectiveValue {
            get {
                return this.CssSource?.GetText() ?? string.Empty;
            }
            set {
                SetCorrectCssSource(value);
            }
        }

        /// <summary>
        /// Reads the user css text, empty when none; writing goes straight to the public
        /// SetUserCssSource overload.
        /// </summary>
        public override string UserEffectiveValue {
            get {
                return this.UserCssSource?.GetText() ?? string.Empty;
            }
            set {
                SetUserCssSource(value);
            }
        }

        /// <summary>
        /// Writing goes through SetGeneratedCss, which moves text between CssSource and
        /// UserCssSource when generated css is switched on or off.
        /// </summary>
        public override string GeneratedEffectiveValue {
            get {
                return this.GeneratedCssSource?.GetText() ?? string.Empty;
            }
            set {
                SetGeneratedCss(value);
            }
        }


        /// <summary>
        /// Css is verified only for new-runtime modules, and only the CssSource text; the user,
        /// generated and final slots are not checked here.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);

            if (OwnerESpace.IsNewRuntime) {
                VerifyCssProperty(this.EffectiveValue, CssSourcePropertyDescriptor, addMessage);
            }
        }

        /// <summary>
        /// Reports every css url that is not a module-relative resource path as an invalid resource
        /// url. For valid paths, it uses the last group, Resource, and reports a resource set not
        /// to deploy, found by exact name and only if the name is unique.
        /// </summary>
        private void VerifyCssProperty(string cssValue, LightweightExpressionPropertyDescriptor<WebStyleSheet> cssProperty, Action<VerifyMessage> addMessage) {
            var matchesUrl = UrlRegex.Matches(cssValue);
            foreach (Match mU in matchesUrl) {
                var urlGroup = mU.Groups["url"];
                var urlValue = urlGroup.Value;
                // A single Match is enough because the resource pattern is anchored at the start
                // of the url.
                var matchesReferetialResource = ResourceRegex.Match(urlValue);
                if (!matchesReferetialResource.Success) {
                    addMessage(new TextualVerifyMessage(this, cssProperty, urlGroup.Index, urlGroup.Length, VerifyMessageId.InvalidResourceURL_Offline, urlValue));
                } else {
                    // Groups.Count - 1 is the last numbered group, the Resource name, e.g.
                    // "logo.png" in "/MyApp/img/logo.png".
                    Group resourceGroup = matchesReferetialResource.Groups[matchesReferetialResource.Groups.Count - 1];
                    // FirstIfSingleOrDefault gives null when no resource or several resources
                    // match, and names are compared exactly, unlike the case-ignoring matcher.
                    var resource = resourceGroup == null ? null : OwnerESpace.GetAllChildrenOfType<AbstractResource>().FirstIfSingleOrDefault(r => r.Name == resourceGroup.Value);

                    if (resource != null && resource.DeployAction == DeployAction.DoNotDeploy) {
                        // The message position adds the url's index in the css to the resource
                        // group's index inside the url, so it points at the resource name itself.
                        addMessage(new TextualVerifyMessage(this, cssProperty, urlGroup.Index + resourceGroup.Index, resourceGroup.Length, VerifyMessageId.LightweightExpression_ResourceNotDeployed, resource.DisplayName, Parent.AsAbstractObject.DisplayName, cssProperty.DisplayName));
                    }
                }
            } 
        }

        public override void LoadPropertyElements(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
           // Modules saved before version 10.0.30999.101 stored the css in a "Value" element;
           // while upgrading it is read back into the raw "Value" property.
           if (OwnerESpace.IsUpgrading && OwnerESpace.Oml.Header.Version < new Version(10, 0, 30999, 101)) {
                SetRawProperty("Value", loader.GetElementString(
                    new PropertyMetadata("Value", null, false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false)));
            }
        }

        /// <summary>
        /// When generated css exists, CssSource is rewritten as the generated css, a CRLF, then the
        /// user css, so the concatenation lives in CssSource. The returned value is always empty
        /// and is what RefreshCacheProperties stores as FinalCssSource.
        /// </summary>
        internal string CalculateFinalCssSource() {
            // Only generated text that is not empty triggers the rewrite; null or empty generated
            // css leaves CssSource as it is.
            string generatedSource = GeneratedCssSource?.GetText();
            if (!generatedSource.IsNullOrEmpty()) {
                SetCssSource(generatedSource + "\r\n" + (UserCssSource?.GetText() ?? string.Empty));
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the expression the user edits: CssSource normally, UserCssSource while generated
        /// css is in use.
        /// </summary>
        public AbstractLightweightExpression GetCssExpressionInUse()
        {
            if (!IsGeneratedEffectiveValueInUse())
            {
                return CssSource;
            }
            return UserCssSource;       
        }

        /// <summary>
        /// Switching generated css on moves the current CssSource into the user css first; clearing
        /// it moves the user css back into CssSource and empties the user css. The order matters:
        /// both checks read the old generated value before it is replaced on the last line.
        /// </summary>
        internal void SetGeneratedCss(string value) {
            // The first check reads GeneratedEffectiveValue directly, so theme editor availability
            // plays no part. Example: CssSource "a{}", no generated css, value "g{}" moves "a{}"
            // to user css. Clearing "g{}" with user "u{}" puts "u{}" back in CssSource. Changing
            // "g1" to "g2" touches neither.
            if (GeneratedEffectiveValue.IsNullOrEmpty()) {
                SetUserCssSource(CssSource?.GetText() ?? string.Empty);
            }
            else if(value.IsNullOrEmpty()) {
                SetCssSource(UserCssSource?.GetText() ?? string.Empty);
                SetUserCssSource(string.Empty);
            }
            SetGeneratedCssSource(value);
        }


        /// <summary>
        /// With generated css in use, the text passed in is taken as the generated css followed by
        /// a line break and the user css, as built by CalculateFinalCssSource. The generated text
        /// is cut out together with up to two characters after it, and the rest is stored as user
        /// css. Example: "G\r\nU" with generated "G" stores "U". If the generated text is not
        /// found, the whole value is stored as user css. This relies on the line break being
        /// exactly two characters.
        /// </summary>
        public void SetCorrectCssSource(string value) {
            if (IsGeneratedEffectiveValueInUse()) {
                var v = value;
                // GeneratedCssSource is not null-checked because IsGeneratedEffectiveValueInUse
                // already required non-empty generated text.
                var s = GeneratedCssSource.GetText();
                // string.IndexOf(string) compares with the current culture, and only the first
                // occurrence of the generated text is cut out.
                var start = value.IndexOf(s);
                if (start >= 0) {
                    // Math.Min keeps the removal inside the string when the generated text sits at
                    // the very end, with fewer than two characters after it.
                    v = value.Remove(start, Math.Min(s.Length + 2, value.Length - start));
                }
                SetUserCssSource(v);
            }
            else{
                SetCssSource(value);
            }
        }

        /// <summary>
        /// The theme editor counts as active when its model feature can be used for the owning
        /// module; IsGeneratedEffectiveValueInUse combines this with the generated text.
        /// </summary>
        internal bool IsThemeEditorActive() {
            return ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(ModelFeatures.ModelFeatures.ThemeEditor, OwnerESpace);
        }

        /// <summary>
        /// Generated css counts only when the theme editor feature is usable for this module and
        /// the generated text is non-empty; both conditions decide which property is edited, shown
        /// and searched.
        /// </summary>
        public override bool IsGeneratedEffectiveValueInUse() {
            return IsThemeEditorActive() && !GeneratedEffectiveValue.IsNullOrEmpty();
        }
        
        /// <summary>
        /// When the theme editor is active, only the User will be allowed to edit. 
        /// </summary>
        private string EffectiveUserCssSourcePropertyName => IsGeneratedEffectiveValueInUse() ? "UserCssSource": "CssSource";
        
        /// <summary>
        /// CssSource and UserCssSource are mutually exclusive in the UI: exactly one of them is
        /// visible, chosen by whether generated css is in use.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            if (prop != null && prop.Name.IsOneOf(new[] { "CssSource", "UserCssSource" }))
                return prop.Name == EffectiveUserCssSourcePropertyName;
            else
                return base.PropertyIsUserVisible(prop);
        }


        /// <summary>
        /// Compares the generated css text only; missing generated css counts as an empty string.
        /// </summary>
        static internal bool GeneratedCssAreEqual(WebStyleSheet style1, WebStyleSheet style2) {
            return style1.GeneratedEffectiveValue == style2.GeneratedEffectiveValue;
        }

        #region Element Kind

        /// <summary>
        /// This is the kind for the WebStyleSheet element.
        /// </summary>
        public sealed class Kind : AbstractStyleSheetKind<Kind>, ServiceStudio.Model.Interfaces.IObjectWithLightweightExpressionsKind {
            /// <summary>
            /// The tag name and display name are fixed strings shared by every sheet of this kind.
            /// </summary>
            public override string TagName { get { return "WebStyleSheet"; } }

            public override string DisplayName { get { return "Style Sheet"; } }


            /// <summary>
            /// Both the loader and merge build instances through the private key constructor, so
            /// metadata starts as the empty sequence and no defaults or OnAfterInit run.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new WebStyleSheet(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new WebStyleSheet(key);
            }

            /// <summary>
            /// The base rule must hold as well as one of four parent kinds, matching the four typed
            /// constructors: old or new runtime web content nodes, or either theme kind.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return this.BaseIsAllowedInKind(parentKind) && (
                    parentKind is NRNodes.AbstractWebContentNodeKind
                    || parentKind is Nodes.AbstractWebContentNodeKind
                    || parentKind == Theme.Kind.Instance
                    || parentKind == NRModel.Theme.Kind.Instance
                    );
            }

            /// <summary>
            /// At kind level the default is always CssSource; the instance DefaultProperty switches
            /// to user css while generated css is in use.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind {
                get {
                     return WebStyleSheet.CssSourcePropertyDescriptor;
                }
            }

            /// <summary>
            /// Classified as UI content for every instance of this kind.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.UIContent; }
            }

            /// <summary>
            /// Ten descriptor and metadata pairs in the same order as the instance Properties list;
            /// the metadata collection is listed under Children instead.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.ComesFromElsewherePropertyDescriptor, WebStyleSheet.ComesFromElsewherePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.CssSourcePropertyDescriptor, WebStyleSheet.CssSourcePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.FinalCssSourcePropertyDescriptor, WebStyleSheet.FinalCssSourcePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.UserCssSourcePropertyDescriptor, WebStyleSheet.UserCssSourcePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.GeneratedCssSourcePropertyDescriptor, WebStyleSheet.GeneratedCssSourcePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.CreatedByPropertyDescriptor, WebStyleSheet.CreatedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.LastModifiedByPropertyDescriptor, WebStyleSheet.LastModifiedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.LastModifiedDatePropertyDescriptor, WebStyleSheet.LastModifiedDatePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.LastMergedByPropertyDescriptor, WebStyleSheet.LastMergedByPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>( WebStyleSheet.LastMergedDatePropertyDescriptor, WebStyleSheet.LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties are declared for this kind.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Only the metadata collection is declared as a child collection of the kind; the css
            /// slots are handled as expression properties.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return WebStyleSheet.MetadataCollectionMetadata;
                }
            }

            protected override void SetAdditionalData(AbstractObject self, Action<ServiceStudio.Import.IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                // Sheets under a top-level referenceable element, such as a theme, carry their
                // origin when imported.
                if (self.GetParent() is ITopLevelReferenceableElement) {
                    additionalDataSetter(new ServiceStudio.Import.ReferenceOriginAdditionalData(self));
                }
            }

        }
        #endregion

        #region Conversion

        #region From WebStyleSheet to ReferenceWebStyleSheet

        /// <summary>
        /// Describes the conversion from WebStyleSheet to ReferenceWebStyleSheet.
        /// </summary>
        public sealed partial class FromWebStyleSheetToReferenceWebStyleSheetConversion : ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<FromWebStyleSheetToReferenceWebStyleSheetConversion> {

            /// <summary>
            /// Describes converting a style sheet into its reference counterpart; the base
            /// conversion class does the work, and this class only names the source and target
            /// kinds.
            /// </summary>
            public override AbstractObjectKind SourceKind { get { return WebStyleSheet.Kind.Instance; } }
            public override AbstractObjectKind TargetKind { get { return ReferenceWebStyleSheet.Kind.Instance; } }
        }
        #endregion

        #endregion
    }
}
