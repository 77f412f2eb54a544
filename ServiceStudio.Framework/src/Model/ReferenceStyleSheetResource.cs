/*
 * Represents one link from a reference web style sheet to a single ReferenceResource, holding that
 * link as its only model property. The nested Kind creates instances for loading and merging, and
 * permits them only under the ReferenceWebStyleSheet style sheet kind. Edits made through the
 * Resource property, the descriptor, a merge or a reference replacement all pass through
 * SetResource. SetResource records undo, moves the referer registration from the old resource to
 * the new one, raises the property update, and deletes this node once the resource is null.
 * Loading, undo deserialization and cleanup write _resource directly, so they skip that
 * bookkeeping.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model {

    public sealed class ReferenceStyleSheetResource : AbstractObject,
        ServiceStudio.Model.Interfaces.IReferenceElement, ServiceStudio.Model.Interfaces.IReferer {
        /// <summary>
        /// Per-instance cache of the descriptor list, filled on first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static descriptor lists shared by every instance and filled lazily by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        public sealed class Kind : AbstractObjectKind<Kind> {

            public override string TagName { get { return "ReferenceStyleSheetResource"; } }
            public override string DisplayName { get { return "ReferenceStyleSheetResource"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new ReferenceStyleSheetResource(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new ReferenceStyleSheetResource(key);
            }
            /// <summary>
            /// Both checks must hold: the base rule, and the parent kind being exactly the
            /// ReferenceWebStyleSheet style sheet kind singleton.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) { return BaseIsAllowedInKind(parentKind) && parentKind == AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance; }

            public override bool StoresTextResources { get { return false; } }
            public override bool GenerateScriptingMetadata { get { return false; } }
            public override string DocName { get { return ""; } }
            public override BridaNia.MetaModel.ModelFeatures.ModelFeature ModelFeature { get { return ServiceStudio.ModelFeatures.ModelFeatures.ThemeEditorFontResource; } }
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get { return BridaNia.Model.Implementation.SoftwareUnitClass.Theme; } }

            /// <summary>
            /// Exposes exactly one property, Resource, with its metadata; the runtime property and
            /// child collection lists are empty.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptors.PropertyDescriptor)ResourcePropertyDescriptor, ResourcePropertyMetadata);
                }
            }
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            public override IEnumerable<CollectionMetadata> Children { get { return Enumerable.Empty<CollectionMetadata>(); } }

        }

        public sealed override AbstractObjectKind AbstractObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        ReferenceResource _resource;
        /// <summary>
        /// Undo stores these delegates. They read and write the field directly, so restoring a
        /// value through them skips AddReferer, RemoveReferer and the delete-on-null step.
        /// </summary>
        static readonly Func<ReferenceStyleSheetResource, ReferenceResource> _resourceGetter = obj => obj._resource;
        static readonly Action<ReferenceStyleSheetResource, ReferenceResource> _resourceSetter = (obj, val) => obj._resource = val;
        static readonly PropertyMetadata ResourcePropertyMetadata = new PropertyMetadata("Resource", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false);
        /// <summary>
        /// A Reference-typed descriptor whose accessors go through the Resource property, so edits
        /// made via the descriptor also run SetResource.
        /// </summary>
        static readonly PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceStyleSheetResource, ReferenceResource> ResourcePropertyDescriptor = new PropertyDescriptors.ModelObjectPropertyDescriptor<ReferenceStyleSheetResource, ReferenceResource>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Resource", "Resource", null, null, false, false, false, true, true, false, true, (Interfaces.IObject obj) => null), o => ResourcePropertyMetadata, obj => obj.Resource, (obj, val) => obj.Resource = val);
        /// <summary>
        /// An identical reference (ReferenceEquals) skips the locked block entirely, so no undo
        /// entry and no update event are produced.
        /// </summary>
        void SetResource(ReferenceResource value, SetReason reason) {
            if (!ReferenceEquals(_resource, value)) {
                EnterWriteLock();
                try {
                    ReferenceResource previousValue = _resource;
                    // The change is recorded before the assignment so that undo captures the
                    // previous value.
                    Undo.Operations.CreateChangeField(this, _resourceGetter, _resourceSetter, ResourcePropertyDescriptor.PropertyCSharpType);
                    _resource = value;
                    // The new resource is registered as a referer before the old one is
                    // unregistered; a null on either side is skipped.
                    if (_resource != null) {
                        _resource.AddReferer(this);
                    }
                    if (previousValue != null) {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(ResourcePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }

            // This check sits outside the equality test, so assigning null calls Delete even when
            // _resource was already null.
            if (value == null) {
                Delete();
            }
        }
        public ReferenceResource Resource { get { return _resource; } set { SetResource(value, SetReason.PropertyChanged); } }

        public override bool IsUserVisible { get { return false; } }
        public new ReferenceWebStyleSheet Parent { get { return (ReferenceWebStyleSheet)GetParent(); } }
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
        /// <summary>
        /// Built once by appending the Resource descriptor to the base list; the read is not
        /// locked.
        /// </summary>
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties { get { if (properties == null) { properties = (base.Properties.Concat(new[] { ResourcePropertyDescriptor })).ToArray(); } return properties; } }
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            // Matching is by the descriptor's Name, which is "Resource"; any other name falls
            // through to the base lookup.
            if (name == ResourcePropertyDescriptor.Name) { return ResourcePropertyDescriptor; }
            return base.GetPropertyByName(name);
        }
        protected override void ValidateProperties(System.Action<Verify.VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            // Adds a validation message when the mandatory Resource is not set.
            ResourcePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        public sealed override void Execute(ParentDependentAction action) {
            // Hands the action both the parent style sheet and this node.
            action.Execute<ReferenceStyleSheetResource>(this.Parent, this);
        }
        public ReferenceStyleSheetResource(ReferenceWebStyleSheet parent, ReferenceResource resource) :
            this((Interfaces.IParent<ReferenceStyleSheetResource>)parent, resource) {
        }
        public ReferenceStyleSheetResource(Interfaces.IParent<ReferenceStyleSheetResource> parent, ReferenceResource resource) :
            base(parent.AsAbstractObject) {

            EnterWriteLock();
            try {
                // The public path passes the resource through AndCheckNotNull, and the Resource
                // setter then registers this node as a referer, all under the write lock and
                // before OnAfterInit.
                this.Resource = resource.AndCheckNotNull();
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Used by Kind on load and merge; _resource stays null until LoadPropertyAttributes or a
        /// merge fills it.
        /// </summary>
        private ReferenceStyleSheetResource(ObjectKey key) :
            base(key) { }
        /// <summary>
        /// This constructor has no AndCheckNotNull. With a null resource, SetResource skips the
        /// locked block because both values are null, then calls Delete.
        /// </summary>
        [ModelAPIConstructor]
        internal ReferenceStyleSheetResource(Interfaces.IParent<ReferenceStyleSheetResource> parent, ObjectKey key, ReferenceResource resource) :
            base(parent.AsAbstractObject, key) {
            EnterWriteLock();
            try {
                this.Resource = resource;
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }

        public ReferenceStyleSheetResource(Undo.IUndoDeserializer reader) :
            base(reader) {
            // Restores the field directly from undo data, without registering a referer.
            reader.Read(out _resource);
        }

        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ResourcePropertyMetadata)) {
                // Written only when the serializer asks for this property, so readers must use the
                // same ShouldSerialize decision.
                writer.Write(_resource);
            }
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Loads straight into the field, bypassing SetResource, so no undo record, referer
            // registration or Delete happens while loading.
            _resource = loader.LoadReference<ReferenceResource>(this, ResourcePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // The null check here passes null through unchanged; the save happens only when
            // ShouldSave allows it.
            if (saver.ShouldSave(this, ResourcePropertyMetadata)) { saver.SaveReference(this, ResourcePropertyMetadata, null, _resource == null ? (ReferenceResource)null : _resource); }
        }
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);
            // Acts only when the replaced object is the current resource. A newObject that is null
            // or not a ReferenceResource becomes null, which makes SetResource delete this node.
            if (_resource != null && previousObject == _resource) {
                var newResource = newObject as ReferenceResource;
                SetResource(newResource, SetReason.ReferenceReplaced);
            }
        }
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            // Asserts that change tracking is off, because the field is then cleared with no undo
            // record, no RemoveReferer call and no Delete.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_resource != null && previousObject == _resource) {
                _resource = null;
            }
        }
        /// <summary>
        /// Yields the base referenced objects first, then the resource when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (var base_obj in base.ReferedObjects) {
                    yield return base_obj;
                }
                if (_resource != null) { yield return _resource; }
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // Raises the update event only when the merge actually set Resource.
            if (wasSet(ResourcePropertyMetadata)) { OnPropertyUpdate(ResourcePropertyMetadata); }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var foreignStyleSheetResource = ((ReferenceStyleSheetResource)Match.ForeignObject);
            // A skipped property is reported to the caller and left untouched.
            if (Match.SkipProperty(ResourcePropertyMetadata)) { skippedProperties.Add(ResourcePropertyMetadata); } else {
                var val = foreignStyleSheetResource.Resource;
                // The foreign resource is mapped to its local counterpart. A missing or zombie
                // match becomes null, and SetResource then deletes this node.
                var merged = val == null ? null : (ReferenceResource)MatchTree.ForeignToLocal(val);
                if (merged != null && merged.IsZombie) { merged = null; }
                SetResource(merged, SetReason.Merge);
            }
        }
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ReferenceStyleSheetResourceScopeEntry(parent, context, this);
        }
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ReferenceStyleSheetResourceScopeCache(this);
        }
        /// <summary>
        /// Adds no entries beyond those of the base scope cache.
        /// </summary>
        class ReferenceStyleSheetResourceScopeCache : AbstractObjectScopeCache {
            private ReferenceStyleSheetResource Owner { get { return (ReferenceStyleSheetResource)owner; } }
            public ReferenceStyleSheetResourceScopeCache(ReferenceStyleSheetResource owner) : base(owner) { }
            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        /// <summary>
        /// Scope entry that wraps this node with the given parent entry and context.
        /// </summary>
        class ReferenceStyleSheetResourceScopeEntry : AbstractObjectScopeEntry {
            private ReferenceStyleSheetResource Owner { get { return (ReferenceStyleSheetResource)OwnerObject; } }
            public ReferenceStyleSheetResourceScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceStyleSheetResource owner) :
                base(parent, context, owner) {}
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // After an import or merge, a node left without a resource is deleted and returns
            // early, so coercion never runs on it.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) { if (Resource == null) { Delete(); return; } }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                // Coerces the resource value after import or merge, keeping the previous value.
                ResourcePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Holds only the Resource descriptor, created on first access.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection { get { if (specificProperties == null) { specificProperties = new List<PropertyDescriptors.IPropertyDescriptor> { ResourcePropertyDescriptor }; } return specificProperties; } }
        /// <summary>
        /// Built once under a lock on the type. inheritedProperties is always empty here, so the
        /// collection equals the specific list, reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection { get { lock (typeof(ReferenceStyleSheetResource)) { if (inheritedProperties == null) { inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>(); }
                if (propertyCollection == null) { propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>(); propertyCollection.AddRange(inheritedProperties); propertyCollection.AddRange(SpecificPropertyCollection); CustomizePropertiesOrder(propertyCollection); }
                return propertyCollection; } } }
    }
}
