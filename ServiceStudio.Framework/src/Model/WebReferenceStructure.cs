/*
 * A read-only model element under a web reference. It holds a name, original description, original
 * name, WSDL name, namespace and choice identifier name, plus an ordered sequence of attribute
 * children. Each private setter normalizes the value and does nothing if the value is unchanged.
 * Otherwise, under the write lock, it records an undo field change, assigns the value and raises a
 * property update. The same set of fields flows through undo serialization, XML save and load, and
 * merge, each in a fixed order, with the attribute collection handled alongside. Explicit
 * interface members expose the structure and its attributes to the BridaNia model API. Refreshing
 * state invalidates referers' verification caches when Public changes, and keeps OriginalName in
 * step with Name for choice structures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.FrameworkExtensions;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{

    public sealed partial class WebReferenceStructure : AbstractReferenceableStructure,
        BridaNia.Model.Types.IType,
        BridaNia.Model.Types.IRecordType,
        BridaNia.Model.Types.IRecordTypeSignature,
        BridaNia.Model.Data.IStructure,
        BridaNia.Model.Data.IStructureSignature,
        BridaNia.Model.Logic.Aggregates.IDataSource,
        BridaNia.Model.IShareable<BridaNia.Model.Data.IStructure, BridaNia.Model.Data.IStructureSignature>,
        ServiceStudio.Model.Interfaces.IObjectWithOriginalName,
        ServiceStudio.Model.Interfaces.IReadOnlyObjectWithMutableName,
        ServiceStudio.Model.Interfaces.IObjectWithWritableName,
        ServiceStudio.Model.Interfaces.IObjectWithOriginalDescription,
        ServiceStudio.Model.Interfaces.IObjectWithDescription,
        ServiceStudio.Model.Interfaces.IParent<WebReferenceStructureAttribute>
    {
        /// <summary>
        /// Shared by every instance and built on first read of SpecificPropertyCollection; after
        /// that the same list is returned.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared, combined list built once under a lock on the type: inherited descriptors first,
        /// then the specific ones, then reordered.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Per-instance cache of the descriptor array returned by Properties; it stays null until
        /// the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Descriptors from base types, placed ahead of the specific ones when propertyCollection
        /// is built.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get
            {
                // A delegate is passed instead of the collection value, so the Metadata collection
                // is read through it.
                return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
            }
        }

        T BridaNia.Model.Types.IType.CreateMetadata<T>(String name, String managedBy)
        {
            // The metadata object is created with this structure as its owner; managedBy is
            // wrapped in an argument array for the factory.
            return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes
        {
            get
            {
                // OfType keeps only attributes that implement the API interface; any attribute
                // that does not is skipped without error.
                return this.Attributes.OfType<BridaNia.Model.Types.IAttribute>();
            }
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get
            {
                return this.Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>();
            }
        }

        BridaNia.Model.ISequence<BridaNia.Model.Data.IStructureAttribute> BridaNia.Model.Data.IStructure.Attributes
        {
            get
            {
                // The same delegate-based wrapper as for Metadata, here over the attribute
                // sequence.
                return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.Data.IStructureAttribute, WebReferenceStructureAttribute>(() => this.Attributes, c => c);
            }
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IStructure.TextResources
        {
            get
            {
                // Null-conditional access, so a structure without text resources yields null here
                // rather than throwing.
                System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                // Callers always receive a sequence: a null TextResources or a null Resources
                // becomes an empty one.
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }
        
        void BridaNia.Model.Data.IStructure.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The API's Culture is converted to a CultureInfo before it is handed to the model's
            // translation method.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.Data.IStructure.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Maps the API name onto the model method that stores translation behaviour for a text
            // id.
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        String BridaNia.Model.Data.IStructureSignature.Name
        {
            get
            {
                // Reads go straight to the backing field.
                return this.Name;
            }

            set
            {
                // Writes through the API go through the public SetName, so they get the
                // PropertyChanged treatment, including name-clash resolution.
                this.SetName(value);
            }
        }

        System.Collections.Generic.IEnumerable<BridaNia.Model.Data.IStructureAttributeSignature> BridaNia.Model.Data.IStructureSignature.Attributes
        {
            get
            {
                // Filters with OfType as the other attribute views do, so the result can be
                // shorter than Attributes.
                return this.Attributes.OfType<BridaNia.Model.Data.IStructureAttributeSignature>();
            }
        }
        
        protected override BridaNia.Model.Data.IStructureAttribute CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            // The new attribute gets this structure as its parent and the converted key. The name
            // is passed both as its name and as the final constructor argument, with null between
            // them.
            return new ServiceStudio.Model.WebReferenceStructureAttribute((ServiceStudio.Model.Interfaces.IParent<WebReferenceStructureAttribute>)this, ToObjectKey(key), name, (string)null, name);
        }

        public sealed override AbstractReferenceableStructureKind AbstractReferenceableStructureKind
        {
            // Always returns the Kind singleton, whatever the instance.
            get { return Kind.Instance; }
        }

        /// <summary>
        /// The steps run in a fixed order: normalize, possibly rename, compare, then change under
        /// the lock. If the normalized value equals the current name, nothing happens: no lock, no
        /// undo record and no update event.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Empty input and line breaks are cleaned before any comparison, so inputs that differ
            // only in these respects count as unchanged.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                // Only user-driven changes go through NameClash, and its result replaces the
                // requested value, so the stored name can differ from the argument. Merge passes
                // SetReason.Merge and keeps the foreign name as given.
                value = NameClash(this, value);
            }
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change hook gets the old and the new name while the field still
                    // holds the old one. It is suppressed when the owning eSpace asks to skip it.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // The undo record is registered before the assignment, while the getter
                    // delegate still returns the old value.
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The update event is raised inside the lock, after the field holds the new
                    // value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The lock is released even if the hook or the undo call throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses the same change pattern as SetName, but newlines are normalized rather than
        /// removed, so a multi-line original description keeps its lines. No name-clash step
        /// applies.
        /// </summary>
        private void SetOriginalDescription(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_originalDescription != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _originalDescriptionGetter, _originalDescriptionSetter, OriginalDescriptionPropertyDescriptor.PropertyCSharpType);
                    _originalDescription = value;
                    OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The same pattern with newlines removed; these original-value setters differ only in the
        /// field, the delegates and the metadata they touch.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses the same normalize, compare, lock, undo, assign and notify steps as the other
        /// original-value setters.
        /// </summary>
        private void SetOriginalWSDLName(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalWSDLName != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _originalWSDLNameGetter, _originalWSDLNameSetter, OriginalWSDLNamePropertyDescriptor.PropertyCSharpType);
                    _originalWSDLName = value;
                    OnPropertyUpdate(OriginalWSDLNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses the same pattern for the namespace. InnerGetMergeId reads the namespace, so a
        /// change here also changes the merge id.
        /// </summary>
        private void SetOriginalNamespace(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalNamespace != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _originalNamespaceGetter, _originalNamespaceSetter, OriginalNamespacePropertyDescriptor.PropertyCSharpType);
                    _originalNamespace = value;
                    OnPropertyUpdate(OriginalNamespacePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses the same pattern; this is the only one of these values with a public property
        /// setter.
        /// </summary>
        private void SetChoiceIdentifierName(string value, SetReason reason)
        {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_choiceIdentifierName != value)
            {
                EnterWriteLock();
                try
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _choiceIdentifierNameGetter, _choiceIdentifierNameSetter, ChoiceIdentifierNamePropertyDescriptor.PropertyCSharpType);
                    _choiceIdentifierName = value;
                    OnPropertyUpdate(ChoiceIdentifierNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Has no setter, so callers must use SetName, which applies normalization and name-clash
        /// handling.
        /// </summary>
        public sealed override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Every public rename is treated as a property change, so it goes through the clash check.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public string OriginalDescription
        {
            get { return _originalDescription; }
            // The private setters of the original values route through the Set methods with
            // PropertyChanged. Their callers are the constructor, FixProperties, RefreshState and
            // the internal SetWSDLName and SetOriginalName.
            private set { SetOriginalDescription(value, SetReason.PropertyChanged); }
        }

        public string OriginalName
        {
            get { return _originalName; }
            private set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        public string OriginalWSDLName
        {
            get { return _originalWSDLName; }
            private set { SetOriginalWSDLName(value, SetReason.PropertyChanged); }
        }

        public string OriginalNamespace
        {
            get { return _originalNamespace; }
            private set { SetOriginalNamespace(value, SetReason.PropertyChanged); }
        }

        public string ChoiceIdentifierName
        {
            get { return _choiceIdentifierName; }
            // Unlike the original values, this setter is public, and its descriptor below also
            // writes through it.
            set { SetChoiceIdentifierName(value, SetReason.PropertyChanged); }
        }

        public override bool CanBeUserDeleted
        {
            // The element can be deleted by the user even though it reports itself as read-only
            // below.
            get { return true; }
        }

        public override bool IsReadOnly
        {
            // Reports the whole object as read-only; PropertyIsReadOnly still makes an exception
            // for Public.
            get { return true; }
        }

        public override bool IsMergeUnit
        {
            get { return false; }
        }

        public WebReference Parent
        {
            // A direct cast, which throws if the parent is not a WebReference; the Kind's
            // placement rule keeps it one.
            get { return (WebReference)GetParent(); }
        }

        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives both the parent web reference and this structure, typed as
            // WebReferenceStructure.
            action.Execute<WebReferenceStructure>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// The array is built on the first call from the base descriptors followed by the six
        /// defined here, then reused on every later call without being rebuilt.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat(base.Properties, new PropertyDescriptor[] {
                        NamePropertyDescriptor,
                        OriginalDescriptionPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        OriginalWSDLNamePropertyDescriptor,
                        OriginalNamespacePropertyDescriptor,
                        ChoiceIdentifierNamePropertyDescriptor,
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared with exact string equality against each of the six own descriptors in
        /// turn. Any other name, including a different casing, is passed to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == OriginalDescriptionPropertyDescriptor.Name)
            {
                return OriginalDescriptionPropertyDescriptor;
            }
            if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            if (name == OriginalWSDLNamePropertyDescriptor.Name)
            {
                return OriginalWSDLNamePropertyDescriptor;
            }
            if (name == OriginalNamespacePropertyDescriptor.Name)
            {
                return OriginalNamespacePropertyDescriptor;
            }
            if (name == ChoiceIdentifierNamePropertyDescriptor.Name)
            {
                return ChoiceIdentifierNamePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // Adds no rules of its own; validation is exactly that of the base type.
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Maps a requested type to the child collections where such objects may be found at any
        /// depth. Matching uses exact type equality, so a subtype that is not listed gets nothing.
        /// IIntermediateObject yields both collections here, while the Directly variant yields only
        /// the metadata collection: such objects sit directly in metadata but can also occur
        /// deeper, inside attributes.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebReferenceStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // For any unlisted type nothing is yielded; the type is only passed to the selector
            // check.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same table as above, restricted to immediate children; only the IIntermediateObject case
        /// differs.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(WebReferenceStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The setter skips the undo record when the same sequence instance is assigned. It raises
        /// no collection event itself; AddChild raises that.
        /// </summary>
        public ISSSequence<WebReferenceStructureAttribute> Attributes
        {
            get
            {
                return _attributes;
            }
            private set
            {
                if (!ReferenceEquals(_attributes, value))
                {
                    ServiceStudio.Undo.Operations.CreateChangeField(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }

        /// <summary>
        /// After the base merge, attributes are reordered to match the foreign structure unless
        /// merge skips the collection or Attributes is null. A ChildMoved update is raised only
        /// when MergeOrderWith returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            WebReferenceStructure foreign = (WebReferenceStructure)Match.ForeignObject;
            if (!Match.SkipProperty(AttributesCollectionMetadataIndex) && Attributes != null && SSCollectionsExtensions.MergeOrderWith(Attributes, foreign.Attributes))
            {
                OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// Instance collections in order: text resources, attributes, metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == AttributesCollectionMetadataIndex)
            {
                // The attributes collection accepts only the WebReferenceStructureAttribute kind,
                // and only if that kind itself allows this structure as its parent.
                return childKind == WebReferenceStructureAttribute.Kind.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == AttributesCollectionMetadataIndex)
            {
                // The field is returned as is, whether or not skipUnloadedObjects is set.
                return _attributes;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the attributes collection before children are loaded. The current collection
        /// must be read-only, or, when the feature flag is on, the index must be one that may hold
        /// system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == AttributesCollectionMetadataIndex)
            {
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_attributes.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                }
                // With nothing present, a fresh sequence of the requested capacity replaces the
                // shared empty one.
                if (Collections.IsEmpty<WebReferenceStructureAttribute>(_attributes))
                {
                    _attributes = Collections.CreateSSSequence<WebReferenceStructureAttribute>(this, AttributesCollectionMetadata, capacity);
                    return;
                }
                // Existing items must all come from the system structure, and they are kept in
                // front of the loaded ones. For example, 2 system attributes and a capacity of 5
                // give a new sequence with capacity 7 holding those 2 first.
                DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure));
                ISSSequence<WebReferenceStructureAttribute> systemAttributes = _attributes;
                _attributes = Collections.CreateSSSequence<WebReferenceStructureAttribute>(this, AttributesCollectionMetadata, capacity + systemAttributes.Count);
                ((C5.IExtensible<WebReferenceStructureAttribute>)_attributes).AddAll(systemAttributes);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == AttributesCollectionMetadataIndex)
            {
                // Checks the live Attributes property, which is never null after construction.
                return Collections.IsEmpty<WebReferenceStructureAttribute>(Attributes);
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent<WebReferenceStructureAttribute>.AddChild(WebReferenceStructureAttribute child, bool isLazyLoading)
        {
            // The change runs inside the eSpace's scope-cache-aware block, passing isLazyLoading
            // on to it.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The result of Collections.Initialize is assigned through the Attributes setter,
                // so if the sequence instance changes, that replacement is recorded for undo.
                Attributes = Collections.Initialize<WebReferenceStructureAttribute>(Attributes, this, AttributesCollectionMetadata, null);
                // AndCheckResult checks the boolean returned by Add.
                DebugExtensions.AndCheckResult(((C5.IList<WebReferenceStructureAttribute>)Attributes).Add(child));
            });
            // Notifications come after the collection has changed: the child-added hook first,
            // then the ChildCreated collection update.
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<WebReferenceStructureAttribute>.RemoveChild(WebReferenceStructureAttribute child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs it once the
            // child is gone.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<WebReferenceStructureAttribute>)Attributes).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<WebReferenceStructureAttribute>)Attributes).RemoveAt(indexInParent);
            });
            // On removal the order is reversed compared with adding: the collection update comes
            // before the child hook.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<WebReferenceStructureAttribute>.OnChildUpdate(WebReferenceStructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A change inside an attribute bubbles up as a ChildUpdated event on the attributes
            // collection, passing on the original metadata, its owner and the change-tracking
            // flag.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<WebReferenceStructureAttribute>.GetChildCollectionMetadata(WebReferenceStructureAttribute child)
        {
            // Every child of this type lives in the attributes collection, so the child argument
            // is not examined.
            return AttributesCollectionMetadata;
        }

        ISSCollection<WebReferenceStructureAttribute> IParent<WebReferenceStructureAttribute>.GetChildCollection(WebReferenceStructureAttribute child)
        {
            return Attributes;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Only the attribute kind maps to a collection here; any other kind is resolved by the
            // base type.
            if (kind == WebReferenceStructureAttribute.Kind.Instance)
            {
                return AttributesCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Local name for the attributes index, used by every collection method in this class.
        /// </summary>
        private const CollectionIndex AttributesCollectionMetadataIndex = CollectionIndex.Attributes;

        /// <summary>
        /// These static getter and setter pairs are what the undo records receive. They read and
        /// write the backing fields directly, with none of the Set methods' normalization, locking
        /// or events.
        /// </summary>
        internal static readonly Func<WebReferenceStructure, string> _nameGetter = (WebReferenceStructure obj) => 
        {
            return obj._name;
        };

        internal static readonly Action<WebReferenceStructure, string> _nameSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._name = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, string> _originalDescriptionGetter = (WebReferenceStructure obj) => 
        {
            return obj._originalDescription;
        };

        internal static readonly Action<WebReferenceStructure, string> _originalDescriptionSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._originalDescription = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, string> _originalNameGetter = (WebReferenceStructure obj) => 
        {
            return obj._originalName;
        };

        internal static readonly Action<WebReferenceStructure, string> _originalNameSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._originalName = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, string> _originalWSDLNameGetter = (WebReferenceStructure obj) => 
        {
            return obj._originalWSDLName;
        };

        internal static readonly Action<WebReferenceStructure, string> _originalWSDLNameSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._originalWSDLName = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, string> _originalNamespaceGetter = (WebReferenceStructure obj) => 
        {
            return obj._originalNamespace;
        };

        internal static readonly Action<WebReferenceStructure, string> _originalNamespaceSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._originalNamespace = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, string> _choiceIdentifierNameGetter = (WebReferenceStructure obj) => 
        {
            return obj._choiceIdentifierName;
        };

        internal static readonly Action<WebReferenceStructure, string> _choiceIdentifierNameSetter = (WebReferenceStructure obj, string val) => 
        {
            obj._choiceIdentifierName = (string)val;
        };

        internal static readonly Func<WebReferenceStructure, ISSSequence<WebReferenceStructureAttribute>> _attributesGetter = (WebReferenceStructure obj) => 
        {
            return obj._attributes;
        };

        internal static readonly Action<WebReferenceStructure, ISSSequence<WebReferenceStructureAttribute>> _attributesSetter = (WebReferenceStructure obj, ISSSequence<WebReferenceStructureAttribute> val) => 
        {
            obj._attributes = val;
        };

        // PROPERTIES METADATA

        public readonly static PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", /* original = */ "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
        /// <summary>
        /// These metadata objects identify each property for serialization, save and load, merge
        /// skipping and update events throughout the class.
        /// </summary>
        public readonly static PropertyMetadata OriginalDescriptionPropertyMetadata = new PropertyMetadata("OriginalDescription", null, false, string.Empty, false, false, false, false, true, false, true, false, false, false, false, false, false, false, null);
        public readonly static PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", /* original = */ "OriginalName", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        public readonly static PropertyMetadata OriginalWSDLNamePropertyMetadata = new PropertyMetadata("OriginalWSDLName", /* original = */ "OriginalWSDLName", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        public readonly static PropertyMetadata OriginalNamespacePropertyMetadata = new PropertyMetadata("OriginalNamespace", /* original = */ "OriginalNamespace", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, false, null);
        public readonly static PropertyMetadata ChoiceIdentifierNamePropertyMetadata = new PropertyMetadata("ChoiceIdentifierName", "", false, string.Empty, true, false, false, false, false, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Describes the attributes collection; its child kind is
        /// WebReferenceStructureAttribute.Kind.
        /// </summary>
        public readonly static CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(AttributesCollectionMetadataIndex, "Attributes", true, false, true, false, true, true, false, null, "All", false, typeof(WebReferenceStructureAttribute.Kind), true, false, false, true, false, true, false, false, false, false);

        // PROPERTIES DESCRIPTORS

        public readonly static ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<WebReferenceStructure> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.CurrentOwnedName, /* name = */ "Name", /* displayName = */ "Name", /* category = */ null, /* subcategory = */ null, /* isOutput = */ false, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ true, /* isModelFeature = */ true, /* isAdvanced = */ false, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.NamePropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.Name)), /* valueSetter = */ ((Action<WebReferenceStructure, string>)((obj, val) => obj.SetName(val)))) ;
        /// <summary>
        /// Of the six descriptors, only Name and ChoiceIdentifierName supply a value setter. The
        /// descriptors for the original values pass null and are marked as output, so they cannot
        /// be written through a descriptor.
        /// </summary>
        public readonly static ServiceStudio.Model.PropertyDescriptors.OriginalDescriptionPropertyDescriptor<WebReferenceStructure> OriginalDescriptionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.OriginalDescriptionPropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.OriginalDescription, /* name = */ "OriginalDescription", /* displayName = */ "Original Description", /* category = */ null, /* subcategory = */ "Advanced", /* isOutput = */ true, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ true, /* isModelFeature = */ true, /* isAdvanced = */ true, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.OriginalDescriptionPropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.OriginalDescription)), /* valueSetter = */ null) ;
        public readonly static ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure> OriginalNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.OriginalName, /* name = */ "OriginalName", /* displayName = */ "Original Name", /* category = */ null, /* subcategory = */ "Advanced", /* isOutput = */ true, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ true, /* isModelFeature = */ true, /* isAdvanced = */ true, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.OriginalNamePropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.OriginalName)), /* valueSetter = */ null, /* allowsSave = */ false) ;
        /// <summary>
        /// Unlike the other original-value descriptors, this one is neither searchable nor a model
        /// feature.
        /// </summary>
        public readonly static ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure> OriginalWSDLNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.OriginalName, /* name = */ "OriginalWSDLName", /* displayName = */ "Original WSDL Name", /* category = */ null, /* subcategory = */ "Advanced", /* isOutput = */ true, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ false, /* isModelFeature = */ false, /* isAdvanced = */ true, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.OriginalWSDLNamePropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.OriginalWSDLName)), /* valueSetter = */ null, /* allowsSave = */ false) ;
        public readonly static ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure> OriginalNamespacePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.OriginalName, /* name = */ "OriginalNamespace", /* displayName = */ "Original Namespace", /* category = */ null, /* subcategory = */ "Advanced", /* isOutput = */ true, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ true, /* isModelFeature = */ true, /* isAdvanced = */ true, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.OriginalNamespacePropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.OriginalNamespace)), /* valueSetter = */ null, /* allowsSave = */ false) ;
        /// <summary>
        /// Its display name equals its internal name, and it has no subcategory.
        /// </summary>
        public readonly static ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure> ChoiceIdentifierNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<WebReferenceStructure>(/* info = */ new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(/* type = */ PropertyType.OriginalName, /* name = */ "ChoiceIdentifierName", /* displayName = */ "ChoiceIdentifierName", /* category = */ null, /* subcategory = */ null, /* isOutput = */ false, /* isInput = */ false, /* configurationOnly = */ false, /* isSearchable = */ false, /* isModelFeature = */ false, /* isAdvanced = */ true, /* obsolete = */ false, /* implicitDefaultValue = */ ((Func<ServiceStudio.Model.Interfaces.IObject, object>)(obj => null)), /* modelFeature = */ null), /* metadataGetter = */ ((Func<WebReferenceStructure, PropertyMetadata>)(o => WebReferenceStructure.ChoiceIdentifierNamePropertyMetadata)), /* defaultObjectGetter = */ ((Func<WebReferenceStructure, string>)(obj => obj.ChoiceIdentifierName)), /* valueSetter = */ ((Action<WebReferenceStructure, string>)((obj, val) => obj.ChoiceIdentifierName = val)), /* allowsSave = */ false) ;

        /// <summary>
        /// The string fields start as null until a constructor, the loader, an undo read or a merge
        /// sets them.
        /// </summary>
        private String _name;
        private String _originalDescription;
        private String _originalName;
        private String _originalWSDLName;
        private String _originalNamespace;
        private String _choiceIdentifierName;
        /// <summary>
        /// Starts as the shared empty sequence; AddChild or InitializeCollectionDuringLoad replaces
        /// it with a real one.
        /// </summary>
        private ISSSequence<WebReferenceStructureAttribute> _attributes = Collections.EmptySequence<WebReferenceStructureAttribute>();

        /// <summary>
        /// This constructor is for create a new object and sets a model. This is just one of the ways that an object is created. Instances can also be created when an object
        /// is loaded from xif/dbif or by other object that already exists (creation of new object by a main element, as a save for example). Don't set properties on this
        /// functions, since that would make them be serialized in the model file, which would produce an unwanted behaviour.
        /// </summary>
        public WebReferenceStructure(WebReference parent, String name, String originalDescription, String originalName, String originalWSDLName, String originalNamespace)
            : this((ServiceStudio.Model.Interfaces.IParent<WebReferenceStructure>)parent, name, originalDescription, originalName, originalWSDLName, originalNamespace)
        {
        }

        /// <summary>
        /// The base receives the name. The original values are then assigned through the private
        /// setters under the write lock, so each one is normalized, recorded for undo and
        /// announced. ChoiceIdentifierName is not a parameter and stays null.
        /// </summary>
        public WebReferenceStructure(ServiceStudio.Model.Interfaces.IParent<WebReferenceStructure> parent, String name, String originalDescription, String originalName, String originalWSDLName, String originalNamespace)
            : base(parent.AsAbstractObject, name)
        {
            // Resets the attributes collection to the shared empty sequence before any property is
            // assigned.
            _attributes = Collections.EmptySequence<WebReferenceStructureAttribute>();
            EnterWriteLock();
            try
            {
                OriginalDescription = originalDescription;
                OriginalName = originalName;
                OriginalWSDLName = originalWSDLName;
                OriginalNamespace = originalNamespace;
                // OnAfterInit runs last, once all four original values are in place.
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        
        /// <summary>
        /// This constructor is used when an instance is created by a loader or on merge.
        /// </summary>
        private WebReferenceStructure(ObjectKey key)
            : base(key)
        {
            // The loader and merge path leaves every string null; LoadPropertyAttributes or
            // MergeRegularProperties fills them in.
            _attributes = Collections.EmptySequence<WebReferenceStructureAttribute>();
        }

        /// <summary>
        /// Fields are read in the same order Serialize writes them: name, original description,
        /// original name, WSDL name, namespace, choice identifier, attributes.
        /// </summary>
        public WebReferenceStructure(ServiceStudio.Undo.IUndoDeserializer reader)
            : base(reader)
        {
            _attributes = Collections.EmptySequence<WebReferenceStructureAttribute>();
            reader.Read(out _name);
            reader.Read(out _originalDescription);
            reader.Read(out _originalName);
            reader.Read(out _originalWSDLName);
            reader.Read(out _originalNamespace);
            reader.Read(out _choiceIdentifierName);
            reader.Read(out _attributes);
            // A null attribute collection from the reader is replaced so later code can count and
            // enumerate it.
            if (_attributes == null)
            {
                _attributes = Collections.EmptySequence<WebReferenceStructureAttribute>();
            }
        }

        /// <summary>
        /// The base data is written first. Each field is then written only when the writer asks for
        /// its metadata, in the order the undo constructor reads them back.
        /// </summary>
        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(OriginalDescriptionPropertyMetadata))
            {
                writer.Write(_originalDescription);
            }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
            {
                writer.Write(_originalName);
            }
            if (writer.ShouldSerialize(OriginalWSDLNamePropertyMetadata))
            {
                writer.Write(_originalWSDLName);
            }
            if (writer.ShouldSerialize(OriginalNamespacePropertyMetadata))
            {
                writer.Write(_originalNamespace);
            }
            if (writer.ShouldSerialize(ChoiceIdentifierNamePropertyMetadata))
            {
                writer.Write(_choiceIdentifierName);
            }
            if (writer.ShouldSerialize(AttributesCollectionMetadata))
            {
                writer.Write(_attributes);
            }
        }

        /// <summary>
        /// The fields are assigned directly from the loader, without normalization, undo records or
        /// update events.
        /// </summary>
        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _originalDescription = loader.GetString(OriginalDescriptionPropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _originalWSDLName = loader.GetString(OriginalWSDLNamePropertyMetadata);
            _originalNamespace = loader.GetString(OriginalNamespacePropertyMetadata);
            _choiceIdentifierName = loader.GetString(ChoiceIdentifierNamePropertyMetadata);
        }

        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                // A signature serializer stores OriginalName under the Name attribute. For
                // example, a structure renamed to "CustomerData" whose original name is "Customer"
                // is saved as "Customer" in a signature and as "CustomerData" otherwise.
                saver.AddAttribute(NamePropertyMetadata, saver.IsSignatureSerializer ? _originalName : _name);
            }
            if (saver.ShouldSave(this, OriginalDescriptionPropertyMetadata))
            {
                saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
            }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            }
            if (saver.ShouldSave(this, OriginalWSDLNamePropertyMetadata))
            {
                saver.AddAttribute(OriginalWSDLNamePropertyMetadata, _originalWSDLName);
            }
            if (saver.ShouldSave(this, OriginalNamespacePropertyMetadata))
            {
                saver.AddAttribute(OriginalNamespacePropertyMetadata, _originalNamespace);
            }
            if (saver.ShouldSave(this, ChoiceIdentifierNamePropertyMetadata))
            {
                saver.AddAttribute(ChoiceIdentifierNamePropertyMetadata, _choiceIdentifierName);
            }
        }

        /// <summary>
        /// Attribute children are loaded after the base children, and only if the loader asks for
        /// that collection.
        /// </summary>
        protected override void InnerLoadChildren(ServiceStudio.Serialization.IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(AttributesCollectionMetadata))
            {
                loader.LoadChildren(this, AttributesCollectionMetadataIndex);
            }
        }

        public override void SaveChildren(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributesCollectionMetadata))
            {
                // The element count is passed along with the sequence.
                saver.SaveChildren<WebReferenceStructureAttribute>(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
            }
        }

        /// <summary>
        /// After a merge, an update event is raised for each property the merge reported as set, in
        /// the same order as the fields.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(OriginalDescriptionPropertyMetadata))
            {
                OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
            }
            if (wasSet(OriginalNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            }
            if (wasSet(OriginalWSDLNamePropertyMetadata))
            {
                OnPropertyUpdate(OriginalWSDLNamePropertyMetadata);
            }
            if (wasSet(OriginalNamespacePropertyMetadata))
            {
                OnPropertyUpdate(OriginalNamespacePropertyMetadata);
            }
            if (wasSet(ChoiceIdentifierNamePropertyMetadata))
            {
                OnPropertyUpdate(ChoiceIdentifierNamePropertyMetadata);
            }
        }

        // MERGE

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The cast assumes the matched foreign object is also a web reference structure.
            WebReferenceStructure foreign = (WebReferenceStructure)Match.ForeignObject;
            // Skipped properties are collected for the caller. All others are copied with the
            // Merge reason, so the name is taken verbatim, without name-clash resolution.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(foreign.Name, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalDescriptionPropertyMetadata))
            {
                skippedProperties.Add(OriginalDescriptionPropertyMetadata);
            }
            else
            {
                SetOriginalDescription(foreign.OriginalDescription, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            }
            else
            {
                SetOriginalName(foreign.OriginalName, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalWSDLNamePropertyMetadata))
            {
                skippedProperties.Add(OriginalWSDLNamePropertyMetadata);
            }
            else
            {
                SetOriginalWSDLName(foreign.OriginalWSDLName, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalNamespacePropertyMetadata))
            {
                skippedProperties.Add(OriginalNamespacePropertyMetadata);
            }
            else
            {
                SetOriginalNamespace(foreign.OriginalNamespace, SetReason.Merge);
            }
            if (Match.SkipProperty(ChoiceIdentifierNamePropertyMetadata))
            {
                skippedProperties.Add(ChoiceIdentifierNamePropertyMetadata);
                // The last property checked, so returning early only avoids the copy below.
                return;
            }
            SetChoiceIdentifierName(foreign.ChoiceIdentifierName, SetReason.Merge);
        }
        
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Each call returns a new scope entry for the given parent and context.
            return new WebReferenceStructureScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Created the root scope cache for this object.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level scope cache is the class's own subtype, built for this structure.
            return new WebReferenceStructureScopeCache(this);
        }
        
        /// <summary>
        /// This method is required to hold the real refresh state implementation apart from the deserialization refresh state logic.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Extra work runs only when the Public flag was set. It clears verification caches in
            // three places: referers of anonymous structures whose attributes point here, together
            // with those structures' list types; referers of list types of this structure; and
            // this structure's own referers.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(AbstractReferenceableStructure.PublicPropertyMetadata))
            {
                //Invalidate caches from usages of this structure to refresh the usage's error
                foreach (var anonymousStructure in ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
                {
                    // Distinct above keeps an anonymous structure from being handled once for each
                    // of its attributes that refers here.
                    anonymousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    // An anonymous structure may have no list type, so that step is guarded.
                    if (anonymousStructure.ListType != null)
                    {
                        anonymousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    }
                }
                foreach (var listType in ReferersOfType<ListType>())
                {
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }
        }

        /// <summary>
        /// True if this implementation of IObjectWithWritableName allows an empty name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            // A name is always required for this element.
            get { return false; }
        }

        /// <summary>
        /// The name property descriptor that can be used to write the name.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        /// <summary>
        /// The description property metadata <see cref="IObjectWithDescription.DescriptionPropertyMetadata"/>.
        /// </summary>
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
        {
            get
            {
                // Delegates to the shared lookup rather than naming a fixed metadata object.
                return GetDescriptionPropertyMetadata();
            }
        }

        /// <summary>
        /// The <see cref="IObjectWithDescription.CompleteDescription"/>.
        /// </summary>
        string IObjectWithDescription.CompleteDescription
        {
            get
            {
                // Combines the two descriptions. Only the original gives the original; only the
                // user description gives that; both give the original, a newline, then the user
                // text, the same layout the conversion to ReferenceStructure produces.
                if (OriginalDescription.IsEmpty())
                {
                    return Description;
                }
                if (Description.IsEmpty())
                {
                    return OriginalDescription;
                }
                return OriginalDescription + Environment.NewLine + Description;
            }
        }


        /// <summary>
        /// See <see cref="AbstractObject.SpecificPropertyCollection"/>.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on first access without locking and then shared by all instances. The
                // order is name, original name, WSDL name, namespace, original description, choice
                // identifier, then a wrapper for the attributes collection.
                return specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { 
                    NamePropertyDescriptor, 
                    OriginalNamePropertyDescriptor, 
                    OriginalWSDLNamePropertyDescriptor, 
                    OriginalNamespacePropertyDescriptor, 
                    OriginalDescriptionPropertyDescriptor, 
                    ChoiceIdentifierNamePropertyDescriptor, 
                    new ChildrenWrapperPropertyDescriptor(AttributesCollectionMetadataIndex, "Attributes"), 
                });
            }
        }

        /// <summary>
        /// See <see cref="AbstractObject.PropertyCollection"/>.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the one-time build, and every caller
                // receives the same list instance.
                lock (typeof(WebReferenceStructure))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> { 
                            AbstractNamedRecord.DescriptionPropertyDescriptor, 
                            PublicPropertyDescriptor, 
                        };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering happens once, after the inherited and specific descriptors
                        // are combined; later calls return the reordered list.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Gets the root parent of this <see cref="AbstractObject"/>. The result
        /// of this method depends on the <see cref="IParent{TChild}"/> relation between
        /// objects.
        /// </summary>
        /// <returns>The root parent of this <see cref="AbstractObject"/>.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Module", Justification = "Because we call it like this since long time")]
        public override AbstractObject GetParentForGlobalKey()
        {
            // The global key is based on the parent web reference, which in turn uses its own
            // parent.
            return Parent.GetParentForGlobalKey();
        }

        /// <summary>
        /// The attributes of the structure.
        /// </summary>
        public override IEnumerable<AbstractStructureAttribute> StructureAttributes
        {
            // Every attribute is a WebReferenceStructureAttribute, so the cast to the base type
            // cannot fail.
            get { return Attributes.Cast<AbstractStructureAttribute>(); }
        }

        /// <summary>
        /// See <see cref="AbstractObject.PropertyIsReadOnly"/>.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            //This should not be protected because it is accessed when the structure does not have a parent
            if (prop == AbstractReferenceableStructure.PublicPropertyDescriptor)
            {
                // Public stays editable even though the object as a whole reports itself
                // read-only; every other property is decided by the base rule.
                return false;
            }
            return base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Gets the object's merge id, subclasses can override this and provide extra informations related with their kind.
        /// The merge id is created by a hash. It contains the object's simple key and its owner
        /// </summary>
        /// <Modifies>Merge</Modifies>
        protected override MergeId InnerGetMergeId()
        {
            // The merge id chains the parent's id, the base id and the original namespace, with
            // null treated as empty. Two structures with the same base id but different namespaces
            // therefore get different ids.
            return Parent.GetMergeId().Append(base.InnerGetMergeId()).Append(OriginalNamespace ?? string.Empty);
        }

        /// <summary>
        /// Migrates some property values using old property setters.
        /// </summary>
        internal void FixProperties()
        {
            // Renames one old namespace value to its replacement through the private setter, so
            // the change is undoable and raises an update.
            if (OriginalNamespace == "_SS_dummy_structures")
            {
                OriginalNamespace = "_SS_boxing_structures";
            }
            // Each attribute is then migrated by its own FixProperties.
            Attributes.Apply(attr => attr.FixProperties());
        }

        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// Internal writers go through the private property setters, so normalization, undo and
        /// events all apply.
        /// </summary>
        internal void SetWSDLName(string name)
        {
            OriginalWSDLName = name;
        }

        internal void SetOriginalName(string name)
        {
            OriginalName = name;
        }

        /// <summary>
        /// Applies only to choice structures. If Name was set, the WSDL name is not empty and it
        /// does not contain the name, OriginalName follows Name. The same happens if the WSDL name
        /// was set and does not contain Name. For example, Name "ItemChoice" with WSDL name
        /// "ChoiceOfItem" sets OriginalName to "ItemChoice", while a WSDL name of "ItemChoice_1"
        /// leaves it unchanged.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (this.IsChoiceStructure())
            {
                if (wasSet(NamePropertyMetadata) && !OriginalWSDLName.IsNullOrEmpty() && !OriginalWSDLName.Contains(Name))
                {
                    OriginalName = Name;
                }
                else if (wasSet(OriginalWSDLNamePropertyMetadata) && !OriginalWSDLName.Contains(Name))
                {
                    OriginalName = Name;
                }
            }
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            // Returns this class's Name metadata rather than one inherited from a base type.
            return WebReferenceStructure.NamePropertyMetadata;
        }

        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            // Returns the descriptor whose setter goes through SetName.
            return WebReferenceStructure.NamePropertyDescriptor;
        }        
    }

}
