/*
 * Defines two event objects of the web model. The first is a handler for a named event of a custom
 * widget, and the second is the click event of a link, which holds a call method, a validation
 * mode and an optional confirmation expression. Both store their own fields and tie them into the
 * shared model machinery. That machinery covers undo and binary serialization, XML load and save,
 * merge, scopes, property descriptors, visitors and child collections. Every field write runs
 * inside the object's write lock and raises a property-update notification once the value is
 * stored.
 */
using BridaNia.Internal.Db;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Expressions;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IEventHandler = ServiceStudio.PluginAPI.Model.UI.IEventHandler;
using IEventHandlerTarget = ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget;
using IOnClick = BridaNia.Model.UI.Web.Events.IOnClick;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model {
	public static partial class WebWidgetEvents {
        #region WebEvents

        #region EventHandler

        public sealed partial class EventHandler: AbstractAjaxEvent, IBuiltinEvent, IEventHandler
        {
            /// <summary>
            /// Cached descriptor of the custom-widget event this handler belongs to, filled lazily
            /// by the Event property.
            /// </summary>
            private PluginAPI.Descriptors.Event eventCache;
            /// <summary>
            /// Static lists shared by all instances and built on first use; propertyCollection is
            /// inheritedProperties followed by specificProperties, reordered by
            /// CustomizePropertiesOrder.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Static definitions

            /// <summary>
            /// Getter and setter delegates over _eventName, which give the model infrastructure
            /// field access without going through the public property.
            /// </summary>
            private static readonly Func<EventHandler, string> _eventNameGetter = obj => obj._eventName;

            private static readonly Action<EventHandler, string> _eventNameSetter = (obj, val) => { obj._eventName = val; };

            /// <summary>
            /// Metadata for the event name property, used as the key for serialization, XML
            /// attributes, merge skipping and update notifications below.
            /// </summary>
            public static readonly PropertyMetadata EventNamePropertyMetadata = new PropertyMetadata("EventName", "Name", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            /// <summary>
            /// Fallback returned by the Event property whenever no real event descriptor is
            /// available, so callers such as DisplayName always get a non-null event.
            /// </summary>
            private static readonly PluginAPI.Descriptors.Event MissingEvent = new PluginAPI.Descriptors.Event("Missing", "Missing", false, "Missing event", null);

            /// <summary>
            /// Exposes EventName as a string property of type Name, read through obj.EventName and
            /// always resolving to EventNamePropertyMetadata.
            /// </summary>
            public static readonly StringPropertyDescriptor<EventHandler> EventNamePropertyDescriptor = new StringPropertyDescriptor<EventHandler>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "EventName", "EventName", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => EventNamePropertyMetadata,
                obj => obj.EventName,
                null,
                false);

            #endregion

            #region Construction

            /// <summary>
            /// Convenience overload for a custom widget parent; forwards to the IParent constructor
            /// by casting the widget to IParent&lt;EventHandler&gt;.
            /// </summary>
            public EventHandler(WebWidgets.CustomWidget parent, string eventName)
                : this((IParent<EventHandler>) parent, eventName) {}

            /// <summary>
            /// Sets the event name and runs OnAfterInit while holding the write lock, so no other
            /// thread sees a half-initialized handler.
            /// </summary>
            public EventHandler(IParent<EventHandler> parent, string eventName)
                : base(parent.AsAbstractObject)
            {
                EnterWriteLock();
                try {
                    this.EventName = eventName;
                    OnAfterInit();
                }
                finally { ExitWriteLock(); }
            }

            // For undo creation only.
            private EventHandler(ObjectKey key) : base(key) {}

            /// <summary>
            /// Same initialization as the public constructor, but with a caller-supplied object key
            /// instead of one chosen by the base class.
            /// </summary>
            [ModelAPIConstructor]
            internal EventHandler(IParent<EventHandler> parent, ObjectKey key, string eventName) : base(parent.AsAbstractObject, key)
            {
                EnterWriteLock();
                try {
                    this.EventName = eventName;
                    OnAfterInit();
                }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Rebuilds a handler from undo data: the base state is read first, then the event
            /// name, which is the position where Serialize writes it after base.Serialize.
            /// </summary>
            public EventHandler(IUndoDeserializer reader) : base(reader) {
                reader.Read(out _eventName);
            }            

            #endregion

            #region Get/Set property definitions

            /// <summary>
            /// The event name is written after the base data and only when the writer accepts
            /// EventNamePropertyMetadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(EventNamePropertyMetadata)) {
                    writer.Write(_eventName);
                }
            }

            /// <summary>
            /// Reads the event name straight into the field, without the setter, so loading raises
            /// no update notification.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                _eventName = loader.GetString(EventNamePropertyMetadata); 
            }
        
            /// <summary>
            /// Adds the EventName attribute only when the saver reports it should be saved for this
            /// object.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, EventNamePropertyMetadata)) {
                    saver.AddAttribute(EventNamePropertyMetadata, _eventName);
                }
            }

            /// <summary>
            /// After a merge, raises an update for EventName only if the merge actually set that
            /// property.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(EventNamePropertyMetadata))
                {
                    OnPropertyUpdate(EventNamePropertyMetadata);
                }
            }            

            /// <summary>
            /// Takes the event name from the matched foreign object unless the match says to skip
            /// it. A skipped property is recorded in skippedProperties and the method returns
            /// without touching the name.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                EventHandler foreignObject = (EventHandler) Match.ForeignObject;
                if (Match.SkipProperty(EventNamePropertyMetadata))
                {
                    skippedProperties.Add(EventNamePropertyMetadata);
                    return;
                }
                SetEventName(foreignObject.EventName, SetReason.Merge);
            }
            #endregion

            #region ESpace Structure

            /// <summary>
            /// Scope resolution for a handler goes through the handler-specific scope entry and
            /// cache types.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
                return new EventHandlerScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache() {
                return new EventHandlerScopeCache(this);
            }

            #endregion

            #region Metadata

            /// <summary>
            /// Built once and shared by all handlers; holds only the EventName descriptor.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor> {
                            EventNamePropertyDescriptor,
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// The build runs under a lock on the EventHandler type so concurrent first calls
            /// cannot create the shared lists twice. The result is Destination, then the Arguments
            /// wrapper, then EventName, in the order left by CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(EventHandler)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor> {
                                AbstractAjaxEvent.DestinationPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                            };
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);

                            // Customizations: properties order

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Resolves the event by matching the handler's Name against the parent widget's
            /// descriptor events. The parent must be a WebWidgets.CustomWidget, or the cast throws.
            /// If the widget has no descriptor, MissingEvent is cached. If the descriptor exists
            /// but has no matching event, nothing is cached, MissingEvent is returned and the
            /// search runs again on the next read.
            /// </summary>
            private PluginAPI.Descriptors.Event Event {
                get {
                    if (eventCache == null) {
                        var descriptor = ((WebWidgets.CustomWidget) GetParent()).CustomWidgetDescriptor;
                        if (descriptor != null) {
                            var foundEvent = descriptor.Events.FirstOrDefault(e => e.Name == Name);
                            if (foundEvent != null) {
                                eventCache = foundEvent;
                            }
                        } else {
                            eventCache = MissingEvent;
                        }
                    }
                    return eventCache ?? MissingEvent;
                }
            }

            /// <summary>
            /// The Destination property is labelled with the event's display name instead of its
            /// default label; every other property uses the base label.
            /// </summary>
            internal override string GetPropertyDisplayNameOverride(PropertyDescriptor prop) {
                return prop == AbstractAjaxEvent.DestinationPropertyDescriptor
                           ? Event.DisplayName
                           : base.GetPropertyDisplayNameOverride(prop);
            }

            /// <summary>
            /// For example, a handler whose widget has no descriptor shows MissingEvent's display
            /// name.
            /// </summary>
            public override string DisplayName => Event.DisplayName;

            #region IEventHandler (From ConfigurableWidgets Plugin API)

            /// <summary>
            /// The explicit plugin-interface view of Destination. Only values that implement
            /// IExecutableWebDestination are stored.
            /// </summary>
            IEventHandlerTarget IEventHandler.Target
            {
                get { return this.Destination; }
                set
                {
                    // Any other value, including null, leaves the current destination unchanged.
                    var writableTarget = value as IExecutableWebDestination;
                    // No-op when the target doesn't exist anymore (i.e. the TargetHandle was invalidated by a change to an Action signature)
                    if (writableTarget != null)
                    {
                        this.Destination = writableTarget;
                    }
                }
            }

            void IEventHandler.SetArgument(string name, string value)
            {
                // Argument values cannot be set through the plugin interface on this type; the
                // call always throws.
                throw new InvalidOperationException();
            }

            /// <summary>
            /// When two ESpaces are compared by structure, the handler is identified by its tag
            /// name plus event name. Two handlers with the same tag and event name then match even
            /// though their keys differ. Otherwise the base identity-based id is used.
            /// </summary>
            protected override MergeId InnerGetMergeId()
            {
                // When we are comparing the ESpaces launched with different translations, the structure is identical but the translations have different ids
                // For these cases, we need ignore the ids for translations.
                if (OwnerESpace.MatchTree != null && OwnerESpace.MatchTree.MatchByStructureInsteadOfIdentity)
                {
                    return new MergeId(this, this.TagName).Append(this.EventName);
                }

                return base.InnerGetMergeId();
            }

            /// <summary>
            /// Reading an argument through the plugin interface is likewise not supported and
            /// always throws.
            /// </summary>
            public PluginAPI.Model.IExpression GetArgument(string name) {
                throw new NotSupportedException();
            }
            #endregion

            #endregion
        }
        #endregion

        #region LinkOnClick

        public sealed partial class LinkOnClick :AbstractSubmitWidgetOnClickEvent, IBuiltinEvent, ILinkOnClick
        {
            /// <summary>
            /// Backing fields for Method, Validation and ConfirmationMessage; they change only
            /// through the Set methods below.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.Method _method;
            private BridaNia.Model.Implementation.Enumerations.Validation _validation;
            private AbstractExpression _confirmationMessage;
            /// <summary>
            /// Per-instance cache of the full property list, built on the first read of Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region BridaNia.Model.UI.Web.Events interface members

            /// <summary>
            /// Exposes only the children of Arguments that implement the BridaNia argument
            /// interface.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgument> IBuiltinEvent.Arguments
            { get { return Arguments.OfType<BridaNia.Model.IArgument>(); } }

            /// <summary>
            /// Wraps the Metadata collection lazily; the delegate reads Metadata each time the
            /// sequence is enumerated.
            /// </summary>
            ISequence<BridaNia.Model.IMetadata> IBuiltinEvent.Metadata
            { get { return new SequenceOfModelObjects<BridaNia.Model.IMetadata
                , AbstractMetadata>(() => {return Metadata;}, c => c); } }

            /// <summary>
            /// A null TextResources yields an empty sequence instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> IBuiltinEvent.TextResources
            { get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }

            T IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            { return ModelFactory.Create<T>(this, null, name, managedBy); }

            /// <summary>
            /// Converts the interface culture to a CultureInfo before delegating.
            /// </summary>
            void IBuiltinEvent.CreateOrUpdateTranslation(Culture culture, string id, string value)
            { CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value); }
            
            void IBuiltinEvent.SetTranslationBehavior(string id, TranslationBehavior behavior)
            { CreateOrUpdateTranslationBehavior(id, behavior); }

            #endregion

            #region BridaNia.Model.UI.Web.Events.ILinkOnClick members
            
            BridaNia.Model.IExpression ILinkOnClick.ConfirmationMessage
            { get { return ConfirmationMessage; } }

            void ILinkOnClick.SetConfirmationMessage(string value)
            { SetConfirmationMessage(value); }

            /// <summary>
            /// Converts between the interface and implementation Method enumerations by plain
            /// numeric cast, so both enumerations must keep the same members at the same underlying
            /// values.
            /// </summary>
            BridaNia.Model.Enumerations.Method ILinkOnClick.Method
            { get { return (BridaNia.Model.Enumerations.Method)Method; } set { Method = (BridaNia.Model.Implementation.Enumerations.Method)value; } }

            /// <summary>
            /// Same numeric-cast rule as Method, applied to the two Validation enumerations.
            /// </summary>
            BridaNia.Model.Enumerations.Validation ILinkOnClick.Validation
            { get { return (BridaNia.Model.Enumerations.Validation)Validation; } set { Validation = (BridaNia.Model.Implementation.Enumerations.Validation)value; } }

            #endregion


            #region Getters and Setters

            public sealed override AbstractSubmitWidgetOnClickEventKind AbstractSubmitWidgetOnClickEventKind { get { return AbstractSubmitWidgetOnClickEventKind<Kind>.Instance; } }

            /// <summary>
            /// Does nothing when the value is unchanged: no lock, no change record and no
            /// notification. Otherwise the field change is registered through
            /// Operations.CreateChangeField with the getter and setter pair before the field is
            /// overwritten, then the update is raised.
            /// </summary>
            private void SetMethod(BridaNia.Model.Implementation.Enumerations.Method value, SetReason reason)
            {
                if (_method != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _methodGetter, _methodSetter, MethodPropertyDescriptor.PropertyCSharpType);
                        _method = value;
                        OnPropertyUpdate(MethodPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Same pattern as SetMethod, applied to the validation field.
            /// </summary>
            private void SetValidation(BridaNia.Model.Implementation.Enumerations.Validation value, SetReason reason)
            {
                if (_validation != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _validationGetter, _validationSetter, ValidationPropertyDescriptor.PropertyCSharpType);
                        _validation = value;
                        OnPropertyUpdate(ValidationPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            /// <summary>
            /// Compares expressions by reference. After the field is stored, the update
            /// notification is raised unless SkipPropertyUpdate returns true for the new value.
            /// </summary>
            private void SetConfirmationMessage(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_confirmationMessage != value) {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _confirmationMessageGetter, _confirmationMessageSetter, ConfirmationMessagePropertyDescriptor.PropertyCSharpType);
                        _confirmationMessage = value;
                        if (!SkipPropertyUpdate(value)) {
                            OnPropertyUpdate(ConfirmationMessagePropertyMetadata);
                        }
                    }
                    finally { ExitWriteLock(); }
                }
            }

            public BridaNia.Model.Implementation.Enumerations.Method Method
            {
                get { return _method; }
                set { this.SetMethod(value, SetReason.PropertyChanged); }
            }

            public BridaNia.Model.Implementation.Enumerations.Validation Validation
            {
                get { return _validation; }
                set { this.SetValidation(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Assumes the parent is a WebWidgets.Link; any other parent makes the cast throw.
            /// </summary>
            public WebWidgets.Link Parent { get { return (WebWidgets.Link) GetParent(); } }

            #endregion // Getters and Setters

            #region Visitor Methods

            /// <summary>
            /// Dispatches with the Link parent, so the same cast rule applies.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action) { action.Execute<LinkOnClick>(Parent, this); }

            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            #endregion // Visitor Methods

            #region Property Descriptors

            /// <summary>
            /// Built once per instance as the base properties followed by Method, Validation and
            /// ConfirmationMessage, and materialized to an array so later reads do not re-run the
            /// concatenation.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            MethodPropertyDescriptor
                            , ValidationPropertyDescriptor
                            , ConfirmationMessagePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }


            /// <summary>
            /// The three own property names are checked before the base lookup, so they win over
            /// any base property with the same name.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == MethodPropertyDescriptor.Name)
                { return MethodPropertyDescriptor; }
                if (name == ValidationPropertyDescriptor.Name)
                { return ValidationPropertyDescriptor; }
				if (name == ConfirmationMessagePropertyDescriptor.Name)
				{ return ConfirmationMessagePropertyDescriptor; }
				return base.GetPropertyByName(name);
            }
            #endregion // Property Descriptors

			#region Overrides
            /// <summary>
            /// After the base checks, the confirmation message expression is validated and its
            /// messages go to the same sink.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);
				ConfirmationMessagePropertyDescriptor.Validate(this, addMessage);
            }
			#endregion

			#region Parent-Child Manipulation

			#region Child lookup

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
            	// Maps the requested child type to the collections that can hold it.
            	// IIntermediateObject maps to both Metadata and Arguments, and the other listed
            	// interfaces map to Arguments only. Any unlisted type yields nothing after
            	// CheckIfTypeIsInTypesForESpaceElementSelector is called on it.
            	if (typeof(Type) == typeof(Argument))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			    {
                    yield return MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
			    { yield return ArgumentsCollectionMetadata; }
			    else { AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			}

			[System.Diagnostics.DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
            	// Gives the same answers as the non-direct variant; every listed type already
            	// lives directly in these collections.
            	if (typeof(Type) == typeof(Argument))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
			    {
                    yield return MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
			    { yield return ArgumentsCollectionMetadata; }
			    else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
			    { yield return ArgumentsCollectionMetadata; }
			    else { AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
			}

			#endregion

			#region ChildCollections

            /// <summary>
            /// Child collections in a fixed order: text resources, arguments, metadata, then the
            /// confirmation message.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
                    yield return TextResourcesCollectionMetadata;
					yield return ArgumentsCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return ConfirmationMessageCollectionMetadata;
				}
			}

			#endregion // ChildCollections

			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				// The confirmation-message slot accepts only expression kinds that are allowed in
				// this object.
				if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
				return base.AcceptsKindInCollection(collectionIndex, childKind);
			}

			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
			{
				// Presents the single confirmation expression as a sequence so callers can treat
				// the slot like any other child collection.
				if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex) { return ConfirmationMessage.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(); }
				return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
			}

			public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
			{
				// The slot counts as empty exactly when no confirmation expression is set.
				if (collectionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex) { return ConfirmationMessage == null; }
				return base.ChildCollectionIsEmpty(collectionIndex);
			}


			#region ConfirmationMessage

			public AbstractExpression ConfirmationMessage { get { return _confirmationMessage; } }

			/// <summary>
			/// Delegates the text to AbstractExpression.SetExpression together with the
			/// confirmation message descriptor.
			/// </summary>
			public void SetConfirmationMessage(string value) { ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ConfirmationMessagePropertyDescriptor, value); }

			#endregion // ConfirmationMessage

			#region Expressions

            /// <summary>
            /// The confirmation message is the only expression collection this event declares
            /// itself.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
			{
				get
				{
					yield return ConfirmationMessageCollectionMetadata;
				}
			}

			public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
			{
				if (expressionIndex == ConfirmationMessagePropertyDescriptor.CollectionIndex) { return ConfirmationMessage; }
				return base.GetExpression(expressionIndex);
			}

			/// <summary>
			/// Children are routed by reference identity of their associated property descriptor.
			/// In debug builds, the confirmation slot must be empty before a message is added. The
			/// expression is stored first, and OnAfterChildAdded runs only after that.
			/// </summary>
			protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConfirmationMessagePropertyDescriptor))
				{
					DebugExtensions.MustNotBeSet(ConfirmationMessage);
					SetConfirmationMessage(child, SetReason.PropertyChanged);
					OnAfterChildAdded(child);
				}
				else { base.AddExpression(child); }
			}

			/// <summary>
			/// Clearing goes through the same setter, so undo recording and update notification
			/// still happen; in debug builds a message must be present.
			/// </summary>
			protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConfirmationMessagePropertyDescriptor))
				{
					DebugExtensions.MustBeSet(ConfirmationMessage);
					SetConfirmationMessage(null, SetReason.PropertyChanged);
				}
				else { base.RemoveExpression(child); }
			}

			protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
			{
				if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, ConfirmationMessagePropertyDescriptor))
				{ return ConfirmationMessageCollectionMetadata; }
				return base.GetExpressionCollectionId(child);
			}

            /// <summary>
            /// A confirmation message must evaluate to Text within the owning ESpace; other
            /// expression properties get their required types from the base class.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
			{
                RequiredTypes types;
				if (ReferenceEquals(exprProperty.AsPropertyDescriptor, ConfirmationMessagePropertyDescriptor))
				{
                    types = new RequiredTypes(
                        OwnerESpace,
                        TypeKind.Text);
                }
                else { types = base.GetRequiredExpressionTypes(exprProperty); }
                return types;
			}
			#endregion // Expressions

			#endregion // Parent-Child Manipulation

            /// <summary>
            /// Defaults are Navigate for Method and ClientAndServer for Validation.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Method MethodDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.Method.Navigate; } }

            public BridaNia.Model.Implementation.Enumerations.Validation ValidationDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.Validation.ClientAndServer; } }
		}
		#endregion

		#endregion
    }
}
