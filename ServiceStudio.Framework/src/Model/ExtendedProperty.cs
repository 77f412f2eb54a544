/*
 * Defines the extended-property model object, an attribute-name/value pair that can hang under
 * many screen, widget, action and client-side parents, and owns a single child collection of
 * metadata items. Explicit interface members expose it to the public model API, and the
 * kind-metadata members tell loaders, serializers and visitors about the Metadata collection. The
 * Metadata sequence begins as a shared empty sequence and is replaced with a real one when
 * children are added or loaded. Each replacement goes through the undo-aware setter or a load
 * path. Nested Kind and conversion classes describe where the object may live and how it converts
 * to and from its reference counterpart, while the verify and merge sections apply checks and
 * ordering rules.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Drawing;

using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;

using C5;

using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.Common;
using ServiceStudio.Verify;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Import;



using BridaNia.Model.Implementation;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Enumerations;

namespace ServiceStudio.Model {
    public sealed partial class ExtendedProperty : AbstractExtendedProperty, BridaNia.Model.IExtendedProperty, IObjectWithCustomizableCollectionMetadataVisibility, IObjectThatMayContainJavaScript, IParent<AbstractMetadata> {
        /// <summary>
        /// Cache of this class's own descriptors (only the Metadata wrapper), built on first use
        /// and shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Cache of the two descriptors inherited from AbstractExtendedProperty (attribute name and
        /// value), shared by every instance once built.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Combined, reordered descriptor list served by PropertyCollection; built once under the
        /// type lock and then reused.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region API

        /// <summary>
        /// The API name "Property" maps onto AttributeName in both directions, so setting it
        /// renames the attribute.
        /// </summary>
        string BridaNia.Model.IExtendedProperty.Property {
            get { return AttributeName; }
            set { AttributeName = value; }
        }

        IEnumerable<string> BridaNia.Model.IExtendedProperty.TextResourcesIds {
            get { return GetTextResourcesIds(); }
        }

        BridaNia.Model.IExpression BridaNia.Model.IExtendedProperty.Value {
            get { return Value; }
        }

        void BridaNia.Model.IExtendedProperty.SetValue(string value) {
            SetValue(value);
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IExtendedProperty.Metadata {
            // Metadata is handed over as a lambda rather than a captured value, so the wrapper
            // gets the field's current sequence whenever it calls it; the identity converter works
            // because every AbstractMetadata is used as an IMetadata.
            get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IExtendedProperty.TextResources {
            get {
                // The null-conditional yields null when TextResources is absent, and the next line
                // turns that into an empty sequence so callers never receive null.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        T BridaNia.Model.IExtendedProperty.CreateMetadata<T>(string name, string managedBy) {
            // The new item is created with this object as its parent, and managedBy is passed to
            // the factory inside an object array next to the name.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        void BridaNia.Model.IExtendedProperty.CreateOrUpdateTranslation(Culture culture, string id, string value) {
            // The API's Culture value is converted to a CultureInfo before the translation is
            // stored.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.IExtendedProperty.SetTranslationBehavior(string id, TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Read-only view used by the signature interface; it returns the same AttributeName as the
        /// writable API property.
        /// </summary>
        string BridaNia.Model.IExtendedPropertySignature.Property {
            get { return AttributeName; }
        }

        BridaNia.Model.IExpression BridaNia.Model.IExtendedPropertySignature.Value {
            get { return Value; }
        }

        /// <summary>
        /// Value is the only property reported as possibly holding JavaScript, which is the one
        /// VerifyJavaScript examines.
        /// </summary>
        PropertyDescriptor IObjectThatMayContainJavaScript.PropertyThatMayContainJavaScript {
            get { return AbstractExtendedProperty.ValuePropertyDescriptor; }
        }

        #endregion
        #region ModelMetadata
        /// <summary>
        /// Returns the shared singleton kind, so all instances report one identical kind object.
        /// </summary>
        public sealed override AbstractExtendedPropertyKind AbstractExtendedPropertyKind {
            get { return AbstractExtendedPropertyKind<Kind>.Instance; }
        }
        /// <summary>
        /// Hides the base Parent and casts the stored parent; the cast throws if the parent does
        /// not implement IParent&lt;ExtendedProperty&gt;.
        /// </summary>
        public new IParent<ExtendedProperty> Parent {
            get { return (IParent<ExtendedProperty>)GetParent(); }
        }
        /// <summary>
        /// Double dispatch: the action gets the typed parent and this object, so it can pick an
        /// overload for the parent type.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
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
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            // Called only for types other than IIntermediateObject, after the early yield break is
            // skipped.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Same rule as the non-direct variant: Metadata is the only collection that holds
            // children directly.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Order matters to callers that walk children: text resources, then metadata, then the
        /// value expression.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Starts as the shared empty sequence; a real, owned sequence replaces it when a child is
        /// added or the collection is loaded.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Static accessors let the undo system read and restore _metadata without a closure over
        /// each instance.
        /// </summary>
        private static readonly Func<ExtendedProperty, ISSSequence<AbstractMetadata>> _metadataGetter = (obj => obj._metadata);
        private static readonly Action<ExtendedProperty, ISSSequence<AbstractMetadata>> _metadataSetter = ((obj, val) => obj._metadata = val);
        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            // A change record is created before assignment so undo captures the old sequence;
            // assigning the same reference records nothing.
            private set {
                if (!ReferenceEquals(_metadata, value)) {
                    Operations.CreateChangeField<ExtendedProperty, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Descriptor for the Metadata collection, also returned by the Kind's Children list and
        /// used as the key in serialization and change notifications.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);


        /// <summary>
        /// The Metadata slot accepts a kind only if it is a metadata kind and that kind also allows
        /// this object as its parent; other slots defer to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the raw field, which is still the shared empty sequence if nothing has been
        /// added or loaded; skipUnloadedObjects is not consulted for this slot.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares Metadata to receive loaded children; the assertions require the field to still
        /// be a read-only placeholder unless the feature flag lets collections holding system
        /// objects be writable.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata: {
                        if (!(ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)) {
                            _metadata.IsReadOnly.MustBeTrue();
                        } else {
                            (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }
                        // Fresh load: allocate exactly the capacity the loader announced.
                        if (_metadata.IsEmpty()) {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        } else {
                            // Items already present must all come from the system structure, so
                            // rebuilding loses no user data; they are copied into a larger
                            // sequence, e.g. capacity 3 with 2 existing items allocates 5 and
                            // re-adds the 2 first.
                            _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                            var existingItems = _metadata;
                            // Need to recreate with the correct capacity
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingItems.Count);
                            _metadata.AddAll(existingItems);
                        }
                        return;
                    }
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Reads through the property, so the empty placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }


        /// <summary>
        /// Adding runs inside the scope-cache change wrapper; Metadata is passed through
        /// Collections.Initialize and reassigned through the undo-aware setter, so a replacement
        /// sequence is recorded before the child is appended.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata);
                // adding an element to the collection will change it
                Metadata.Add(child).AndCheckResult();
            });
            // Notifications run after the collection change: first the per-child hook, then the
            // collection update with ChildCreated.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is taken before removal because OnAfterChildRemoved needs the position the
        /// child had; AndCheckResult checks the lookup's result.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                // removing an element from the collection will change it
                Metadata.RemoveAt(indexInParent);
            });
            // Unlike adding, the collection update fires before the per-child hook.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change is raised as a ChildUpdated update on the Metadata collection, passing
        /// the original change details through.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child belongs to the single Metadata collection, so the child argument is
        /// not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return (MetadataCollectionMetadata);
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds are resolved by the base
        /// class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion
        #region Constructors

        /// <summary>
        /// Each public constructor accepts one allowed parent type and chains to the
        /// IParent&lt;ExtendedProperty&gt; constructor; the parent list matches the kinds accepted
        /// by Kind.IsAllowedInKind.
        /// </summary>
        public ExtendedProperty(CustomClient parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(CustomService parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(CustomAction parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(Flows.AbstractCustomActionFlow parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(Nodes.WebScreen parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(Nodes.EmailScreen parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.CustomWidget parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.AbstractTopLevelWidgetWithParentEditRecord parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.AbstractTable parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.AbstractRow parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.AbstractCell parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.Text parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.AbstractContainer parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.InlineExpression parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.ListRecords parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.EmailLink parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.Image parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(WebWidgets.Placeholder parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(NRWebWidgets.Placeholder parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(NRWebWidgets.CustomWidget parent) : this((IParent<ExtendedProperty>)parent) { }

        public ExtendedProperty(NRWebWidgets.Text parent) : this((IParent<ExtendedProperty>)parent) { }

        #endregion
        #region Kind
        /// <summary>
        /// Describes this object type to the model: its XML tag, display name, permitted parents,
        /// properties and child collections.
        /// </summary>
        public sealed class Kind : AbstractExtendedPropertyKind<Kind> {
            public override string TagName { get { return "ExtendedProperty"; } }
            public override string DisplayName { get { return "Extended Property"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }

            /// <summary>
            /// Loader and merge both build instances through the key constructor, which skips
            /// OnAfterInit and the write lock.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new ExtendedProperty(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new ExtendedProperty(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // A parent kind is accepted only if the base check passes and it matches one
                // listed kind; "is" checks accept subclasses, while "==" checks accept only that
                // exact kind singleton.
                return BaseIsAllowedInKind(parentKind) && (parentKind is CustomClient.Kind || parentKind is CustomService.Kind || parentKind is CustomAction.Kind || parentKind is Flows.AbstractCustomActionFlowKind || parentKind == Nodes.AbstractWebInteractiveContentNodeKind<Nodes.WebScreen.Kind>.Instance || parentKind == Nodes.AbstractWebContentNodeKind<Nodes.EmailScreen.Kind>.Instance || parentKind is WebWidgets.CustomWidget.Kind || parentKind is WebWidgets.AbstractTopLevelWidgetWithParentEditRecordKind || parentKind is WebWidgets.AbstractTableKind || parentKind is WebWidgets.AbstractRowKind || parentKind is WebWidgets.AbstractCellKind || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.Text.Kind>.Instance || parentKind is WebWidgets.AbstractContainerKind || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.InlineExpression.Kind>.Instance || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.ListRecords.Kind>.Instance || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.EmailLink.Kind>.Instance || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.Image.Kind>.Instance || parentKind == WebWidgets.AbstractTopLevelWidgetKind<WebWidgets.Placeholder.Kind>.Instance || parentKind == NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.Placeholder.Kind>.Instance || parentKind is NRWebWidgets.CustomWidget.Kind || parentKind == NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.Text.Kind>.Instance);
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.ExtendedProperty; } }

            /// <summary>
            /// Declares the two editable properties in order: attribute name first, then value.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)AbstractExtendedProperty.AttributeNamePropertyDescriptor, AbstractExtendedProperty.AttributeNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)AbstractExtendedProperty.ValuePropertyDescriptor, AbstractExtendedProperty.ValuePropertyMetadata);
                }
            }

            /// <summary>
            /// Reports no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }

        }

        #endregion
        #region Conversion
        /// <summary>
        /// Registers conversion from this kind to the reference extended-property kind, using the
        /// shared referenceable-to-reference conversion base.
        /// </summary>
        public sealed class FromExtendedPropertyToReferenceExtendedPropertyConversion : FromReferenceableElementToReferenceElementConversion<FromExtendedPropertyToReferenceExtendedPropertyConversion> {
            public override AbstractObjectKind SourceKind { get { return AbstractExtendedPropertyKind<Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance; } }
        }
        /// <summary>
        /// Reverse conversion, from the reference kind back to this kind.
        /// </summary>
        public sealed class FromReferenceExtendedPropertyToExtendedPropertyConversion : AutoRegistryKindConversion<FromReferenceExtendedPropertyToExtendedPropertyConversion> {
            public override AbstractObjectKind SourceKind { get { return AbstractExtendedPropertyKind<ReferenceExtendedProperty.Kind>.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractExtendedPropertyKind<Kind>.Instance; } }
        }

        #endregion
        #region Serialization

        /// <summary>
        /// Main constructor used by the typed constructors; OnAfterInit runs under the write lock,
        /// and the finally block releases the lock even if initialization throws.
        /// </summary>
        public ExtendedProperty(IParent<ExtendedProperty> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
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
        /// Used only by the Kind factory methods; it sets the empty placeholder and nothing else.
        /// </summary>
        private ExtendedProperty(ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Rebuilds the object from undo data after the base state; a null read is replaced with
        /// the empty placeholder so Metadata is never null.
        /// </summary>
        public ExtendedProperty(IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _metadata);
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }

        /// <summary>
        /// Writes base state first, then Metadata only if the writer asks for that collection.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// Loads base children first, then Metadata children into the Metadata slot when the loader
        /// wants that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Saves base children, then the Metadata sequence with its count when the saver decides
        /// this object's Metadata should be saved.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion
        #region Scopes

        /// <summary>
        /// Each call builds a new scope entry linking this object to the given parent entry and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ExtendedPropertyScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Scope entry that adds no behaviour beyond its base; Owner only casts OwnerObject.
        /// </summary>
        private class ExtendedPropertyScopeEntry : AbstractExtendedPropertyScopeEntry {

            private ExtendedProperty Owner {
                get { return (ExtendedProperty)OwnerObject; }
            }

            public ExtendedPropertyScopeEntry(ScopeEntry parent, AbstractObject context, ExtendedProperty owner) : base(parent, context, owner) { }
        }

        /// <summary>
        /// Creates the cache that lists this object's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ExtendedPropertyScopeCache(this);
        }

        private class ExtendedPropertyScopeCache : AbstractExtendedPropertyScopeCache {
            private ExtendedProperty Owner {
                get { return (ExtendedProperty)owner; }
            }

            public ExtendedPropertyScopeCache(ExtendedProperty owner) : base(owner) { }

            /// <summary>
            /// Adds only what the base class adds.
            /// </summary>
            protected override void AddEntries() {
                base.AddEntries();
            }

        }
        #endregion
        #region Properties

        /// <summary>
        /// Built on first access and shared by all instances; it holds only the wrapper that shows
        /// the Metadata collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") 
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Outside a client-side content node every collection is shown; inside one, a collection
        /// is shown only if it is excluded from the client-side scope.
        /// </summary>
        bool IObjectWithCustomizableCollectionMetadataVisibility.ShowInContext(CollectionIndex collectionIndex) {
            if (!this.IsInside<NRNodes.AbstractContentNode>())
                return true;
            return collectionIndex.IsExcludedFromClientSideScope();
        }
        /// <summary>
        /// Locking on the type serializes the first build so the shared lists are created once; the
        /// order is inherited descriptors, then specific ones, then CustomizePropertiesOrder
        /// reorders the combined list in place.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(ExtendedProperty)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>() {
                            AbstractExtendedProperty.AttributeNamePropertyDescriptor,
                            AbstractExtendedProperty.ValuePropertyDescriptor,
                        };
                    }

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        #endregion
        #region Model Feature Usages

        /// <summary>
        /// Adds the ElementsMetadata usage at most once, and never when Metadata is empty, since
        /// Any is false on an empty sequence.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion
        #region Verify

        /// <summary>
        /// Checks run in order: base checks, JavaScript in Value, event-handler injection, sibling
        /// validation, then any parent-specific checks.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            this.VerifyJavaScript(addMessage);
            // Attribute names starting with "on" in any case, such as "onClick" lowered to
            // "onclick", are treated as event handlers; a Value whose root element is dangerous
            // for inline JavaScript then raises a JavascriptInjection message on the Value
            // property.
            if (AttributeName != null && AttributeName.ToLowerInvariant().StartsWith("on") && Value != null && Value.RootExpressionElement != null && Value.RootExpressionElement.IsDangerousFor(ExpressionElement.InlineLanguage.JavaScript)) {
                addMessage(new VerifyMessage(this, AbstractExtendedProperty.ValuePropertyDescriptor, VerifyMessageId.JavascriptInjection));
            }
            // Validates this property against its siblings by passing the parent's child sequence
            // that contains this object.
            VerifyUtils.ValidateExtendedProperties(Parent.GetChildSequence(this), this, addMessage);
            // Parents implementing IObjectWithExtendedProperties can add their own messages for
            // this property.
            if (Parent is IObjectWithExtendedProperties p) {
                p.ExtraVerify(this, addMessage);
            }
        }
        #endregion
        #region Merge

        /// <summary>
        /// Merges Metadata order with the matched foreign object unless the match skips that
        /// collection; ChildMoved is raised only when MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            // The cast assumes the match pairs this object with another ExtendedProperty;
            // otherwise it throws.
            ExtendedProperty foreign = (ExtendedProperty)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                if (Metadata != null && Metadata.MergeOrderWith(foreign.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        #endregion
        #region Merge Tests Interface

        /// <summary>
        /// Returns the live Metadata sequence for merge tests, not a copy.
        /// </summary>
        private IEnumerable<AbstractMetadata> GetMetadataForMergeTests() {
            return this.Metadata;
        }

        #endregion
    }
}
