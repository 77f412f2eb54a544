/*
 * Models a widget that instantiates a server web block. It holds a name, a reference to the source
 * web block, a by-name record of that reference once it is lost, a design mode, a custom name and
 * a suffix flag. It also owns three child collections: arguments, placeholder arguments and
 * reference parameter arguments. Every private setter follows one pattern: do nothing when the
 * value is unchanged, take the write lock, record the field change through
 * Operations.CreateChangeField before overwriting it, assign, raise a property update, and release
 * the lock in finally. The collections start as empty placeholders and are replaced with owned
 * collections when a child is added or when loading initializes them. The scope entry exposes a
 * runtime Id and, when a source block is set, that block's visible custom runtime properties and
 * its Valid property.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;

using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using IWebBlockInstanceWidget = ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget;

using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;
using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;

namespace ServiceStudio.Model
{
public static partial class WebWidgets
{
public abstract partial class AbstractWebBlockInstance : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, IWidgetSignature, IWebBlockInstanceWidget, IParent<Argument>, IParent<PlaceholderArgument>
{
            /// <summary>
            /// Scope cache that adds no entries beyond those of the base top-level widget cache.
            /// </summary>
            protected class AbstractWebBlockInstanceScopeCache: AbstractTopLevelWidget.AbstractTopLevelWidgetScopeCache
            {
                private AbstractWebBlockInstance Owner { get { return (AbstractWebBlockInstance) owner; } }
                public AbstractWebBlockInstanceScopeCache(AbstractWebBlockInstance owner) : base(owner)
                {
                }
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            protected partial class AbstractWebBlockInstanceScopeEntry : AbstractTopLevelWidget.AbstractTopLevelWidgetScopeEntry
            {
                private AbstractWebBlockInstance Owner { get { return (AbstractWebBlockInstance)OwnerObject; } }
                public AbstractWebBlockInstanceScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractWebBlockInstance owner): base(parent, context, owner)
                {
                }
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetChildren()
                {
                    // The base children come first, followed by the single Id runtime property.
                    return base.GetChildren().Concat(GetRuntimeProperties());
                }
                private IEnumerable<ServiceStudio.Scope.ScopeEntry> GetRuntimeProperties()
                {
                    yield return new ServiceStudio.Scope.RuntimeProperty(this, context, "Id", true, TypeKind.Text);
                }
                protected override IEnumerable<ServiceStudio.Scope.ScopeEntry> GetExtraChildren()
                {
                    // Extra children depend on the source block. With none, only the base extras
                    // are returned. With one that has two visible custom properties and validation
                    // behaviour, the result is the base extras, then those two, then Valid.
                    IEnumerable<ServiceStudio.Scope.ScopeEntry> result = base.GetExtraChildren();
                    if (Owner.SourceWebBlock != null)
                    {
                        result = result.Concat(Owner.SourceWebBlock.CustomRuntimeProperties.VisibleScopeEntries(this, context));
                        if (Owner.SourceWebBlock.HasValidationBehavior) result = result.Concat(new ServiceStudio.Scope.ScopeEntry[] {Owner.SourceWebBlock.ValidRuntimeProperty.AsScopeEntry(this, context)});
                    }
                    return result;
                }
            }
    /// <summary>
    /// Per-instance cache of the descriptor list, filled on the first read of Properties.
    /// </summary>
    private IEnumerable<PropertyDescriptor> properties;
            #region Private fields
            private System.String _name;
            private ServiceStudio.Model.Interfaces.IServerWebBlock _sourceWebBlock;
            /// <summary>
            /// By-name record of the source web block kept after the reference is lost. It is
            /// registered with the owning eSpace for as long as it is set.
            /// </summary>
            private PreviousValue _previousSourceWebBlockValue;
            private BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;
            private System.String _customName;
            private System.Boolean _customNameIsSuffix;
            #endregion // Private fields

            /// <summary>
            /// Starts as an empty collection. InitializeCollectionDuringLoad expects that starting
            /// value to be read-only, and AddChild swaps in an owned collection before the first
            /// add.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();

            /// <summary>
            /// Unlike the other two children this is a sequence, so it has an order that
            /// MergeSequencesOrder can align.
            /// </summary>
            private ISSSequence<WebWidgets.PlaceholderArgument> _placeholderArguments = Collections.EmptySequence<WebWidgets.PlaceholderArgument>();

            private ISSCollection<ReferenceParameterArgument> _referenceParameterArguments = Collections.EmptyCollection<ReferenceParameterArgument>();

            #region Collection Helpers

            #region Argument

            /// <summary>
            /// ArgumentExists: checks whether a key exists on the collection
            /// </summary>
            /// <param name="key">the key of the object</param>
            /// <returns></returns>
            internal bool ArgumentExists(BridaNia.ObjectKeys.ObjectKey key) {
                // Linear scan over the keys of all arguments; an empty collection gives false.
                return _arguments.Select((Argument o) => {
                    return o.Key;
                }).Contains(key);
            }

            #endregion // Argument

            #region ReferenceParameterArgument

            /// <summary>
            /// ReferenceParameterArgumentExists: checks whether a key exists on the collection
            /// </summary>
            /// <param name="key">the key of the object</param>
            /// <returns></returns>
            internal bool ReferenceParameterArgumentExists(BridaNia.ObjectKeys.ObjectKey key) {
                // Same key scan as ArgumentExists, applied to the reference parameter arguments.
                return _referenceParameterArguments.Select((ReferenceParameterArgument o) => {
                    return o.Key;
                }).Contains(key);
            }

            #endregion // ReferenceParameterArgument
 
            #endregion // Collection Helpers

            #region DesignMode
            /// <summary>
            /// Available DesignModes
            /// </summary>
            public static IEnumerable<BridaNia.Model.Implementation.Enumerations.DesignMode> DesignModes {
                // Yields exactly two values, always in this order: DesignTime, then RunTime.
                get {
                    yield return BridaNia.Model.Implementation.Enumerations.DesignMode.DesignTime;
                    yield return BridaNia.Model.Implementation.Enumerations.DesignMode.RunTime;
                    yield break;
                }
            }
            #endregion

            /// <summary>
            /// Invalidate verify-cache
            /// </summary>
            public override void InvalidateSelfVerifyCache() {
                // Clears this object's cache first, then the cache of every child in all three
                // collections. An empty collection simply contributes nothing.
                base.InvalidateSelfVerifyCache();
                if ((_arguments != null)) {
                    foreach (Argument child in _arguments) {
                        child.InvalidateSelfVerifyCache();
                    }
                }
                if ((_placeholderArguments != null)) {
                    foreach (WebWidgets.PlaceholderArgument child in _placeholderArguments) {
                        child.InvalidateSelfVerifyCache();
                    }
                }
                if ((_referenceParameterArguments != null)) {
                    foreach (ReferenceParameterArgument child in _referenceParameterArguments) {
                        child.InvalidateSelfVerifyCache();
                    }
                }
            }

    #region IWidget

    /// <summary>
    /// Each access builds a new sequence view over Metadata, and the projection passes each element
    /// through unchanged.
    /// </summary>
    ISequence<IMetadata> BridaNia.Model.UI.IWidget.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
    /// <summary>
    /// Created through ModelFactory with this widget as the parent, a null second argument, and the
    /// given name and managedBy.
    /// </summary>
    T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

    #endregion

    #region IWidgetSignature

    /// <summary>
    /// Allows read access to this widget's text resources.
    /// </summary>
    IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

    /// <summary>
    /// The model culture is converted to a CultureInfo before being handed to the class's own
    /// translation method.
    /// </summary>
    void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

    void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        => CreateOrUpdateTranslationBehavior(id, behavior);

    #endregion

    /// <summary>
    /// Each subclass supplies its kind. The sealed override below returns it, so the top-level kind
    /// always equals this kind.
    /// </summary>
    public abstract AbstractWebBlockInstanceKind AbstractWebBlockInstanceKind { get; }

    public sealed override AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind
    {
        get { return AbstractWebBlockInstanceKind; }
    }

    /// <param name="value">It must be non-null at this point.</param>
    private void SetName(string value, SetReason reason)
    {
        // Normalized first, so both the clash check and the comparison with _name see the cleaned
        // value.
        value = value.FixEmptyStringAndRemoveNewLines();

        // Check for name clashes.
        if (reason == SetReason.PropertyChanged)
        {
            // Only PropertyChanged goes through NameClash, which may hand back a different name.
            // Values set for any other reason are kept as given.
            value = NameClash(this, value);
        }

        // Do the pre-action with old name.
        if (_name != value)
        {
            EnterWriteLock();
            try
            {
                // Listeners get the old Name and the new value before the field changes, unless
                // the owning eSpace skips this notification.
                if (!OwnerESpace.SkipOnBeforeNameChange)
                {
                    CallOnBeforeNameChange(Name, value, reason);
                }

                // Recorded before the assignment, so the change captures the old name.
                Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                _name = value;
                // The name caches are refreshed only after _name holds the new value.
                RefreshNameCacheProperties();

                OnPropertyUpdate(NamePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
        else
        {
            // Even when the name is unchanged, the caches are refreshed, so a call with the same
            // name still brings them up to date.
            RefreshNameCacheProperties();
        }
    }

    // Property: SourceWebBlock
    private void SetSourceWebBlock(IServerWebBlock value, SetReason reason)
    {
        // Uses reference equality, so assigning the same block object is a no-op.
        if (!ReferenceEquals(_sourceWebBlock, value))
        {
            EnterWriteLock();
            try
            {
                // The old reference is kept so its referer link can be dropped after the new block
                // has been linked.
                IServerWebBlock oldReference = _sourceWebBlock;

                Operations.CreateChangeField(this, _sourceWebBlockGetter, _sourceWebBlockSetter, SourceWebBlockPropertyDescriptor.PropertyCSharpType);

                _sourceWebBlock = value;

                if (_sourceWebBlock != null)
                {
                    // Registers this instance as a referer of the new block, and the old block
                    // then drops it, so only the current target lists this instance.
                    _sourceWebBlock.AsAbstractObject.AddReferer(this);
                }

                if (oldReference != null)
                {
                    oldReference.AsAbstractObject.RemoveReferer(this);
                }

                // Keep track of the name as cache (it is not available if default value gets deleted
                // because we are unable to compute the default value anymore).
                if (value == null)
                {
                    // A previous value is recorded only when the block is cleared for
                    // ReferenceReplaced on a live instance. Clearing it through the SourceWebBlock
                    // property uses PropertyChanged and leaves PreviousSourceWebBlockValue as it
                    // was.
                    if (reason == SetReason.ReferenceReplaced && !IsZombie)
                    {
                        IReferedByName referenceToBeUnlocked = oldReference;
                        // Goes through SetPreviousSourceWebBlockValue, which registers the record
                        // with the owning eSpace.
                        PreviousSourceWebBlockValue = new PreviousValue(this, referenceToBeUnlocked);
                    }
                }
                else
                {
                    // Any non-null block discards the remembered previous value and its eSpace
                    // registration.
                    PreviousSourceWebBlockValue = null;
                }

                OnPropertyUpdate(SourceWebBlockPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    // Property: PreviousSourceWebBlockValue
    private void SetPreviousSourceWebBlockValue(PreviousValue value, SetReason reason)
    {
        if (!ReferenceEquals(_previousSourceWebBlockValue, value))
        {
            EnterWriteLock();
            try
            {
                if (_previousSourceWebBlockValue != null)
                {
                    // The old record is unregistered before the change is recorded, and the new
                    // one is registered after the assignment, so the eSpace only tracks the
                    // current value for this instance.
                    OwnerESpace.UnregisterNamedReference(this, _previousSourceWebBlockValue);
                }

                Operations.CreateChangeField(this, _previousSourceWebBlockValueGetter, _previousSourceWebBlockValueSetter, PreviousSourceWebBlockValuePropertyDescriptor.PropertyCSharpType);

                _previousSourceWebBlockValue = value;
                if (_previousSourceWebBlockValue != null)
                {
                    OwnerESpace.RegisterNamedReference(this, _previousSourceWebBlockValue);
                }

                OnPropertyUpdate(PreviousSourceWebBlockValuePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    // Property: DesignMode
    private void SetDesignMode(global::BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
    {
        // Enum comparison; assigning the current mode records nothing and raises no update.
        if (_designMode != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);

                _designMode = value;
                OnPropertyUpdate(DesignModePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    // Property: CustomName
    private void SetCustomName(string value, SetReason reason)
    {
        // Normalized like Name, but there is no clash check, because a custom name is not tested
        // for uniqueness here.
        value = value.FixEmptyStringAndRemoveNewLines();

        if (_customName != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);

                _customName = value;
                OnPropertyUpdate(CustomNamePropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    // Property: CustomNameIsSuffix
    private void SetCustomNameIsSuffix(bool value, SetReason reason)
    {
        // Same pattern as the other setters, for the suffix flag.
        if (_customNameIsSuffix != value)
        {
            EnterWriteLock();
            try
            {
                Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);

                _customNameIsSuffix = value;
                OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    #region IWebBlockInstance

    //
    // Name: IServerWidget Implementation
    //
    public sealed override string Name
    {
        get
        {
            // Filled on demand. When _name is null, the load-time calculation is tried first, and
            // RefreshName runs only if that attempt fails.
            if (_name == null && !TryCalculateNameWhileLoading())
            {
                RefreshName();
            }
            return _name;
        }
    }

    public void SetName(string value)
    {
        // Public calls always use PropertyChanged, so they go through the clash check.
        SetName(value, SetReason.PropertyChanged);
    }


    //
    // Property: SourceWebBlock
    //
    public IServerWebBlock SourceWebBlock
    {
        get
        {
            return _sourceWebBlock;
        }
        set
        {
            // Uses PropertyChanged, so setting null here never creates a
            // PreviousSourceWebBlockValue.
            SetSourceWebBlock(value, SetReason.PropertyChanged);
        }
    }

    //
    // Property: PreviousSourceWebBlockValue
    //
    public PreviousValue PreviousSourceWebBlockValue
    {
        get
        {
            return _previousSourceWebBlockValue;
        }
        // Protected, so outside code can only read the record, while SetSourceWebBlock maintains
        // it.
        protected set
        {
            SetPreviousSourceWebBlockValue(value, SetReason.PropertyChanged);
        }
    }

    //
    // Property: DesignMode
    //
    public global::BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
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

    //
    // Property: CustomName
    //
    public string CustomName
    {
        get
        {
            return _customName;
        }
        set
        {
            SetCustomName(value, SetReason.PropertyChanged);
        }
    }

    //
    // Property: CustomNameIsSuffix
    //
    public bool CustomNameIsSuffix
    {
        get
        {
            return _customNameIsSuffix;
        }
        set
        {
            SetCustomNameIsSuffix(value, SetReason.PropertyChanged);
        }
    }

    #endregion
    #region Model Interface IAbstractWebBlockInstanceWidget

    #region Table accessor members
    public override IEnumerable<PropertyDescriptor> Properties
    {
        get
        {
            // Built once per instance from the base descriptors followed by these six in a fixed
            // order. ToArray materializes the list so later reads reuse it.
            if (properties == null)
            {
                properties = base.Properties.Concat(new PropertyDescriptor[]{
                    NamePropertyDescriptor,SourceWebBlockPropertyDescriptor,PreviousSourceWebBlockValuePropertyDescriptor,DesignModePropertyDescriptor,CustomNamePropertyDescriptor,CustomNameIsSuffixPropertyDescriptor}).ToArray();
            }
            return properties;
        }
    }

    public override PropertyDescriptor GetPropertyByName(string name)
    {
        // This class's six names are checked first. Any other name falls through to the base
        // lookup.
        if (name == NamePropertyDescriptor.Name)
        {
            return NamePropertyDescriptor;
        }
        if (name == SourceWebBlockPropertyDescriptor.Name)
        {
            return SourceWebBlockPropertyDescriptor;
        }
        if (name == PreviousSourceWebBlockValuePropertyDescriptor.Name)
        {
            return PreviousSourceWebBlockValuePropertyDescriptor;
        }
        if (name == DesignModePropertyDescriptor.Name)
        {
            return DesignModePropertyDescriptor;
        }
        if (name == CustomNamePropertyDescriptor.Name)
        {
            return CustomNamePropertyDescriptor;
        }
        if (name == CustomNameIsSuffixPropertyDescriptor.Name)
        {
            return CustomNameIsSuffixPropertyDescriptor;
        }
        return base.GetPropertyByName(name);
    }
    #endregion

    #region Validation
    //
    // Method: ValidateProperties(Action<VerifyMessage> addMessage)
    //
    protected override void ValidateProperties(Action<VerifyMessage> addMessage)
    {
        base.ValidateProperties(addMessage);
        // Base validation runs first, then the mandatory check on SourceWebBlock adds its messages
        // through the same callback.
        SourceWebBlockPropertyDescriptor.ValidateMandatory(this, addMessage);
    }
    #endregion

    #endregion


    #region Children Accessor Methods

    //
    // Collection: Arguments
    //
    public ISSCollection<Argument> Arguments
    {
        get
        {
            return _arguments;
        }
        private set
        {
            // Private and reached only through AddChild. The change is recorded before the
            // reference is swapped, and the same reference is a no-op.
            if (!ReferenceEquals(_arguments, value))
            {
                Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);

                // Exchange pointer
                _arguments = value;
            }
        }
    }

    //
    // Collection: PlaceholderArguments
    //
    public ISSSequence<PlaceholderArgument> PlaceholderArguments
    {
        get
        {
            return _placeholderArguments;
        }
        private set
        {
            if (!ReferenceEquals(_placeholderArguments, value))
            {
                Operations.CreateChangeField(this, _placeholderArgumentsGetter, _placeholderArgumentsSetter);

                // Exchange pointer
                _placeholderArguments = value;
            }
        }
    }

    //
    // Collection: ReferenceParameterArguments
    //
    public ISSCollection<ReferenceParameterArgument> ReferenceParameterArguments
    {
        get
        {
            return _referenceParameterArguments;
        }
        private set
        {
            if (!ReferenceEquals(_referenceParameterArguments, value))
            {
                Operations.CreateChangeField(this, _referenceParameterArgumentsGetter, _referenceParameterArgumentsSetter);

                // Exchange pointer
                _referenceParameterArguments = value;
            }
        }
    }

    // Merge Order With

    internal override void MergeSequencesOrder()
    {
        base.MergeSequencesOrder();
        // Match.ForeignObject is assumed to be the same type. Only placeholder arguments form a
        // sequence, so they are the only collection whose order is merged here.
        var targetImpl = (AbstractWebBlockInstance)Match.ForeignObject;
        // Match collections order
        if (!Match.SkipProperty(CollectionIndex.PlaceholderArguments) && PlaceholderArguments != null && PlaceholderArguments.MergeOrderWith(targetImpl.PlaceholderArguments))
        {
            // ChildMoved is raised only when MergeOrderWith reports that the order actually
            // changed.
            OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildMoved);
        }
    }

    public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.Arguments:
                // The kind must be the exact singleton instance and also allowed in this widget,
                // so any other kind is rejected.
                return ReferenceEquals(childKind, Argument.Kind.Instance) && childKind.IsAllowedIn(this);
            case CollectionIndex.PlaceholderArguments:
                return ReferenceEquals(childKind, PlaceholderArgument.Kind.Instance) && childKind.IsAllowedIn(this);
            case CollectionIndex.ReferenceParameterArguments:
                return ReferenceEquals(childKind, ReferenceParameterArgument.Kind.Instance) && childKind.IsAllowedIn(this);
            default:
                return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
    }

    protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.Arguments:
                // Returns the field as is, which may still be the empty starting collection.
                // skipUnloadedObjects is only forwarded to the base.
                return _arguments;
            case CollectionIndex.PlaceholderArguments:
                return _placeholderArguments;
            case CollectionIndex.ReferenceParameterArguments:
                return _referenceParameterArguments;
            default:
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
    }

    internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.Arguments:
                // With the feature off, the starting collection must be read-only. With it on, it
                // must be read-only or the index must allow system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _arguments.IsReadOnly.MustBeTrue();
                }
                else
                {
                    // Make sure this collection does not use system logic or is not read-only
                    (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                // Newly created collection, create it with the required size
                if (_arguments.IsEmpty())
                {
                    // An empty collection is replaced by a new owned one sized to the load
                    // capacity.
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                }
                else
                {
                    // A non-empty collection must hold only system-structure objects. These are
                    // copied into a larger collection: 2 existing plus capacity 5 gives capacity
                    // 7, with the 2 placed ahead of the loaded children.
                    _arguments.All(x => x.FromSystemStructure).MustBeTrue();


                    var previousArguments = _arguments;
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + previousArguments.Count);
                    _arguments.AddAll(previousArguments);
                }
                break;
            case CollectionIndex.PlaceholderArguments:
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _placeholderArguments.IsReadOnly.MustBeTrue();
                }
                else
                {
                    // Make sure this collection does not use system logic or is not read-only
                    (_placeholderArguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                // Newly created collection, create it with the required size
                if (_placeholderArguments.IsEmpty())
                {
                    // Same replacement as for arguments, but it creates an ordered sequence.
                    _placeholderArguments = Collections.CreateSSSequence<PlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, capacity);
                }
                else
                {
                    _placeholderArguments.All(x => x.FromSystemStructure).MustBeTrue();


                    // Existing system placeholder arguments keep their relative order at the front
                    // of the new sequence.
                    var previousPlaceholderArguments = _placeholderArguments;
                    _placeholderArguments = Collections.CreateSSSequence<PlaceholderArgument>(this, PlaceholderArgumentsCollectionMetadata, capacity + previousPlaceholderArguments.Count);
                    _placeholderArguments.AddAll(previousPlaceholderArguments);
                }
                break;
            case CollectionIndex.ReferenceParameterArguments:
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _referenceParameterArguments.IsReadOnly.MustBeTrue();
                }
                else
                {
                    // Make sure this collection does not use system logic or is not read-only
                    (_referenceParameterArguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }

                // Newly created collection, create it with the required size
                if (_referenceParameterArguments.IsEmpty())
                {
                    _referenceParameterArguments = Collections.CreateSSCollection<ReferenceParameterArgument>(this, ReferenceParameterArgumentsCollectionMetadata, capacity);
                }
                else
                {
                    _referenceParameterArguments.All(x => x.FromSystemStructure).MustBeTrue();


                    var previousReferenceParameterArguments = _referenceParameterArguments;
                    // Sized to the load capacity plus the system objects already present, which
                    // are copied in first.
                    _referenceParameterArguments = Collections.CreateSSCollection<ReferenceParameterArgument>(this, ReferenceParameterArgumentsCollectionMetadata, capacity + previousReferenceParameterArguments.Count);
                    _referenceParameterArguments.AddAll(previousReferenceParameterArguments);
                }
                break;
            default:
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                break;
        }
    }

    public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
    {
        switch (collectionIndex)
        {
            case CollectionIndex.Arguments:
                // Reads through the properties, which return the same fields used by
                // TryGetChildCollection.
                return Arguments.IsEmpty();
            case CollectionIndex.PlaceholderArguments:
                return PlaceholderArguments.IsEmpty();
            case CollectionIndex.ReferenceParameterArguments:
                return ReferenceParameterArguments.IsEmpty();
            default:
                return base.ChildCollectionIsEmpty(collectionIndex);
        }
    }

    #endregion

    #region Relational Model Parent Implementation

    #region Arguments

    void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
    {
        // The collection swap and the add run inside the scope-cache change, and isLazyLoading is
        // passed on to it. The notifications below run after it completes.
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            // Initialize makes sure an owned collection exists before the add. The private setter
            // records the swap only when the instance actually changes.
            Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
            Arguments.Add(child).AndCheckResult();
        });

        // OnAfterChildAdded runs first, then the collection update with ChildCreated.
        OnAfterChildAdded(child);
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
    }

    void IParent<Argument>.RemoveChild(Argument child)
    {
        int oldIndex = -1;
        OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
        {
            // AndCheckResult checks the outcome of Remove on the current collection.
            Arguments.Remove(child).AndCheckResult();
        });

        // The collection update comes before OnAfterChildRemoved, which is the reverse of the
        // order used in AddChild.
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
        OnAfterChildRemoved(child, oldIndex);
    }

    void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
    {
        // Forwarded as a ChildUpdated collection update that carries the original change metadata,
        // its owner and the tracking flag.
        OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
        OnAfterChildUpdated(child);
    }

    CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
    {
        // Every argument maps to the same collection metadata, whatever the child.
        return ArgumentsCollectionMetadata;
    }

    ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
    {
        // Returns the current collection, which may be the empty starting one if no child was
        // added yet.
        return Arguments;
    }

    #endregion
    #region PlaceholderArguments

    void IParent<PlaceholderArgument>.AddChild(PlaceholderArgument child, bool isLazyLoading)
    {
        OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
        {
            // Same initialize-then-add step as for arguments, but on the placeholder argument
            // sequence.
            PlaceholderArguments = PlaceholderArguments.Initialize(this, PlaceholderArgumentsCollectionMetadata);
            PlaceholderArguments.Add(child).AndCheckResult();
        });

        // Same order as for arguments: OnAfterChildAdded, then ChildCreated on the placeholder
        // argument metadata.
        OnAfterChildAdded(child);
        OnCollectionUpdate(PlaceholderArgumentsCollectionMetadata, UpdateReason.ChildCreated);
    }

    #endregion

    #endregion
}
}
}
