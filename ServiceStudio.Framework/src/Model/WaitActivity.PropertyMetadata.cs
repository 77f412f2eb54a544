/*
 * Declares the metadata, backing fields and persistence code for the wait activity node of a
 * process model, tying each property and child collection to its storage. Static PropertyMetadata
 * and CollectionMetadata objects identify each value, and the binary writer, the XML saver and the
 * XML loader base their decisions on those objects. PropertyDescriptor objects pair the same
 * metadata with getters and setters for editing. The constructors either build a new node under a
 * write lock and apply defaults, or restore one from a key or an undo stream. Serialize writes
 * fields in the order the undo constructor reads them, and the timeout expression is loaded and
 * saved either as an attribute or as a child element.
 */
#pragma warning disable 1591
namespace ServiceStudio.Model
{
    using System;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using BridaNia.Internal.Db;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using ServiceStudio.Serialization;
    using BridaNia.Model.Plugins;
    using System.Reflection;
    using ServiceStudio.Undo;
    using BridaNia.Model.Concurrency;
    using BridaNia.Model;
    using BridaNia.Model.Processes;
    using BridaNia.Model.Processes.Nodes;
    using ServiceStudio.Expressions;
    using BridaNia.Model.Expressions;
    using global::BridaNia.MetaModel;
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.DragDrop;
    using System.Runtime.CompilerServices;
    using ServiceStudio.Model.PropertyDescriptors;
    using global::ServiceStudio.Model.API.V1;
    using ServiceStudio.Commands;
    using ServiceStudio.Import;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.Telemetry;
    using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

    
    

    

    public static partial class ProcessNodes
    {

        public sealed partial class WaitActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IWaitNode, BridaNia.Model.Processes.Nodes.IWaitNodeSignature, ITriggerWithFiltersOwner
        {

            /// <summary>
            /// Metadata for the node name. The same object is passed to the binary writer, the XML
            /// saver and the attribute loader below, so all three handle the same value. Its name
            /// is "Name".
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "Name", /*Name*/ "Name", /*PropertyFeatures*/  true, /*DefaultValue*/  string.Empty , false, false, false, false, false, true, false, false, false, false, false, true, false, false, null );

            /// <summary>
            /// Storage for the name. The named constructors fill it through SetName, while the undo
            /// and XML load paths assign it directly.
            /// </summary>
            private string _name;
            /// <summary>
            /// Each static getter and setter pair in this class is created once and shared by every
            /// instance. Each delegate reads or writes only its own private field.
            /// </summary>
            private static readonly Func<WaitActivity, string> _nameGetter = (obj) => obj._name;
            private static readonly Action<WaitActivity, string> _nameSetter = (obj, val) => obj._name = val;

            /// <summary>
            /// This metadata's name is "Event" while its index is "EventTrigger", so the stored
            /// name and the property index differ.
            /// </summary>
            public static readonly PropertyMetadata EventTriggerPropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "EventTrigger", /*Name*/ "Event", /*PropertyFeatures*/  false, /*DefaultValue*/  string.Empty , true, false, false, false, false, false, true, false, false, false, false, false, false, true, null );

            /// <summary>
            /// Holds the trigger. InitializeDefaultValues treats Trigger.None as unset and replaces
            /// it with EventTriggerDefaultValue.
            /// </summary>
            private BridaNia.Model.Implementation.Enumerations.Trigger _eventTrigger;
            private static readonly Func<WaitActivity, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerGetter = (obj) => obj._eventTrigger;
            private static readonly Action<WaitActivity, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerSetter = (obj, val) => obj._eventTrigger = val;

            /// <summary>
            /// Metadata for the entity reference, named "EventEntity". The saver pairs it with the
            /// previous-value metadata when it saves the reference.
            /// </summary>
            public static readonly PropertyMetadata EventProviderPropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "EventProvider", /*Name*/ "EventEntity", /*PropertyFeatures*/  false, /*DefaultValue*/  string.Empty , true, false, false, false, false, false, true, false, false, false, false, false, false, false, null );

            /// <summary>
            /// The entity this node refers to. It may be null, and in that case the saver writes
            /// the stored previous value instead.
            /// </summary>
            private AbstractEntity _eventProvider;
            private static readonly Func<WaitActivity, AbstractEntity> _eventProviderGetter = (obj) => obj._eventProvider;
            private static readonly Action<WaitActivity, AbstractEntity> _eventProviderSetter = (obj, val) => obj._eventProvider = val;

            /// <summary>
            /// Metadata for the stored earlier provider value. The saver adds it as an attribute
            /// only when no provider is set.
            /// </summary>
            public static readonly PropertyMetadata PreviousEventProviderValuePropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "PreviousEventProviderValue", /*Name*/ "", /*PropertyFeatures*/  false, /*DefaultValue*/  string.Empty , true, false, false, false, true, false, true, false, false, false, false, false, false, true, null );

            /// <summary>
            /// The last known provider value. It is written as its own XML attribute only while
            /// _eventProvider is null and it is not null itself.
            /// </summary>
            private Model.PreviousValue _previousEventProviderValue;
            private static readonly Func<WaitActivity, PreviousValue> _previousEventProviderValueGetter = (obj) => obj._previousEventProviderValue;
            private static readonly Action<WaitActivity, PreviousValue> _previousEventProviderValueSetter = (obj, val) => obj._previousEventProviderValue = val;

            /// <summary>
            /// Attribute metadata for the timeout. No field sits beside it because the value lives
            /// in _timeout, which TimeoutCollectionMetadata describes as an expression collection.
            /// </summary>
            public static readonly PropertyMetadata TimeoutPropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "Timeout", /*Name*/ "Timeout", /*PropertyFeatures*/  false, /*DefaultValue*/  string.Empty , true, false, false, false, false, false, false, false, false, false, false, false, false, false, null );

            /// <summary>
            /// Skippable's metadata carries the text "false" as its default value, and its name is
            /// "AllowSkip".
            /// </summary>
            public static readonly PropertyMetadata SkippablePropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "Skippable", /*Name*/ "AllowSkip", /*PropertyFeatures*/  true, /*DefaultValue*/ "false", true, true, false, true, false, false, false, false, false, false, false, false, false, false, null );

            /// <summary>
            /// Flag behind Skippable. InitializeDefaultValues reads false as unset, so a new node
            /// gets SkippableDefaultValue instead.
            /// </summary>
            private bool _skippable;
            private static readonly Func<WaitActivity, bool> _skippableGetter = (obj) => obj._skippable;
            private static readonly Action<WaitActivity, bool> _skippableSetter = (obj, val) => obj._skippable = val;

            public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata( /*PropertyIndex*/ "Public", /*Name*/ "Public", /*PropertyFeatures*/  true, /*DefaultValue*/  string.Empty , true, false, false, false, false, false, true, false, false, false, false, false, false, false, null );

            /// <summary>
            /// Flag behind Public. Its descriptor attaches the StrongDependency model feature to
            /// it.
            /// </summary>
            private bool _public;
            private static readonly Func<WaitActivity, bool> _publicGetter = (obj) => obj._public;
            private static readonly Action<WaitActivity, bool> _publicSetter = (obj, val) => obj._public = val;

            /// <summary>
            /// Output parameters are an aggregate collection, typed by the ActivityOutput kind,
            /// marked as split and deleted with their owner. InnerLoadChildren passes the matching
            /// CollectionIndex to LoadChildren.
            /// </summary>
            public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata = new CollectionMetadata(  BridaNia.Model.Implementation.CollectionIndex.ActivityOutputParameters , /*Name*/"OutputParameters", /*IsDependencyOwner*/ false, /*IsDependency*/ false, /*IsAggregate*/ true, /*IsExpression*/ false, /*IsMutable*/ true, /*DeleteWithOwner*/ true, /*IsReference*/ false, null, /*ParentName*/"All", /*SharedGroup*/ false, /*SubcategoryKind*/ typeof(ServiceStudio.Model.Variables.ActivityOutput.Kind), /*IsSplitted*/ true , false, false, false, false, true, false, false, false, false);

            /// <summary>
            /// An ordered sequence, unlike the other child lists, which are plain collections.
            /// Every constructor sets it to an empty sequence before anything else touches it.
            /// </summary>
            private ISSSequence<Variables.ActivityOutput> _activityOutputParameters;
            private static readonly Func<WaitActivity, ISSSequence<Variables.ActivityOutput>> _activityOutputParametersGetter = (obj) => obj._activityOutputParameters;
            private static readonly Action<WaitActivity, ISSSequence<Variables.ActivityOutput>> _activityOutputParametersSetter = (obj, val) => obj._activityOutputParameters = val;

            /// <summary>
            /// Callbacks are mutable and deleted with the owner, and their items are typed by
            /// AbstractActivityCallbackKind.
            /// </summary>
            public static readonly CollectionMetadata ActivityCallbacksCollectionMetadata = new CollectionMetadata(  BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks , /*Name*/"Callbacks", /*IsDependencyOwner*/ false, /*IsDependency*/ false, /*IsAggregate*/ false, /*IsExpression*/ false, /*IsMutable*/ true, /*DeleteWithOwner*/ true, /*IsReference*/ false, null, /*ParentName*/"All", /*SharedGroup*/ false, /*SubcategoryKind*/ typeof(ServiceStudio.Model.Flows.AbstractActivityCallbackKind), /*IsSplitted*/ false , false, false, false, true, false, false, false, false, false);

            private ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback> _activityCallbacks;
            private static readonly Func<WaitActivity, ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>> _activityCallbacksGetter = (obj) => obj._activityCallbacks;
            private static readonly Action<WaitActivity, ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>> _activityCallbacksSetter = (obj, val) => obj._activityCallbacks = val;

            public static readonly CollectionMetadata ActivityActionsCollectionMetadata = new CollectionMetadata(  BridaNia.Model.Implementation.CollectionIndex.ActivityActions , /*Name*/"ActivityActions", /*IsDependencyOwner*/ false, /*IsDependency*/ false, /*IsAggregate*/ false, /*IsExpression*/ false, /*IsMutable*/ true, /*DeleteWithOwner*/ true, /*IsReference*/ false, null, /*ParentName*/"All", /*SharedGroup*/ false, /*SubcategoryKind*/ typeof(ServiceStudio.Model.AbstractActivityElementActionKind), /*IsSplitted*/ false , false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Starts as an empty collection from the field initializer, and each constructor
            /// assigns an empty collection again.
            /// </summary>
            private ISSCollection<ServiceStudio.Model.AbstractActivityElementAction> _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
            private static readonly Func<WaitActivity, ISSCollection<ServiceStudio.Model.AbstractActivityElementAction>> _activityActionsGetter = (obj) => obj._activityActions;
            private static readonly Action<WaitActivity, ISSCollection<ServiceStudio.Model.AbstractActivityElementAction>> _activityActionsSetter = (obj, val) => obj._activityActions = val;

            /// <summary>
            /// Event filters are marked as not mutable and not deleted with the owner, unlike the
            /// three collections above.
            /// </summary>
            public static readonly CollectionMetadata EventFiltersCollectionMetadata = new CollectionMetadata(  BridaNia.Model.Implementation.CollectionIndex.EventFilters , /*Name*/"EventFilters", /*IsDependencyOwner*/ false, /*IsDependency*/ false, /*IsAggregate*/ false, /*IsExpression*/ false, /*IsMutable*/ false, /*DeleteWithOwner*/ false, /*IsReference*/ false, null, /*ParentName*/"All", /*SharedGroup*/ false, /*SubcategoryKind*/ typeof(ServiceStudio.Model.EventFilter.Kind), /*IsSplitted*/ false , false, false, false, true, false, false, false, false, false);

            private ISSCollection<ServiceStudio.Model.EventFilter> _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
            private static readonly Func<WaitActivity, ISSCollection<ServiceStudio.Model.EventFilter>> _eventFiltersGetter = (obj) => obj._eventFilters;
            private static readonly Action<WaitActivity, ISSCollection<ServiceStudio.Model.EventFilter>> _eventFiltersSetter = (obj, val) => obj._eventFilters = val;

            /// <summary>
            /// Describes the timeout as an expression collection with no parent name. The timeout
            /// descriptor carries the same CollectionIndex.Timeout, and InnerLoadChildren uses that
            /// index to load the expression child.
            /// </summary>
            public static readonly CollectionMetadata TimeoutCollectionMetadata = new CollectionMetadata(  BridaNia.Model.Implementation.CollectionIndex.Timeout , /*Name*/"Timeout", /*IsDependencyOwner*/ false, /*IsDependency*/ false, /*IsAggregate*/ false, /*IsExpression*/ true, /*IsMutable*/ false, /*DeleteWithOwner*/ false, /*IsReference*/ false, null, /*ParentName*/null, /*SharedGroup*/ false, /*SubcategoryKind*/ typeof(ServiceStudio.Expressions.AbstractExpressionKind), /*IsSplitted*/ false , false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// The timeout expression. It is filled either from a child element in
            /// InnerLoadChildren or from a string attribute through SetTimeout in
            /// LoadPropertyAttributes.
            /// </summary>
            private ServiceStudio.Expressions.AbstractExpression _timeout;
            private static readonly Func<WaitActivity, ServiceStudio.Expressions.AbstractExpression> _timeoutGetter = (obj) => obj._timeout;
            private static readonly Action<WaitActivity, ServiceStudio.Expressions.AbstractExpression> _timeoutSetter = (obj, val) => obj._timeout = val;


            /// <summary>
            /// The name descriptor sets the value through SetName rather than the raw field, the
            /// same path the constructors use. Its default value is null.
            /// </summary>
            public static readonly PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, (obj) => /*DefaultValue*/ null, null), (o) => NamePropertyMetadata, (obj) => obj.Name, (obj, val) => obj.SetName((string)val));

            /// <summary>
            /// The trigger descriptor takes its default from the instance's
            /// EventTriggerDefaultValue, so each node supplies the default at the moment it is
            /// asked.
            /// </summary>
            public static readonly EnumPropertyDescriptor<WaitActivity, BridaNia.Model.Implementation.Enumerations.Trigger> EventTriggerPropertyDescriptor = new EnumPropertyDescriptor<WaitActivity, BridaNia.Model.Implementation.Enumerations.Trigger>(new PropertyDescriptorInfo(PropertyType.EventActivityTrigger, "EventTrigger", "Event Trigger", null, null, false, false, false, false, false, false, false, /*DefaultValue*/ (obj) => ((WaitActivity)obj).EventTriggerDefaultValue, null), (o) => EventTriggerPropertyMetadata, (obj) => obj.EventTrigger, (obj, val) => obj.EventTrigger = val);

            /// <summary>
            /// The provider descriptor, shown as "Close On", gets accessors for both the provider
            /// and its previous value. It also receives the trigger descriptor as its last
            /// argument.
            /// </summary>
            public static readonly EventProviderPropertyDescriptor<WaitActivity> EventProviderPropertyDescriptor = new EventProviderPropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.EventEntity, "EventProvider", "Close On", null, null, false, false, false, true, true, true, false, (obj) => /*DefaultValue*/ null, null), (o) => EventProviderPropertyMetadata, (obj) => obj.EventProvider, (obj, val) => obj.EventProvider = val, (obj) => obj.PreviousEventProviderValue, (obj, val) => obj.PreviousEventProviderValue = val, EventTriggerPropertyDescriptor);

            /// <summary>
            /// This descriptor has a getter but no setter and refers back to the provider
            /// descriptor. The only setter for PreviousEventProviderValue among these descriptors
            /// is the one passed to the provider descriptor above.
            /// </summary>
            public static readonly PropertyDescriptor PreviousEventProviderValuePropertyDescriptor = new PreviousValuePropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousEventProviderValue", "PreviousEventProviderValue", null, null, true, false, false, false, false, false, false, /*DefaultValue*/ (obj) => null, null), (o) => PreviousEventProviderValuePropertyMetadata, (obj) => obj.PreviousEventProviderValue, EventProviderPropertyDescriptor);

            /// <summary>
            /// The timeout descriptor gets a getter but default in place of both delegates after
            /// it, and it also carries the Timeout collection index and the attribute metadata.
            /// InnerLoadChildren reads its CollectionIndex when loading the expression element. It
            /// is grouped under "Advanced".
            /// </summary>
            public static readonly ExpressionPropertyDescriptor<WaitActivity> TimeoutPropertyDescriptor = new ExpressionPropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.Expression, "Timeout", "Timeout", null, "Advanced", false, false, false, true, true, true, false, /*DefaultValue*/ (obj) => null, null), (o) => TimeoutPropertyMetadata, (obj) => obj.Timeout, default,default, BridaNia.Model.Implementation.CollectionIndex.Timeout, TimeoutPropertyMetadata, false);

            /// <summary>
            /// Allow Skip is grouped under "Advanced", and its default comes from the instance's
            /// SkippableDefaultValue.
            /// </summary>
            public static readonly PropertyDescriptor SkippablePropertyDescriptor = new BooleanPropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.Bool, "Skippable", "Allow Skip", null, "Advanced", false, false, false, true, true, false, false, /*DefaultValue*/ (obj) => ((WaitActivity)obj).SkippableDefaultValue, null), (o) => SkippablePropertyMetadata, (obj) => obj.Skippable, (obj, val) => obj.Skippable = (bool)val);

            /// <summary>
            /// Public has a fixed default of false and carries the StrongDependency model feature.
            /// </summary>
            public static readonly PropertyDescriptor PublicPropertyDescriptor = new BooleanPropertyDescriptor<WaitActivity>(new PropertyDescriptorInfo(PropertyType.Bool, "Public", "Public", null, null, false, false, false, true, true, false, false, /*DefaultValue*/ (obj) => /*DefaultValue*/ false, ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency), (o) => PublicPropertyMetadata, (obj) => obj.Public, (obj, val) => obj.Public = (bool)val);

            /// <summary>
            /// Replaces values that are still unset with their defaults. If EventTrigger is
            /// Trigger.None, it becomes EventTriggerDefaultValue. If Skippable is false, it becomes
            /// SkippableDefaultValue, so a default of true turns it on and a default of false
            /// leaves it off. Only the two constructors that take a name call this.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (EventTrigger == BridaNia.Model.Implementation.Enumerations.Trigger.None)
                    EventTrigger = EventTriggerDefaultValue;
                if (!Skippable)
                    Skippable = SkippableDefaultValue;
            }

            /// <summary>
            /// These three public constructors only cast their parent to
            /// IParent&lt;AbstractNode&gt; and forward it, so all of them run through the general
            /// constructor below.
            /// </summary>
            public WaitActivity(AbstractEntity parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            { }

            public WaitActivity(AbstractFlow parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            { }

            public WaitActivity(NRNodes.AbstractWebInteractiveContentNode parent, string name)
                : this((global::ServiceStudio.Model.Interfaces.IParent<AbstractNode>) parent, name)
            { }

            /// <summary>
            /// Builds a new node. The collections are set to empty first, so nothing run during
            /// initialization finds them null. The name and defaults are then applied inside the
            /// write lock.
            /// </summary>
            public WaitActivity(global::ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, string name)
                : base(parent, name)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
                // The finally block releases the lock even if SetName, the defaults or OnAfterInit
                // throws.
                EnterWriteLock();
                try
                {
                    SetName(name);
                    // Defaults are applied after the name is set and before OnAfterInit, so that
                    // hook already sees the initial values.
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Creates an instance from a key alone. It only sets the collections to empty, without
            /// taking the lock, setting a name or applying defaults, so the scalar fields keep
            /// their CLR defaults.
            /// </summary>
            private WaitActivity(ObjectKey key)
                : base(key)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
            }

            /// <summary>
            /// Runs the same steps as the named constructor, except that the caller supplies the
            /// key, which is handed to the base constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal WaitActivity(global::ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key, name)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                    InitializeDefaultValues();
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores a node from an undo stream. The read order must match the write order in
            /// Serialize: name, trigger, provider, previous value, timeout, skippable, public, then
            /// the four collections. If the two orders drift apart, every later field is read into
            /// the wrong slot.
            /// </summary>
            public WaitActivity(IUndoDeserializer reader)
                : base(reader)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
                // Each read fills a field directly without going through SetName or the property
                // setters, and no defaults are applied afterwards.
                reader.Read(out _name);
                reader.Read(out _eventTrigger);
                reader.Read(out _eventProvider);
                reader.Read(out _previousEventProviderValue);
                reader.Read(out _timeout);
                reader.Read(out _skippable);
                reader.Read(out _public);
                // A null collection read from the stream is replaced by an empty one, so each
                // collection field is non-null once the constructor finishes.
                reader.Read(out _activityOutputParameters); if(_activityOutputParameters == null) _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                reader.Read(out _activityCallbacks); if(_activityCallbacks == null) _activityCallbacks = Collections.EmptyCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>();
                reader.Read(out _activityActions); if(_activityActions == null) _activityActions = Collections.EmptyCollection<ServiceStudio.Model.AbstractActivityElementAction>();
                reader.Read(out _eventFilters); if(_eventFilters == null) _eventFilters = Collections.EmptyCollection<ServiceStudio.Model.EventFilter>();
            }

            /// <summary>
            /// Writes the base state first, then each value whose metadata the writer accepts, in
            /// the order the undo constructor reads them back.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if(writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
                if(writer.ShouldSerialize(EventTriggerPropertyMetadata)) writer.Write(_eventTrigger);
                if(writer.ShouldSerialize(EventProviderPropertyMetadata)) writer.Write(_eventProvider);
                if(writer.ShouldSerialize(PreviousEventProviderValuePropertyMetadata)) writer.Write((PreviousValue)_previousEventProviderValue);
                if(writer.ShouldSerialize(TimeoutPropertyMetadata)) writer.Write(_timeout);
                if(writer.ShouldSerialize(SkippablePropertyMetadata)) writer.Write(_skippable);
                if(writer.ShouldSerialize(PublicPropertyMetadata)) writer.Write(_public);
                // Collections are written through their public properties, each cast to
                // ISSCollection, including the output parameter sequence.
                if(writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata)) writer.Write(ActivityOutputParameters as ISSCollection<Variables.ActivityOutput>);
                if(writer.ShouldSerialize(ActivityCallbacksCollectionMetadata)) writer.Write(ActivityCallbacks as ISSCollection<ServiceStudio.Model.Flows.AbstractActivityCallback>);
                if(writer.ShouldSerialize(ActivityActionsCollectionMetadata)) writer.Write(ActivityActions as ISSCollection<ServiceStudio.Model.AbstractActivityElementAction>);
                if(writer.ShouldSerialize(EventFiltersCollectionMetadata)) writer.Write(EventFilters as ISSCollection<ServiceStudio.Model.EventFilter>);
            }

            /// <summary>
            /// Reads XML attributes into fields after the base class has loaded its own. The
            /// timeout is handled separately: if the loader reports it as an element, nothing is
            /// read here and InnerLoadChildren loads it, otherwise its string attribute becomes an
            /// expression.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _eventTrigger = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.Trigger>(EventTriggerPropertyMetadata);
                // The provider is resolved as a reference relative to this node rather than read
                // as plain text.
                _eventProvider = loader.LoadReference<AbstractEntity>(this, EventProviderPropertyMetadata);
                _previousEventProviderValue = loader.GetPreviousValue(PreviousEventProviderValuePropertyMetadata);
                _skippable = loader.GetBoolean(SkippablePropertyMetadata);
                _public = loader.GetBoolean(PublicPropertyMetadata);
                if (!loader.LoadExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
                {
                    // SetTimeout is not run at once but handed to ExecuteDuringLoadOrImport, so
                    // the expression is built within the load or import context.
                    ExecuteDuringLoadOrImport(() => SetTimeout(loader.GetString(TimeoutPropertyMetadata)));
                }
            }

            /// <summary>
            /// Writes XML attributes, each only if the saver accepts that metadata for this node.
            /// The timeout follows the same split as loading: it is saved as an element when the
            /// saver handles it that way, otherwise as an attribute.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if(saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
                if(saver.ShouldSave(this, EventTriggerPropertyMetadata)) saver.AddAttribute(EventTriggerPropertyMetadata, (System.Enum)_eventTrigger);
                // The provider is saved as a reference together with the previous-value metadata,
                // so the saver gets both in one call.
                if(saver.ShouldSave(this, EventProviderPropertyMetadata)) saver.SaveReference(this, EventProviderPropertyMetadata, PreviousEventProviderValuePropertyMetadata, _eventProvider == null ? null : _eventProvider);
                // The previous value is written on its own only when it exists and no provider is
                // set. When a provider is set, the reference save above covers it.
                if(saver.ShouldSave(this, PreviousEventProviderValuePropertyMetadata) && _previousEventProviderValue != null && _eventProvider == null) saver.AddAttribute(PreviousEventProviderValuePropertyMetadata, _previousEventProviderValue);
                if(saver.ShouldSave(this, SkippablePropertyMetadata)) saver.AddAttribute(SkippablePropertyMetadata, _skippable);
                if(saver.ShouldSave(this, PublicPropertyMetadata)) saver.AddAttribute(PublicPropertyMetadata, _public);
                // When this returns false, the timeout is written as an attribute, and only if
                // ShouldSave also allows it.
                if (!saver.SaveExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
                {
                    if(saver.ShouldSave(this, TimeoutPropertyMetadata)) saver.AddAttribute(TimeoutPropertyMetadata, _timeout);
                }
            }

            /// <summary>
            /// Loads child elements after the base class. The same
            /// LoadExpressionOrSQLExpressionAsElement check used in LoadPropertyAttributes decides
            /// whether the timeout expression is loaded here as a child.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(TimeoutPropertyMetadata))
                    loader.LoadChildren(this, TimeoutPropertyDescriptor.CollectionIndex);
                // Each collection is loaded through its CollectionIndex, and only when the loader
                // accepts that collection's metadata.
                if(loader.ShouldLoad(ActivityOutputParametersCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ActivityOutputParameters);
                if(loader.ShouldLoad(ActivityCallbacksCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ActivityCallbacks);
                if(loader.ShouldLoad(ActivityActionsCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.ActivityActions);
                if(loader.ShouldLoad(EventFiltersCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.EventFilters);
            }
            
        }

    }
}
#pragma warning restore 1591
