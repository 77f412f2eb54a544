/*
 * Models a widget event that calls a web destination and passes it a collection of arguments,
 * keeping that destination, a remembered name for it when it goes away, and the argument children
 * in step with undo, change notification, serialization and merging. Every write of the
 * destination goes through SetDestination, which moves the referer registration from the old
 * target to the new one and either records or clears PreviousDestinationValue.
 * SetPreviousDestinationValue in turn keeps the owning space's named-reference registry matched to
 * that field. Rebind and MergeRegularProperties both use this pair, so that a name left behind by
 * a removed or unresolved destination can later be bound again. Static metadata and descriptors
 * built once in the static constructor are shared by the validation, save, load and merge paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public abstract partial class AbstractAjaxEvent : AbstractBuiltinWebWidgetEvent, IParent<Argument>, BridaNia.Model.UI.Web.Events.IBuiltinEvent, IInputParametersConsumer, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Target the event executes. Writes must go through SetDestination so the referer
            /// lists of the old and new targets stay correct; only CleanupReferences and the load
            /// and deserialize paths assign the field directly.
            /// </summary>
            private IExecutableWebDestination _destination;
            /// <summary>
            /// Name of a destination that used to be referenced but is now unresolved. It is
            /// cleared whenever a non-null destination is set, so a non-null value here goes with a
            /// null destination.
            /// </summary>
            private PreviousValue _previousDestinationValue;
            /// <summary>
            /// Starts as the shared empty collection, so Arguments is never null; a real collection
            /// is created on first AddChild or during load.
            /// </summary>
            private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
            /// <summary>
            /// Raw field accessors built in the static constructor. They are handed to the undo
            /// change records so a restore writes the field directly, without the referer and
            /// previous-value handling in SetDestination.
            /// </summary>
            private static readonly Func<AbstractAjaxEvent, IExecutableWebDestination> _destinationGetter;
            private static readonly Func<AbstractAjaxEvent, PreviousValue> _previousDestinationValueGetter;
            private static readonly Func<AbstractAjaxEvent, ISSCollection<Argument>> _argumentsGetter;
            private static readonly Action<AbstractAjaxEvent, IExecutableWebDestination> _destinationSetter;
            private static readonly Action<AbstractAjaxEvent, PreviousValue> _previousDestinationValueSetter;
            private static readonly Action<AbstractAjaxEvent, ISSCollection<Argument>> _argumentsSetter;
            /// <summary>
            /// Metadata for the destination property, used for property-update notifications,
            /// serialization filters and merge skipping.
            /// </summary>
            public static readonly PropertyMetadata DestinationPropertyMetadata;
            public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata;
            /// <summary>
            /// Identifies the Arguments child collection; passed to every collection-update
            /// notification and used when real collections are created.
            /// </summary>
            public static readonly CollectionMetadata ArgumentsCollectionMetadata;
            /// <summary>
            /// Descriptors exposed through Properties and GetPropertyByName. Unlike the raw
            /// accessors, they read and write through the public properties.
            /// </summary>
            public static readonly DestinationPropertyDescriptor<AbstractAjaxEvent, IExecutableWebDestination> DestinationPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractAjaxEvent> PreviousDestinationValuePropertyDescriptor;
            /// <summary>
            /// Per-instance cache of base properties plus the two destination descriptors, filled
            /// on first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Signature element indexes of the Ajax event kinds keyed by their destination (the
            /// ContainerOnClick and EmailLinkOnClick kinds); the number is that of the OnClick
            /// collection the events live in, as LinkOnClick's index is.
            /// </summary>
            public enum SignatureIndex : ulong
            {
                DESTINATION = 113, // chosen: the tree holds no value for this
            }

            #region BridaNia.Model.UI.Web.Events.IBuiltinEvent Implementation

            /// <summary>
            /// Interface view of the destination. The setter passes the incoming signature through
            /// TryCast to IExecutableWebDestination before it reaches the normal setter, so referer
            /// and previous-value handling still apply.
            /// </summary>
            global::BridaNia.Model.IObjectSignature BridaNia.Model.UI.Web.Events.IBuiltinEvent.Destination
            {
                get { return this.Destination; }
                set { this.Destination = this.TryCast<IExecutableWebDestination>(value, "Destination"); }
            }

            /// <summary>
            /// Filters the arguments to those that implement the interface's argument type instead
            /// of casting, so an element of another type is skipped rather than failing.
            /// </summary>
            IEnumerable<global::BridaNia.Model.IArgument> BridaNia.Model.UI.Web.Events.IBuiltinEvent.Arguments
            {
                get { return this.Arguments.OfType<global::BridaNia.Model.IArgument>(); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Web.Events.IBuiltinEvent.Metadata
            {
                // Passes a delegate rather than a snapshot, so the sequence reads this.Metadata
                // when it is used.
                get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c); }
            }

            IEnumerable<global::BridaNia.Model.ITextResource> BridaNia.Model.UI.Web.Events.IBuiltinEvent.TextResources
            {
                get
                {
                    // Gives an empty sequence when either TextResources or its Resources is null,
                    // so callers never see null.
                    return this.TextResources?.Resources ?? Enumerable.Empty<global::BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.UI.Web.Events.IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata object with this event as its parent, using the name and
                // owner supplied by the caller.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.UI.Web.Events.IBuiltinEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Turns the enumeration culture into a CultureInfo before delegating to the
                // object's own translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.Web.Events.IBuiltinEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion

            #region Kind

            /// <summary>
            /// Sealed so every subclass reports its kind only through AbstractAjaxEventKind.
            /// </summary>
            public sealed override AbstractBuiltinWebWidgetEventKind AbstractBuiltinWebWidgetEventKind { get { return this.AbstractAjaxEventKind; } }

            #endregion

            /// <summary>
            /// Central write path for the destination. The reason decides whether clearing it
            /// leaves a remembered name behind: only ReferenceReplaced on a live object does.
            /// </summary>
            private void SetDestination(IExecutableWebDestination value, SetReason reason)
            {
                // Reference comparison; assigning the same target again does nothing, with no undo
                // record and no notification.
                if ((object)_destination != value)
                {
                    EnterWriteLock();
                    try
                    {
                        IExecutableWebDestination oldValue = _destination;
                        // The undo record is created before the field is overwritten, while the
                        // field still holds the old value.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);
                        _destination = value;
                        if (_destination != null)
                        {
                            // The new target gains this event as a referer before the old one
                            // loses it. For a new target the old value is necessarily different,
                            // given the check above.
                            _destination.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }
                        // With a null value, oldValue must be non-null, because the values differ.
                        // The old object is then the one whose name is kept.
                        if (value == null)
                        {
                            // For a plain property change or a merge, clearing the destination
                            // leaves PreviousDestinationValue as it was. Merge sets that value
                            // itself before calling here.
                            if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            {
                                var previousReferedObject = (IReferedByName)oldValue;
                                // Uses the protected setter, so the remembered name is registered
                                // with the owning space and recorded for undo while the write lock
                                // is still held.
                                PreviousDestinationValue = new PreviousValue(this, previousReferedObject);
                            }
                        }
                        else
                        {
                            // Any real target supersedes a remembered name. Example: previous name
                            // "Save" is stored, then a destination is assigned; the previous value
                            // becomes null and is unregistered from the space.
                            PreviousDestinationValue = null;
                        }
                        // Raised inside the lock after both the field and the previous value are
                        // final, so listeners see a consistent pair.
                        OnPropertyUpdate(DestinationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps the owning space's named-reference registry matched to the field: the old
            /// value is unregistered before replacement and the new one is registered after it.
            /// </summary>
            private void SetPreviousDestinationValue(PreviousValue value, SetReason reason)
            {
                if ((object)_previousDestinationValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousDestinationValue != null)
                        {
                            OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);
                        }
                        // The undo record uses the raw accessors, so undoing restores the field
                        // without going through this method again.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);
                        _previousDestinationValue = value;
                        if (_previousDestinationValue != null)
                        {
                            OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);
                        }
                        OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Public setter uses the PropertyChanged reason, so setting null here does not create
            /// a remembered name.
            /// </summary>
            public IExecutableWebDestination Destination
            {
                get
                {
                    return _destination;
                }
                set
                {
                    this.SetDestination(value, SetReason.PropertyChanged);
                }
            }

            public PreviousValue PreviousDestinationValue
            {
                get
                {
                    return _previousDestinationValue;
                }
                // Protected so outside code cannot set a remembered name directly; it is set by
                // SetDestination, Rebind, merge and the load paths.
                protected set
                {
                    this.SetPreviousDestinationValue(value, SetReason.PropertyChanged);
                }
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once and stored as an array, so later reads reuse the same sequence
                    // instead of concatenating again.
                    if (properties == null)
                        properties = base.Properties.Concat(new PropertyDescriptor[] { DestinationPropertyDescriptor, PreviousDestinationValuePropertyDescriptor }).ToArray();
                    return properties;
                }
            }

            /// <summary>
            /// Checks the two names declared here first and then falls back to the base lookup, so
            /// a same-named base property would be hidden.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(String name)
            {
                if (name == DestinationPropertyDescriptor.Name)
                    return DestinationPropertyDescriptor;
                if (name == PreviousDestinationValuePropertyDescriptor.Name)
                    return PreviousDestinationValuePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // A remembered name means the reference is broken. The error is reported only when
                // the destination property is shown to the user, and the message includes the name
                // that was last used in the reference.
                if (this.PreviousDestinationValue != null && this.PropertyIsUserVisible(DestinationPropertyDescriptor))
                {
                    // The checked state comes from SetDestination, which clears the previous value
                    // whenever a non-null destination is set.
                    this.Destination.MustNotBeSet();
                    addMessage(new VerifyMessage(this, DestinationPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, new String[] { DestinationPropertyDescriptor.GetDisplayName(this), PreviousDestinationValue.PreviousNameUsedInReference }));
                }
            }

            /// <summary>
            /// The private setter is used only by AddChild; it records an undo change only when the
            /// collection instance itself is replaced.
            /// </summary>
            public ISSCollection<Argument> Arguments
            {
                get
                {
                    return this._arguments;
                }
                private set
                {
                    if ((object)this._arguments != value)
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                        _arguments = value;
                    }
                }
            }

            /// <summary>
            /// For the Arguments collection, only the Argument kind is accepted, and that kind must
            /// also allow this event as its parent. Other collections are decided by the base
            /// class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                unchecked
                {
                    if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Arguments)
                    {
                        return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
                    }
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the current field, which may still be the shared empty placeholder if no
            /// argument has been added or loaded.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                unchecked
                {
                    switch (collectionIndex)
                    {
                        case BridaNia.Model.Implementation.CollectionIndex.Arguments: return (ISSCollection)_arguments;
                    }
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Replaces the placeholder with a real collection sized for the number of children
            /// about to be loaded.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                unchecked
                {
                    switch (collectionIndex)
                    {
                        case BridaNia.Model.Implementation.CollectionIndex.Arguments:
                            // With the feature off, the existing collection must be read-only,
                            // such as the empty placeholder. With it on, a writable collection is
                            // also accepted when the Arguments collection may contain system
                            // objects.
                            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                                _arguments.IsReadOnly.MustBeTrue();
                            else
                                (_arguments.IsReadOnly || (BridaNia.Model.Implementation.CollectionIndex.Arguments).MayContainSystemObjects()).MustBeTrue();
                            // Usual case: nothing is present yet, so the new collection is sized
                            // exactly to the loaded count.
                            if (_arguments.IsEmpty())
                            {
                                _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                            }
                            else
                            {
                                // Anything already present must come from the system structure.
                                // Those items are kept and the new collection is sized for both
                                // groups. Example: capacity 3 with 2 existing system arguments
                                // gives a capacity of 5, then the 2 are copied in.
                                _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                                var oldArguments = _arguments;
                                _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + oldArguments.Count);
                                _arguments.AddAll(oldArguments);
                            }
                            // Returns here so the base class does not also try to handle the
                            // Arguments index.
                            return;
                    }
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                unchecked
                {
                    switch (collectionIndex)
                    {
                        case BridaNia.Model.Implementation.CollectionIndex.Arguments: return Arguments.IsEmpty();
                    }
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// The add runs inside the space's scope-cache wrapper because new arguments can change
            /// name scopes. Notifications are raised only after the change has completed.
            /// </summary>
            void IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Initialize swaps the placeholder for a real collection if needed. The result
                    // goes through the private setter, so a replaced instance gets an undo record.
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    // AndCheckResult checks the result of the add.
                    Arguments.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                // The collection-update event carries no original-change metadata, because the
                // change starts here.
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void IParent<Argument>.RemoveChild(Argument child)
            {
                int oldIndex = -1;
                // Passes false for lazy loading; removal is always treated as a normal model
                // change.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Arguments.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, oldIndex);
            }

            /// <summary>
            /// A change inside one argument is passed up as an update of the whole Arguments
            /// collection, with the original change's metadata and owner so listeners can trace its
            /// source.
            /// </summary>
            void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child)
            {
                return ArgumentsCollectionMetadata;
            }

            ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child)
            {
                return Arguments;
            }

            /// <summary>
            /// Argument is the only child kind mapped here; any other kind falls back to the base
            /// mapping.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Argument.Kind.Instance)
                {
                    return ArgumentsCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Runs once per type. Metadata objects are built before the descriptors that use them.
            /// </summary>
            static AbstractAjaxEvent()
            {
                _destinationGetter = (obj) => obj._destination;
                _destinationSetter = (obj, val) => obj._destination = val;

                _previousDestinationValueGetter = (obj) => obj._previousDestinationValue;
                _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;

                // The final delegate supplies the web screen action flow kind for the destination
                // property.
                DestinationPropertyMetadata = new PropertyMetadata
                                                                (
                                                                    "Destination"
                                                                    ,
                                                                    "Destination"
                                                                    ,
                                                                    false
                                                                    ,
                                                                    String.Empty
                                                                    ,
                                                                    true
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    (obj) => Flows.AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance
                                                                );

                PreviousDestinationValuePropertyMetadata = new PropertyMetadata
                                                                (
                                                                    "PreviousDestinationValue"
                                                                    ,
                                                                    ""
                                                                    ,
                                                                    false
                                                                    ,
                                                                    String.Empty
                                                                    ,
                                                                    true
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    true
                                                                    ,
                                                                    false
                                                                    ,
                                                                    true
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    false
                                                                    ,
                                                                    true
                                                                    ,
                                                                    null
                                                                );

                // Raw accessors for the Arguments field, used by the undo record in the Arguments
                // setter.
                _argumentsGetter = (obj) => obj._arguments;
                _argumentsSetter = (obj, val) => obj._arguments = val;
                ArgumentsCollectionMetadata = new CollectionMetadata
                                      (
                                          BridaNia.Model.Implementation.CollectionIndex.Arguments
                                          ,
                                          "Arguments"
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          null
                                          ,
                                          "All"
                                          ,
                                          false
                                          ,
                                          typeof(Argument.Kind)
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          false
                                          ,
                                          true
                                          ,
                                          false
                                          ,
                                          false
                                      );

                {
                    // Unlike the raw field accessors, these delegates use the public properties,
                    // so descriptor writes pass through SetDestination and
                    // SetPreviousDestinationValue.
                    Func<AbstractAjaxEvent, IExecutableWebDestination> getter = (obj) => obj.Destination;
                    Action<AbstractAjaxEvent, IExecutableWebDestination> setter = (obj, val) => obj.Destination = val;
                    Func<AbstractAjaxEvent, PreviousValue> previousValueGetter = (obj) => obj.PreviousDestinationValue;
                    Action<AbstractAjaxEvent, PreviousValue> previousValueSetter = (obj, val) => obj.PreviousDestinationValue = val;
                    // Binds the destination to both its own accessors and the previous-value
                    // accessors, so the descriptor can work with the broken-reference name as well
                    // as the live target.
                    DestinationPropertyDescriptor = new DestinationPropertyDescriptor
                                                                        <
                                                                            AbstractAjaxEvent,
                                                                            IExecutableWebDestination
                                                                        >
                                                                        (
                                                                            new PropertyDescriptorInfo
                                                                                (
                                                                                    BridaNia.MetaModel.Enumerations.PropertyType.Destination
                                                                                    ,
                                                                                    "Destination"
                                                                                    ,
                                                                                    "Destination"
                                                                                    ,
                                                                                    "ServiceStudio.Framework/Images/Action.ico"
                                                                                    ,
                                                                                    null
                                                                                    ,
                                                                                    false
                                                                                    ,
                                                                                    false
                                                                                    ,
                                                                                    false
                                                                                    ,
                                                                                    true
                                                                                    ,
                                                                                    true
                                                                                    ,
                                                                                    true
                                                                                    ,
                                                                                    false
                                                                                    ,
                                                                                    (obj) => null
                                                                                )
                                                                            ,
                                            (o) => DestinationPropertyMetadata,
                                                                            getter
                                                                            ,
                                                                            setter
                                                                            ,
                                                                            previousValueGetter
                                                                            ,
                                                                            previousValueSetter
                                                                        );

                    // Takes the finished destination descriptor as an argument, so it must be
                    // built after DestinationPropertyDescriptor; swapping the two blocks would
                    // pass null.
                    PreviousDestinationValuePropertyDescriptor = new PreviousValuePropertyDescriptor
                                                                    <
                                                                        AbstractAjaxEvent
                                                                    >
                                                                    (
                                                                        new PropertyDescriptorInfo
                                                                            (
                                                                                BridaNia.MetaModel.Enumerations.PropertyType.PreviousDestinationValue
                                                                                ,
                                                                                "PreviousDestinationValue"
                                                                                ,
                                                                                "PreviousDestinationValue"
                                                                                ,
                                                                                null
                                                                                ,
                                                                                null
                                                                                ,
                                                                                true
                                                                                ,
                                                                                false
                                                                                ,
                                                                                false
                                                                                ,
                                                                                false
                                                                                ,
                                                                                false
                                                                                ,
                                                                                false
                                                                                ,
                                                                                false
                                                                                ,
                                                                                (obj) => null
                                                                            )
                                            ,
                                        (o) => PreviousDestinationValuePropertyMetadata,
                                                                        previousValueGetter
                                                                        ,
                                                                        DestinationPropertyDescriptor
                                                                    );
                }
            }

            #region Constructors
            protected AbstractAjaxEvent(AbstractObject parent)
                : base(parent)
            {
                // Sets the empty placeholder so Arguments is non-null before any other code runs.
                _arguments = Collections.EmptyCollection<Argument>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructor from a key alone; it only sets up the empty Arguments placeholder.
            /// </summary>
            protected AbstractAjaxEvent(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
            }

            protected internal AbstractAjaxEvent(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent, key)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            #endregion Constructors

            #region IXmlSerializable and ISSSerializable Members

            /// <summary>
            /// Reads the fields in the order Serialize writes them: destination, then previous
            /// value, then arguments. Changing one order without the other would misread the
            /// stream.
            /// </summary>
            protected AbstractAjaxEvent(Undo.IUndoDeserializer reader): base(reader)
            {
                _arguments = Collections.EmptyCollection<Argument>();
                // Fields are filled directly, bypassing referer registration, named-reference
                // registration and undo records.
                reader.Read(out _destination);
                reader.Read(out _previousDestinationValue);
                reader.Read(out _arguments);
                // A null collection read from the stream falls back to the empty placeholder so
                // Arguments stays non-null.
                if (_arguments == null)
                    _arguments = Collections.EmptyCollection<Argument>();
            }

            /// <summary>
            /// Each field is written only when the writer asks for that metadata; the undo reader
            /// reads the same three in the same order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(DestinationPropertyMetadata))
                {
                    writer.Write(_destination);
                }
                if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata))
                {
                    writer.Write(_previousDestinationValue);
                }
                if (writer.ShouldSerialize(ArgumentsCollectionMetadata))
                {
                    writer.Write(Arguments);
                }
            }
            /// <summary>
            /// Raw field assignment during load, with no referer, registry or undo handling. Child
            /// arguments are loaded separately by InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                {
                    _destination = loader.LoadReference<IExecutableWebDestination>(this, DestinationPropertyMetadata);
                    _previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
                }
            }
            /// <summary>
            /// The reference is saved with both the destination and previous-value metadata, so the
            /// saver has both available for it.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DestinationPropertyMetadata))
                {
                    saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, _destination == null ? null : _destination.AsAbstractObject);
                }
                if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata))
                {
                    // A remembered name is written only when there is no live destination.
                    // Example: a restored destination with a stale previous value would write only
                    // the reference.
                    if (_previousDestinationValue != null)
                    {
                        if (_destination == null)
                            saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
                    }
                }
            }

            /// <summary>
            /// Arguments are loaded only when the loader accepts the Arguments collection metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ArgumentsCollectionMetadata))
                {
                    loader.LoadChildren(this, unchecked((BridaNia.Model.Implementation.CollectionIndex)((ushort)80)));
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ArgumentsCollectionMetadata))
                {
                    // Sorted by key so the saved order does not depend on insertion order; the
                    // count is passed alongside the sequence.
                    saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
                }
            }

            #endregion

            #region References Management

            /// <summary>
            /// Redirects the destination when the object it points to is replaced. If newObject is
            /// not an IExecutableWebDestination, the cast gives null and, with the
            /// ReferenceReplaced reason, the old object's name is kept as PreviousDestinationValue.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);

                // Compared as objects against the destination's abstract object, so only a
                // replacement of this exact target has any effect.
                if (_destination != null && (object)previousObject == _destination.AsAbstractObject)
                {
                    IExecutableWebDestination destinationAsReferedByName = (object)newObject as IExecutableWebDestination;
                    SetDestination(destinationAsReferedByName, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Clears the field directly, with no undo record, referer removal, remembered name or
            /// notification. The check above requires change tracking to be off for that.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                OwnerESpace.TrackChanges.MustBeFalse();

                if (_destination != null && (object)previousObject == _destination.AsAbstractObject)
                {
                    _destination = null;
                }
            }

            /// <summary>
            /// Yields the base references first and then the destination, if any. A broken
            /// reference held only as a remembered name is not included.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject toReturn in base.ReferedObjects)
                    {
                        yield return toReturn;
                    }

                    if (_destination != null)
                    {
                        yield return _destination.AsAbstractObject;
                    }
                }
            }

            #endregion

            #region IArgumentParametersConsumer<IInputParameter> Members

            /// <summary>
            /// No state is saved before argument synchronization; the null returned here is what
            /// OnAfterSynchronizeArguments receives.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                return null; // Nothing done.
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization)
            {
                // Nothing done
            }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
            {
                // Cast, not filtered; each argument is expected to implement the consumer's
                // argument interface.
                get { return Arguments.Cast<IArgument<IInputParameter>>(); }
            }

            /// <summary>
            /// The destination supplies the parameter list the arguments are matched against. When
            /// it is null there is no provider, and the remembered name is exposed below for that
            /// case.
            /// </summary>
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
            {
                get { return this.Destination; }
            }

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
            {
                get { return DestinationPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
            {
                get { return PreviousDestinationValue; }
            }

            /// <summary>
            /// A new argument is created with this event as its parent.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                return new Argument(this);
            }

            #endregion

            #region IInputParametersConsumer Members

            IInputParametersProvider IInputParametersConsumer.ParametersProvider
            {
                get { return this.Destination; }
            }
            #endregion

            #region IObjectWithPropertiesReferredByName Members

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return Rebind(renamedObj);
            }

            /// <summary>
            /// Tries to bind a broken reference again when an object is renamed. It returns false
            /// only when the renamed object's name matches the remembered name but cannot be used;
            /// with no remembered name, or a different name, it returns true and changes nothing.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool success = true;

                // Two names are compared: the object's own name against the remembered name, and
                // the name it has when referenced from here against the remembered reference name.
                string renamedObjNameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;

                // Case-insensitive. Example: remembered name "SaveOrder" matches a renamed object
                // called "saveorder".
                if (this.PreviousDestinationValue != null && PreviousDestinationValue.PreviousName.EqualsIgnoreCase(renamedObjName))
                {
                    IExecutableWebDestination renamedObjAsWebScreenAction = renamedObj as IExecutableWebDestination;
                    if (renamedObjAsWebScreenAction == null)
                    {
                        // Different Object found
                        success = false;
                    }
                    else if (this.PreviousDestinationValue.PreviousNameUsedInReference.EqualsIgnoreCase(renamedObjNameUsedInReference) && DestinationPropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj))
                    {
                        // Type successfully casted and object satisfy the optional property we are trying to resolve
                        this.Destination = renamedObjAsWebScreenAction;
                        // Setting Destination already clears the previous value, so this write
                        // finds the same value and does nothing.
                        this.PreviousDestinationValue = null;
                    }
                    else
                    {
                        // Object does not satisfy the property
                        success = false;
                    }
                }

                return success;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    return UnboundReferencesNames;
                }
            }

            /// <summary>
            /// Yields at most one name, and only while the destination is broken.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousDestinationValue != null)
                    {
                        yield return PreviousDestinationValue.PreviousName;
                    }
                }
            }

            #endregion

            #region Merge

            /// <summary>
            /// After a merge, raises a property update only for the properties the merge actually
            /// set, so unchanged ones stay quiet.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(DestinationPropertyMetadata))
                    OnPropertyUpdate(DestinationPropertyMetadata);
                if (wasSet(PreviousDestinationValuePropertyMetadata))
                    OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
            }

            /// <summary>
            /// Merges the previous value first and the destination second. Because a non-null
            /// destination clears the previous value, a resolved destination from the merge wins
            /// over a merged remembered name.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The foreign object of the match is expected to be the same event type; the cast
                // relies on that.
                AbstractAjaxEvent match = (AbstractAjaxEvent)Match.ForeignObject;

                if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
                }
                else
                {
                    // Adopts the foreign remembered name as it is, through the registry-aware
                    // setter but with the Merge reason.
                    this.SetPreviousDestinationValue(match.PreviousDestinationValue, SetReason.Merge);
                }

                if (Match.SkipProperty(DestinationPropertyMetadata))
                {
                    skippedProperties.Add(DestinationPropertyMetadata);
                }
                else
                {
                    IExecutableWebDestination matchDestinationOnProperty = match.Destination;
                    // Maps the foreign destination to its local counterpart in the match tree; a
                    // null foreign destination stays null.
                    IExecutableWebDestination copiedDestination = matchDestinationOnProperty == null ? null : (IExecutableWebDestination)MatchTree.ForeignToLocal(matchDestinationOnProperty.AsAbstractObject);
                    if (copiedDestination != null && copiedDestination.AsAbstractObject.IsZombie)
                    {
                        // treat zombie objects in the match tree as if they didn't exist
                        copiedDestination = null;
                    }
                    // The foreign event had a target with no usable local copy, so its name is
                    // kept as the remembered name. Example: a foreign destination "Submit" whose
                    // local copy is missing or a zombie leaves "Submit" remembered and the
                    // destination null.
                    if (copiedDestination == null && matchDestinationOnProperty != null)
                    {
                        var previousReferedObject = (IReferedByName)matchDestinationOnProperty;
                        PreviousDestinationValue = new PreviousValue(this, previousReferedObject);
                    }
                    // With the Merge reason, a null value here leaves the remembered name set just
                    // above untouched, and a non-null value clears it.
                    this.SetDestination(copiedDestination, SetReason.Merge);
                }
            }

            #endregion
        }
    }
}
