/*
 * Models one event handler on a custom web widget. It stores the handled event's name, a
 * validation setting and a transition setting, owns a collection of generic input parameters, and
 * uses its name to find the event descriptor the parent widget publishes. Setting any of the three
 * scalar fields takes a write lock, records a change, assigns and raises a property update. The
 * merge, binary and XML load/save paths read and write those same fields and the one collection.
 * The nested Kind only admits custom-widget parents and can generate default client action flows
 * for OnScrollEnding and OnSort.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common;
using global::ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using global::ServiceStudio.UIProviders;
using BridaNia.Model.UI.Mobile;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;
using ServiceStudio.Merge;

namespace ServiceStudio.Model;

public static partial class NRWebWidgetEvents {
    public sealed partial class EventHandler : NREvents.AbstractClientSideEvent, IBuiltinEvent, IUILifeCycleEvent, IObjectThatTriggersEvent, IInputParametersProvider, ServiceStudio.PluginAPI.Model.UI.IEventHandler, IParent<Variables.GenericInputParameter> {
        /// <summary>
        /// Per-instance cache for Properties, built on first read: the base descriptors followed by
        /// EventName, Validation and Transition. It stays null until Properties is read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Filled on first read of SpecificPropertyCollection with this type's own grid entries.
        /// The same list instance is reused for the rest of the instance's lifetime.
        /// </summary>
        private List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Holds the inherited Destination descriptor. It is created, together with
        /// propertyCollection, under the type-wide lock in PropertyCollection.
        /// </summary>
        private List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// The inherited list plus the specific list, after CustomizePropertiesOrder has had a
        /// chance to reorder it. It is built once and then returned as the same instance.
        /// </summary>
        private List<IPropertyDescriptor> propertyCollection;
        
        /// <summary>
        /// Backing field for EventName. SetEventName stores the normalised value, while
        /// LoadCriticalPropertyAttributes and the deserializing constructor assign the loaded value
        /// directly.
        /// </summary>
        private string _eventName;
        /// <summary>
        /// Backing fields for the two enum settings. The Set methods guard normal writes. The
        /// deserializing constructor and LoadPropertyAttributes assign them directly, with no lock,
        /// no change record and no notification.
        /// </summary>
        private BridaNia.Model.Implementation.Enumerations.ValidationBehavior _validation;
        private BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance _transition;
        
        /// <summary>
        /// Shared key for the input-parameter collection. Child lookup, kind acceptance, load
        /// initialisation, merge skipping and XML child loading all compare against it.
        /// </summary>
        public const CollectionIndex InputParametersCollectionIndex = CollectionIndex.InputParameters;
        
        /// <summary>
        /// Identifies each field in notifications, serialization filters and merge skip checks. All
        /// four metadata objects are assigned once, in the static constructor.
        /// </summary>
        public static readonly global::ServiceStudio.Model.PropertyMetadata EventNamePropertyMetadata;
        public static readonly global::ServiceStudio.Model.PropertyMetadata ValidationPropertyMetadata;
        public static readonly global::ServiceStudio.Model.PropertyMetadata TransitionPropertyMetadata;
        public static readonly CollectionMetadata InputParametersCollectionMetadata;
        /// <summary>
        /// Fallback descriptor that Event returns when no matching descriptor is found, so Event
        /// never returns null.
        /// </summary>
        private static readonly ServiceStudio.PluginAPI.Descriptors.Event MissingEvent;
        /// <summary>
        /// Grid descriptors pairing each field with its metadata. The EventName descriptor is built
        /// with a null setter, while Validation and Transition write back through their public
        /// setters.
        /// </summary>
        public static readonly StringPropertyDescriptor<NRWebWidgetEvents.EventHandler> EventNamePropertyDescriptor;
        public static readonly EnumPropertyDescriptor<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior> ValidationPropertyDescriptor;
        public static readonly ServiceStudio.Model.PropertyDescriptors.TransitionPropertyDescriptor<NRWebWidgetEvents.EventHandler> TransitionPropertyDescriptor;
        
        /// <summary>
        /// Bridges the public enum type to this model's enum type. C# enum casts convert by
        /// underlying number, so a member with value 2 on one side becomes whichever member is 2 on
        /// the other. The two enums must therefore keep matching numbers.
        /// </summary>
        ValidationBehavior IBuiltinEvent.BuiltInValidations {
            get {
                return (BridaNia.Model.Enumerations.ValidationBehavior)Validation;
            }
            set {
                this.Validation = (BridaNia.Model.Implementation.Enumerations.ValidationBehavior)value;
            }
        }
        
        /// <summary>
        /// The getter returns Destination as is. The setter runs the value through TryCast to
        /// IClientSideDestination, labelled "Destination", before assigning it.
        /// </summary>
        BridaNia.Model.IObjectSignature IBuiltinEvent.Destination {
            get {
                return this.Destination;
            }
            set {
                this.Destination = this.TryCast<IClientSideDestination>(value, "Destination");
            }
        }
        
        IEnumerable<string> IBuiltinEvent.TextResourcesIds {
            get {
                return this.GetTextResourcesIds();
            }
        }
        
        TransitionTypeWithInheritance IBuiltinEvent.Transition {
            get {
                return (BridaNia.Model.Enumerations.TransitionTypeWithInheritance)Transition;
            }
            set {
                this.Transition = (BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance)value;
            }
        }
        
        /// <summary>
        /// OfType keeps only the elements that implement the public argument interface and silently
        /// skips the rest, where Cast would throw.
        /// </summary>
        IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments {
            get {
                return Arguments.OfType<BridaNia.Model.IArgument>();
            }
        }
        
        /// <summary>
        /// Builds a new wrapper on every read, handing it a lambda that returns Metadata plus an
        /// identity conversion for each element.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IBuiltinEvent.Metadata {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(()=>this.Metadata, c=>c);
            }
        }
        
        IEnumerable<BridaNia.Model.ITextResource> IBuiltinEvent.TextResources {
            get {
                // TextResources can be null. The null-conditional read combined with ?? turns that
                // case into an empty sequence, so callers can enumerate without checking.
                IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }
        
        /// <summary>
        /// Creates metadata of type T through ModelFactory, with this event as owner, null for the
        /// argument between owner and name, then the given name and managedBy.
        /// </summary>
        T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }
        
        /// <summary>
        /// Converts the public Culture to a CultureInfo before handing off to the model's own
        /// translation update.
        /// </summary>
        void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value) {
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        
        void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior) {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
        
        /// <summary>
        /// The IUILifeCycleEvent members below match the IBuiltinEvent ones line for line. Both
        /// public views therefore expose the same arguments, metadata, text resources and
        /// translation operations.
        /// </summary>
        IEnumerable<BridaNia.Model.IArgument> IUILifeCycleEvent.Arguments {
            get {
                return Arguments.OfType<BridaNia.Model.IArgument>();
            }
        }
        
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IUILifeCycleEvent.Metadata {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(()=>this.Metadata, c=>c);
            }
        }
        
        IEnumerable<BridaNia.Model.ITextResource> IUILifeCycleEvent.TextResources {
            get {
                IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }
        
        T IUILifeCycleEvent.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }
        
        void IUILifeCycleEvent.CreateOrUpdateTranslation(Culture culture, string id, string value) {
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        
        void IUILifeCycleEvent.SetTranslationBehavior(string id, TranslationBehavior behavior) {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }
        
        /// <summary>
        /// Returns the shared singleton kind object for handlers, the same instance for every
        /// handler.
        /// </summary>
        public sealed override NREvents.AbstractClientSideEventKind AbstractClientSideEventKind {
            get {
                return NREvents.AbstractClientSideEventKind<NRWebWidgetEvents.EventHandler.Kind>.Instance;
            }
        }
        
        
        /// <summary>
        /// Each field gets one static getter/setter pair, created once per type.
        /// Operations.CreateChangeField receives the pair so it can read and write that field on
        /// this instance.
        /// </summary>
        private static readonly System.Func<NRWebWidgetEvents.EventHandler, string> _eventNameGetter = (System.Func<NRWebWidgetEvents.EventHandler, string>)((NRWebWidgetEvents.EventHandler obj) => obj._eventName);
        private static readonly System.Action<NRWebWidgetEvents.EventHandler, string> _eventNameSetter = (System.Action<NRWebWidgetEvents.EventHandler, string>)((NRWebWidgetEvents.EventHandler obj,string val) => obj._eventName = val);
        /// <summary>
        /// The value is normalised before comparing, so input that normalises to the stored name
        /// changes nothing. Under the write lock, the change record is created while the getter
        /// still returns the old name; only then is the field overwritten and the update raised.
        /// The reason argument is not consulted here.
        /// </summary>
        private void SetEventName(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if ((this._eventName != value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _eventNameGetter, _eventNameSetter, EventNamePropertyDescriptor.PropertyCSharpType);
                    this._eventName = value;
                    OnPropertyUpdate(EventNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        private static readonly System.Func<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior> _validationGetter = (System.Func<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior>)((NRWebWidgetEvents.EventHandler obj) => obj._validation);
        private static readonly System.Action<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior> _validationSetter = (System.Action<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior>)((NRWebWidgetEvents.EventHandler obj,BridaNia.Model.Implementation.Enumerations.ValidationBehavior val) => obj._validation = val);
        /// <summary>
        /// Same sequence as SetEventName but without normalisation. An equal enum value returns
        /// immediately; otherwise the method locks, records, assigns and raises
        /// ValidationPropertyMetadata.
        /// </summary>
        private void SetValidation(BridaNia.Model.Implementation.Enumerations.ValidationBehavior value, SetReason reason) {
            if ((this._validation != value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _validationGetter, _validationSetter, ValidationPropertyDescriptor.PropertyCSharpType);
                    this._validation = value;
                    OnPropertyUpdate(ValidationPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        private static readonly System.Func<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance> _transitionGetter = (System.Func<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance>)((NRWebWidgetEvents.EventHandler obj) => obj._transition);
        private static readonly System.Action<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance> _transitionSetter = (System.Action<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance>)((NRWebWidgetEvents.EventHandler obj,BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance val) => obj._transition = val);
        /// <summary>
        /// Same lock, record, assign and notify sequence, keyed on TransitionPropertyMetadata. An
        /// unchanged value skips all of it.
        /// </summary>
        private void SetTransition(BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance value, SetReason reason) {
            if ((this._transition != value)) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _transitionGetter, _transitionSetter, TransitionPropertyDescriptor.PropertyCSharpType);
                    this._transition = value;
                    OnPropertyUpdate(TransitionPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }
        
        /// <summary>
        /// The setter is private. In the code here the name changes only through the constructor,
        /// merge (both via SetEventName) or the loaders, which write the field directly.
        /// </summary>
        public string EventName {
            get {
                return this._eventName;
            }
            private set {
                SetEventName(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// The public setter routes through SetValidation, so each real change is locked, recorded
        /// and announced. OnAfterInit and InitializeDefaultValues assign through this path.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.ValidationBehavior Validation {
            get {
                return this._validation;
            }
            set {
                SetValidation(value, SetReason.PropertyChanged);
            }
        }
        
        public BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance Transition {
            get {
                return this._transition;
            }
            set {
                SetTransition(value, SetReason.PropertyChanged);
            }
        }
        
        /// <summary>
        /// Returns EventName when it is non-empty, otherwise base.Name. For example, EventName
        /// "OnSort" gives Name "OnSort". Event, GetArgument-style lookups in Kind and the custom
        /// flow choice all key on this value.
        /// </summary>
        public sealed override string Name {
            get {
                if ((!EventName.IsEmpty()))
                {
                    return EventName;
                }
                return base.Name;
            }
        }
        
        /// <summary>
        /// Explicit cast: if the tree parent is not a CustomWidget, this throws
        /// InvalidCastException. Kind.IsAllowedInKind only admits custom-widget kinds as parents.
        /// </summary>
        public NRWebWidgets.CustomWidget Parent {
            get {
                return ((NRWebWidgets.CustomWidget)(this.GetParent()));
            }
        }
        
        /// <summary>
        /// Passes the widget parent and this handler to the action, with EventHandler as the type
        /// argument.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<EventHandler>(this.Parent, this);
        }
        
        /// <summary>
        /// Double dispatch. Calling Visit with this statically typed as EventHandler selects the
        /// visitor's overload for this type; the OnEnter and OnExit overrides below do the same for
        /// recursive visitors.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }
        
        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }
        
        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        
        /// <summary>
        /// Lists EventName as the only property that affects the display name. DisplayName itself
        /// comes from Event, which is looked up by the name derived from EventName.
        /// </summary>
        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
            get {
                yield return EventNamePropertyDescriptor;
            }
        }
        
        /// <summary>
        /// Built once per instance on first read: the base descriptors first, then EventName,
        /// Validation and Transition, copied into an array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if ((properties == null))
                {
                    this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
                            EventNamePropertyDescriptor,
                            ValidationPropertyDescriptor,
                            TransitionPropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }
        
        /// <summary>
        /// Checks the three local descriptor names first. Any other name, including null, is
        /// resolved by the base class.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if ((name == EventNamePropertyDescriptor.Name))
            {
                return EventNamePropertyDescriptor;
            }
            if ((name == ValidationPropertyDescriptor.Name))
            {
                return ValidationPropertyDescriptor;
            }
            if ((name == TransitionPropertyDescriptor.Name))
            {
                return TransitionPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        
        /// <summary>
        /// After the base checks, EventName is validated as mandatory, so a handler with no event
        /// name adds a verify message.
        /// </summary>
        protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            EventNamePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        
        /// <summary>
        /// Lists the child collections that may hold objects of the requested type at any depth,
        /// using exact type equality against a fixed table. A type outside the table yields nothing
        /// and is passed to CheckIfTypeIsInTypesForESpaceElementSelector. For example,
        /// IIntermediateObject yields Arguments, Metadata and InputParameters, while
        /// IObjectWithTypeConversions yields only Arguments.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // typeof equality matches only the listed types exactly. A subclass or an unlisted
            // interface of a parameter falls through to the final branch.
            if ((typeof(Type) == typeof(AbstractVariable))) {
                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
            }
            else {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))) {
                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))) {
                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                        }
                        else {
                            // This is the only case here that yields three collections. The direct
                            // variant below omits InputParameters for the same type.
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))) {
                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))) {
                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                    }
                                    else {
                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                        }
                                        else {
                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                            }
                                            else {
                                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                }
                                                else {
                                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))) {
                                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                    }
                                                    else {
                                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))) {
                                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                        }
                                                        else {
                                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))) {
                                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                            }
                                                            else {
                                                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))) {
                                                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                }
                                                                else {
                                                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                    }
                                                                    else {
                                                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))) {
                                                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                        }
                                                                        else {
                                                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))) {
                                                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                            }
                                                                            else {
                                                                                if ((typeof(Type) == typeof(Variables.AbstractInputParameter))) {
                                                                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                                }
                                                                                else {
                                                                                    // Reached only for types absent from the table; this
                                                                                    // branch yields no collection.
                                                                                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same type table as GetCollectionsThatMayHaveChildrenOfType, limited to
        /// immediate children. The only difference is IIntermediateObject, which yields just
        /// Arguments and Metadata here.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if ((typeof(Type) == typeof(AbstractVariable))) {
                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
            }
            else {
                if ((typeof(Type) == typeof(Argument))) {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                }
                else {
                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))) {
                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                    }
                    else {
                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))) {
                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                        }
                        else {
                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))) {
                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                            }
                            else {
                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))) {
                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                }
                                else {
                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))) {
                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                    }
                                    else {
                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))) {
                                            yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                        }
                                        else {
                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))) {
                                                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                            }
                                            else {
                                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))) {
                                                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                }
                                                else {
                                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))) {
                                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                    }
                                                    else {
                                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))) {
                                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                        }
                                                        else {
                                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))) {
                                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                            }
                                                            else {
                                                                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))) {
                                                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                }
                                                                else {
                                                                    if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))) {
                                                                        yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                                                                        yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                    }
                                                                    else {
                                                                        if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))) {
                                                                            yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                        }
                                                                        else {
                                                                            if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))) {
                                                                                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                            }
                                                                            else {
                                                                                if ((typeof(Type) == typeof(Variables.AbstractInputParameter))) {
                                                                                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                                                                                }
                                                                                else {
                                                                                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Starts as the shared empty sequence. AddChild stores whatever Initialize returns, and
        /// InitializeCollectionDuringLoad swaps in a sized sequence. Every constructor leaves this
        /// field non-null.
        /// </summary>
        private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
        private static readonly System.Func<NRWebWidgetEvents.EventHandler, ISSSequence<Variables.GenericInputParameter>> _inputParametersGetter = (System.Func<NRWebWidgetEvents.EventHandler, ISSSequence<Variables.GenericInputParameter>>)((NRWebWidgetEvents.EventHandler obj) => obj._inputParameters);
        private static readonly System.Action<NRWebWidgetEvents.EventHandler, ISSSequence<Variables.GenericInputParameter>> _inputParametersSetter = (System.Action<NRWebWidgetEvents.EventHandler, ISSSequence<Variables.GenericInputParameter>>)((NRWebWidgetEvents.EventHandler obj,ISSSequence<Variables.GenericInputParameter> val) => obj._inputParameters = val);
        /// <summary>
        /// The private setter compares by reference and records the change before assigning. It
        /// takes no lock and raises no update, so callers such as AddChild notify on their own.
        /// </summary>
        public ISSSequence<Variables.GenericInputParameter> InputParameters {
            get {
                return this._inputParameters;
            }
            private set {
                if ((ReferenceEquals(this._inputParameters, value) == false)) {
                    Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                    this._inputParameters = value;
                }
            }
        }
        
        /// <summary>
        /// Unless the match skips this collection, the input parameters are reordered to follow the
        /// matched foreign handler. If MergeOrderWith reports a change, a ChildMoved update is
        /// raised, which is the reason InnerOnAfterCollectionUpdate answers by rebinding
        /// expressions.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            // The cast expects the match to pair this handler with another EventHandler; any other
            // foreign type throws InvalidCastException.
            NRWebWidgetEvents.EventHandler foreignObject = ((NRWebWidgetEvents.EventHandler)(this.Match.ForeignObject));
            if ((this.Match.SkipProperty(EventHandler.InputParametersCollectionIndex) == false)) {
                if ((this.InputParameters != null)) {
                    if (this.InputParameters.MergeOrderWith(foreignObject.InputParameters)) {
                        OnCollectionUpdate(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
        }
        
        /// <summary>
        /// Instance order is text resources, input parameters, arguments, metadata. Kind.Children
        /// instead lists arguments, metadata and input parameters, without text resources.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return TextResourcesCollectionMetadata;
                yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
            }
        }
        
        /// <summary>
        /// The input-parameter collection accepts only the generic input parameter kind singleton,
        /// compared by reference, and only when that kind also allows this handler as its parent.
        /// Other indexes are decided by the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if ((collectionIndex == EventHandler.InputParametersCollectionIndex)) {
                return ((object)(childKind) == (object)Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        
        /// <summary>
        /// Returns the field even while it is still the empty starting sequence.
        /// skipUnloadedObjects is not consulted for this collection.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if ((collectionIndex == EventHandler.InputParametersCollectionIndex)) {
                return this._inputParameters;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        
        /// <summary>
        /// Prepares the input-parameter sequence before its children are read. capacity is the
        /// number of children about to be loaded.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if ((collectionIndex == EventHandler.InputParametersCollectionIndex)) {
                // With the feature on, an existing writable sequence is tolerated only if the
                // index may hold system objects. Otherwise the field must still be the read-only
                // starting sequence.
                if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    DebugExtensions.MustBeTrue((this._inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects()));
                }
                else {
                    DebugExtensions.MustBeTrue(this._inputParameters.IsReadOnly);
                }
                // Common case: nothing is present yet, so a new sequence owned by this handler,
                // sized for the incoming children, replaces the empty one.
                if (this._inputParameters.IsEmpty()) {
                    this._inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, capacity);
                    return;
                }
                // Any items already present must all come from the system structure, and they are
                // kept first. Example: capacity 3 with 2 existing items creates a sequence sized 5
                // that holds those 2 and leaves room for the 3 being loaded.
                DebugExtensions.MustBeTrue(this._inputParameters.All(x=>x.FromSystemStructure));
                ISSSequence<Variables.GenericInputParameter> old = this._inputParameters;
                this._inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, (capacity + old.Count));
                this._inputParameters.AddAll(old);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }
        
        /// <summary>
        /// Reads through the property, so the empty starting sequence also reports empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if ((collectionIndex == EventHandler.InputParametersCollectionIndex)) {
                return this.InputParameters.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        
        /// <summary>
        /// Within DoModelChangeAffectingScopeCaches, Initialize is called on the current sequence
        /// and its result stored back through the setter, which records a change only when a
        /// different instance comes back. AndCheckResult then checks what Add returns.
        /// Notifications run after the scoped change: OnAfterChildAdded first, then the
        /// ChildCreated update.
        /// </summary>
        void IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, ()=>{
                this.InputParameters = this.InputParameters.Initialize(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata);
                (this.InputParameters.Add(child)).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, UpdateReason.ChildCreated);
        }
        
        /// <summary>
        /// The index is taken before removal, because the child cannot be located afterwards, and
        /// it is passed on to OnAfterChildRemoved. Unlike AddChild, the ChildDeleted update fires
        /// before the after-removal hook.
        /// </summary>
        void IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child) {
            var indexInParent = (this.InputParameters.IndexOf(child)).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, ()=>{
                this.InputParameters.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        
        /// <summary>
        /// Raises a ChildUpdated update on the input-parameter collection, passing along the
        /// originating metadata, its owner and the change-tracking flag, and then runs the
        /// after-update hook.
        /// </summary>
        void IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        
        /// <summary>
        /// Every GenericInputParameter child lives in InputParameters, so both lookups ignore the
        /// child argument.
        /// </summary>
        CollectionMetadata IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child) {
            return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
        }
        
        ISSCollection<Variables.GenericInputParameter> IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child) {
            return this.InputParameters;
        }
        
        /// <summary>
        /// The generic input parameter kind maps to InputParameters by reference comparison; every
        /// other kind uses the base mapping.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if ((kind == Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance)) {
                return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        
        /// <summary>
        /// Both defaults are the enum's zero value. The descriptors' default-value functions in the
        /// static constructor also read them.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.ValidationBehavior ValidationDefaultValue {
            get {
                return default(BridaNia.Model.Implementation.Enumerations.ValidationBehavior);
            }
        }
        
        public BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance TransitionDefaultValue {
            get {
                return default(BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance);
            }
        }
        
        /// <summary>
        /// Creates the metadata objects first and then the descriptors, which refer to the metadata
        /// through lambdas. The Validation descriptor carries the label "Built-in Validations".
        /// Both enum descriptors take their defaults from the instance's DefaultValue properties
        /// and write through the public setters.
        /// </summary>
        static EventHandler() {
            NRWebWidgetEvents.EventHandler.EventNamePropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("EventName", "Name", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            NRWebWidgetEvents.EventHandler.ValidationPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Validation", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            NRWebWidgetEvents.EventHandler.TransitionPropertyMetadata = new global::ServiceStudio.Model.PropertyMetadata("Transition", null, false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata = new CollectionMetadata(InputParametersCollectionIndex, null, false, false, true, false, true, true, false, null, "All", false, typeof(Variables.GenericInputParameter.Kind), false, false, false, true, false, true, false, false, false, false);
            // The fallback event descriptor, named "Missing", returned by Event whenever no real
            // descriptor matches.
            NRWebWidgetEvents.EventHandler.MissingEvent = new ServiceStudio.PluginAPI.Descriptors.Event("Missing", "Missing", false, "Missing event", null);
            NRWebWidgetEvents.EventHandler.EventNamePropertyDescriptor = new StringPropertyDescriptor<NRWebWidgetEvents.EventHandler>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.UserDefined, "EventName", "EventName", null, null, true, false, false, false, false, false, false, obj=>null, null), o=>NRWebWidgetEvents.EventHandler.EventNamePropertyMetadata, obj=>obj.EventName, null, false);
            NRWebWidgetEvents.EventHandler.ValidationPropertyDescriptor = new EnumPropertyDescriptor<NRWebWidgetEvents.EventHandler, BridaNia.Model.Implementation.Enumerations.ValidationBehavior>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "Validation", "Built-in Validations", null, null, false, false, false, true, true, false, false, obj=>((NRWebWidgetEvents.EventHandler)(obj)).ValidationDefaultValue, null), o=>NRWebWidgetEvents.EventHandler.ValidationPropertyMetadata, obj=>obj.Validation, (obj,val)=>obj.Validation = val);
            NRWebWidgetEvents.EventHandler.TransitionPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.TransitionPropertyDescriptor<NRWebWidgetEvents.EventHandler>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Enum, "Transition", "Transition", null, null, false, false, false, true, true, false, false, obj=>((NRWebWidgetEvents.EventHandler)(obj)).TransitionDefaultValue, null), o=>NRWebWidgetEvents.EventHandler.TransitionPropertyMetadata, obj=>obj.Transition, (obj,val)=>obj.Transition = val);
        }
        
        /// <summary>
        /// Reassigns fields still at the enum's zero value through the public setters. Each setter
        /// returns early on an equal value, so with the zero-valued defaults above no change record
        /// or notification results.
        /// </summary>
        private void InitializeDefaultValues() {
            if ((this.Validation == default(BridaNia.Model.Implementation.Enumerations.ValidationBehavior))) {
                this.Validation = this.ValidationDefaultValue;
            }
            if ((this.Transition == default(BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance))) {
                this.Transition = this.TransitionDefaultValue;
            }
        }
        
        /// <summary>
        /// Treats the widget as an IParent of handlers. The explicit interface cast throws
        /// InvalidCastException if the widget does not implement it.
        /// </summary>
        public EventHandler(NRWebWidgets.CustomWidget parent, string eventName) : 
                this(((IParent<NRWebWidgetEvents.EventHandler>)(parent)), eventName) {
        }
        
        /// <summary>
        /// Order matters inside the write lock. The name is set first because OnAfterInit reads
        /// Event, which looks up the widget's descriptor by Name. Defaults go in before
        /// OnAfterInit, which may then switch Validation to Inherit.
        /// </summary>
        public EventHandler(IParent<NRWebWidgetEvents.EventHandler> parent, string eventName) : 
                base(parent.AsAbstractObject) {
            this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            EnterWriteLock();
            try {
                SetEventName(eventName, SetReason.PropertyChanged);
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Bare constructor used by Kind's loader and merge factories. Only the key and the empty
        /// starting sequence are set; fields are filled later, and OnAfterInit is not run here.
        /// </summary>
        private EventHandler(BridaNia.ObjectKeys.ObjectKey key) : 
                base(key) {
            this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
        }
        
        /// <summary>
        /// Reads, after the base data, in the order Serialize writes: name, validation, transition,
        /// input parameters. A null parameter sequence from the reader becomes the empty sequence,
        /// so Count and IsEmpty stay callable.
        /// </summary>
        public EventHandler(IUndoDeserializer reader) : 
                base(reader) {
            this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            reader.Read(out this._eventName);
            reader.Read(out this._validation);
            reader.Read(out this._transition);
            reader.Read(out this._inputParameters);
            if ((this._inputParameters == null))
            {
                this._inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            }
        }
        
        /// <summary>
        /// Writes each field only when ShouldSerialize accepts its metadata, in the same order the
        /// deserializing constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(EventNamePropertyMetadata))
            {
                writer.Write(_eventName);
            }
            if (writer.ShouldSerialize(ValidationPropertyMetadata))
            {
                writer.Write(_validation);
            }
            if (writer.ShouldSerialize(TransitionPropertyMetadata))
            {
                writer.Write(_transition);
            }
            if (writer.ShouldSerialize(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata))
            {
                writer.Write(InputParameters);
            }
        }
        
        /// <summary>
        /// Validation and Transition come from attributes here, while EventName is read separately
        /// in LoadCriticalPropertyAttributes. The fields are assigned directly, so loading records
        /// no change and raises no update.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            this._validation = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.ValidationBehavior>(ValidationPropertyMetadata);
            this._transition = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance>(TransitionPropertyMetadata);
        }
        
        /// <summary>
        /// EventName is read in the critical pass, apart from the enum attributes. Name, the Event
        /// lookup and the structural merge id all derive from it.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            this._eventName = loader.GetString(EventNamePropertyMetadata);
        }
        
        /// <summary>
        /// Adds each attribute only when saver.ShouldSave accepts it for this object. Input
        /// parameters are written by SaveChildren, not as attributes.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, EventNamePropertyMetadata))
            {
                saver.AddAttribute(EventNamePropertyMetadata, _eventName);
            }
            if (saver.ShouldSave(this, ValidationPropertyMetadata))
            {
                saver.AddAttribute(ValidationPropertyMetadata, _validation);
            }
            if (saver.ShouldSave(this, TransitionPropertyMetadata))
            {
                saver.AddAttribute(TransitionPropertyMetadata, _transition);
            }
        }
        
        /// <summary>
        /// Loads input parameters as children under their collection index, but only when the
        /// loader accepts that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata))
            {
                loader.LoadChildren(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionIndex);
            }
        }
        
        /// <summary>
        /// Passes the current sequence and its count, so an empty sequence saves zero children when
        /// ShouldSave allows the collection.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata))
            {
                saver.SaveChildren(this, NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata, this.InputParameters, this.InputParameters.Count);
            }
        }
        
        /// <summary>
        /// Exposes the input parameters through the public parameter interface. Cast throws on an
        /// element that does not implement it, unlike the OfType calls above, which skip such
        /// elements.
        /// </summary>
        IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters {
            get {
                return Enumerable.Cast<ServiceStudio.Model.Interfaces.IInputParameter>(this.InputParameters);
            }
        }
        
        /// <summary>
        /// Always false for a read-only handler. Otherwise the handler's kind decides whether a
        /// generic input parameter may be imported into this object, given a callback that returns
        /// null.
        /// </summary>
        bool IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter {
            get {
                if ((this.IsReadOnly == false))
                {
                    return this.AbstractObjectKind.AllowImportOf(this, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance, _=>null);
                }
                return false;
            }
        }
        
        AbstractObjectKind IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind {
            get {
                return Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance;
            }
        }
        
        /// <summary>
        /// Throws InvalidOperationException when MayAddNewParameter is false. Otherwise it
        /// constructs a generic input parameter with this handler as parent and the given name, and
        /// sets its Type in the object initializer.
        /// </summary>
        ServiceStudio.Model.Interfaces.IInputParameter IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type) {
            if ((((IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)this).MayAddNewParameter == false))
            {
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            }
            return new Variables.GenericInputParameter(this, name) {
                    Type = type
                };
        }
        
        /// <summary>
        /// After the base handling, a reorder of the input parameters makes each parsed expression
        /// that refers to this handler call Rebind with null. Other reasons and other collections
        /// add nothing here.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (((reason == UpdateReason.ChildMoved) 
                        && (collection == NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata))) {
                this.ReferersOfType<ServiceStudio.Expressions.ParsedExpression>().Apply((expr)=>{
                    expr.Rebind(null);
                });
            }
        }
        
        /// <summary>
        /// Raises updates only for the fields that wasSet reports as merged, in the order
        /// EventName, Validation, Transition.
        /// </summary>
        protected override void CallEventsForMergedProperties(System.Func<global::ServiceStudio.Model.PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet.Invoke(EventHandler.EventNamePropertyMetadata))
            {
                OnPropertyUpdate(EventHandler.EventNamePropertyMetadata);
            }
            if (wasSet.Invoke(EventHandler.ValidationPropertyMetadata))
            {
                OnPropertyUpdate(EventHandler.ValidationPropertyMetadata);
            }
            if (wasSet.Invoke(EventHandler.TransitionPropertyMetadata))
            {
                OnPropertyUpdate(EventHandler.TransitionPropertyMetadata);
            }
        }
        
        /// <summary>
        /// For each field, either adds its metadata to skippedProperties for the caller or copies
        /// the foreign value through its setter with SetReason.Merge. The setter still locks,
        /// records and notifies when the value differs, so merging an equal value changes nothing.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<global::ServiceStudio.Model.PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            NRWebWidgetEvents.EventHandler foreignObject = ((NRWebWidgetEvents.EventHandler)(this.Match.ForeignObject));
            if (this.Match.SkipProperty(EventHandler.EventNamePropertyMetadata))
            {
                skippedProperties.Add(EventHandler.EventNamePropertyMetadata);
            }
            else
            {
                this.SetEventName(foreignObject.EventName, SetReason.Merge);
            }
            if (this.Match.SkipProperty(EventHandler.ValidationPropertyMetadata))
            {
                skippedProperties.Add(EventHandler.ValidationPropertyMetadata);
            }
            else
            {
                this.SetValidation(foreignObject.Validation, SetReason.Merge);
            }
            if (this.Match.SkipProperty(EventHandler.TransitionPropertyMetadata))
            {
                skippedProperties.Add(EventHandler.TransitionPropertyMetadata);
            }
            else
            {
                this.SetTransition(foreignObject.Transition, SetReason.Merge);
            }
        }
        
        /// <summary>
        /// Scope entries and the top-level cache use the nested types below, which put this
        /// handler's input parameters into scope.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) {
            return new EventHandler.EventHandlerScopeEntry(parent, context, this);
        }
        
        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() {
            return new EventHandler.EventHandlerScopeCache(this);
        }
        
        /// <summary>
        /// Own grid entries in display order: EventName, the Arguments collection wrapper,
        /// Validation, Transition, then the InputParameters wrapper. Built on first read and reused
        /// afterwards.
        /// </summary>
        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if ((this.specificProperties == null))
                {
                    this.specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                            EventHandler.EventNamePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata.CollectionIndex, "Arguments"),
                            EventHandler.ValidationPropertyDescriptor,
                            EventHandler.TransitionPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(NRWebWidgetEvents.EventHandler.InputParametersCollectionIndex, "InputParameters")};
                }
                return this.specificProperties;
            }
        }
        
        /// <summary>
        /// Locks on the EventHandler type object, so lazy builds in every instance share one
        /// monitor. The result is the inherited Destination first, then the specific list, which
        /// CustomizePropertiesOrder may then rearrange before it is cached.
        /// </summary>
        protected override System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(NRWebWidgetEvents.EventHandler))
                {
                    if ((this.inheritedProperties == null))
                    {
                        this.inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                                NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor};
                    }
                    if ((this.propertyCollection == null))
                    {
                        this.propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        this.propertyCollection.AddRange(inheritedProperties);
                        this.propertyCollection.AddRange(SpecificPropertyCollection);
                        this.CustomizePropertiesOrder(propertyCollection);
                    }
                    return this.propertyCollection;
                }
            }
        }

        /// <summary>
        /// Per-instance cache of the matched event descriptor. It stays null while the lookup finds
        /// no match, so Event searches again on each read.
        /// </summary>
        private ServiceStudio.PluginAPI.Descriptors.Event eventCache;
        public ServiceStudio.PluginAPI.Descriptors.Event Event {
            get {
                // There are three outcomes. A matching descriptor is cached. A widget with no
                // descriptor caches MissingEvent for good. A descriptor without a matching event
                // leaves the cache empty, so MissingEvent is returned for this read only. Example:
                // a handler named "OnSort" on a widget whose descriptor lists OnSort caches that
                // entry.
                if ((this.eventCache == null))
                {
                    var customWidgetDescriptor = this.Parent.CustomWidgetDescriptor;
                    if ((customWidgetDescriptor != null))
                    {
                        // Matches by exact string equality of the descriptor's Name against this
                        // handler's Name; if several share a name, the first one wins.
                        var eventDescriptor = customWidgetDescriptor.Events.FirstOrDefault(e=>e.Name == this.Name);
                        if ((eventDescriptor != null))
                        {
                            this.eventCache = eventDescriptor;
                        }
                    } else {
                        this.eventCache = EventHandler.MissingEvent;
                    }
                }
                return (eventCache ?? EventHandler.MissingEvent);
            }
        }
        
        /// <summary>
        /// Runs the base hook first. The Inherit default also requires a validation aggregator for
        /// the parent widget; without one, Validation keeps its current value.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();
            // If is an event that can trigger validations, it will set Validation.Inherit by default
            if ((this.Event.CanTriggerValidations && (ModelExtensions.GetValidationAggregator(Parent) != null)))
            {
                this.Validation = BridaNia.Model.Implementation.Enumerations.ValidationBehavior.Inherit;
            }
        }
        
        /// <summary>
        /// Destination is checked as required only for mandatory events.
        /// </summary>
        internal override void InnerVerify(System.Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            if (IsMandatory) {
                NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            // Inherit is rejected when a destination is set that is neither a client screen action
            // flow nor the owner's PreviousScreen. The message names the transition, the
            // destination with its kind, and the previous screen. Example: Inherit with a web
            // screen as destination reports InvalidTransition.
            if (((this.Transition == BridaNia.Model.Implementation.Enumerations.TransitionTypeWithInheritance.@Inherit) 
                        && ((this.Destination != null) 
                        && (((this.Destination is NRFlows.AbstractClientScreenActionFlow) == false) 
                        && (this.Destination != this.OwnerESpace.PreviousScreen))))) {
                addMessage((new VerifyMessage(this, TransitionPropertyDescriptor, VerifyMessageId.InvalidTransition_Property, BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(Transition), this.Destination.DisplayNameWithKind(), this.AsAbstractObject().OwnerESpace.PreviousScreen.DisplayName)));
            }
        }
        
        /// <summary>
        /// Labels the Destination property with the event descriptor's display name, so each
        /// handler's target appears under its own event's label; with no match, MissingEvent's
        /// label is used.
        /// </summary>
        internal override string GetPropertyDisplayNameOverride(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
            if ((prop == NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor.AsPropertyDescriptor)) {
                return this.Event.DisplayName;
            }
            return base.GetPropertyDisplayNameOverride(prop);
        }
        
        /// <summary>
        /// Comes from the event descriptor rather than from EventName, so a handler without a
        /// matching descriptor shows the fallback's display name.
        /// </summary>
        public override string DisplayName {
            get {
                return Event.DisplayName;
            }
        }
        
        /// <summary>
        /// Taken from the event descriptor. InnerVerify uses it to require a Destination.
        /// </summary>
        public bool IsMandatory {
            get {
                return Event.Mandatory;
            }
        }
        
        
        /// <summary>
        /// The setter ignores any value that is not an IClientSideDestination, including null, so
        /// this path can set Destination but never clear it.
        /// </summary>
        ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget ServiceStudio.PluginAPI.Model.UI.IEventHandler.Target {
            get {
                return this.Destination;
            }
            set {
                if ((value is IClientSideDestination dest)) {
                    this.Destination = dest;
                }
            }
        }
        
        /// <summary>
        /// Finds the first argument whose bound parameter has exactly this name, skipping unbound
        /// arguments, and sets the text as that argument's Value expression. With no match, nothing
        /// happens.
        /// </summary>
        void ServiceStudio.PluginAPI.Model.UI.IEventHandler.SetArgument(string name, string value) {
            var arg = Arguments.FirstOrDefault(a => a.Parameter != null && a.Parameter.Name == name);
            if (arg != null) {
                AbstractExpression.SetExpression(arg, Argument.ValuePropertyDescriptor, value);
            }
        }
        
        /// <summary>
        /// Uses the same lookup as SetArgument and yields null when no argument matches.
        /// </summary>
        ServiceStudio.PluginAPI.Model.IExpression ServiceStudio.PluginAPI.Model.UI.IEventHandler.GetArgument(string name) {
            return Arguments.FirstOrDefault(a => a.Parameter != null && a.Parameter.Name == name)?.Value;
        }
        
        /// <summary>
        /// Event falls back to MissingEvent instead of null, so this is true whenever Event can be
        /// read.
        /// </summary>
        public bool AcceptsDestinationAsHandlers {
            get {
                return this.Event != null;
            }
        }
        
        /// <summary>
        /// Asks the editor to create a value for DefaultProperty on double-click. DefaultProperty
        /// is non-null only for the widget's default custom event.
        /// </summary>
        public override bool CreateValueForDefaultPropertyOnDoubleClick {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Destination is the default property only when this instance is, by reference, the parent
        /// widget's DefaultCustomEvent and accepts destinations; otherwise there is no default
        /// property.
        /// </summary>
        public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor DefaultProperty {
            get {
                if (((ReferenceEquals(this, this.Parent.DefaultCustomEvent) && this.AcceptsDestinationAsHandlers) 
                            == true)) {
                    return NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor;
                }
                return null;
            }
        }
        
        /// <summary>
        /// Inside an email screen, OnSort on the table-records widget and OnScrollEnding hide every
        /// property, and Transition is hidden for all events. After that, for any handler,
        /// Validation shows only for events that can trigger validations and target a client screen
        /// action flow, and Transition only for web screen, external site or previous-screen
        /// destinations.
        /// </summary>
        internal override bool PropertyIsVisibleInProperties(ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop) {
            if ((this.IsOrIsInside<NRNodes.EmailScreen>() == true)) {
                // Compares the widget's descriptor by reference with the one WidgetFactory
                // registers for table-records widgets.
                if ((this.Event.Name == "OnSort")
                            && (Parent is ServiceStudio.PluginAPI.Model.ICustomObject customWidget && customWidget.GetCustomObjectDescriptor() == WidgetFactory.Instance.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>())) {
                    return false;
                }
                if ((this.Event.Name == "OnScrollEnding")) {
                    return false;
                }
                if ((prop == NRWebWidgetEvents.EventHandler.TransitionPropertyDescriptor)) {
                    return false;
                }
            }
            if ((prop == EventHandler.ValidationPropertyDescriptor)) {
                return this.Event.CanTriggerValidations && (this.Destination is NRFlows.AbstractClientScreenActionFlow);
            }
            if ((prop == EventHandler.TransitionPropertyDescriptor)) {
                return ((this.Destination is NRNodes.WebScreen) 
                            || ((this.Destination is NRNodes.WebExternalSite) 
                            || (this.Destination is PreviousScreen)));
            }
            return base.PropertyIsVisibleInProperties(prop);
        }
        
        /// <summary>
        /// While OwnerESpace is matching by structure, the merge id is the type tag plus EventName,
        /// so handlers for the same event on matched widgets pair by name. Otherwise the base
        /// identity is used.
        /// </summary>
        protected override ServiceStudio.Hashes.MergeId InnerGetMergeId() {
            if (((this.OwnerESpace.Match != null) 
                        && this.OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity)) {
                return new ServiceStudio.Hashes.MergeId(this, TagName).Append(EventName);
            }
            return base.InnerGetMergeId();
        }
        
        /// <summary>
        /// Like the built-in widget events, this handler keeps no former names of an event it triggers.
        /// </summary>
        IEnumerable<string> IObjectThatTriggersEvent.PreviousNames {
            get { throw new System.InvalidOperationException(); }
        }

        /// <summary>
        /// Adds this handler's input parameters to its top-level scope after the base entries,
        /// unless AvoidEntry excludes that collection.
        /// </summary>
        private sealed class EventHandlerScopeCache : EventHandler.AbstractClientSideEventScopeCache {
            
            private NRWebWidgetEvents.EventHandler Owner {
                get {
                    return ((NRWebWidgetEvents.EventHandler)(this.owner));
                }
            }
            
            public EventHandlerScopeCache(NRWebWidgetEvents.EventHandler owner) : 
                    base(owner) {
            }
            
            protected override void AddEntries() {
                base.AddEntries();
                if ((this.AvoidEntry(NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata) == false))
                {
                    this.Owner.InputParameters.Apply((obj)=>this.Add(obj));
                }
            }
        }
        
        /// <summary>
        /// Adds nothing beyond the base client-side event entry; Owner just casts the owning object
        /// back to this handler type.
        /// </summary>
        private sealed class EventHandlerScopeEntry : EventHandler.AbstractClientSideEventScopeEntry {
            
            private NRWebWidgetEvents.EventHandler Owner {
                get {
                    return ((NRWebWidgetEvents.EventHandler)(this.OwnerObject));
                }
            }
            
            public EventHandlerScopeEntry(ScopeEntry parent, AbstractObject context, NRWebWidgetEvents.EventHandler owner) : 
                    base(parent, context, owner) {
            }
        }
        
        /// <summary>
        /// Kind singleton for handlers. It supplies the tag and labels, the parent restriction, the
        /// property and child lists, and the flow generation offered when a property is empty.
        /// </summary>
        public sealed class Kind : NREvents.AbstractClientSideEventKind<EventHandler.Kind> {
            
            public override string TagName {
                get {
                    return "NRWebWidgetEvents.EventHandler";
                }
            }
            
            public override string DisplayName {
                get {
                    return "Event";
                }
            }
            
            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }
            
            /// <summary>
            /// Both factories use the key-only constructor; the loader or merge then fills in the
            /// fields.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new NRWebWidgetEvents.EventHandler(key);
            }
            
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new NRWebWidgetEvents.EventHandler(key);
            }
            
            /// <summary>
            /// A parent must pass the base rule and also be a custom-widget kind, which is what the
            /// Parent property's cast depends on.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return (this.BaseIsAllowedInKind(parentKind) 
                            && (parentKind is NRWebWidgets.CustomWidget.Kind));
            }
            
            public override string DocName {
                get {
                    return "OnEvent";
                }
            }
            
            public override bool IncludeNameInPropertyMessage {
                get {
                    return false;
                }
            }
            
            public override SoftwareUnitClass SoftwareUnitClass {
                get {
                    return SoftwareUnitClass.EspaceWebEvent;
                }
            }
            
            /// <summary>
            /// Descriptor and metadata pairs: the inherited Destination first, then EventName,
            /// Validation and Transition.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>> Properties {
                get {
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor, NREvents.AbstractClientSideEvent.DestinationPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(NRWebWidgetEvents.EventHandler.EventNamePropertyDescriptor, NRWebWidgetEvents.EventHandler.EventNamePropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(NRWebWidgetEvents.EventHandler.ValidationPropertyDescriptor, NRWebWidgetEvents.EventHandler.ValidationPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, global::ServiceStudio.Model.PropertyMetadata>(NRWebWidgetEvents.EventHandler.TransitionPropertyDescriptor, NRWebWidgetEvents.EventHandler.TransitionPropertyMetadata);
                }
            }
            
            /// <summary>
            /// Handlers declare no runtime properties.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                }
            }
            
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return NREvents.AbstractClientSideEvent.ArgumentsCollectionMetadata;
                    yield return NREvents.AbstractClientSideEvent.MetadataCollectionMetadata;
                    yield return NRWebWidgetEvents.EventHandler.InputParametersCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Navigating from a handler follows its Destination.
            /// </summary>
            public sealed override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor NavigationProperty {
                get {
                    return NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor;
                }
            }
            
            /// <summary>
            /// Offers a generated action flow for an empty property, chosen by the handler's Name;
            /// prop itself is not consulted. Any owner that is not a handler, and any other name,
            /// yields null. The flow is created in the parent widget's Owner and named from the
            /// widget and the event.
            /// </summary>
            public override PropertyCustomImplementation? GetCustomImplementationForEmptyProperty(AbstractObject owner, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, IPresenter targetPresenter) {
                if (!(owner is EventHandler widgetEvent)) {
                    return null;
                }
                switch (widgetEvent.Name) {
                    // Infinite scroll first builds the standard UI on the widget, then creates the
                    // flow and its standard nodes, and returns the flow as the new value. The
                    // label is "Infinite Scroll" followed by the flow kind's display name.
                    case "OnScrollEnding":
                        return new PropertyCustomImplementation(() => {
                            NRNodes.AbstractWebInteractiveContentNode.CreateStandardUIForInfiniteScroll(widgetEvent.Parent);
                            var flowName = ModelExtensions.GetNameBasedOnNRWidget(widgetEvent.Parent, widgetEvent, false);
                            var flow = new NRFlows.ClientScreenActionFlow((IParent<NRFlows.ClientScreenActionFlow>)widgetEvent.Parent.Owner, flowName);
                            flow.CreateStandardNodesForInfiniteScroll(widgetEvent);
                            return flow.AsAbstractObject();
                        }, $"Infinite Scroll {NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance.DisplayName}", NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance.Icon);
                    // Sort skips the UI step and passes the flow and the target presenter to the
                    // node builder.
                    case "OnSort":
                        return new PropertyCustomImplementation(() => {
                            var flowName = ModelExtensions.GetNameBasedOnNRWidget(widgetEvent.Parent, widgetEvent, false);
                            var flow = new NRFlows.ClientScreenActionFlow((IParent<NRFlows.ClientScreenActionFlow>)widgetEvent.Parent.Owner, flowName);
                            flow.CreateStandardNodesForOnSort(widgetEvent, flow, targetPresenter);
                            return flow.AsAbstractObject();
                        }, $"On Sort {NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance.DisplayName}", NRFlows.AbstractClientScreenActionFlowKind<NRFlows.ClientScreenActionFlow.Kind>.Instance.Icon);
                    default:
                        return null;
                }
            }
        }
    }
}
