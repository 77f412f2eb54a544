/*
 * Models a widget that refers to a web block. It holds the web block it points to, a saved by-name
 * reference kept after that target is replaced, a design mode, and two child collections:
 * arguments and placeholder arguments. Setters for the three properties take the write lock,
 * record an undo change before storing the new value, then raise a property update. The web block
 * setter also keeps referer links and the saved reference in step. Children are added, removed and
 * updated through the IParent interfaces, which wrap the edit in DoModelChangeAffectingScopeCaches
 * and then raise collection updates.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaNia.Model.Internal;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using System.Linq;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using static BridaNia.Model.Enumerations.CultureExtensions;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        /// <summary>
        /// An object of one of the following sub-classes:
        /// <list type="bullet">
        /// <item>InAppNativeCodeReferenceWebBlockInstance,</item>
        /// <item>ReferenceWebBlockInstanceFromOnAccordion,</item>
        /// <item>ReferenceWebBlockInstanceFromOnAccordionItem,</item>
        /// <item>ReferenceWebBlockInstanceFromOnCarousel,</item>
        /// <item>ReferenceWebBlockInstanceFromOnCarouselItem,</item>
        /// <item>ReferenceWebBlockInstanceFromOnIf,</item>
        /// <item>ReferenceWebBlockInstanceFromOnListRecords,</item>
        /// <item>ReferenceWebBlockInstanceFromOnList,</item>
        /// <item>ReferenceWebBlockInstanceFromOnMasonry,</item>
        /// <item>ReferenceWebBlockInstanceFromOnMasonryItem,</item>
         /// <item>ReferenceWebBlockInstanceFromOnTabs,</item>
        /// <item>ReferenceWebBlockInstanceFromOnTabsItem.</item>
        /// </list>
        /// </summary>
        public abstract partial class AbstractReferenceWebBlockInstance : AbstractReferenceTopLevelWidget, IServerWebBlockInstanceWidget, IParent<ReferenceArgument>, IParent<ReferencePlaceholderArgument>
        {
            /// <summary>
            /// Both collections start as empty ones from Collections and are replaced by real
            /// collections on the first AddChild or during load; Arguments is an unordered
            /// ISSCollection while placeholder arguments are an ordered ISSSequence.
            /// </summary>
            private ISSCollection<ReferenceArgument> _arguments = Collections.EmptyCollection<ReferenceArgument>();
            private ISSSequence<ReferencePlaceholderArgument> _placeholderArguments = Collections.EmptySequence<ReferencePlaceholderArgument>();
            /// <summary>
            /// The referred web block; SetSourceWebBlock registers this instance as a referer on
            /// whichever block is stored here.
            /// </summary>
            private IServerWebBlock _sourceWebBlock;
            /// <summary>
            /// By-name record of the previous web block, saved when the reference was cleared
            /// because its target was replaced; it is registered with the owner eSpace while
            /// non-null.
            /// </summary>
            private PreviousValue _previousSourceWebBlockValue;
            private Enumerations.DesignMode _designMode;
            /// <summary>
            /// Per-instance cache of Properties, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Falls back to an empty sequence when TextResources or its Resources is null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources {
                get {
                    var obj = TextResources?.Resources;
                    return obj ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// Converts the culture enum with ToCultureInfo before calling the widget's own
            /// translation method.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

            /// <summary>
            /// Forwards to CreateOrUpdateTranslationBehavior with the same id and behavior.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Supplied by each concrete subclass and returned by the sealed top-level kind below.
            /// </summary>
            public abstract AbstractReferenceWebBlockInstanceKind AbstractReferenceWebBlockInstanceKind { get; }

            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind
            {
                get
                {
                    return AbstractReferenceWebBlockInstanceKind;
                }
            }

            #region SourceWebBlock Property
            /// <summary>
            /// Sets the value of the <see cref="SourceWebBlockPropertyDescriptor"/> property.
            /// </summary>
            /// <remarks>
            /// This property is of the type 'WebBlock' and prefixed in the Service Studio as 'Web Block' with the description as 'The webblock, from an extension in the current or another eSpace, whose content will be inserted in the location where it's dropped. A webblock is a reusable presentation component, independent from the receiving screen.'.
            /// </remarks>
            private void SetSourceWebBlock(IServerWebBlock value, SetReason reason) {
                // Assigning the block already stored is a no-op: no lock, no undo entry and no
                // notification.
                if (_sourceWebBlock != value) {
                    EnterWriteLock();
                    try {
                        IServerWebBlock previousValue = _sourceWebBlock;
                        // The change is recorded before the field is overwritten, so undo can
                        // capture the old value through the getter.
                        Operations.CreateChangeField(this, _sourceWebBlockGetter, _sourceWebBlockSetter, SourceWebBlockPropertyDescriptor.PropertyCSharpType);
                        _sourceWebBlock = value;

                        if (_sourceWebBlock != null) {
                            // Referer links move with the value: the new block gains this instance
                            // as a referer first, then the previous block loses it.
                            _sourceWebBlock.AsAbstractObject.AddReferer(this);
                        }

                        if (previousValue != null) {
                            previousValue.AsAbstractObject.RemoveReferer(this);
                        }

                        // It is possible that we are getting a new value, but the sourcewebblock reference should not be stored as a referedbyname
                        if (value == null) {
                            // The previous block is saved only when it was cleared because its
                            // target was replaced and this object is not a zombie; the public
                            // setter passes PropertyChanged, so clearing SourceWebBlock through it
                            // never saves one.
                            if ((reason == SetReason.ReferenceReplaced) && (!IsZombie)) {
                                var argument = previousValue as IReferedByName;
                                PreviousSourceWebBlockValue = new PreviousValue(this, argument);
                            }
                        }
                        else {
                            // Any non-null target drops the saved reference, which also
                            // unregisters it from the eSpace through
                            // SetPreviousSourceWebBlockValue.
                            PreviousSourceWebBlockValue = null;
                        }

                        // Raised inside the lock, after the referer links and the saved reference
                        // have both been updated.
                        OnPropertyUpdate(SourceWebBlockPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region PreviousSourceWebBlockValue Property

            /// <summary>
            /// Sets the value of the <see cref="PreviousSourceWebBlockValuePropertyDescriptor"/> property.
            /// </summary>
            private void SetPreviousSourceWebBlockValue(PreviousValue value, SetReason reason) {
                // Assigning the same PreviousValue instance changes nothing and registers nothing
                // twice.
                if (_previousSourceWebBlockValue != value) {
                    EnterWriteLock();
                    try {
                        if (_previousSourceWebBlockValue != null) {
                            // The old named reference is unregistered before the swap, so the
                            // eSpace does not keep it alongside the new one.
                            OwnerESpace.UnregisterNamedReference(this, _previousSourceWebBlockValue);
                        }

                        Operations.CreateChangeField(this, _previousSourceWebBlockValueGetter, _previousSourceWebBlockValueSetter, PreviousSourceWebBlockValuePropertyDescriptor.PropertyCSharpType);
                        _previousSourceWebBlockValue = value;
                        if (_previousSourceWebBlockValue != null) {
                            // A null value leaves nothing registered, which is the state
                            // SetSourceWebBlock produces when a non-null block is assigned.
                            OwnerESpace.RegisterNamedReference(this, _previousSourceWebBlockValue);
                        }

                        OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            #region DesignMode Property

            /// <summary>
            /// Sets the value of the <see cref="DesignModePropertyDescriptor"/> property.
            /// </summary>
            /// <remarks>
            /// This property has no description.
            /// </remarks>
            private void SetDesignMode(Enumerations.DesignMode value, SetReason reason) {
                // Same lock, undo and notify pattern as the other setters, with no referer or
                // registration side effects.
                if (_designMode != value) {
                    EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;

                        OnPropertyUpdate(DesignModePropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }
            #endregion

            /// <summary>
            /// Gets or sets the value of the
            /// <list type="bullet">
            /// <item>SourceWebBlock property</item>
            /// </list>
            /// </summary>
            /// <remarks>
            /// The <see cref="SourceWebBlockPropertyDescriptor"/> property is of the type 'WebBlock' and prefixed in the Service Studio as 'Web Block' with the description as 'The webblock, from an extension in the current or another eSpace, whose content will be inserted in the location where it's dropped. A webblock is a reusable presentation component, independent from the receiving screen.'.
            /// </remarks>
            public IServerWebBlock SourceWebBlock {
                get {
                    return _sourceWebBlock;
                }
                set {
                    // Always passes PropertyChanged, so this path never stores a previous by-name
                    // reference when set to null.
                    SetSourceWebBlock(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Gets the value of the
            /// <list type="bullet">
            /// <item>PreviousSourceWebBlockValue property</item>
            /// </list>
            /// </summary>
            public PreviousValue PreviousSourceWebBlockValue {
                get {
                    return _previousSourceWebBlockValue;
                }

                // Readable by anyone but settable only from this class and its subclasses; in this
                // class it is set by SetSourceWebBlock.
                protected set {
                    SetPreviousSourceWebBlockValue(value, SetReason.PropertyChanged);
                }
            }

            public Enumerations.DesignMode DesignMode
            {
                get
                {
                    return _designMode;
                }
                set
                {
                    SetDesignMode(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// An enumerable collection containing all the properties of the object.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The base properties come first, followed by these three in this order;
                        // ToArray materialises the result once so later reads do not rerun Concat.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                        {
                        SourceWebBlockPropertyDescriptor,
                        PreviousSourceWebBlockValuePropertyDescriptor,
                        DesignModePropertyDescriptor
                    }).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Gets a <see cref="PropertyDescriptor"/> given its name.
            /// </summary>
            /// <param name="name">The name of the property.</param>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The three own names are checked before falling back to the base, so a base
                // property with one of these names would be hidden.
                if (name == SourceWebBlockPropertyDescriptor.Name) { return SourceWebBlockPropertyDescriptor; }
                if (name == PreviousSourceWebBlockValuePropertyDescriptor.Name) { return PreviousSourceWebBlockValuePropertyDescriptor; }
                if (name == DesignModePropertyDescriptor.Name) { return DesignModePropertyDescriptor; }
                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Validates all properties of the object.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base validation runs first; then the mandatory check on the SourceWebBlock
                // descriptor reports through the same addMessage callback.
                base.ValidateProperties(addMessage);
                SourceWebBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            #region Arguments

            public ISSCollection<ReferenceArgument> Arguments {
                get {
                    return _arguments;
                }
                private set {
                    if (_arguments != value) {
                        // The undo change is recorded before the swap, and only when a different
                        // collection instance is assigned.
                        Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            #endregion

            #region PlaceholderArguments

            public ISSSequence<WebWidgets.ReferencePlaceholderArgument> PlaceholderArguments {
                get {
                    return _placeholderArguments;
                }
                private set {
                    if (_placeholderArguments != value) {
                        Operations.CreateChangeField(this, _placeholderArgumentsGetter, _placeholderArgumentsSetter);
                        _placeholderArguments = value;
                    }
                }
            }

            #endregion

            /// <summary>
            /// See the base class for a description of what a Merge does.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The matched foreign object is cast to this class, so a foreign match of another
                // type would throw InvalidCastException.
                var foreignOriginObj = (AbstractReferenceWebBlockInstance)Match.ForeignObject;
                // Only placeholder arguments are merged by order, because Arguments has no
                // sequence order; the step is skipped when the match says to skip that collection.
                if (!Match.SkipProperty(CollectionIndex.PlaceholderArguments) && PlaceholderArguments != null) {
                    // ChildMoved is raised only when MergeOrderWith reports that the order
                    // actually changed.
                    if (PlaceholderArguments.MergeOrderWith(foreignOriginObj.PlaceholderArguments)) {
                        OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                    }
                }
            }

            #region IObjectWithChildCollections
            /// <summary>
            /// Determines whether this child collection will accept a given kind as its child.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // A child is accepted only if its kind is exactly the collection's kind and
                // IsAllowedIn approves it for this instance; any other index is decided by the
                // base.
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return childKind == ReferenceArgument.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.PlaceholderArguments:
                        return childKind == WebWidgets.ReferencePlaceholderArgument.Kind.Instance && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Tries to get the child collection associated with the given id.
            /// </summary>
            /// <param name="collectionIndex">The child collection index.</param>
            /// <param name="skipUnloadedObjects">Whether this method should ignore collections that are currently not loaded in memory.</param>
            /// <returns>The collection identified by the collectionIndex, or null if there is no collection with that id.</returns>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Fields are returned directly, so before the first child is added they are the
                // initial empty collections; skipUnloadedObjects is only passed on to the base.
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        return _arguments;
                    case CollectionIndex.PlaceholderArguments:
                        return _placeholderArguments;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Precondition before loading: the collection must still be read-only;
                        // with the feature flag on, a writable one is also allowed when the index
                        // may contain system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _arguments.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        // When nothing is present yet, a fresh collection sized to the expected
                        // capacity replaces the empty one.
                        if (_arguments.IsEmpty()) {
                            _arguments = Collections.CreateSSCollection<ReferenceArgument>(this, ArgumentsCollectionMetadata, capacity);
                        }
                        else {
                            // Otherwise every existing item must come from the system structure
                            // and is carried over; for example, 2 built-in arguments and capacity
                            // 5 give a new collection of capacity 7, with the two built-ins added
                            // first and the loaded children after them.
                            _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                            var builtinObjects = _arguments;
                            _arguments = Collections.CreateSSCollection<ReferenceArgument>(this, ArgumentsCollectionMetadata, capacity + builtinObjects.Count);
                            _arguments.AddAll(builtinObjects);
                        }
                        break;
                    case CollectionIndex.PlaceholderArguments:
                        // Same precondition and carry-over rules as for arguments, but the result
                        // is an ordered sequence.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            _placeholderArguments.IsReadOnly.MustBeTrue();
                        }
                        else
                        {
                            (_placeholderArguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                        }

                        if (_placeholderArguments.IsEmpty()) {
                            _placeholderArguments = Collections.CreateSSSequence<ReferencePlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, capacity);
                        }
                        else {
                            _placeholderArguments.All(x => x.FromSystemStructure).MustBeTrue();
                            var builtinObjects = _placeholderArguments;
                            _placeholderArguments = Collections.CreateSSSequence<ReferencePlaceholderArgument>( this, PlaceholderArgumentsCollectionMetadata, capacity + builtinObjects.Count);
                            _placeholderArguments.AddAll(builtinObjects);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            
            /// <summary>
            /// Checks if a child collection has no child objects.
            /// </summary>
            /// <param name="collectionIndex">The child collection index.</param>
            /// <returns>Whether the collection is empty.</returns>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Arguments:
                        // Reads through the properties, so this reports on whichever collection
                        // instance is current, including the initial empty one.
                        return Arguments.IsEmpty();
                    case CollectionIndex.PlaceholderArguments:
                        return PlaceholderArguments.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Adds a child object to the collection and assigns this object to the child's identifier parent.
            /// </summary>
            /// <param name="child">The child object to add.</param>
            void IParent<ReferenceArgument>.AddChild(ReferenceArgument child, bool isLazyLoading)
            {
                // Collections.Initialize's result is stored through the private setter, which
                // records undo only when a different instance comes back; the Add result is
                // checked with AndCheckResult.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (Action) (() =>
                {
                    Arguments = Collections.Initialize(Arguments, this, ArgumentsCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Arguments.Add(child));
                }));
                // The after-add hook runs before the ChildCreated collection update.
                OnAfterChildAdded(child);
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            /// <summary>
            /// Removes a child object from the collection and sets the owner of the child's identifier to null.
            /// </summary>
            /// <param name="child">The child object to remove.</param>
            void IParent<ReferenceArgument>.RemoveChild(ReferenceArgument child)
            {
                // Stays -1 because the unordered Arguments collection is removed by value, so
                // OnAfterChildRemoved receives no position.
                int indexInParent = -1;

                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, (Action) (() => {
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Arguments.Remove(child));
                }));
                // The collection update is raised before the after-remove hook, the reverse of the
                // order used in AddChild.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Update the parent of the objecty.
            /// </summary>
            void IParent<ReferenceArgument>.OnChildUpdate(ReferenceArgument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The child's own change is reported as ChildUpdated on the Arguments collection,
                // carrying the original metadata, its owner and the ignore flag.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The same collection metadata is returned whatever the child is.
            /// </summary>
            CollectionMetadata IParent<ReferenceArgument>.GetChildCollectionMetadata(ReferenceArgument child)
            {
                return ArgumentsCollectionMetadata;
            }

            ISSCollection<ReferenceArgument> IParent<ReferenceArgument>.GetChildCollection(ReferenceArgument child)
            {
                return Arguments;
            }

            void IParent<ReferencePlaceholderArgument>.AddChild(ReferencePlaceholderArgument child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, (Action) (() =>
                {
                    // The placeholder sequence is initialised on first add in the same way as
                    // Arguments.
                    PlaceholderArguments = Collections.Initialize(PlaceholderArguments, this, PlaceholderArgumentsCollectionMetadata);
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(PlaceholderArguments.Add(child));
                }));
                OnAfterChildAdded(child);
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<ReferencePlaceholderArgument>.RemoveChild(ReferencePlaceholderArgument child)
            {

                // The index is taken before removal, so it is the position the child held;
                // RemoveAt then uses it, and it is passed to OnAfterChildRemoved afterwards.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(PlaceholderArguments.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, (Action) (() => {
                    PlaceholderArguments.RemoveAt(indexInParent);
                }));
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Mirrors the Arguments update path, but reports against the placeholder arguments
            /// metadata.
            /// </summary>
            void IParent<ReferencePlaceholderArgument>.OnChildUpdate(ReferencePlaceholderArgument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            #endregion IObjectWithChildCollections
        }
    }
}
