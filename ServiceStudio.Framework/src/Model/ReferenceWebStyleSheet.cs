/*
 * Models a style sheet element held under reference web blocks and reference themes. It keeps
 * three CSS text properties (Value, UserValue, GeneratedValue) and two ordered child sequences,
 * one of images and one of resources. Each property write goes through a Set method: it normalizes
 * the text, skips values that have not changed, records an undo change before mutating under the
 * write lock, and then raises a property update. Child adds and removes run inside the owner's
 * scope-cache wrapper and raise collection updates. The static metadata and descriptors are built
 * once in the static constructor and drive XML and binary persistence, merge, property lists and
 * model-feature reporting, while the nested Kind creates instances for loading and merging and
 * limits which parent kinds may hold the element.
 */
namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using C5;

    using BridaNia.ObjectKeys;

    using ServiceStudio.Commands;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using BridaNia.RuntimeCommon;


    public sealed partial class ReferenceWebStyleSheet :
        AbstractStyleSheet,
        IReferenceElement,
        IParent<ReferenceStyleSheetImage>,
        IParent<ReferenceStyleSheetResource>,
        ICommandTarget,
        IImportTarget,
        IPasteTarget,
        IDropTarget,
        IDraggableObject,
        IDraggableType,
        ICustomCommandTarget,
        IReferer
    {
        /// <summary>
        /// Raw CSS text behind Value. Only edits made through SetValue are normalized, recorded for
        /// undo and announced; loading and undo deserialization write this field directly.
        /// </summary>
        private string _value;
        private string _userValue;
        private string _generatedValue;
        /// <summary>
        /// Starts as a shared empty sequence. InitializeCollectionDuringLoad or the first AddChild
        /// replaces it with a sequence owned by this element.
        /// </summary>
        private ISSSequence<ReferenceStyleSheetImage> _referenceStyleSheetImages = Collections.EmptySequence<ReferenceStyleSheetImage>();
        private ISSSequence<ReferenceStyleSheetResource> _referenceStyleSheetResources = Collections.EmptySequence<ReferenceStyleSheetResource>();
        /// <summary>
        /// These getter and setter delegates give Operations.CreateChangeField typed access to each
        /// field, so an undo record can read the old value and later write it back. They are
        /// assigned in the static constructor.
        /// </summary>
        private static readonly Func<ReferenceWebStyleSheet, string> _valueGetter;
        private static readonly Func<ReferenceWebStyleSheet, string> _userValueGetter;
        private static readonly Func<ReferenceWebStyleSheet, string> _generatedValueGetter;
        private static readonly Func<ReferenceWebStyleSheet, ISSSequence<ReferenceStyleSheetImage>> _referenceStyleSheetImagesGetter;
        private static readonly Func<ReferenceWebStyleSheet, ISSSequence<ReferenceStyleSheetResource>> _referenceStyleSheetResourcesGetter;
        private static readonly Action<ReferenceWebStyleSheet, string> _valueSetter;
        private static readonly Action<ReferenceWebStyleSheet, string> _userValueSetter;
        private static readonly Action<ReferenceWebStyleSheet, string> _generatedValueSetter;
        private static readonly Action<ReferenceWebStyleSheet, ISSSequence<ReferenceStyleSheetImage>> _referenceStyleSheetImagesSetter;
        private static readonly Action<ReferenceWebStyleSheet, ISSSequence<ReferenceStyleSheetResource>> _referenceStyleSheetResourcesSetter;
        /// <summary>
        /// Metadata objects are handed to serializers to decide whether each property is written,
        /// and InnerOnPropertyUpdate compares them by reference.
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata;
        public static readonly PropertyMetadata UserValuePropertyMetadata;
        public static readonly PropertyMetadata GeneratedValuePropertyMetadata;
        public static readonly CollectionMetadata ReferenceStyleSheetImagesCollectionMetadata;
        public static readonly CollectionMetadata ReferenceStyleSheetResourcesCollectionMetadata;
        /// <summary>
        /// Descriptors expose the properties to property lists and to name lookup.
        /// GeneratedValuePropertyDescriptor is built without a setter delegate.
        /// </summary>
        public static readonly StyleSheetPropertyDescriptor<ReferenceWebStyleSheet> ValuePropertyDescriptor;
        public static readonly StyleSheetPropertyDescriptor<ReferenceWebStyleSheet> UserValuePropertyDescriptor;
        public static readonly StyleSheetPropertyDescriptor<ReferenceWebStyleSheet> GeneratedValuePropertyDescriptor;
        /// <summary>
        /// Per-instance cache for Properties, filled on the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by all instances. specificProperties is filled lazily in
        /// SpecificPropertyCollection, and propertyCollection is built under a type lock in
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Returns the singleton Kind instance, so every element of this class shares one kind
        /// object.
        /// </summary>
        public sealed override AbstractStyleSheetKind AbstractStyleSheetKind => AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>.Instance;

        /// <summary>
        /// Normalizes first, so the equality test is made on the normalized text. Text that
        /// FixEmptyStringAndNormalizeNewLines maps to the current value creates no undo entry and
        /// raises no event.
        /// </summary>
        private void SetValue(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_value != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record must be created before the field changes, because
                    // CreateChangeField reads the old value through the getter delegate. Swapping
                    // these two lines would record the new text as the old one.
                    Operations.CreateChangeField(this, _valueGetter, _valueSetter, ValuePropertyDescriptor.PropertyCSharpType);
                    _value = value;
                    // The update is raised while the write lock is still held, so
                    // InnerOnPropertyUpdate invalidates the style sheet definitions cache inside
                    // the same locked section as the write.
                    OnPropertyUpdate(ValuePropertyMetadata);
                }
                finally
                {
                    // The lock is released in finally, so it is freed even if undo recording or an
                    // update listener throws.
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Same steps as SetValue, but the notification uses UserValuePropertyMetadata, which
        /// InnerOnPropertyUpdate does not turn into a cache invalidation.
        /// </summary>
        private void SetUserValue(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_userValue != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _userValueGetter, _userValueSetter, UserValuePropertyDescriptor.PropertyCSharpType);
                    _userValue = value;
                    OnPropertyUpdate(UserValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Reached from the private GeneratedValue setter (and so from the constructor and
        /// GeneratedEffectiveValue) and from merge. Each path gets the same normalization, equality
        /// skip and undo record.
        /// </summary>
        private void SetGeneratedValue(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            if (_generatedValue != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _generatedValueGetter, _generatedValueSetter, GeneratedValuePropertyDescriptor.PropertyCSharpType);
                    _generatedValue = value;
                    OnPropertyUpdate(GeneratedValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// Value is the kind's default property and backs EffectiveValue. Assigning text that
        /// normalizes to the current value does nothing.
        /// </summary>
        public string Value
        { 
            get
            {
                return _value;
            }
            set
            {
                SetValue(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Edits go through SetUserValue. The descriptor ties this property to the ThemeEditor
        /// model feature.
        /// </summary>
        public string UserValue
        { 
            get
            {
                return _userValue;
            }
            set
            {
                SetUserValue(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// The setter is private, so outside code changes this value only through construction,
        /// GeneratedEffectiveValue or merge.
        /// </summary>
        public string GeneratedValue
        { 
            get
            {
                return _generatedValue;
            }
            private set
            {
                SetGeneratedValue(value, SetReason.PropertyChanged);
            }
        }
        public override bool IsUserVisibleInMerge => false;

        /// <summary>
        /// Typed view of the parent. The explicit cast throws InvalidCastException when the parent
        /// object does not implement IParent&lt;ReferenceWebStyleSheet&gt;.
        /// </summary>
        public new IParent<ReferenceWebStyleSheet> Parent => (IParent<ReferenceWebStyleSheet>)GetParent();

        /// <summary>
        /// Gives the action both the typed parent and this element, so parent-dependent logic works
        /// on the pair.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch: calling Visit(this) with the static type ReferenceWebStyleSheet selects
        /// the visitor overload for this class.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// The VisitorResult from OnEnter goes back to the base class's recursive traversal.
        /// CallOnExitOfVisitor below makes the matching OnExit call.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Per-class kind descriptor. It gives the element type's identity, is the factory used by
        /// loaders and merge, and holds the placement rules.
        /// </summary>
        public sealed class Kind : AbstractStyleSheetKind<ReferenceWebStyleSheet.Kind>
        {
            public override string TagName => "ReferenceWebStyleSheet";

            public override string DisplayName => "Style Sheet";

            /// <summary>
            /// Loading and merge both use the key-only private constructor. That constructor leaves
            /// the text fields unset and the collections empty until LoadPropertyElements and child
            /// loading fill them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceWebStyleSheet(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceWebStyleSheet(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both the general base rule and the parent list must pass. The four allowed
                // parents are the reference web block and reference theme kinds from the model
                // namespace and from its NewRuntime namespace, matching the four typed public
                // constructors. A parent of any other kind gives false even when
                // BaseIsAllowedInKind is true.
                return BaseIsAllowedInKind(parentKind) &&
                    (parentKind == AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance ||
                     parentKind == AbstractReferenceWebBlockKind<ServiceStudio.Model.NewRuntime.ReferenceWebBlock.Kind>.Instance ||
                     parentKind == AbstractThemeKind<ReferenceTheme.Kind>.Instance ||
                     parentKind == ServiceStudio.Model.NewRuntime.AbstractThemeKind<ServiceStudio.Model.NewRuntime.ReferenceTheme.Kind>.Instance);
            }

            public override bool IsShownInESpaceDiffTree => false;

            public override bool IsCompilationUnit => true;

            public override bool StoresTextResources => false;

            /// <summary>
            /// Value is the default property for the kind, matching CssPropertyDescriptor further
            /// down.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind => ReferenceWebStyleSheet.ValuePropertyDescriptor;

            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.StyleSheet;

            /// <summary>
            /// Pairs each descriptor with its metadata, in the same order that the instance
            /// Properties list appends them.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebStyleSheet.ValuePropertyDescriptor, ReferenceWebStyleSheet.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebStyleSheet.UserValuePropertyDescriptor, ReferenceWebStyleSheet.UserValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceWebStyleSheet.GeneratedValuePropertyDescriptor, ReferenceWebStyleSheet.GeneratedValuePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            /// <summary>
            /// Images come before resources, the same order as ChildCollections.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ReferenceWebStyleSheet.ReferenceStyleSheetImagesCollectionMetadata;
                    yield return ReferenceWebStyleSheet.ReferenceStyleSheetResourcesCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Same two collections and order as Kind.Children, so the kind-level and instance-level
        /// views agree.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return ReferenceStyleSheetImagesCollectionMetadata;
                yield return ReferenceStyleSheetResourcesCollectionMetadata;
            }
        }

        /// <summary>
        /// Built once per instance on the first read and kept as an array: base properties first,
        /// then Value, UserValue and GeneratedValue. Because the array is cached, anything
        /// base.Properties would return after the first read is not seen.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties => properties ??
            (properties = base.Properties.Concat(new PropertyDescriptor[] { ValuePropertyDescriptor, UserValuePropertyDescriptor, GeneratedValuePropertyDescriptor }).ToArray());

        /// <summary>
        /// Uses ordinal, case-sensitive string equality against each descriptor's Name before
        /// falling back to the base lookup. Names defined here therefore win over any base property
        /// with the same name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == ValuePropertyDescriptor.Name)
                return ValuePropertyDescriptor;
            if (name == UserValuePropertyDescriptor.Name)
                return UserValuePropertyDescriptor;
            if (name == GeneratedValuePropertyDescriptor.Name)
                return GeneratedValuePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// The generic parameter is named Type and shadows System.Type, so typeof(Type) here is the
        /// caller's type argument. Only IReferenceElement yields both collections; any other type
        /// yields nothing after the check. Because this is an iterator, neither the check nor the
        /// yields run until the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ReferenceStyleSheetImagesCollectionMetadata;
                yield return ReferenceStyleSheetResourcesCollectionMetadata;

                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gives the same answer as the indirect version, because both collections hold their items
        /// directly.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IReferenceElement))
            {
                yield return ReferenceStyleSheetImagesCollectionMetadata;
                yield return ReferenceStyleSheetResourcesCollectionMetadata;

                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter compares by reference and records an undo change but raises no
        /// notification. AddChild raises ChildCreated itself after using it.
        /// </summary>
        public ISSSequence<ReferenceStyleSheetImage> ReferenceStyleSheetImages
        {
            get
            {
                return _referenceStyleSheetImages;
            }

            private set
            {
                if (_referenceStyleSheetImages != value)
                {
                    Operations.CreateChangeField(this, _referenceStyleSheetImagesGetter, _referenceStyleSheetImagesSetter);
                    _referenceStyleSheetImages = value;
                }
            }
        }
        
        /// <summary>
        /// Same contract as ReferenceStyleSheetImages, but for the resources sequence.
        /// </summary>
        public ISSSequence<ReferenceStyleSheetResource> ReferenceStyleSheetResources
        {
            get
            {
                return _referenceStyleSheetResources;
            }

            private set
            {
                if (_referenceStyleSheetResources != value)
                {
                    Operations.CreateChangeField(this, _referenceStyleSheetResourcesGetter, _referenceStyleSheetResourcesSetter);
                    _referenceStyleSheetResources = value;
                }
            }
        }

        /// <summary>
        /// Runs after the base merge of sequence orders. For each collection that the match does
        /// not skip and that is non-null, the local items are reordered to follow the foreign
        /// object's order, and ChildMoved is raised only when MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // The foreign object of the match must be of this class, otherwise the cast throws.
            var foreignObject = (ReferenceWebStyleSheet)Match.ForeignObject;
            if (!Match.SkipProperty(ReferenceStyleSheetImagesCollectionMetadata.Index) && (ReferenceStyleSheetImages != null) && ReferenceStyleSheetImages.MergeOrderWith(foreignObject.ReferenceStyleSheetImages))
            {
                OnCollectionUpdate(ReferenceStyleSheetImagesCollectionMetadata, UpdateReason.ChildMoved);
            }

            if (!Match.SkipProperty(ReferenceStyleSheetResourcesCollectionMetadata.Index) && (ReferenceStyleSheetResources != null) && ReferenceStyleSheetResources.MergeOrderWith(foreignObject.ReferenceStyleSheetResources))
            {
                OnCollectionUpdate(ReferenceStyleSheetResourcesCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        
        /// <summary>
        /// A child kind is accepted only when it is exactly the kind for the matching collection
        /// and its own placement rule also accepts this element. Other indexes are left to the
        /// base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ReferenceStyleSheetImages:
                    return (childKind == AbstractObjectKind<ReferenceStyleSheetImage.Kind>.Instance) && childKind.IsAllowedIn(this);
                case CollectionIndex.ReferenceStyleSheetResources:
                    return (childKind == AbstractObjectKind<ReferenceStyleSheetResource.Kind>.Instance) && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the fields directly, including the shared empty sequence when nothing has been
        /// added. skipUnloadedObjects matters only for indexes handled by the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ReferenceStyleSheetImages:
                    return _referenceStyleSheetImages;
                case CollectionIndex.ReferenceStyleSheetResources:
                    return _referenceStyleSheetResources;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Called while loading, before the children of that collection are added. The current
        /// sequence must still be read-only; when the feature flag is on, a writable sequence is
        /// also allowed if the index may contain system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ReferenceStyleSheetImages:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _referenceStyleSheetImages.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_referenceStyleSheetImages.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty placeholder is replaced by a fresh sequence sized for the expected
                    // child count.
                    if (_referenceStyleSheetImages.IsEmpty())
                    {
                        _referenceStyleSheetImages = Collections.CreateSSSequence<ReferenceStyleSheetImage>(this, ReferenceStyleSheetImagesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty sequence at this point may hold only system-structure items.
                        // These are copied into the new sequence ahead of the loaded children; for
                        // example, capacity 3 with 2 system items gives a sequence sized 5 that
                        // holds those 2 items first.
                        _referenceStyleSheetImages.All(x => x.FromSystemStructure).MustBeTrue();

                        var oldCollection = _referenceStyleSheetImages;
                        _referenceStyleSheetImages = Collections.CreateSSSequence<ReferenceStyleSheetImage>(this, ReferenceStyleSheetImagesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceStyleSheetImages.AddAll(oldCollection);
                    }
                    break;
                // Resources follow exactly the same rules as images above.
                case CollectionIndex.ReferenceStyleSheetResources:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _referenceStyleSheetResources.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_referenceStyleSheetResources.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    if (_referenceStyleSheetResources.IsEmpty())
                    {
                        _referenceStyleSheetResources = Collections.CreateSSSequence<ReferenceStyleSheetResource>(this, ReferenceStyleSheetResourcesCollectionMetadata, capacity);
                    }
                    else
                    {
                        _referenceStyleSheetResources.All(x => x.FromSystemStructure).MustBeTrue();

                        var oldCollection = _referenceStyleSheetResources;
                        _referenceStyleSheetResources = Collections.CreateSSSequence<ReferenceStyleSheetResource>(this, ReferenceStyleSheetResourcesCollectionMetadata, capacity + oldCollection.Count);
                        _referenceStyleSheetResources.AddAll(oldCollection);
                    }
                    break;
                // Indexes other than these two belong to the base class.
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Reads through the properties. The constructors and the undo reader all leave both
        /// sequences non-null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.ReferenceStyleSheetImages:
                    return ReferenceStyleSheetImages.IsEmpty();
                case CollectionIndex.ReferenceStyleSheetResources:
                    return ReferenceStyleSheetResources.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Both the collection initialization and the add run inside
        /// DoModelChangeAffectingScopeCaches, so the scope caches handle them as one model change;
        /// isLazyLoading is passed through. The after-add hook runs before the ChildCreated update.
        /// </summary>
        void IParent<ReferenceStyleSheetImage>.AddChild(ReferenceStyleSheetImage child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Collections.Initialize receives the current sequence, and its result is stored
                // through the private setter. That setter records an undo change only when a
                // different sequence instance comes back.
                ReferenceStyleSheetImages = Collections.Initialize(ReferenceStyleSheetImages, this, ReferenceStyleSheetImagesCollectionMetadata);
                ReferenceStyleSheetImages.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceStyleSheetImagesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is looked up and checked with AndCheckResult before anything changes, because
        /// OnAfterChildRemoved needs the position the child had. Unlike AddChild, the collection
        /// update is raised before the after-remove hook.
        /// </summary>
        void IParent<ReferenceStyleSheetImage>.RemoveChild(ReferenceStyleSheetImage child)
        {
            var indexInParent = ReferenceStyleSheetImages.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                ReferenceStyleSheetImages.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ReferenceStyleSheetImagesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Passes a child's change upward as a ChildUpdated update on the images collection,
        /// keeping the original metadata, owner and change-tracking flag, and then runs the
        /// per-child hook.
        /// </summary>
        void IParent<ReferenceStyleSheetImage>.OnChildUpdate(ReferenceStyleSheetImage child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceStyleSheetImagesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every image lives in the single images collection, so the answer does not depend on the
        /// child.
        /// </summary>
        CollectionMetadata IParent<ReferenceStyleSheetImage>.GetChildCollectionMetadata(ReferenceStyleSheetImage child)
        {
            return ReferenceStyleSheetImagesCollectionMetadata;
        }

        ISSCollection<ReferenceStyleSheetImage> IParent<ReferenceStyleSheetImage>.GetChildCollection(ReferenceStyleSheetImage child)
        {
            return ReferenceStyleSheetImages;
        }

        /// <summary>
        /// Same steps as the image AddChild, applied to the resources sequence and its metadata.
        /// </summary>
        void IParent<ReferenceStyleSheetResource>.AddChild(ReferenceStyleSheetResource child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                ReferenceStyleSheetResources = Collections.Initialize(ReferenceStyleSheetResources, this, ReferenceStyleSheetResourcesCollectionMetadata);
                ReferenceStyleSheetResources.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ReferenceStyleSheetResourcesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// As with images, the index is taken and checked before removal, and the ChildDeleted
        /// update comes before the after-remove hook.
        /// </summary>
        void IParent<ReferenceStyleSheetResource>.RemoveChild(ReferenceStyleSheetResource child)
        {
            var indexInParent = ReferenceStyleSheetResources.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () =>
            {
                ReferenceStyleSheetResources.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(ReferenceStyleSheetResourcesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Passes a resource's change upward as a ChildUpdated update on the resources collection,
        /// then runs the per-child hook.
        /// </summary>
        void IParent<ReferenceStyleSheetResource>.OnChildUpdate(ReferenceStyleSheetResource child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ReferenceStyleSheetResourcesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceStyleSheetResource>.GetChildCollectionMetadata(ReferenceStyleSheetResource child)
        {
            return ReferenceStyleSheetResourcesCollectionMetadata;
        }

        ISSCollection<ReferenceStyleSheetResource> IParent<ReferenceStyleSheetResource>.GetChildCollection(ReferenceStyleSheetResource child)
        {
            return ReferenceStyleSheetResources;
        }

        /// <summary>
        /// Maps a child kind to its collection by comparing kind instances exactly. Any other kind
        /// is left to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == AbstractObjectKind<ReferenceStyleSheetImage.Kind>.Instance)
            {
                return ReferenceStyleSheetImagesCollectionMetadata;
            }

            if (kind == AbstractObjectKind<ReferenceStyleSheetResource.Kind>.Instance)
            {
                return ReferenceStyleSheetResourcesCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /// <summary>
        /// Builds the accessor delegates, metadata and descriptors once for the type. The
        /// descriptor lambdas read the static metadata fields when they are called, not when they
        /// are created.
        /// </summary>
        static ReferenceWebStyleSheet()
        {
            _valueGetter = obj => obj._value;
            _valueSetter = (obj, val) => obj._value = val;
            _userValueGetter = obj => obj._userValue;
            _userValueSetter = (obj, val) => obj._userValue = val;
            _generatedValueGetter = obj => obj._generatedValue;
            _generatedValueSetter = (obj, val) => obj._generatedValue = val;
            ValuePropertyMetadata = new PropertyMetadata(nameof(Value), nameof(Value), false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            UserValuePropertyMetadata = new PropertyMetadata(nameof(UserValue), null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            GeneratedValuePropertyMetadata = new PropertyMetadata(nameof(GeneratedValue), null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            _referenceStyleSheetImagesGetter = obj => obj._referenceStyleSheetImages;
            _referenceStyleSheetImagesSetter = (obj, val) => obj._referenceStyleSheetImages = val;
            _referenceStyleSheetResourcesGetter = obj => obj._referenceStyleSheetResources;
            _referenceStyleSheetResourcesSetter = (obj, val) => obj._referenceStyleSheetResources = val;
            // Both collections use identical settings except for the collection index and the
            // child kind type.
            ReferenceStyleSheetImagesCollectionMetadata = new CollectionMetadata(CollectionIndex.ReferenceStyleSheetImages, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceStyleSheetImage.Kind), false, false, false, false, false, false, false, false, false, false);
            ReferenceStyleSheetResourcesCollectionMetadata = new CollectionMetadata(CollectionIndex.ReferenceStyleSheetResources, null, false, false, true, false, false, false, false, null, "All", false, typeof(ReferenceStyleSheetResource.Kind), false, false, false, false, false, false, false, false, false, false);
            // The Value descriptor has both a getter and a setter, and its setter goes through the
            // Value property, so edits from property lists are normalized and recorded for undo.
            ValuePropertyDescriptor =
                new StyleSheetPropertyDescriptor<ReferenceWebStyleSheet>(
                    new PropertyDescriptorInfo(PropertyType.Css, nameof(Value), "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, false, false, false, true, true, true, false, obj => null, null),
                    o => ValuePropertyMetadata, obj =>
                    {
                        var val = obj.Value; return (val == null) ? default(string) : val;
                    }, (obj, val) =>
                    {
                        obj.Value = val;
                    }, false);
            // The UserValue and GeneratedValue descriptors are tied to ModelFeatures.ThemeEditor.
            // The GeneratedValue descriptor passes null as its setter and uses its own category
            // label.
            UserValuePropertyDescriptor =
                new StyleSheetPropertyDescriptor<ReferenceWebStyleSheet>(
                    new PropertyDescriptorInfo(PropertyType.Css, nameof(UserValue), "Style Sheet", "ServiceStudio.Framework/Images/CSS.ico", null, false, false, false, false, false, true, false, obj => null, ModelFeatures.ThemeEditor),
                    o => UserValuePropertyMetadata, obj => obj.UserValue, (obj, val) => obj.UserValue = val, false);
            GeneratedValuePropertyDescriptor =
                new StyleSheetPropertyDescriptor<ReferenceWebStyleSheet>(
                    new PropertyDescriptorInfo(PropertyType.Css, nameof(GeneratedValue), @"(Theme Editor)", "ServiceStudio.Framework/Images/CSS.ico", null, true, false, false, false, false, true, false, obj => null, ModelFeatures.ThemeEditor),
                    o => GeneratedValuePropertyMetadata, obj => obj.GeneratedValue, null, false);
        }
        
        /// <summary>
        /// Typed overloads for the four allowed parent classes. Each one casts its parent and
        /// delegates to the IParent constructor.
        /// </summary>
        public ReferenceWebStyleSheet(ReferenceWebBlock parent, string generatedValue) : this((IParent<ReferenceWebStyleSheet>)parent, generatedValue)
        {
        }

        public ReferenceWebStyleSheet(ServiceStudio.Model.NewRuntime.ReferenceWebBlock parent, string generatedValue) : this((IParent<ReferenceWebStyleSheet>)parent, generatedValue)
        {
        }


        public ReferenceWebStyleSheet(ReferenceTheme parent, string generatedValue) : this((IParent<ReferenceWebStyleSheet>)parent, generatedValue)
        {
        }

        public ReferenceWebStyleSheet(ServiceStudio.Model.NewRuntime.ReferenceTheme parent, string generatedValue) : this((IParent<ReferenceWebStyleSheet>)parent, generatedValue)
        {
        }

        /// <summary>
        /// The base receives the parent's abstract object. The initial GeneratedValue goes through
        /// SetGeneratedValue, so it is normalized and yields an undo record and a property update,
        /// and OnAfterInit runs under the same write lock after the value is set.
        /// </summary>
        public ReferenceWebStyleSheet(IParent<ReferenceWebStyleSheet> parent, string generatedValue) : base(parent.AsAbstractObject)
        {
            _referenceStyleSheetImages = Collections.EmptySequence<ReferenceStyleSheetImage>();
            _referenceStyleSheetResources = Collections.EmptySequence<ReferenceStyleSheetResource>();
            EnterWriteLock();
            try
            {
                GeneratedValue = generatedValue;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by Kind for loading and merging. It sets only the empty child sequences; text
        /// fields stay null until loaded.
        /// </summary>
        private ReferenceWebStyleSheet(ObjectKey key) : base(key)
        {
            _referenceStyleSheetImages = Collections.EmptySequence<ReferenceStyleSheetImage>();
            _referenceStyleSheetResources = Collections.EmptySequence<ReferenceStyleSheetResource>();
        }

        /// <summary>
        /// Reads the fields in the order Serialize writes them: Value, UserValue, GeneratedValue,
        /// images, resources. Fields are assigned directly, skipping normalization, undo and
        /// notifications.
        /// </summary>
        public ReferenceWebStyleSheet(IUndoDeserializer reader) : base(reader)
        {
            _referenceStyleSheetImages = Collections.EmptySequence<ReferenceStyleSheetImage>();
            _referenceStyleSheetResources = Collections.EmptySequence<ReferenceStyleSheetResource>();
            reader.Read(out _value);
            reader.Read(out _userValue);
            reader.Read(out _generatedValue);
            reader.Read(out _referenceStyleSheetImages);
            // A null sequence from the reader is replaced by the shared empty sequence, so the
            // collections stay non-null.
            if (_referenceStyleSheetImages == null)
            {
                _referenceStyleSheetImages = Collections.EmptySequence<ReferenceStyleSheetImage>();
            }

            reader.Read(out _referenceStyleSheetResources);
            if (_referenceStyleSheetResources == null)
            {
                _referenceStyleSheetResources = Collections.EmptySequence<ReferenceStyleSheetResource>();
            }
        }
        
        /// <summary>
        /// Writes base data first, then each property and collection only when ShouldSerialize asks
        /// for it. The order has to stay in step with the IUndoDeserializer constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(ValuePropertyMetadata))
            {
                writer.Write(_value);
            }
            if (writer.ShouldSerialize(UserValuePropertyMetadata))
            {
                writer.Write(_userValue);
            }
            if (writer.ShouldSerialize(GeneratedValuePropertyMetadata))
            {
                writer.Write(_generatedValue);
            }
            if (writer.ShouldSerialize(ReferenceStyleSheetImagesCollectionMetadata))
            {
                writer.Write(ReferenceStyleSheetImages);
            }
            if (writer.ShouldSerialize(ReferenceStyleSheetResourcesCollectionMetadata))
            {
                writer.Write(ReferenceStyleSheetResources);
            }
        }

        /// <summary>
        /// Copies the three strings straight into the fields, so loaded text skips SetValue's
        /// normalization, undo recording and update events.
        /// </summary>
        public override void LoadPropertyElements(IObjectAttributeReader loader)
        {
            base.LoadPropertyElements(loader);
            _value = loader.GetElementString(ValuePropertyMetadata);
            _userValue = loader.GetElementString(UserValuePropertyMetadata);
            _generatedValue = loader.GetElementString(GeneratedValuePropertyMetadata);
        }
        
        /// <summary>
        /// Each property is written only when ShouldSave approves it for this element and that
        /// metadata.
        /// </summary>
        public override void SavePropertyElements(IXmlSerializer saver)
        {
            base.SavePropertyElements(saver);
            if (saver.ShouldSave(this, ValuePropertyMetadata))
            {
                saver.AddElement(ValuePropertyMetadata, _value);
            }
            if (saver.ShouldSave(this, UserValuePropertyMetadata))
            {
                saver.AddElement(UserValuePropertyMetadata, _userValue);
            }
            if (saver.ShouldSave(this, GeneratedValuePropertyMetadata))
            {
                saver.AddElement(GeneratedValuePropertyMetadata, _generatedValue);
            }
        }
        
        /// <summary>
        /// Loads child collections by index after the base children, images before resources, each
        /// gated by ShouldLoad.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(ReferenceStyleSheetImagesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ReferenceStyleSheetImages);
            }
            if (loader.ShouldLoad(ReferenceStyleSheetResourcesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.ReferenceStyleSheetResources);
            }
        }

        /// <summary>
        /// Passes each sequence with its count to the saver, images before resources, after the
        /// base children.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, ReferenceStyleSheetImagesCollectionMetadata))
            {
                saver.SaveChildren(this, ReferenceStyleSheetImagesCollectionMetadata, ReferenceStyleSheetImages, ReferenceStyleSheetImages.Count);
            }
            if (saver.ShouldSave(this, ReferenceStyleSheetResourcesCollectionMetadata))
            {
                saver.SaveChildren(this, ReferenceStyleSheetResourcesCollectionMetadata, ReferenceStyleSheetResources, ReferenceStyleSheetResources.Count);
            }
        }
        
        /// <summary>
        /// After a merge, raises one property update for each property that wasSet reports. A
        /// merged Value therefore still invalidates the style sheet cache through
        /// InnerOnPropertyUpdate.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(ValuePropertyMetadata))
            {
                OnPropertyUpdate(ValuePropertyMetadata);
            }
            if (wasSet(UserValuePropertyMetadata))
            {
                OnPropertyUpdate(UserValuePropertyMetadata);
            }
            if (wasSet(GeneratedValuePropertyMetadata))
            {
                OnPropertyUpdate(GeneratedValuePropertyMetadata);
            }
        }

        /// <summary>
        /// Each property is either added to skippedProperties when the match says to skip it, or
        /// copied from the foreign object through the private Set method with SetReason.Merge. That
        /// path normalizes, skips equal text and records undo. Example: if only UserValue is
        /// skipped, skippedProperties gains UserValuePropertyMetadata while Value and
        /// GeneratedValue take the foreign text.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (ReferenceWebStyleSheet)Match.ForeignObject;
            if (Match.SkipProperty(ValuePropertyMetadata))
            {
                skippedProperties.Add(ValuePropertyMetadata);
            }
            else
            {
                this.SetValue(foreignObject.Value, SetReason.Merge);
            }
            if (Match.SkipProperty(UserValuePropertyMetadata))
            {
                skippedProperties.Add(UserValuePropertyMetadata);
            }
            else
            {
                this.SetUserValue(foreignObject.UserValue, SetReason.Merge);
            }
            if (Match.SkipProperty(GeneratedValuePropertyMetadata))
            {
                skippedProperties.Add(GeneratedValuePropertyMetadata);
            }
            else
            {
                this.SetGeneratedValue(foreignObject.GeneratedValue, SetReason.Merge);
            }
        }

        /// <summary>
        /// Each call wraps this element in a new scope entry bound to the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceWebStyleSheetScopeEntry(parent, context, this);
        }
        
        /// <summary>
        /// The top-level scope cache for this element uses the nested cache type below.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceWebStyleSheetScopeCache(this);
        }
        
        /// <summary>
        /// Adds no entries beyond those the base style sheet cache provides.
        /// </summary>
        private class ReferenceWebStyleSheetScopeCache : AbstractStyleSheetScopeCache
        {
            private new ReferenceWebStyleSheet Owner => (ReferenceWebStyleSheet)owner;

            public ReferenceWebStyleSheetScopeCache(ReferenceWebStyleSheet owner) : base(owner)
            {
            }
            
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry that only narrows Owner to this class; all behavior comes from the base
        /// entry.
        /// </summary>
        private class ReferenceWebStyleSheetScopeEntry : AbstractStyleSheetScopeEntry
        {
            private new ReferenceWebStyleSheet Owner => (ReferenceWebStyleSheet)OwnerObject;

            public ReferenceWebStyleSheetScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceWebStyleSheet owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Static and shared by all instances. The list holds the three text descriptors followed
        /// by wrappers for the two child collections. It is built without its own lock, but
        /// PropertyCollection reads it inside a type lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> {
                        ValuePropertyDescriptor,
                        UserValuePropertyDescriptor, 
                        GeneratedValuePropertyDescriptor, 
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceStyleSheetImages, "ReferenceStyleSheetImages"), 
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ReferenceStyleSheetResources, "ReferenceStyleSheetResources") 
                    };
                }
                
                return specificProperties;
            }
        }


        /// <summary>
        /// Locking on the type object serializes first-time construction of the static lists.
        /// inheritedProperties is created empty here, so the combined list holds the five specific
        /// entries in whatever order CustomizePropertiesOrder leaves them. That reordering runs
        /// once, on whichever instance first builds the list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ReferenceWebStyleSheet))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        this.CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Reports ThemeEditor usage for UserValue and GeneratedValue only when
        /// BaseXmlSerializer.ValueIsSavedInOml says that value is saved, with the matching
        /// descriptor as the usage site.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (BaseXmlSerializer.ValueIsSavedInOml(_userValue))
            {
                addUsage(ModelFeatures.ThemeEditor, UserValuePropertyDescriptor);
            }

            if (BaseXmlSerializer.ValueIsSavedInOml(_generatedValue))
            {
                addUsage(ModelFeatures.ThemeEditor, GeneratedValuePropertyDescriptor);
            }

            if (ReferenceStyleSheetResources.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ThemeEditorFontResource))
            {
                addUsage(ModelFeatures.ThemeEditorFontResource, null);
            }
        }

#region IReferer implementation
        /// <summary>
        /// This element refers to no other objects, so the list is empty. The replace and cleanup
        /// members throw InvalidOperationException if they are called.
        /// </summary>
        IEnumerable<AbstractObject> IReferer.ReferedObjects => Enumerable.Empty<AbstractObject>();

        void IReferer.ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            throw new InvalidOperationException();
        }

        void IReferer.CleanupReferences(AbstractObject previousObject)
        {
            throw new InvalidOperationException();
        }
#endregion

#region ICssOwner implementation
        /// <summary>
        /// CSS roles map as follows: main CSS is Value, user CSS is UserValue, and generated CSS is
        /// GeneratedValue.
        /// </summary>
        public override PropertyDescriptor CssPropertyDescriptor => ValuePropertyDescriptor;

        public override PropertyDescriptor UserCssPropertyDescriptor => UserValuePropertyDescriptor;

        public override PropertyDescriptor GeneratedCssPropertyDescriptor => GeneratedValuePropertyDescriptor;

        /// <summary>
        /// Reads turn a null Value into string.Empty; writes go through the Value setter and its
        /// normalization.
        /// </summary>
        public override string EffectiveValue
        {
            get { return Value ?? string.Empty; }
            set { Value = value; }
        }

        /// <summary>
        /// Reads always give an empty string and writes are discarded, so UserValue is not reached
        /// through this member.
        /// </summary>
        public override string UserEffectiveValue
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// Passes straight through to GeneratedValue, so writes take the SetGeneratedValue path
        /// with undo and notification.
        /// </summary>
        public override string GeneratedEffectiveValue
        {
            get { return GeneratedValue; }
            set { GeneratedValue = value; }
        }

        /// <summary>
        /// Always reports that the generated value is not in use.
        /// </summary>
        public override bool IsGeneratedEffectiveValueInUse() => false;
#endregion
        /// <summary>
        /// Base handling runs first. Only Value changes invalidate the cached style sheet
        /// definitions, matched by reference against the static metadata instance, so UserValue and
        /// GeneratedValue edits leave the cache alone.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata)
        {
            base.InnerOnPropertyUpdate(metadata);
            if (ReferenceEquals(metadata, ValuePropertyMetadata))
            {
                InvalidateStyleSheetDefinitionsCache();
            }
        }
    }
}
