/*
 * Holds an event element's name, a reference to a handler action that takes no outputs, a
 * remembered name for a handler that was lost, and two child collections: Arguments and an ordered
 * Metadata sequence. Each property setter takes the write lock, records an undo step through the
 * static getter and setter delegates, updates side state and then raises a property update.
 * Changes to Handler move this element's referer entry between targets. When a handler is lost,
 * PreviousHandlerValue keeps its name registered with the owner space, so Rebind, merge and
 * refresh can relink it later. The rest of the file covers binary and XML load and save, child
 * collection plumbing, merging with a foreign copy, and the lazily built descriptor lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public sealed partial class ExtendedEvent : ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IParent<Argument>, IInputParametersConsumer
    {
        /// <summary>
        /// Public writes go through SetEventName, which normalises the value first. The binary and
        /// XML loaders and the undo setter delegate assign the field directly.
        /// </summary>
        private string _eventName;
        /// <summary>
        /// Every change made through SetHandler also moves this element's referer entry from the
        /// old target to the new one. The loaders, the undo delegate and CleanupReferences assign
        /// the field directly and skip that step.
        /// </summary>
        private IExecutableWebDestinationWithNoOutputs _handler;
        /// <summary>
        /// Name of a handler that could not be kept. SetHandler clears it whenever a non-null
        /// handler is assigned, and its own setter keeps the owner space's named-reference registry
        /// in step with it.
        /// </summary>
        private PreviousValue _previousHandlerValue;
        /// <summary>
        /// Starts as a shared empty placeholder. The first AddChild swaps it for a real collection
        /// through Initialize.
        /// </summary>
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache for Properties. It is built on first read and never reset afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// The three static lists are shared by every instance and back the JSON property lists.
        /// Only PropertyCollection builds its list under a lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region [Private synchronization] Properties

        /// <summary>
        /// Assigned once in the static constructor. Operations.CreateChangeField receives each pair
        /// so the undo layer can read the old field value and restore it later without going
        /// through the public setters.
        /// </summary>
        private readonly static Func<ExtendedEvent, string> _eventNameGetter;
        private readonly static Action<ExtendedEvent, string> _eventNameSetter;
        private readonly static Func<ExtendedEvent, ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs> _handlerGetter;
        private readonly static Action<ExtendedEvent, ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs> _handlerSetter;
        private readonly static Func<ExtendedEvent, PreviousValue> _previousHandlerValueGetter;
        private readonly static Action<ExtendedEvent, PreviousValue> _previousHandlerValueSetter;
        private readonly static Func<ExtendedEvent, ISSCollection<Argument>> _argumentsGetter;
        private readonly static Action<ExtendedEvent, ISSCollection<Argument>> _argumentsSetter;
        private readonly static Func<ExtendedEvent, ISSSequence<AbstractMetadata>> _metadataGetter;
        private readonly static Action<ExtendedEvent, ISSSequence<AbstractMetadata>> _metadataSetter;

        /// <summary>
        /// The value is normalised before the comparison, so inputs that differ only by newlines or
        /// empty-string form do not record an undo step.
        /// </summary>
        private void SetEventName(String value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            // The comparison runs on the normalised value, so a write that normalises to the
            // current name takes no lock, records no undo step and raises no update.
            if (_eventName != value)
            {
                // The lock is released in the finally block, so a failure while recording the
                // change or notifying listeners still frees it.
                EnterWriteLock();
                try
                {
                    // The change record is created while the field still holds the old name, so
                    // undo restores the value from before this call.
                    Operations.CreateChangeField<ExtendedEvent, String>(this, _eventNameGetter, _eventNameSetter, EventNamePropertyDescriptor.PropertyCSharpType);
                    _eventName = value;
                    // Listeners are notified only after the field holds the new value, so they
                    // read the updated name.
                    OnPropertyUpdate(EventNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the referer links in step with the handler. The new target gains this element as a
        /// referer and the old target loses it. The undo record is taken before the field changes.
        /// </summary>
        private void SetHandler(ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs value, SetReason reason)
        {
            // The test is identity, so assigning the current target again is a no-op with no undo
            // step and no referer churn.
            if (ReferenceEquals(_handler, value) == false)
            {
                EnterWriteLock();
                try
                {
                    // The old target is kept so its referer link can be removed and, when needed,
                    // its name cached after the field has been overwritten.
                    ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs ref_handler = _handler;
                    Operations.CreateChangeField<ExtendedEvent, ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs>(this, _handlerGetter, _handlerSetter, HandlerPropertyDescriptor.PropertyCSharpType);
                    _handler = value;
                    if (_handler != null)
                    {
                        ((IObject)_handler).AsAbstractObject.AddReferer(this);
                    }
                    // Old and new targets are different objects at this point, because of the
                    // identity check above, so the add and the remove never touch the same link.
                    if (ref_handler != null)
                    {
                        ((IObject)ref_handler).AsAbstractObject.RemoveReferer(this);
                    }
                    // The old name is remembered only when the handler is cleared because its
                    // target was replaced by a non-matching object, and only on a live element.
                    // Without this, Rebind could not restore the link by name later. Any non-null
                    // handler clears the remembered name.
                    if (value == null)
                    {
                        // For example, ReplaceReferences passing a replacement that is not an
                        // executable destination arrives here with a null value and reason
                        // ReferenceReplaced. A plain property change or a merge that clears the
                        // handler leaves any existing remembered name untouched.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                        // The PreviousValue is built from the old target. Rebind and
                        // ValidateProperties later read its PreviousName and
                        // PreviousNameUsedInReference.
                        IReferedByName toCache = ref_handler;
                            // The assignment goes through SetPreviousHandlerValue, which registers
                            // the name with the owner space and records its own undo step inside
                            // this change.
                            PreviousHandlerValue = new PreviousValue(this, toCache);
                        }
                    }
                    else
                    {
                        PreviousHandlerValue = null;
                    }
                    // Raised last, after the referer links and the remembered name are both
                    // consistent with the new target.
                    OnPropertyUpdate(HandlerPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The owner space registry must mirror the field. The old value is unregistered before the
        /// change and the new one is registered after it, so name lookups never see a stale entry.
        /// </summary>
        private void SetPreviousHandlerValue(PreviousValue value, SetReason reason)
        {
            if (ReferenceEquals(_previousHandlerValue, value) == false)
            {
                EnterWriteLock();
                try
                {
                    // A null on either side skips the matching registry call. First assignment
                    // therefore only registers, and clearing only unregisters.
                    if (_previousHandlerValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousHandlerValue);
                    }
                    // Recorded between the unregister and the field write, so undo restores the
                    // old value through the raw field delegate.
                    Operations.CreateChangeField<ExtendedEvent, PreviousValue>(this, _previousHandlerValueGetter, _previousHandlerValueSetter, PreviousHandlerValuePropertyDescriptor.PropertyCSharpType);
                    _previousHandlerValue = value;
                    if (_previousHandlerValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousHandlerValue);
                    }
                    OnPropertyUpdate(PreviousHandlerValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The public setter uses reason PropertyChanged. That reason only matters to SetHandler,
        /// and is passed through here for uniformity.
        /// </summary>
        public String EventName
        {
            get { return _eventName; }
            set { SetEventName(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Setting this property uses PropertyChanged, so clearing the handler here never caches a
        /// remembered name; only ReferenceReplaced does that.
        /// </summary>
        public ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs Handler
        {
            get { return _handler; }
            set { SetHandler(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// The private setter is still reached from the Handler descriptor's delegate, from Rebind,
        /// and from the refresh and merge code in this class.
        /// </summary>
        public PreviousValue PreviousHandlerValue 
        {
            get { return _previousHandlerValue; }
            private set { SetPreviousHandlerValue(value, SetReason.PropertyChanged); }
            
        }

        #endregion

        #region Name and Parent/Child relationship

        /// <summary>
        /// Falls back to the base name when EventName is empty, so the element never shows a blank
        /// name.
        /// </summary>
        public sealed override String Name
        {
            get
            {
                if (!EventName.IsEmpty())
                {
                    return EventName;
                }
                return base.Name;
            }
        }

        /// <summary>
        /// Casts the stored parent to the typed parent interface. A parent of any other type would
        /// make the cast throw.
        /// </summary>
        public ServiceStudio.Model.Interfaces.IParent<ExtendedEvent> Parent
        {
            get { return (ServiceStudio.Model.Interfaces.IParent<ExtendedEvent>)this.GetParent(); }
        }
        #endregion

        #region Execution

        /// <summary>
        /// Passes the typed parent together with this element, so the action can work on the
        /// relationship between them.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }
        #endregion

        #region Visitor

        /// <summary>
        /// Double dispatch: each of these three overrides calls the visitor overload typed for
        /// ExtendedEvent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion


        #region Properties
        /// <summary>
        /// Only EventName is yielded, because Name reads EventName and otherwise falls back to the
        /// base name.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return EventNamePropertyDescriptor;
            }
        }

        /// <summary>
        /// Built lazily once per instance and cached as an array.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Base descriptors come first, followed by EventName, Handler and
                    // PreviousHandlerValue in that order.
                    properties = base.Properties.Concat(
                        new PropertyDescriptor[]
                        {
                        EventNamePropertyDescriptor,
                        HandlerPropertyDescriptor,
                        PreviousHandlerValuePropertyDescriptor
                        }
                    ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive string equality. Any name that matches
        /// none of the three goes to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == EventNamePropertyDescriptor.Name)
                return EventNamePropertyDescriptor;
            if (name == HandlerPropertyDescriptor.Name)
                return HandlerPropertyDescriptor;
            if (name == PreviousHandlerValuePropertyDescriptor.Name)
                return PreviousHandlerValuePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Checks that a name is present and that its value is acceptable for the identifier
            // descriptor, after the base checks have run.
            EventNamePropertyDescriptor.ValidateMandatory(this, addMessage);
            EventNamePropertyDescriptor.ValidateValue(this, addMessage);
            // A remembered name with no handler means the reference is broken. The error reports
            // it using the name the reference last used.
            if (PreviousHandlerValue != null && PropertyIsUserVisible(HandlerPropertyDescriptor))
            {
                // Asserts that the handler is unset while a name is remembered. The message that
                // follows carries the handler's display name and the reference name last used.
                Handler.MustNotBeSet();
                addMessage(new VerifyMessage((IObject)this, HandlerPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, HandlerPropertyDescriptor.GetDisplayName(this), PreviousHandlerValue.PreviousNameUsedInReference));
            }
        }
        #endregion

        #region Collections

        #region Collections definitions

        #region Generated Code
        /// <summary>
        /// Describes the Arguments collection. The switch cases on (CollectionIndex)0x50 below
        /// refer to this same collection.
        /// </summary>
        public readonly static CollectionMetadata ArgumentsCollectionMetadata;

        /// <summary>
        /// Describes the Metadata sequence. The switch cases on (CollectionIndex)0x18e below refer
        /// to this same collection.
        /// </summary>
        public readonly static CollectionMetadata MetadataCollectionMetadata;

        #endregion

        #endregion

        #region Collections accessors

        #region Getters

        /// <summary>
        /// Type here is a generic parameter, not System.Type. typeof compares the type argument
        /// exactly, so a subclass of Argument matches no branch and falls through to the final
        /// check.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only Arguments can hold children of these interface types. Metadata is listed only
            // for IIntermediateObject.
            if (typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return ArgumentsCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return ArgumentsCollectionMetadata; yield break; }

            // Any other type falls through to a check and yields nothing.
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Returns the same sets as the method above for every type it lists, and ends with the
        /// same fallback check.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Argument)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return ArgumentsCollectionMetadata; yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ArgumentsCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) { yield return ArgumentsCollectionMetadata; yield break; }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The private setter records an undo step only when a different collection object is
        /// assigned. It takes no lock and raises no update; AddChild relies on it when it swaps in
        /// an initialised collection.
        /// </summary>
        public ISSCollection<Argument> Arguments
        {
            get { return _arguments; }
            private set
            {
                if (ReferenceEquals(_arguments, value) == false)
                {
                    Operations.CreateChangeField<ExtendedEvent, ISSCollection<Argument>>(this, _argumentsGetter, _argumentsSetter);
                    _arguments = value;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as Arguments: an undo record is made only on a real swap of the
        /// sequence object, with no notification.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (ReferenceEquals(_metadata, value) == false)
                {
                    Operations.CreateChangeField<ExtendedEvent, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion
        #endregion

        #region Resolve child objects
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var matchedObject = (ExtendedEvent)Match.ForeignObject;
            #region Generated Code
            // Skipped when the match excludes collection index 0x18e. A ChildMoved update is
            // raised only when MergeOrderWith returns true. Arguments has no order to merge.
            if (!(Match.SkipProperty((CollectionIndex)0x18e)) && this.Metadata != null && this.Metadata.MergeOrderWith(matchedObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
            #endregion
        }
        #endregion

        #region Child Collections
        /// <summary>
        /// Lists the base text resources collection first, then Arguments and Metadata. Code that
        /// walks all child collections sees them in this order.
        /// </summary>
        public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch(collectionIndex)
            {
            #region Generated Code
            case (CollectionIndex)0x50:
                // Arguments accepts only the exact Argument kind, and that kind must also allow
                // this element as its parent.
                return childKind == Argument.Kind.Instance && childKind.IsAllowedIn(this);
            case (CollectionIndex)0x18e:
                // Metadata accepts any kind derived from AbstractMetadataKind, under the same
                // parent check.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            #endregion
            default:
                break;
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field as it stands, which may be the shared empty placeholder.
        /// skipUnloadedObjects only matters to the base lookup.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch(collectionIndex)
            {
            #region Generated Code
            case (CollectionIndex)0x50:
                return _arguments;
            case (CollectionIndex)0x18e:
                return _metadata;
            #endregion
            default:
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// At load time the collections may already hold system-structure objects. These are
        /// carried into a new collection sized capacity plus the existing count. For example, 3
        /// system arguments plus a capacity of 5 gives a capacity of 8.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            switch(collectionIndex)
            {
            #region Generated Code
            case (CollectionIndex)0x50:
                // The expected read-only state of a placeholder collection depends on a feature
                // flag.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    // Before loading, the field should still be the placeholder that the
                    // constructors set.
                    _arguments.IsReadOnly.MustBeTrue();
                } else {
                    (_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // An empty placeholder is simply replaced by a collection sized to capacity.
                if (_arguments.IsEmpty())
                {
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                }
                else
                {
                    // Each carried-over argument must come from system structure; a user-created
                    // one fails this assertion.
                    _arguments.All(x => x.FromSystemStructure).MustBeTrue();
                    var previous = _arguments;
                    // The new collection is created before AddAll, so the earlier items are copied
                    // out of the old collection object into the new one.
                    _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + previous.Count);
                    _arguments.AddAll(previous);
                }
                break;
            // Follows the same steps as Arguments, but builds an ordered sequence for Metadata.
            case (CollectionIndex)0x18e:
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    _metadata.IsReadOnly.MustBeTrue();
                } else {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                    var previous = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previous.Count);
                    _metadata.AddAll(previous);
                }
                break;
            #endregion
            default:
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                break;
            }
        }

        /// <summary>
        /// Returns true for the shared placeholder as well as for an initialised collection with no
        /// items.
        /// </summary>
        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
            #region Generated Code
            case (CollectionIndex)0x50:
                return Arguments.IsEmpty();
            case (CollectionIndex)0x18e:
                return this.Metadata.IsEmpty();
            #endregion
            default:
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }
        #endregion

        #region IParent implementation

        /// <summary>
        /// The collection change runs inside DoModelChangeAffectingScopeCaches, with isLazyLoading
        /// passed through. The notifications run after that block has finished.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<Argument>.AddChild(Argument child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // Initialize swaps the shared empty placeholder for a real collection on the
                    // first add.
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    // AndCheckResult checks the Add result, so a rejected add fails at this point
                    // instead of being ignored.
                    Arguments.Add(child).AndCheckResult();
                }
            );
            // The after-add hook runs first, and the ChildCreated collection update runs second.
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<Argument>.RemoveChild(Argument child)
        {
            // Arguments are removed by value, so no position is looked up; -1 is passed on to
            // OnAfterChildRemoved.
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    Arguments.Remove(child).AndCheckResult();
                }
            );
            // On removal the collection update runs before the after-remove hook, the reverse of
            // the add order.
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated on Arguments. The original change metadata
        /// and its owner are passed along, so listeners can see where the change started.
        /// </summary>
        void ServiceStudio.Model.Interfaces.IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every argument belongs to the Arguments collection, so the child parameter is not
        /// inspected.
        /// </summary>
        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Argument>.GetChildCollectionMetadata(Argument child)
        {
            return ArgumentsCollectionMetadata;
        }

        ISSCollection<Argument> ServiceStudio.Model.Interfaces.IParent<Argument>.GetChildCollection(Argument child)
        {
            return Arguments;
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // As with Arguments, Initialize swaps the placeholder for a real sequence on
                    // the first add.
                    this.Metadata = this.Metadata.Initialize(this, MetadataCollectionMetadata);
                    this.Metadata.Add(child).AndCheckResult();
                }
            );
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the old
            // position.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    // Removes by the index taken above instead of by value, so that same index can
                    // be reported afterwards.
                    this.Metadata.RemoveAt(indexInParent);
                }
            );
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }
        /// <summary>
        /// Argument matches only its exact kind, while metadata matches any AbstractMetadataKind.
        /// Any other kind is handled by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind == Argument.Kind.Instance)
                return ArgumentsCollectionMetadata;
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// The base receives the parent as an abstract object. OnAfterInit runs under the write
        /// lock, after both collections hold their placeholders.
        /// </summary>
        public ExtendedEvent(IParent<ExtendedEvent> parent) : base(parent.AsAbstractObject)
        {
            _arguments = Collections.EmptyCollection<Argument>();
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
        /// Starts with shared empty collections, so an element with no children allocates nothing.
        /// </summary>
        private ExtendedEvent(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region Load
        /// <summary>
        /// The read order must match Serialize: name, handler, previous value, arguments, metadata.
        /// Null collections read back are replaced by the empty placeholders.
        /// </summary>
        public ExtendedEvent(IUndoDeserializer reader) : base(reader)
        {
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _eventName);
            reader.Read(out _handler);
            reader.Read(out _previousHandlerValue);
            reader.Read(out _arguments);
            if (_arguments == null) { _arguments = Collections.EmptyCollection<Argument>(); }
            reader.Read(out _metadata);
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }
        #endregion

        #endregion

        #region Serialization
        #region Serialize
        /// <summary>
        /// The base state is written first. Each field is written only when the writer's
        /// ShouldSerialize accepts its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(EventNamePropertyMetadata)) { writer.Write(_eventName); }
            // Handler is passed to the writer as ISSSerializable; a null handler is passed as
            // null.
            if (writer.ShouldSerialize(HandlerPropertyMetadata)) { writer.Write((ISSSerializable)_handler); }
            if (writer.ShouldSerialize(PreviousHandlerValuePropertyMetadata)) { writer.Write(_previousHandlerValue); }
            if (writer.ShouldSerialize(ArgumentsCollectionMetadata)) { writer.Write(Arguments); }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(Metadata); }
        }
        #endregion
        #region LoadPropertyAttributes

        /// <summary>
        /// Fields are assigned directly and bypass the setters: no undo record, no referer link and
        /// no named-reference registration are made here.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The remembered value is read even when a handler reference also loads.
            _eventName = loader.GetString(EventNamePropertyMetadata);
            _handler = loader.LoadReference<ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs>(this, HandlerPropertyMetadata);
            _previousHandlerValue = loader.GetPreviousValue(PreviousHandlerValuePropertyMetadata);
        }
        #endregion
        #region SavePropertyAttributes

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // EventName is written as an attribute only when the saver accepts its metadata for
            // this element.
            if (saver.ShouldSave(this, EventNamePropertyMetadata)) { saver.AddAttribute(EventNamePropertyMetadata, _eventName); }
            // The saver receives the previous-value metadata together with the reference so it can
            // record a name when the target is unresolved.
            if (saver.ShouldSave(this, HandlerPropertyMetadata)) { saver.SaveReference(this, HandlerPropertyMetadata, PreviousHandlerValuePropertyMetadata, _handler == null? null : ((IObject)_handler).AsAbstractObject); }
            // The remembered name is written only while the handler is unset. A live reference
            // makes it redundant.
            if (saver.ShouldSave(this, PreviousHandlerValuePropertyMetadata)) { if (_previousHandlerValue != null && _handler == null){ saver.AddAttribute(PreviousHandlerValuePropertyMetadata, _previousHandlerValue); }}
        }
        #endregion
        #region Children Load

        /// <summary>
        /// Children are loaded by collection index after the base children, Arguments first and
        /// Metadata second.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(ArgumentsCollectionMetadata)) { loader.LoadChildren(this, (CollectionIndex)0x50); }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) { loader.LoadChildren(this, (CollectionIndex)0x18e); }
        }
        #endregion
        #region Children save

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Arguments are saved in key order, so the XML output is stable regardless of
            // insertion order.
            if (saver.ShouldSave(this, ArgumentsCollectionMetadata)) { saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count); }
            // Metadata is saved in its own sequence order, unlike Arguments, because that order is
            // part of the model.
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) { saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count); }
        }
        #endregion

        #endregion

        #region Cache

        #region ScopeEntry

        /// <summary>
        /// Wraps this element in its own scope entry type under the given parent and context.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            return new ExtendedEventScopeEntry(parent, context, this);
        }
        #endregion

        #region ScopeCache
        /// <summary>
        /// Supplies the cache type that builds this element's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ExtendedEventScopeCache(this);
        }
        #endregion

        #endregion
        #region References
        #region Direct objects references

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // Acts only when the object being replaced is the current handler target; all other
            // replacements leave the handler alone.
            if (_handler != null && ReferenceEquals(previousObject, ((IObject)_handler).AsAbstractObject))
            {
                // The as cast yields null when the new object is not an executable destination.
                // SetHandler then clears the handler and caches its old name, because the reason
                // is ReferenceReplaced.
                var toReplace = newObject as ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs;
                this.SetHandler(toReplace, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Must run with change tracking off. The field is cleared directly, skipping undo
            // records and referer bookkeeping.
            OwnerESpace.TrackChanges.MustBeFalse();
            // Compares identity against the handler's abstract object, the same test
            // ReplaceReferences uses.
            if (_handler != null && ReferenceEquals(previousObject, ((IObject)_handler).AsAbstractObject))
            {
                _handler = null;
            }
        }
        #endregion

        #region ReferedObjects

        /// <summary>
        /// Yields the base references first, then the handler target when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var obj in base.ReferedObjects)
                {
                    yield return obj;
                }
                if (_handler != null) yield return ((IObject)_handler).AsAbstractObject;
            }
        }
        #endregion
        #endregion

        #region Interfaces implementations
        #region Generated Code
        #region IArgumentParametersConsumer
        /// <summary>
        /// Argument synchronization keeps no state here: the before hook returns null and the after
        /// hook ignores what it receives.
        /// </summary>
        object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() { return null; }
        void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }
        IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
        {
            get { return Arguments.Cast<IArgument<IInputParameter>>(); }
        }

        /// <summary>
        /// The handler serves as the parameters provider; with no handler set this returns null.
        /// </summary>
        IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
        {
            get
            {
                return this.Handler;
            }
        }
        PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor
        {
            get
            {
                return HandlerPropertyDescriptor;
            }
        }

        /// <summary>
        /// Exposes the remembered handler name through the argument-consumer interface.
        /// </summary>
        PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
        {
            get
            {
                return PreviousHandlerValue;
            }
        }

        /// <summary>
        /// The new argument is constructed with this element as its parent.
        /// </summary>
        IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
        {
            return new Argument(this);
        }
        #endregion
        #region IInputParametersConsumer
        IInputParametersProvider IInputParametersConsumer.ParametersProvider
        {
            get
            {
                return this.Handler;
            }
        }
        #endregion
        #region IObjectWithPropertiesReferedByName

        /// <summary>
        /// Relinks a broken handler once an object with the remembered name appears. Names are
        /// compared case-insensitively. The method returns false when the object has the wrong
        /// type, used a different reference name, or fails validation. An object whose name does
        /// not match leaves the element unchanged and still returns true.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            var result = true;
                    // Both names are read from the candidate object before the checks below use
                    // them.
                    var referenceName = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                    var newName = ((IObject)renamedObj).AsAbstractObject.Name;

            // For example, with a remembered name of Save, an object named save of the right type
            // enters this block, while an object named Load skips it and the method returns true
            // with no change.
            if (PreviousHandlerValue != null && newName.EqualsIgnoreCase(PreviousHandlerValue.PreviousName))
            {
                var casted_renamedObj = renamedObj as IExecutableWebDestinationWithNoOutputs;
                // A name match on an object of the wrong type reports failure rather than being
                // ignored.
                if (casted_renamedObj == null)
                {
                    result = false;
                }
                else if (referenceName.EqualsIgnoreCase(PreviousHandlerValue.PreviousNameUsedInReference) && (HandlerPropertyDescriptor.IsValid(this, renamedObj)) && IsValidValueForPropertyRebind(HandlerPropertyDescriptor, renamedObj))
                {
                    // SetHandler with a non-null value already clears PreviousHandlerValue, so the
                    // next line finds the value already null and does nothing.
                    Handler = casted_renamedObj;
                    PreviousHandlerValue = null;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
                        // Yields at most one name: the remembered handler name, when there is one.
                        if (PreviousHandlerValue != null)
                        {
                yield return PreviousHandlerValue.PreviousName;
                        }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Model features usages
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Marks the elements-metadata feature as used when any metadata child's kind has no
            // feature or a different one.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                // Called once with a null descriptor, however many metadata children qualify.
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        #region Merge
        #region Properties and children merge

        /// <summary>
        /// The base events fire first. After that, an update is raised for each of the three
        /// properties that the merge reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(EventNamePropertyMetadata)) { OnPropertyUpdate(EventNamePropertyMetadata); }
            if (wasSet(HandlerPropertyMetadata)) { OnPropertyUpdate(HandlerPropertyMetadata); }
            if (wasSet(PreviousHandlerValuePropertyMetadata)) { OnPropertyUpdate(PreviousHandlerValuePropertyMetadata); }
        }

        /// <summary>
        /// The previous value is merged before Handler. A non-null handler set afterwards clears it
        /// again, so the final state stays consistent.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var matchedObject = (ExtendedEvent)Match.ForeignObject;
            {
                // A skipped property is added to skippedProperties for the caller, and its local
                // value stays as it is.
                if (Match.SkipProperty(PreviousHandlerValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousHandlerValuePropertyMetadata);
                }
                else
                {
                    // Calls the setter directly with reason Merge, so the owner space registration
                    // follows the foreign value.
                    SetPreviousHandlerValue(matchedObject.PreviousHandlerValue, SetReason.Merge);
                }
            }
            {
                if (Match.SkipProperty(EventNamePropertyMetadata))
                {
                    skippedProperties.Add(EventNamePropertyMetadata);
                }
                else
                {
                    SetEventName(matchedObject.EventName, SetReason.Merge);
                }
            }
            {
                if (Match.SkipProperty(HandlerPropertyMetadata))
                {
                    skippedProperties.Add(HandlerPropertyMetadata);
                }
                else
                {
                    // The foreign target is mapped to its local counterpart through MatchTree.
                    var foreignValue = matchedObject.Handler;
                    // A foreign handler that maps to no local object, or to a deleted one, is
                    // replaced by its remembered name so it can be rebound later.
                    var localValue = foreignValue == null? null : (IExecutableWebDestinationWithNoOutputs)MatchTree.ForeignToLocal(((IObject)foreignValue).AsAbstractObject);
                    // A counterpart that is a zombie is treated as having no local match at all.
                    if (localValue != null && ((IObject)localValue).AsAbstractObject.IsZombie)
                    {
                        localValue = null;
                    }

                    // For example, when the foreign event points to an action with no local
                    // counterpart, localValue is null and foreignValue is not, so the name is
                    // cached. SetHandler(null, Merge) then neither caches nor clears a name.
                    if (localValue == null && foreignValue != null)
                    {
                        IReferedByName toCache = foreignValue;
                        PreviousHandlerValue = new PreviousValue(this, toCache);
                    }


                    // When localValue is the same object as the current handler, this is a no-op,
                    // and the remembered value merged above stays in place.
                    SetHandler(localValue, SetReason.Merge);
                }
            }
        }
        #endregion
        #endregion

        #region Tracking
        #region Refresh
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            // A changed handler changes the expected inputs, so the arguments are resynchronized
            // to match its parameters.
            if (wasSet(HandlerPropertyMetadata))
            {
                // Synchronization runs before remembered names are resolved, so it uses the
                // handler as it was set.
                ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
            }
            #region Generated Code
            // After import or merge, a remembered name is resolved again. An invalid or missing
            // handler is looked up by that name. On success the name is dropped; otherwise it is
            // registered so a later rename can rebind it.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Zombie elements are skipped, matching SetHandler, which also caches names only
                // for live elements.
                if (this.PreviousHandlerValue != null && (!this.IsZombie))
                {
                    if (this.Handler != null)
                    {
                        // A handler that fails the descriptor's validity check is treated like a
                        // missing one and looked up again by name.
                        if (!HandlerPropertyDescriptor.IsValid(this, this.Handler))
                        {
                            // Setting Handler here uses PropertyChanged, so a null result does not
                            // overwrite the remembered name.
                            this.Handler = HandlerPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousHandlerValue);
                            if (this.Handler == null)
                            {
                                // The remembered value has not changed, so its setter would do
                                // nothing; the registration is made explicitly here so that a
                                // later rename can rebind it.
                                OwnerESpace.RegisterNamedReference(this, this.PreviousHandlerValue);
                            }
                            else
                            {
                                this.PreviousHandlerValue = null;
                            }

                        }
                        else
                        {
                            // A valid handler makes the remembered name redundant, so it is
                            // dropped.
                            this.PreviousHandlerValue = null;
                        }
                    }
                    else
                    {
                        // A missing handler gets the same lookup by the remembered name.
                        this.Handler = HandlerPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousHandlerValue);
                        if (this.Handler == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, this.PreviousHandlerValue);
                        }
                        else
                        {
                            this.PreviousHandlerValue = null;
                        }
                    }
                }
            }
            // Runs for the same two reasons, after the remembered name has been resolved or
            // registered.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Lets the descriptor coerce the handler value while keeping the remembered value
                // in place.
                HandlerPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
            #endregion
        }
        #endregion
        #endregion

        #region JSON
        #region SpecifPropertyCollection

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // The JSON list holds EventName, Handler and the two child collections by
                    // index; PreviousHandlerValue is not in it.
                    specificProperties = new List<IPropertyDescriptor>
                    {
            EventNamePropertyDescriptor, HandlerPropertyDescriptor, new ChildrenWrapperPropertyDescriptor((CollectionIndex)0x50, "Arguments"), new ChildrenWrapperPropertyDescriptor((CollectionIndex)0x18e, "Metadata")
                    };
                }

                return specificProperties;
            }
        }
        #endregion
        #region PropertyCollection

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type because the cached lists are built lazily and can be reached
                // from several threads.
                lock (typeof(ExtendedEvent))
                {
                    // inheritedProperties stays empty, so the combined list is the specific list
                    // after CustomizePropertiesOrder has reordered it.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();

                        // Inherited entries are added before the specific ones, and the order is
                        // then customised once.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // The reordering happens once, when the list is first built; later reads
                        // reuse the stored order.
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    // Every caller and every instance receives the same list object.
                    return propertyCollection;
                }
            }
        }
        #endregion
        #endregion

    }
}
