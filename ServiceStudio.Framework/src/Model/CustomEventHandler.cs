/*
 * Models a handler that binds a custom event of a web block instance to a destination, and owns
 * child collections of argument values and metadata. The Event and Handler references change
 * through setters that record the field change, move referer links, and keep a PreviousValue with
 * the old name when a reference is lost. That saved name is later used to resolve the reference
 * again by name, to rebind it when an object is renamed, or to report it during verification.
 * Changing Event invalidates the scope cache that exposes the event's input parameters. A Handler
 * that was set in a refresh triggers synchronization of Arguments with the handler's input
 * parameters. Binary, XML, merge and reference-replacement paths all read and write the same four
 * fields and two child collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using BridaNia.Model.UI;
using BridaNia.ObjectKeys;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.Undo;
using ServiceStudio.Merge;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using IWidget = ServiceStudio.Model.Interfaces.IWidget;

namespace ServiceStudio.Model {
    /// <summary>
    /// Plays two roles at once. As an argument, the event is the parameter and the handler is the
    /// value (see the IArgument members). As an input-parameters consumer, the handler is the
    /// provider. Both roles share the Handler field and HandlerPropertyDescriptor, so a change to
    /// the handler is seen by both.
    /// </summary>
    public sealed class CustomEventHandler : AbstractObject, BridaNia.Model.UI.IEventHandler, ServiceStudio.Model.Interfaces.ICustomEventHandler, IParent<AbstractMetadata>, IParent<Argument>, IArgument<ICustomEvent>, IInputParametersConsumer, IIntermediateObject, IObjectWithDestinationProperty {

        #region Static Fields

        /// <summary>
        /// These getter/setter pairs are handed to Operations.CreateChangeField, so a recorded
        /// change reads and writes the backing field directly. The lambdas touch only the field and
        /// bypass the property setters with their referer, previous-value and notification side
        /// effects.
        /// </summary>
        private static readonly Func<CustomEventHandler, ICustomEvent> _eventGetter = obj => obj._event;
        private static readonly Action<CustomEventHandler, ICustomEvent> _eventSetter = (obj, val) => obj._event = val;
        private static readonly Func<CustomEventHandler, PreviousValue> _previousEventValueGetter = obj => obj._previousEventValue;
        private static readonly Action<CustomEventHandler, PreviousValue> _previousEventValueSetter = (obj, val) => obj._previousEventValue = val;
        private static readonly Func<CustomEventHandler, IDestination> _handlerGetter = obj => obj._handler;
        private static readonly Action<CustomEventHandler, IDestination> _handlerSetter = (obj, val) => obj._handler = val;
        private static readonly Func<CustomEventHandler, PreviousValue> _previousHandlerValueGetter = obj => obj._previousHandlerValue;
        private static readonly Action<CustomEventHandler, PreviousValue> _previousHandlerValueSetter = (obj, val) => obj._previousHandlerValue = val;

        /// <summary>
        /// PropertyMetadata instances identify each property in wasSet, ShouldSerialize,
        /// ShouldSave, merge skip checks and OnPropertyUpdate. InnerOnPropertyUpdate compares them
        /// by reference, so every path must use these shared static objects.
        /// </summary>
        public static readonly PropertyMetadata EventPropertyMetadata = new PropertyMetadata("Event", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousEventValuePropertyMetadata = new PropertyMetadata("PreviousEventValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata HandlerPropertyMetadata = new PropertyMetadata("Handler", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        public static readonly PropertyMetadata PreviousHandlerValuePropertyMetadata = new PropertyMetadata("PreviousHandlerValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        private static readonly Func<CustomEventHandler, ISSCollection<Argument>> _argumentsGetter = obj => obj._arguments;
        private static readonly Action<CustomEventHandler, ISSCollection<Argument>> _argumentsSetter = (obj, val) => obj._arguments = val;
        private static readonly Func<CustomEventHandler, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<CustomEventHandler, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Collection metadata for the two child collections. Each is passed when the real
        /// collection is created, in every collection-update notification, and in serialization and
        /// merge checks.
        /// </summary>
        public static readonly CollectionMetadata ArgumentsCollectionMetadata = new CollectionMetadata(CollectionIndex.Arguments, null, false, false, false, false, false, false, false, null, "All", false, typeof(Argument.Kind), false, false, false, false, false, false, false, true, false, false);
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// The Event descriptor reads and writes through the public Event property, so edits made
        /// through it run SetEvent with all its bookkeeping. It also reaches PreviousEventValue,
        /// whose setter is private but callable from this lambda because the lambda sits inside the
        /// class.
        /// </summary>
        public static readonly ReferedByNamePropertyDescriptor<CustomEventHandler, ICustomEvent> EventPropertyDescriptor = new ReferedByNamePropertyDescriptor<CustomEventHandler, ICustomEvent>(
            new PropertyDescriptorInfo(PropertyType.Reference, "Event", "Event", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => EventPropertyMetadata,
            obj => obj.Event,
            (obj, val) => obj.Event = val,
            obj => obj.PreviousEventValue,
            (obj, val) => obj.PreviousEventValue = val);

        /// <summary>
        /// Each previous-value descriptor is tied to the reference descriptor it shadows, which is
        /// passed as its last argument.
        /// </summary>
        public static readonly PreviousValuePropertyDescriptor<CustomEventHandler> PreviousEventValuePropertyDescriptor = new PreviousValuePropertyDescriptor<CustomEventHandler>(
            new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousEventValue", "PreviousEventValue", null, null, true, false, false, false, false, false, false, obj => null, null),
            o => PreviousEventValuePropertyMetadata,
            obj => obj.PreviousEventValue,
            EventPropertyDescriptor);

        /// <summary>
        /// Handler uses a destination-aware descriptor. The same instance is returned as
        /// DestinationProperty, ValuePropertyDescriptor, ParametersProviderPropertyDescriptor, and
        /// the Kind's default and navigation property, so all of these roles point at one property.
        /// </summary>
        public static readonly DestinationPropertyDescriptor<CustomEventHandler, IDestination> HandlerPropertyDescriptor = new DestinationPropertyDescriptor<CustomEventHandler, IDestination>(
            new PropertyDescriptorInfo(PropertyType.Reference, "Handler", "Handler", "ServiceStudio.Framework/Images/WebBlockEvent.ico", null, false, false, false, true, true, true, false, obj => null, null),
            o => HandlerPropertyMetadata,
            obj => obj.Handler,
            (obj, val) => obj.Handler = val,
            obj => obj.PreviousHandlerValue,
            (obj, val) => obj.PreviousHandlerValue = val);

        public static readonly PreviousValuePropertyDescriptor<CustomEventHandler> PreviousHandlerValuePropertyDescriptor = new PreviousValuePropertyDescriptor<CustomEventHandler>(
            new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousHandlerValue", "PreviousHandlerValue", null, null, true, false, false, false, false, false, false, obj => null, null),
            o => PreviousHandlerValuePropertyMetadata,
            obj => obj.PreviousHandlerValue,
            HandlerPropertyDescriptor);

        /// <summary>
        /// These per-type caches are built on first use and shared by all instances. Properties and
        /// SpecificPropertyCollection fill theirs with a null check. PropertyCollection fills its
        /// list under a lock on the type.
        /// </summary>
        private static PropertyDescriptor[] properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;

        #endregion

        #region Instance Fields

        /// <summary>
        /// Event and Handler reference other model objects. Each is paired with a PreviousValue
        /// that holds the name of a reference that was lost. In most states at most one of each
        /// pair is meaningful: a non-null reference set through its setter clears its previous
        /// value.
        /// </summary>
        private ICustomEvent _event;
        private PreviousValue _previousEventValue;
        private IDestination _handler;
        private PreviousValue _previousHandlerValue;
        /// <summary>
        /// Both collections start empty. InitializeCollectionDuringLoad expects this initial
        /// instance to be read-only and swaps it for a writable one. AddChild calls Initialize and
        /// assigns the result back before adding.
        /// </summary>
        private ISSCollection<Argument> _arguments = Collections.EmptyCollection<Argument>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        #endregion

        #region IEventHandler

        /// <summary>
        /// Exposes Event through the BridaNia API. The direct cast throws InvalidCastException if
        /// Event is set but does not implement IBlockEventSignature. A null Event passes through as
        /// null.
        /// </summary>
        BridaNia.Model.UI.IBlockEventSignature BridaNia.Model.UI.IEventHandler.Event {
            get { return (BridaNia.Model.UI.IBlockEventSignature)Event; }
        }

        BridaNia.Model.IObjectSignature BridaNia.Model.UI.IEventHandler.Handler {
            get { return Handler; }
            // Converts the API value with TryCast, passing the property name. The result then goes
            // through the normal Handler setter with all its bookkeeping.
            set { Handler = this.TryCast<IDestination>(value, "Handler"); }
        }

        IEnumerable<string> BridaNia.Model.UI.IEventHandler.TextResourcesIds {
            get { return this.GetTextResourcesIds(); }
        }

        IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.IEventHandler.Arguments {
            // Only arguments that also implement the API IArgument interface are exposed; OfType
            // drops the rest.
            get { return Arguments.OfType<BridaNia.Model.IArgument>(); }
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IEventHandler.Metadata {
            // The wrapper gets a lambda rather than the collection itself. Each access therefore
            // reads the current Metadata field, even after the initial empty collection has been
            // replaced.
            get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }

        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IEventHandler.TextResources {
            get {
                // Falls back to an empty sequence when there is no text resources object, so API
                // callers never receive null here.
                return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        T BridaNia.Model.UI.IEventHandler.CreateMetadata<T>(string name, string managedBy) {
            // New metadata is created through the model factory with this object as parent; the
            // key argument is passed as null.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// Converts the API culture enumeration to a CultureInfo before delegating to the shared
        /// translation helper.
        /// </summary>
        void BridaNia.Model.UI.IEventHandler.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.IEventHandler.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        /// <summary>
        /// Every property of this object is grouped under "Events", whatever descriptor is asked
        /// about.
        /// </summary>
        internal override string GetPropertyGroupOverride(PropertyDescriptor prop) {
            return "Events";
        }

        #region IIntermediateObject Members

        /// <summary>
        /// Always reports that this intermediate object contributes properties, whether or not
        /// hidden properties are forced visible.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties) {
            return true;
        }

        #endregion

        #region IObjectWithDestinationProperty Members

        /// <summary>
        /// Accepts a destination only if three things hold: it is an executable web destination,
        /// its parent is the same object as the Owner of the widget this handler belongs to, and an
        /// Event is already bound. A destination with a different parent is rejected even when
        /// Event is set. Parent must be an IWidget, or the cast throws.
        /// </summary>
        bool IObjectWithDestinationProperty.IsValidDestination(IDestination destination) {
            var destinationAbstract = destination as IExecutableWebDestination;
            if((destinationAbstract == null) || ((object)((IWidget)Parent).Owner != (object)((IObject)destinationAbstract).AsAbstractObject.GetParent())) {
                return false;
            }

            if(Event == null) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For this object a destination is never reported as disconnected.
        /// </summary>
        bool IObjectWithDestinationProperty.IsDisconnected(IDestination destination) {
            return false;
        }

        IDestinationPropertyDescriptor IObjectWithDestinationProperty.DestinationProperty {
            get { return HandlerPropertyDescriptor; }
        }

        #endregion

        #region IArgument<ICustomEvent> Members

        /// <summary>
        /// Shared argument helpers see this handler as an argument whose parameter is the Event.
        /// These include ArgumentUtils, VerifyUnusedArgument and GetArgumentMergeId. Their reads
        /// and writes go through the public Event and previous-value properties.
        /// </summary>
        ICustomEvent IArgument<ICustomEvent>.Parameter {
            get { return Event; }
            set { Event = value; }
        }

        PreviousValue IArgument<ICustomEvent>.PreviousParameterValue {
            get { return PreviousEventValue; }
            set { PreviousEventValue = value; }
        }

        PropertyDescriptor IArgument<ICustomEvent>.ValuePropertyDescriptor {
            get { return HandlerPropertyDescriptor; }
        }

        /// <summary>
        /// Invalidates the cached verification result of the Handler object itself, not of this
        /// handler.
        /// </summary>
        void IArgument<ICustomEvent>.InvalidateValueVerifyCache() {
            Handler.AsAbstractObject.InvalidateSelfVerifyCache();
        }

        /// <summary>
        /// The value counts as empty whenever no Handler is set, whether or not a previous handler
        /// name is kept.
        /// </summary>
        bool IArgument<ICustomEvent>.ValueIsEmpty {
            get { return Handler == null; }
        }

        VerifyMessageId IArgument<ICustomEvent>.MessageIdIfUnused {
            get { return VerifyMessageId.UnusedEventHandler; }
        }

        #endregion

        #region IObjectThatCanBeUnused

        /// <summary>
        /// An object without an Event is unused. RefreshState uses this, together with a cleared
        /// Handler, to decide on deletion. SkipChildrenValidation skips child validation in the
        /// same case.
        /// </summary>
        public bool IsUnused {
            get { return Event == null; }
        }

        #endregion

        /// <summary>
        /// The merge identity is computed by the shared argument helper for ICustomEvent arguments,
        /// the same way as for other argument types.
        /// </summary>
        protected override MergeId InnerGetMergeId() {
            return this.GetArgumentMergeId<ICustomEvent>();
        }

        /// <summary>
        /// Runs the base refresh first. If the Handler property is reported as set, Handler ended
        /// up null and no Event is bound, the object deletes itself. The early return skips the
        /// argument refresh for a deleted object. Otherwise ArgumentUtils refreshes it, with flags
        /// telling whether Event and its previous value were set.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if(wasSet(HandlerPropertyMetadata) && Handler == null		    // The handler might have been deleted
            && IsUnused) {
                Delete();
                return;
            }

            ArgumentUtils.ArgumentRefreshState<ICustomEvent>(this, reason, wasSet(EventPropertyMetadata), wasSet(PreviousEventValuePropertyMetadata));
        }

        /// <summary>
        /// Lets the shared argument helper react to the deletion after the base class has run its
        /// own pre-delete steps.
        /// </summary>
        protected override void OnStartingToDelete() {
            base.OnStartingToDelete();

            ArgumentUtils.OnArgumentStartingToDelete<ICustomEvent>(this);
        }

        /// <summary>
        /// If the shared unused-argument check returns true, verification stops there. The
        /// handler's display name is passed lazily, and may be null, for that check's message.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            if(this.VerifyUnusedArgument<ICustomEvent>(addMessage, () => Handler?.AsAbstractObject?.DisplayName)) {
                return;
            }

            base.InnerVerify(addMessage);

            // Every message below is attached to the Handler property descriptor, so it points at
            // the handler field rather than the event.
            Action<VerifyMessageId, IEnumerable<string>> addMessageAux = (id, additionalMsgParams) => addMessage(new VerifyMessage(this, HandlerPropertyDescriptor, id, additionalMsgParams.ToArray()));

            var eventDisplayName = Event.AsAbstractObject.DisplayName;
            // A missing handler is an error only for a mandatory event. If a previous handler name
            // is kept, the message carries three names: the property display name, the event's
            // display name and the lost handler's previous name. Otherwise a shorter message names
            // only the event.
            if(Handler == null && Event.IsMandatory) {
                if(PreviousHandlerValue != null) {
                    addMessageAux(VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious,
                                    HandlerPropertyDescriptor.GetDisplayName(this).ToEnumerable().Concat(eventDisplayName).Concat(PreviousHandlerValue.PreviousName)
                                  );
                } else {
                    addMessageAux(VerifyMessageId.EventHandlerRequiredAction, eventDisplayName.ToEnumerable());
                }
            }
        }

        /// <summary>
        /// Event is read-only for property editing in every state. All other properties follow the
        /// base rules.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop) {
            return ReferenceEquals(prop, EventPropertyDescriptor) || base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Handler is optional when no Event is bound or when the event is not mandatory. For
        /// example, Event.IsMandatory false makes an empty Handler acceptable. This is the same
        /// condition under which InnerVerify raises no missing-handler message.
        /// </summary>
        internal override bool PropertyIsOptional(PropertyDescriptor prop) {
            if(ReferenceEquals(prop, HandlerPropertyDescriptor)) {
                return Event == null || !Event.IsMandatory;
            } else {
                return base.PropertyIsOptional(prop);
            }
        }

        /// <summary>
        /// Reacts only to Event updates. The top-level scope cache lists the event's input
        /// parameters (see CustomEventHandlerScopeCache), so it is invalidated. Every argument
        /// whose value is a ParsedExpression is then rebound with null, because names in it may
        /// have pointed at the old event's parameters.
        /// </summary>
        protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
            base.InnerOnPropertyUpdate(metadata);
            if(ReferenceEquals(metadata, EventPropertyMetadata)) {
                InvalidateTopLevelScopeEntriesCaches();
                Arguments.Select(arg => arg.Value).OfType<ParsedExpression>().Apply(exp => exp.Rebind(null));
            }
        }

        #region AbstractObject Members

        /// <summary>
        /// Both kind accessors return the same single Kind instance.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return Kind.Instance; }
        }

        #endregion

        #region IIntermediateObject Members

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind {
            get { return Kind.Instance; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Setting the same reference again does nothing. Otherwise, under the write lock, it
        /// records the field change while the field still holds the old value and stores the new
        /// one. It then adds this object as referer of the new event, removes it from the old one,
        /// updates the previous value, and raises the property update last.
        /// </summary>
        private void SetEvent(ICustomEvent value, SetReason reason) {
            if(!ReferenceEquals(_event, value)) {
                EnterWriteLock();
                try {
                    var previousValue = _event;
                    Operations.CreateChangeField(this, _eventGetter, _eventSetter, EventPropertyDescriptor.PropertyCSharpType);
                    _event = value;
                    if(_event != null) {
                        _event.AsAbstractObject.AddReferer(this);
                    }
                    if(previousValue != null) {
                       previousValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // Update previous value
                    if(value == null) {
                        // Only a reference replacement that clears Event on a live object stores
                        // the old event's name. Setting null through the property or by merge
                        // leaves any previous value as it is, and any non-null value clears it.
                        // Example: ReplaceReferences with a non-event replacement passes null and
                        // ReferenceReplaced, so the old event's name is kept in
                        // PreviousEventValue.
                        if(reason == SetReason.ReferenceReplaced
                        && !IsZombie) {
                            // previousValue is not null here. ReferenceReplaced comes only from
                            // ReplaceReferences, which first matches a non-null current field, and
                            // the reference check above rules out setting null over null.
                            var namedRef = (IReferedByName)previousValue;
                            PreviousEventValue = new PreviousValue(this, namedRef);
                        }
                    } else {
                        PreviousEventValue = null;
                    }

                    // Raised inside the write lock, after both the field and its previous value
                    // hold their final values.
                    OnPropertyUpdate(EventPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Public writes always use PropertyChanged, so assigning through this property never
        /// creates a previous value; it can only clear one.
        /// </summary>
        public ICustomEvent Event {
            get { return _event; }
            set { SetEvent(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Changes only the remembered name for Event. Unlike the handler version, it does not
        /// register or unregister a named reference with the eSpace.
        /// </summary>
        private void SetPreviousEventValue(PreviousValue value, SetReason reason) {
            if(!ReferenceEquals(_previousEventValue, value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _previousEventValueGetter, _previousEventValueSetter, PreviousEventValuePropertyDescriptor.PropertyCSharpType);
                    _previousEventValue = value;
                    OnPropertyUpdate(PreviousEventValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public PreviousValue PreviousEventValue {
            get { return _previousEventValue; }
            private set {
                SetPreviousEventValue(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Mirrors SetEvent for the Handler reference, with the same equal-reference no-op, change
        /// record, referer move and previous-value rules. A non-null handler clears
        /// PreviousHandlerValue, and that setter unregisters the old named reference.
        /// </summary>
        private void SetHandler(IDestination value, SetReason reason) {
            if(!ReferenceEquals(_handler, value)) {
                EnterWriteLock();
                try {
                    var previousValue = _handler;
                    Operations.CreateChangeField(this, _handlerGetter, _handlerSetter, HandlerPropertyDescriptor.PropertyCSharpType);
                    _handler = value;
                    if(_handler != null) {
                        _handler.AsAbstractObject.AddReferer(this);
                    }
                    if(previousValue != null) {
                       previousValue.AsAbstractObject.RemoveReferer(this);
                    }

                    // Update previous value
                    if(value == null) {
                        if(reason == SetReason.ReferenceReplaced
                        && !IsZombie) {
                            var namedRef = (IReferedByName)previousValue;
                            PreviousHandlerValue = new PreviousValue(this, namedRef);
                        }
                    } else {
                        PreviousHandlerValue = null;
                    }

                    OnPropertyUpdate(HandlerPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public IDestination Handler {
            get { return _handler; }
            set { SetHandler(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Keeps the eSpace's named-reference registrations in step with the field. The old
        /// previous value is unregistered before the field changes, and the new one is registered
        /// afterwards. Assigning null therefore only unregisters.
        /// </summary>
        private void SetPreviousHandlerValue(PreviousValue value, SetReason reason) {
            if(!ReferenceEquals(_previousHandlerValue, value)) {
                EnterWriteLock();
                try {
                    if(_previousHandlerValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousHandlerValue);
                    }
                    Operations.CreateChangeField(this, _previousHandlerValueGetter, _previousHandlerValueSetter, PreviousHandlerValuePropertyDescriptor.PropertyCSharpType);
                    _previousHandlerValue = value;
                    if(_previousHandlerValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousHandlerValue);
                    }
                    OnPropertyUpdate(PreviousHandlerValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The setter is private. Within the class it is changed by SetHandler, Rebind, merge and
        /// refresh.
        /// </summary>
        public PreviousValue PreviousHandlerValue {
            get { return _previousHandlerValue; }
            private set {
                SetPreviousHandlerValue(value, SetReason.PropertyChanged);
            }
        }


        #endregion

        /// <summary>
        /// Children are not validated while no Event is bound, in addition to any reason the base
        /// class has.
        /// </summary>
        public override bool SkipChildrenValidation {
            get {
                return base.SkipChildrenValidation || Event == null;
            }
        }

        #region AbstractObject Members

        /// <summary>
        /// Never shown to the user as an object of its own.
        /// </summary>
        public override bool IsUserVisible {
            get { return false; }
        }

        public sealed override string DisplayName {
            get { return "Destination"; }
        }

        /// <summary>
        /// Strongly typed parent accessor.
        /// </summary>
        public IParent<CustomEventHandler> Parent {
            // Casts the untyped parent. A parent that does not implement
            // IParent<CustomEventHandler> throws InvalidCastException.
            get { return (IParent<CustomEventHandler>)GetParent(); }
        }

        #endregion

        #region Navigation And Visitors

        /// <summary>
        /// Dispatches the parent-dependent action with the typed parent and this object.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<CustomEventHandler>(Parent, this);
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

        #endregion

        #region Properties

        /// <summary>
        /// Built once per type: the base properties followed by Event, PreviousEventValue, Handler
        /// and PreviousHandlerValue, in that order.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if(properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        EventPropertyDescriptor,
                        PreviousEventValuePropertyDescriptor,
                        HandlerPropertyDescriptor,
                        PreviousHandlerValuePropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Compares the name with ordinal string equality against the four own descriptors before
        /// deferring to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if(name == EventPropertyDescriptor.Name) {
                return EventPropertyDescriptor;
            } else if(name == PreviousEventValuePropertyDescriptor.Name) {
                return PreviousEventValuePropertyDescriptor;
            } else if(name == HandlerPropertyDescriptor.Name) {
                return HandlerPropertyDescriptor;
            } else if(name == PreviousHandlerValuePropertyDescriptor.Name) {
                return PreviousHandlerValuePropertyDescriptor;
            } else {
                return base.GetPropertyByName(name);
            }
        }

        #endregion

        #region Property Validation

        /// <summary>
        /// First checks that Event is set as required. Then, when a previous handler name is kept
        /// and the Handler field is visible, reports the handler as invalid using the name the lost
        /// reference was known by. The debug check asserts that Handler is null in that state.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            EventPropertyDescriptor.ValidateMandatory(this, addMessage);

            if(PreviousHandlerValue != null && PropertyIsUserVisible(HandlerPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(Handler);
                addMessage(new VerifyMessage(this, HandlerPropertyDescriptor,
                    VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,
                    HandlerPropertyDescriptor.GetDisplayName(this),
                    PreviousHandlerValue.PreviousNameUsedInReference
                ));
            }
        }

        #endregion

        #region Child Collection Handling

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Maps a requested child type to the collections that may hold it. Only the
            // IIntermediateObject query also includes Metadata. Because this is an iterator,
            // nothing runs until it is enumerated, so the check on unlisted types happens only
            // then.
            if(typeof(Type) == typeof(Argument)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IIntermediateObject)) {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithTypeConversions)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IReferenceableElement)) {
                yield return ArgumentsCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if(typeof(Type) == typeof(Argument)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IIntermediateObject)) {
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IObjectWithTypeConversions)) {
                yield return ArgumentsCollectionMetadata;
            } else if(typeof(Type) == typeof(IReferenceableElement)) {
                yield return ArgumentsCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// An assignment records the swap as a field change only when the reference differs.
        /// AddChild assigns the result of Initialize through this setter.
        /// </summary>
        public ISSCollection<Argument> Arguments {
            get { return _arguments; }
            private set {
                if(!ReferenceEquals(_arguments, value)) {
                    Operations.CreateChangeField(this, _argumentsGetter, _argumentsSetter);
                    _arguments = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata {
            get { return _metadata; }
            private set {
                if(!ReferenceEquals(_metadata, value)) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        #region Merge

        /// <summary>
        /// Only the Metadata sequence has its order merged with the matched foreign object, unless
        /// the match skips it. When merging moves children, a ChildMoved update is raised.
        /// Arguments are not order-merged here.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            var that = (CustomEventHandler)Match.ForeignObject;
            if(Match.SkipProperty(CollectionIndex.Metadata) == false) {
                if(Metadata != null && Metadata.MergeOrderWith(that.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        #endregion

        /// <summary>
        /// Text resources come first, then Arguments, then Metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return ArgumentsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Arguments accept exactly the Argument kind, while Metadata accepts any metadata kind. In
        /// both cases the kind must also allow this object as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch(collectionIndex) {
                case CollectionIndex.Arguments: return childKind == AbstractObjectKind<Argument.Kind>.Instance && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch(collectionIndex) {
                case CollectionIndex.Arguments: return _arguments;
                case CollectionIndex.Metadata: return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Prepares a child collection before loading. Debug checks expect the current collection
        /// to be read-only, or, with the feature flag on, allow one that may contain system
        /// objects. An empty collection is replaced by a new one of the requested capacity.
        /// Otherwise every existing item must come from the system structure and is copied into a
        /// larger one. Example: 2 system arguments and capacity 3 give a new collection of capacity
        /// 5 holding those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch(collectionIndex) {
                case CollectionIndex.Arguments: {
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_arguments.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_arguments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if(_arguments.IsEmpty()) {
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity);
                        } else {
                            DebugExtensions.MustBeTrue(_arguments.All(x => x.FromSystemStructure));
                            var existingCollection = _arguments;
                            _arguments = Collections.CreateSSCollection<Argument>(this, ArgumentsCollectionMetadata, capacity + existingCollection.Count);
                            _arguments.AddAll(existingCollection);
                        }
                        break;
                    }
                // Same steps for Metadata, created as a sequence so that child order is kept.
                case CollectionIndex.Metadata: {
                        if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        } else {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        if(_metadata.IsEmpty()) {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        } else {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var existingCollection = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingCollection.Count);
                            _metadata.AddAll(existingCollection);
                        }
                        break;
                    }
                default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
            }
        }

        /// <summary>
        /// Reads through the public properties, which always return the current collections.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch(collectionIndex) {
                case CollectionIndex.Arguments: return Arguments.IsEmpty();
                case CollectionIndex.Metadata: return Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// The collection change runs inside the eSpace's scope-cache wrapper. Initialize is
        /// assigned back so a replaced collection is recorded, and AndCheckResult checks that Add
        /// succeeded. The child-added hook and the collection notification run after the wrapper
        /// returns.
        /// </summary>
        void IParent<Argument>.AddChild(Argument child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Arguments = Arguments.Initialize(this, ArgumentsCollectionMetadata);
                    DebugExtensions.AndCheckResult(Arguments.Add(child));
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <summary>
        /// Arguments are removed by item, and -1 is passed to OnAfterChildRemoved as the index.
        /// Removal is never treated as lazy loading.
        /// </summary>
        void IParent<Argument>.RemoveChild(Argument child) {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    DebugExtensions.AndCheckResult(Arguments.Remove(child));
                });
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <summary>
        /// Forwards a child's update as a collection update, carrying the original change metadata,
        /// its owner and the change-tracking flag, then runs the child-updated hook.
        /// </summary>
        void IParent<Argument>.OnChildUpdate(Argument child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(ArgumentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<Argument>.GetChildCollectionMetadata(Argument child) {
            return ArgumentsCollectionMetadata;
        }
        ISSCollection<Argument> IParent<Argument>.GetChildCollection(Argument child) {
            return Arguments;
        }
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    DebugExtensions.AndCheckResult(Metadata.Add(child));
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <summary>
        /// The index is looked up and checked before removal because OnAfterChildRemoved needs it
        /// afterwards. Removing by that position keeps the reported index consistent with the
        /// removal.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Resolves a kind to its collection with the same matching as AcceptsKindInCollection, but
        /// without the IsAllowedIn check.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if(kind == AbstractObjectKind<Argument.Kind>.Instance) {
                return ArgumentsCollectionMetadata;
            }

            if(kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Both web block instance types are cast to the parent interface; the cast throws if the
        /// instance does not implement it.
        /// </summary>
        public CustomEventHandler(WebWidgets.WebBlockInstance parent)
            : this((IParent<CustomEventHandler>)parent) { }
        public CustomEventHandler(NRWebWidgets.WebBlockInstance parent)
            : this((IParent<CustomEventHandler>)parent) { }

        /// <summary>
        /// The collections are set to empty ones before OnAfterInit, so initialization sees valid
        /// collections. OnAfterInit runs under the write lock, which the finally block always
        /// releases.
        /// </summary>
        public CustomEventHandler(IParent<CustomEventHandler> parent) : base(parent.AsAbstractObject)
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
        /// Kind uses this constructor when loading and merging. It gives the object its key and
        /// empty collections, and leaves the references to be filled in later.
        /// </summary>
        private CustomEventHandler(ObjectKey key) 
            : base(key) {
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        public CustomEventHandler(IUndoDeserializer reader)
            : base(reader) {
            // Reads fields in the same order that Serialize writes them: event, previous event,
            // handler, previous handler, arguments, metadata. Fields are assigned directly, so no
            // referer link, change record or named-reference registration is made. Null
            // collections are replaced by empty ones.
            _arguments = Collections.EmptyCollection<Argument>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _event);
            reader.Read(out _previousEventValue);
            reader.Read(out _handler);
            reader.Read(out _previousHandlerValue);
            reader.Read(out _arguments);
            if(_arguments == null) {
                _arguments = Collections.EmptyCollection<Argument>();
            }
            reader.Read(out _metadata);
            if(_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Serialize
        /// </summary> 
        public override void Serialize(IBinarySerializer writer) {
            // Writes the base data, then each field only when the writer asks for its metadata.
            // The order must stay aligned with the deserializing constructor.
            base.Serialize(writer);
            if(writer.ShouldSerialize(EventPropertyMetadata)) {
                writer.Write((ISSSerializable)_event);
            }
            if(writer.ShouldSerialize(PreviousEventValuePropertyMetadata)) {
                writer.Write(_previousEventValue);
            }
            if(writer.ShouldSerialize(HandlerPropertyMetadata)) {
                writer.Write((ISSSerializable)_handler);
            }
            if(writer.ShouldSerialize(PreviousHandlerValuePropertyMetadata)) {
                writer.Write(_previousHandlerValue);
            }
            if(writer.ShouldSerialize(ArgumentsCollectionMetadata)) {
                writer.Write(Arguments);
            }
            if(writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        #endregion

        #region XmlSerialization

        /// <summary>
        /// Load Attributes
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            // Loads references and previous values straight into the fields, bypassing the
            // setters. No change is recorded, no referer is added and no named reference is
            // registered at this point.
            base.LoadPropertyAttributes(loader);
            _event = loader.LoadReference<ICustomEvent>(this, EventPropertyMetadata);
            _previousEventValue = loader.GetPreviousValue(PreviousEventValuePropertyMetadata);
            _handler = loader.LoadReference<IDestination>(this, HandlerPropertyMetadata);
            _previousHandlerValue = loader.GetPreviousValue(PreviousHandlerValuePropertyMetadata);
        }

        /// <summary>
        /// Save as Xml
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // Each reference is saved together with its previous-value metadata. The separate
            // previous-value attribute is written only when a previous value exists and the
            // reference is null. For example, Handler null with a kept name writes the attribute,
            // while a set Handler does not.
            if(saver.ShouldSave(this, EventPropertyMetadata)) {
                saver.SaveReference(this, EventPropertyMetadata, PreviousEventValuePropertyMetadata, _event == null ? null : _event.AsAbstractObject);
            }
            if(saver.ShouldSave(this, PreviousEventValuePropertyMetadata) && _previousEventValue != null && _event == null) {
                saver.AddAttribute(PreviousEventValuePropertyMetadata, _previousEventValue);
            }
            if(saver.ShouldSave(this, HandlerPropertyMetadata)) {
                saver.SaveReference(this, HandlerPropertyMetadata, PreviousHandlerValuePropertyMetadata, _handler == null ? null : _handler.AsAbstractObject);
            }
            if(saver.ShouldSave(this, PreviousHandlerValuePropertyMetadata) && _previousHandlerValue != null && _handler == null) {
                saver.AddAttribute(PreviousHandlerValuePropertyMetadata, _previousHandlerValue);
            }
        }

        /// <summary>
        /// Arguments load before Metadata, each only when the loader asks for that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(ArgumentsCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Arguments);
            }
            if(loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if(saver.ShouldSave(this, ArgumentsCollectionMetadata)) {
                // Arguments are saved sorted by Key, so the saved order does not follow the
                // collection's internal order. Metadata is saved in its sequence order.
                saver.SaveChildren(this, ArgumentsCollectionMetadata, Arguments.OrderBy(o => o.Key), Arguments.Count);
            }
            if(saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }
        #endregion

        /// <summary>
        /// When the replaced object is the current event or handler, the matching setter runs with
        /// ReferenceReplaced. If the new object is not of the right type, the as-cast gives null,
        /// and the old name is kept as the previous value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            base.ReplaceReferences(previousObject, newObject);

            if(_event != null && ReferenceEquals(previousObject, _event.AsAbstractObject)) {
                ICustomEvent instance = newObject as ICustomEvent;
                SetEvent(instance, SetReason.ReferenceReplaced);
            }
            if(_handler != null && ReferenceEquals(previousObject, _handler.AsAbstractObject)) {
                IDestination instance = newObject as IDestination;
                SetHandler(instance, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears matching references directly in the fields, with no referer updates, previous
        /// values or change records. The debug check expects change tracking to be off.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if(_event != null && ReferenceEquals(previousObject, _event.AsAbstractObject)) {
                _event = null;
            }
            if(_handler != null && ReferenceEquals(previousObject, _handler.AsAbstractObject)) {
                _handler = null;
            }
        }

        /// <summary>
        /// Yields the base references, then the event and the handler when each is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach(var item in base.ReferedObjects) {
                    yield return item;
                }
                if(_event != null) {
                    yield return _event.AsAbstractObject;
                }
                if(_handler != null) {
                    yield return _handler.AsAbstractObject;
                }
            }
        }

        #region IArgumentParametersConsumer<IInputParameter> Members

        /// <summary>
        /// No state is carried from before argument synchronization to after it; both hooks do
        /// nothing.
        /// </summary>
        object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() {
            return null;
        }

        void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }

        IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments {
            get { return this.Arguments.Cast<IArgument<IInputParameter>>(); }
        }

        /// <summary>
        /// Handler is the provider whose input parameters SynchronizeArguments matches Arguments
        /// against. A null Handler means there is no provider.
        /// </summary>
        IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider {
            get { return Handler; }
        }

        PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor {
            get { return HandlerPropertyDescriptor; }
        }

        PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue {
            get { return PreviousHandlerValue; }
        }

        /// <summary>
        /// Arguments created during synchronization are given this object as parent.
        /// </summary>
        IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() {
            return new Argument(this);
        }

        #endregion

        #region IInputParametersConsumer Members

        IInputParametersProvider IInputParametersConsumer.ParametersProvider {
            get { return Handler; }
        }

        #endregion

        #region IObjectWithPropertiesReferedByName Members

        /// <summary>
        /// Called for an object that was renamed. Nothing changes unless its new name equals the
        /// previous handler name, ignoring case. Then the object must be a destination, its name as
        /// used in a reference from here must match the stored one, and both validity checks must
        /// pass. If so it becomes the Handler and the previous value is cleared. Otherwise false is
        /// returned. Example: previous name "Save" and a destination renamed to "save" with a
        /// matching reference name are rebound.
        /// </summary>
        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) {
            var ok = true;
            var unboundNameUsedInReference = ((IReferedByName)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            var newName = ((IReferedByName)renamedObj).AsAbstractObject.Name;
            if(PreviousHandlerValue != null && PreviousHandlerValue.PreviousName.EqualsIgnoreCase(newName)) {
                var destination = renamedObj as IDestination;
                if(destination == null) {
                    ok = false;
                } else {
                    if(PreviousHandlerValue.PreviousNameUsedInReference.EqualsIgnoreCase(unboundNameUsedInReference)
                        && HandlerPropertyDescriptor.IsValid(this, renamedObj) 
                        && IsValidValueForPropertyRebind(HandlerPropertyDescriptor, renamedObj)) {
                        Handler = destination;
                        PreviousHandlerValue = null;
                    } else {
                        ok = false;
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Reports at most one unbound name, the previous handler name when one is kept. The
        /// previous event name is not reported here.
        /// </summary>
        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames {
            get
            {
                if(PreviousHandlerValue != null) {
                    yield return PreviousHandlerValue.PreviousName;
                }
            }
        }

        #endregion

        #region IMergeable Members

        /// <summary>
        /// Raises a property update for each of the four properties that the merge reported as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if(wasSet(EventPropertyMetadata))
                OnPropertyUpdate(EventPropertyMetadata);
            if(wasSet(PreviousEventValuePropertyMetadata))
                OnPropertyUpdate(PreviousEventValuePropertyMetadata);
            if(wasSet(HandlerPropertyMetadata))
                OnPropertyUpdate(HandlerPropertyMetadata);
            if(wasSet(PreviousHandlerValuePropertyMetadata))
                OnPropertyUpdate(PreviousHandlerValuePropertyMetadata);
        }

        /// <summary>
        /// Previous values are merged first, so the reference merges below can still overwrite
        /// them. Any property the match says to skip is added to skippedProperties instead of being
        /// merged.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var that = (CustomEventHandler)Match.ForeignObject;
            if(Match.SkipProperty(PreviousEventValuePropertyMetadata)) {
                skippedProperties.Add(PreviousEventValuePropertyMetadata);
            } else {
                SetPreviousEventValue(that.PreviousEventValue, SetReason.Merge);
            }
            if(Match.SkipProperty(PreviousHandlerValuePropertyMetadata)) {
                skippedProperties.Add(PreviousHandlerValuePropertyMetadata);
            } else {
                SetPreviousHandlerValue(that.PreviousHandlerValue, SetReason.Merge);
            }
            
            {
                // The foreign event is mapped to its local counterpart, and a zombie counterpart
                // counts as missing. If the foreign side had an event but there is no local one,
                // its name is stored as previous value before SetEvent(null, Merge). That call
                // leaves the stored name in place. Example: foreign event E with no local match
                // gives Event null and PreviousEventValue named after E.
                if(Match.SkipProperty(EventPropertyMetadata)) {
                    skippedProperties.Add(EventPropertyMetadata);
                } else {
                    var thatEvent = that.Event;
                    var thisEvent = thatEvent == null ? null : (ICustomEvent)this.MatchTree.ForeignToLocal(thatEvent.AsAbstractObject);
                    if(thisEvent != null && thisEvent.AsAbstractObject.IsZombie) {
                        thisEvent = null;
                    }
                    if(thisEvent == null && thatEvent != null) {
                        IReferedByName namedRef = thatEvent;
                        PreviousEventValue = new PreviousValue(this, namedRef);
                    }
                    SetEvent(thisEvent, SetReason.Merge);
                }
            }

            {
                // Same steps for Handler. Here the previous value is set through the property, so
                // its named reference is also registered with the eSpace.
                if(Match.SkipProperty(HandlerPropertyMetadata)) {
                    skippedProperties.Add(HandlerPropertyMetadata);
                } else {
                    var thatHandler = that.Handler;
                    var thisHandler = thatHandler == null ? null : (IDestination)this.MatchTree.ForeignToLocal(thatHandler.AsAbstractObject);
                    if(thisHandler != null && thisHandler.AsAbstractObject.IsZombie) {
                        thisHandler = null;
                    }
                    if(thisHandler == null && thatHandler != null) {
                        IReferedByName namedRef = thatHandler;
                        PreviousHandlerValue = new PreviousValue(this, namedRef);
                    }
                    SetHandler(thisHandler, SetReason.Merge);
                }
            }
        }

        #endregion

        /// <summary>
        /// Scope entries for this object come from the nested entry type, which adds the event's
        /// input parameters as children.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new CustomEventHandlerScopeEntry(parent, context, this);
        }

        #region Rebinding

        /// <summary>
        /// Scope entry that reaches its owning handler through OwnerObject.
        /// </summary>
        private class CustomEventHandlerScopeEntry : AbstractObjectScopeEntry
        {
            private CustomEventHandler Owner {
                get { return (CustomEventHandler)OwnerObject; }
            }

            public CustomEventHandlerScopeEntry(ScopeEntry parent, AbstractObject context, CustomEventHandler owner)
                : base(parent, context, owner) {
            }

            /// <summary>
            /// Yields the base children, then one entry per input parameter of the Event, read
            /// through IAction. With no Event only the base children appear.
            /// </summary>
            protected override IEnumerable<ScopeEntry> GetExtraChildren() {
                var extraChildren = base.GetExtraChildren();
                foreach(var e in extraChildren)
                    yield return e;
                if(Owner.Event != null) {
                    foreach(var v in ((IAction)Owner.Event).InputParameters)
                        yield return v.AsScopeEntry(this, context);
                }
            }
        }

        /// <summary>
        /// The cache built here is the one that InnerOnPropertyUpdate invalidates when Event
        /// changes.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new CustomEventHandlerScopeCache(this);
        }

        /// <summary>
        /// Top-level scope cache whose extra entries are the event's input parameters.
        /// </summary>
        private class CustomEventHandlerScopeCache : AbstractObjectScopeCache
        {
            private CustomEventHandler Owner => (CustomEventHandler)owner;

            /// <summary>
            /// Adds the Event's input parameters to this object's scope. Nothing is added while no
            /// Event is bound.
            /// </summary>
            protected override void AddExtraEntries() {
                if(Owner.Event != null) {
                    foreach(var v in ((IAction)Owner.Event).InputParameters)
                        Add(v);
                }
            }

            public CustomEventHandlerScopeCache(CustomEventHandler owner)
                : base(owner) {
            }
            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// After the base refresh, a Handler reported as set triggers argument synchronization with
        /// the handler's input parameters. For imported or merged objects that still keep a
        /// previous handler name, the handler is then checked or resolved again by that name.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if(wasSet(HandlerPropertyMetadata)) {
                this.SynchronizeArguments<IInputParameter>();
            }
            if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                if(PreviousHandlerValue != null && !IsZombie) {
                    // A valid handler makes the kept name unnecessary, so it is cleared. An
                    // invalid handler is replaced by the object found through the previous value.
                    // If nothing is found, Handler becomes null and the name is registered with
                    // the eSpace. The property setter does not clear the name in that case.
                    if(Handler != null) {
                        if(HandlerPropertyDescriptor.IsValid(this, Handler)) {
                            PreviousHandlerValue = null;
                        } else {
                            Handler = (IDestination)HandlerPropertyDescriptor.GetValueByPreviousValue(this, PreviousHandlerValue);
                            if(Handler == null) {
                                OwnerESpace.RegisterNamedReference(this, PreviousHandlerValue);
                            } else {
                                PreviousHandlerValue = null;
                            }
                        }
                    } else {
                        // With no handler, the same lookup by previous value is tried, and the
                        // name is either registered or cleared.
                        Handler = (IDestination)HandlerPropertyDescriptor.GetValueByPreviousValue(this, PreviousHandlerValue);
                        if(Handler == null) {
                            OwnerESpace.RegisterNamedReference(this, PreviousHandlerValue);
                        } else {
                            PreviousHandlerValue = null;
                        }
                    }
                }
            }
            if(reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                // For imported and merged objects, both references are finally coerced while their
                // previous values are kept.
                EventPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                HandlerPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

        /// <summary>
        /// Lists the editable properties: the two references plus wrappers for both child
        /// collections. Previous values are not included.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if(specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor> {
                        EventPropertyDescriptor,
                        HandlerPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get
            {
                // Built once under a lock on the type. The inherited list is always empty here, so
                // the result is the specific properties in the order CustomizePropertiesOrder
                // gives them.
                lock(typeof(CustomEventHandler)) {
                    if(inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if(propertyCollection == null) {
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
        /// Adds an ElementsMetadata usage when any metadata child's kind has no model feature or a
        /// different one. Example: children whose feature is all ElementsMetadata add nothing; one
        /// child with no feature adds the usage once.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if(Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// Single shared kind for all instances. It supplies names, allowed parents, the default
        /// property, factory hooks and the listed properties and children.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>, IIntermediateObjectKind
        {
            string IIntermediateObjectKind.GetPropertyGroup(ServiceStudio.Model.Interfaces.IIntermediateObject obj) { return null; }
            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }

            /// <summary>
            /// For an empty Handler, the kind to create depends on the parent of the owner. A
            /// new-runtime parent gets a client screen action flow; any other parent gets a web
            /// screen action.
            /// </summary>
            public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop) {
                if(owner.GetParent().IsNewRuntimeObject())
                    return NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance;
                else return Flows.AbstractScreenActionFlowKind<Flows.WebScreenAction.Kind>.Instance;
            }

            public override string TagName {
                get { return "CustomEventHandler"; }
            }

            public override string DisplayName {
                get { return "CustomEventHandler"; }
            }

            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both create instances through the key constructor.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new CustomEventHandler(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new CustomEventHandler(key);
            }

            /// <summary>
            /// Besides the base rules, the only allowed parents are the two web block instance
            /// kinds, compared by reference.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && (ReferenceEquals(parentKind, WebWidgets.AbstractWebBlockInstanceKind<WebWidgets.WebBlockInstance.Kind>.Instance) || ReferenceEquals(parentKind, NRWebWidgets.AbstractTopLevelWidgetKind<NRWebWidgets.WebBlockInstance.Kind>.Instance));
            }

            /// <summary>
            /// Handler is both the default property and the navigation property.
            /// </summary>
            public sealed override PropertyDescriptor DefaultPropertyForKind {
                get { return HandlerPropertyDescriptor; }
            }

            public sealed override PropertyDescriptor NavigationProperty {
                get { return HandlerPropertyDescriptor; }
            }

            /// <summary>
            /// Provides the class of the object, SwEnumerations.SoftwareUnitClass
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.ESpace;
                }
            }

            #region Properties/RuntimeProperties/Children

            /// <summary>
            /// Only Event and Handler are listed with their metadata; previous values are left out.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create((PropertyDescriptor)EventPropertyDescriptor, EventPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)HandlerPropertyDescriptor, HandlerPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Arguments come before Metadata, matching ChildCollections without the text
            /// resources.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return ArgumentsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            #endregion
        }
    }
}
