/*
 * Defines how a conditional start process node describes, builds, persists and maintains its own
 * state; the backing fields it reads and writes are declared in another part of the class. A
 * static constructor builds field accessors, serializer metadata and editor property descriptors.
 * The constructors guarantee the four child collections are never null before any other work runs.
 * Two persistence paths exist. The binary path pairs Serialize with the IUndoDeserializer
 * constructor, which reads fields back in the same order. The XML path splits scalar attributes
 * from child collections. The rest keeps the event provider reference valid and exposes activity
 * outputs as event consumer input parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model;
using ServiceStudio.Model.API.V1;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using Trigger = BridaNia.Model.Implementation.Enumerations.Trigger;
using ServiceStudio.Undo;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class ConditionalStart : AbstractNamedProcessActivity, IConditionalStartNode, ITriggerWithFiltersOwner, IShareable<IConditionalStartNode, IConditionalStartNodeSignature>, IEventConsumer, IInputParametersProvider
        {
            /// <summary>
            /// Delegates that read or write each backing field directly, without going through the
            /// public properties or SetName. The static constructor assigns them.
            /// </summary>
            private static readonly Func<ConditionalStart, string> _nameGetter;
            private static readonly Func<ConditionalStart, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerGetter;
            private static readonly Func<ConditionalStart, AbstractEntity> _eventProviderGetter;
            private static readonly Func<ConditionalStart, PreviousValue> _previousEventProviderValueGetter;
            private static readonly Func<ConditionalStart, bool> _publicGetter;
            private static readonly Func<ConditionalStart, ISSSequence<ActivityOutput>> _activityOutputParametersGetter;
            private static readonly Func<ConditionalStart, ISSCollection<AbstractActivityCallback>> _activityCallbacksGetter;
            private static readonly Func<ConditionalStart, ISSCollection<AbstractActivityElementAction>> _activityActionsGetter;
            private static readonly Func<ConditionalStart, ISSCollection<EventFilter>> _eventFiltersGetter;
            private static readonly Action<ConditionalStart, string> _nameSetter;
            private static readonly Action<ConditionalStart, BridaNia.Model.Implementation.Enumerations.Trigger> _eventTriggerSetter;
            private static readonly Action<ConditionalStart, AbstractEntity> _eventProviderSetter;
            private static readonly Action<ConditionalStart, PreviousValue> _previousEventProviderValueSetter;
            private static readonly Action<ConditionalStart, bool> _publicSetter;
            private static readonly Action<ConditionalStart, ISSSequence<ActivityOutput>> _activityOutputParametersSetter;
            private static readonly Action<ConditionalStart, ISSCollection<AbstractActivityCallback>> _activityCallbacksSetter;
            private static readonly Action<ConditionalStart, ISSCollection<AbstractActivityElementAction>> _activityActionsSetter;
            private static readonly Action<ConditionalStart, ISSCollection<EventFilter>> _eventFiltersSetter;
            /// <summary>
            /// Per-property and per-collection metadata objects, passed as keys to ShouldSerialize,
            /// ShouldSave, ShouldLoad and the attribute reader and writer. They decide which values
            /// each persistence path handles.
            /// </summary>
            public static readonly PropertyMetadata NamePropertyMetadata;
            public static readonly PropertyMetadata EventTriggerPropertyMetadata;
            public static readonly PropertyMetadata EventProviderPropertyMetadata;
            public static readonly PropertyMetadata PreviousEventProviderValuePropertyMetadata;
            public static readonly PropertyMetadata PublicPropertyMetadata;
            public static readonly CollectionMetadata ActivityOutputParametersCollectionMetadata;
            public static readonly CollectionMetadata ActivityCallbacksCollectionMetadata;
            public static readonly CollectionMetadata ActivityActionsCollectionMetadata;
            public static readonly CollectionMetadata EventFiltersCollectionMetadata;
            /// <summary>
            /// Editor-facing descriptors. Unlike the raw field delegates above, they read and write
            /// through the public properties and SetName, so any logic in those members runs.
            /// </summary>
            public static readonly NamePropertyDescriptor<ConditionalStart> NamePropertyDescriptor;
            internal static readonly global::ServiceStudio.Model.PropertyDescriptors.EnumPropertyDescriptor<global::ServiceStudio.Model.ProcessNodes.ConditionalStart, global::BridaNia.Model.Implementation.Enumerations.Trigger> EventTriggerPropertyDescriptor;
            public static readonly EventProviderPropertyDescriptor<ConditionalStart> EventProviderPropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<ConditionalStart> PreviousEventProviderValuePropertyDescriptor;
            public static readonly BooleanPropertyDescriptor<ConditionalStart> PublicPropertyDescriptor;
            /// <summary>
            /// Order matters here. EventTriggerPropertyDescriptor must exist before
            /// EventProviderPropertyDescriptor, which takes it as a plain argument.
            /// EventProviderPropertyDescriptor must exist before
            /// PreviousEventProviderValuePropertyDescriptor for the same reason. Swapping them
            /// would pass null. The metadata references inside descriptors are lambdas, so those
            /// are read lazily.
            /// </summary>
            static ConditionalStart()
            {
                _nameGetter = obj => obj._name;
                _nameSetter = (obj, val) => obj._name = val;
                _eventTriggerGetter = obj => obj._eventTrigger;
                _eventTriggerSetter = (obj, val) => obj._eventTrigger = val;
                _eventProviderGetter = obj => obj._eventProvider;
                _eventProviderSetter = (obj, val) => obj._eventProvider = val;
                _previousEventProviderValueGetter = obj => obj._previousEventProviderValue;
                _previousEventProviderValueSetter = (obj, val) => obj._previousEventProviderValue = val;
                _publicGetter = obj => obj._public;
                _publicSetter = (obj, val) => obj._public = val;
                // The first string is the property name; the second is a separate name, which
                // differs for EventTrigger ("Event") and EventProvider ("EventEntity").
                NamePropertyMetadata = new PropertyMetadata(@"Name", @"Name"
                    , true
                    , defaultValue: string.Empty
                    , false
                    , false
                    , false
                    , false
                    , false
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                    , true
                    , false
                    , false
                );
                EventTriggerPropertyMetadata = new PropertyMetadata(@"EventTrigger", @"Event"
                    , false
                    , defaultValue: string.Empty
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , true
                );
                EventProviderPropertyMetadata = new PropertyMetadata(@"EventProvider", @"EventEntity"
                    , false
                    , defaultValue: string.Empty
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                );
                // PreviousEventProviderValue is the only property here whose second name is an
                // empty string.
                PreviousEventProviderValuePropertyMetadata = new PropertyMetadata(@"PreviousEventProviderValue", ""
                    , false
                    , defaultValue: string.Empty
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                    , true
                    , false
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                );
                PublicPropertyMetadata = new PropertyMetadata(@"Public", @"Public"
                    , true
                    , defaultValue: string.Empty
                    , true
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                    , false
                );
                // Collection field accessors follow the same direct-field pattern as the scalar
                // ones above.
                _activityOutputParametersGetter = obj => obj._activityOutputParameters;
                _activityOutputParametersSetter = (obj, val) => obj._activityOutputParameters = val;
                _activityCallbacksGetter = obj => obj._activityCallbacks;
                _activityCallbacksSetter = (obj, val) => obj._activityCallbacks = val;
                _activityActionsGetter = obj => obj._activityActions;
                _activityActionsSetter = (obj, val) => obj._activityActions = val;
                _eventFiltersGetter = obj => obj._eventFilters;
                _eventFiltersSetter = (obj, val) => obj._eventFilters = val;
                // Each collection metadata ties a CollectionIndex and a tag name to the kind type
                // of its children. InnerLoadChildren later uses that Index to route loaded
                // children.
                ActivityOutputParametersCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityOutputParameters, @"OutputParameters", false, false, true, false, true, true, false, null, @"All", false, typeof(Variables.ActivityOutput.Kind), false, false, true, false, false, false, false, false, false, false);
                ActivityCallbacksCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityCallbacks, @"Callbacks", false, false, false, false, true, true, false, null, @"All", false, typeof(Flows.AbstractActivityCallbackKind), false, false, false, false, true, false, false, false, false, false);
                ActivityActionsCollectionMetadata = new CollectionMetadata(CollectionIndex.ActivityActions, @"ActivityActions", false, false, false, false, true, true, false, null, @"All", false, typeof(AbstractActivityElementActionKind), false, false, false, false, false, false, false, false, false, false);
                EventFiltersCollectionMetadata = new CollectionMetadata(CollectionIndex.EventFilters, @"EventFilters", false, false, false, false, false, false, false, null, @"All", false, typeof(EventFilter.Kind), false, false, false, false, true, false, false, false, false, false);
                // The setter calls SetName instead of assigning the Name property.
                NamePropertyDescriptor = new NamePropertyDescriptor<ConditionalStart>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, @"Name", @"Name", null, null, false, false, false, true, true, false, false, null),
                    o => NamePropertyMetadata,
                    obj => obj.Name,
                    (obj, val) => obj.SetName(val)
                );
                // The default value comes from each instance's EventTriggerDefaultValue, so the
                // default is computed per node rather than fixed.
                EventTriggerPropertyDescriptor = new EnumPropertyDescriptor<ConditionalStart, global::BridaNia.Model.Implementation.Enumerations.Trigger>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Trigger, @"EventTrigger", @"Event Trigger", null, null, false, false, false, true, true, false, false, obj => ((ConditionalStart)obj).EventTriggerDefaultValue),
                    o => EventTriggerPropertyMetadata,
                    obj => obj.EventTrigger,
                    (obj, val) => obj.EventTrigger = val
                );
                // This descriptor also receives getter and setter for PreviousEventProviderValue
                // and the trigger descriptor. That lets changes to the provider update the
                // remembered previous value and relate to the trigger.
                EventProviderPropertyDescriptor = new EventProviderPropertyDescriptor<ConditionalStart>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.EntityReference, @"EventProvider", @"Start On", null, null, false, false, false, true, true, false, false, null),
                    o => EventProviderPropertyMetadata,
                    obj => obj.EventProvider,
                    (obj, val) => obj.EventProvider = val,
                    obj => obj.PreviousEventProviderValue,
                    (obj, val) => obj.PreviousEventProviderValue = val,
                    EventTriggerPropertyDescriptor
                );
                // This descriptor has only a getter; it is linked to
                // EventProviderPropertyDescriptor rather than being set directly.
                PreviousEventProviderValuePropertyDescriptor = new PreviousValuePropertyDescriptor<ConditionalStart>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, @"PreviousEventProviderValue", @"PreviousEventProviderValue", null, null, true, false, false, false, false, false, false, null),
                    o => PreviousEventProviderValuePropertyMetadata,
                    obj => obj.PreviousEventProviderValue,
                    EventProviderPropertyDescriptor
                );
                // Public defaults to false for every instance and carries the StrongDependency
                // model feature.
                PublicPropertyDescriptor = new BooleanPropertyDescriptor<ConditionalStart>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, @"Public", @"Public", null, null, false, false, false, true, true, false, false, obj => false, ServiceStudio.ModelFeatures.ModelFeatures.StrongDependency),
                    o => PublicPropertyMetadata,
                    obj => obj.Public,
                    (obj, val) => obj.Public = val
                );
            }

            /// <summary>
            /// Only a trigger still at the enum's zero value is replaced. A trigger already set to
            /// any other value, for example by SetName side effects or the caller, is kept.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (EventTrigger == default(Trigger))
                {
                    EventTrigger = EventTriggerDefaultValue;
                }
            }

            /// <summary>
            /// These typed constructors only narrow the accepted parent types. Each casts to
            /// IParent&lt;AbstractNode&gt; and forwards to the general constructor.
            /// </summary>
            public ConditionalStart(AbstractEntity parent, string name) :
                this((IParent<AbstractNode>)parent, name)
            {
            }

            public ConditionalStart(AbstractFlow parent, string name) :
                this((IParent<AbstractNode>) parent, name)
            {
            }


            public ConditionalStart(NRNodes.AbstractWebInteractiveContentNode parent, string name) :
                this((IParent<AbstractNode>)parent, name)
            {
            }

            /// <summary>
            /// The collections are set to empty instances before the lock is taken, so nothing run
            /// inside the lock sees a null collection. SetName, default initialization and
            /// OnAfterInit run in that order under the write lock. The finally block releases the
            /// lock even when one of them throws.
            /// </summary>
            public ConditionalStart(IParent<AbstractNode> parent, string name) :
                base(parent, name)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<Model.EventFilter>();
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
            /// Key-only construction sets just the empty collections; it does not set a name, apply
            /// default values, call OnAfterInit or take the write lock.
            /// </summary>
            private ConditionalStart(ObjectKey key) :
                base(key)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<Model.EventFilter>();
            }

            /// <summary>
            /// Same initialization sequence as the public parent-and-name constructor, but the base
            /// also receives an explicit ObjectKey.
            /// </summary>
            [ModelAPIConstructor]
            internal ConditionalStart(IParent<AbstractNode> parent, ObjectKey key, string name) :
                base(parent, key, name)
            {
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<Model.EventFilter>();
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

            // Called by the serializer to create an instance of this type
            public ConditionalStart(IUndoDeserializer reader) :
                base(reader)
            {
                // Empty collections are assigned first so the fields are valid even if a read
                // below throws.
                _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                _activityActions = Collections.EmptyCollection<Model.AbstractActivityElementAction>();
                _eventFilters = Collections.EmptyCollection<Model.EventFilter>();
                // Fields are read in exactly the order Serialize writes them. Name, trigger,
                // provider, previous value and public come first, then the four collections.
                // Changing the order on one side only would misalign the stream.
                reader.Read(out _name);
                reader.Read(out _eventTrigger);
                reader.Read(out _eventProvider);
                reader.Read(out _previousEventProviderValue);
                reader.Read(out _public);
                reader.Read(out _activityOutputParameters);
                // A null collection read from the stream is replaced by an empty one, which keeps
                // the never-null rule that all constructors establish.
                if (_activityOutputParameters == null)
                {
                    _activityOutputParameters = Collections.EmptySequence<Variables.ActivityOutput>();
                }
                reader.Read(out _activityCallbacks);
                if (_activityCallbacks == null)
                {
                    _activityCallbacks = Collections.EmptyCollection<Flows.AbstractActivityCallback>();
                }
                reader.Read(out _activityActions);
                if (_activityActions == null)
                {
                    _activityActions = Collections.EmptyCollection<Model.AbstractActivityElementAction>();
                }
                reader.Read(out _eventFilters);
                if (_eventFilters == null)
                {
                    _eventFilters = Collections.EmptyCollection<Model.EventFilter>();
                }
            }

            /// <summary>
            /// The base state is written first, then each property or collection, but only when the
            /// writer accepts its metadata. The undo deserializer constructor reads in this same
            /// order after its base constructor.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata))
                {
                    writer.Write(_name);
                }
                if (writer.ShouldSerialize(EventTriggerPropertyMetadata))
                {
                    writer.Write(_eventTrigger);
                }
                if (writer.ShouldSerialize(EventProviderPropertyMetadata))
                {
                    writer.Write(_eventProvider);
                }
                if (writer.ShouldSerialize(PreviousEventProviderValuePropertyMetadata))
                {
                    writer.Write(_previousEventProviderValue);
                }
                if (writer.ShouldSerialize(PublicPropertyMetadata))
                {
                    writer.Write(_public);
                }
                if (writer.ShouldSerialize(ActivityOutputParametersCollectionMetadata))
                {
                    // ActivityOutputParameters is exposed as a sequence and is cast to
                    // ISSCollection so the same writer overload handles all four collections.
                    writer.Write((ISSCollection<Variables.ActivityOutput>)ActivityOutputParameters);
                }
                if (writer.ShouldSerialize(ActivityCallbacksCollectionMetadata))
                {
                    writer.Write((ISSCollection<Flows.AbstractActivityCallback>)ActivityCallbacks);
                }
                if (writer.ShouldSerialize(ActivityActionsCollectionMetadata))
                {
                    writer.Write((ISSCollection<Model.AbstractActivityElementAction>)ActivityActions);
                }
                if (writer.ShouldSerialize(EventFiltersCollectionMetadata))
                {
                    writer.Write((ISSCollection<Model.EventFilter>)EventFilters);
                }
            }

            /// <summary>
            /// All five scalar attributes are read unconditionally after the base. The event
            /// provider is resolved through LoadReference with this node as the owner, rather than
            /// read as a plain value.
            /// </summary>
            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _name = loader.GetString(NamePropertyMetadata);
                _eventTrigger = loader.GetEnum<Trigger>(EventTriggerPropertyMetadata);
                _eventProvider = loader.LoadReference<AbstractEntity>(this, EventProviderPropertyMetadata);
                _previousEventProviderValue = loader.GetPreviousValue(PreviousEventProviderValuePropertyMetadata);
                _public = loader.GetBoolean(PublicPropertyMetadata);
            }

            /// <summary>
            /// Each scalar attribute is written only when the saver accepts it for this node.
            /// </summary>
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, NamePropertyMetadata))
                {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
                if (saver.ShouldSave(this, EventTriggerPropertyMetadata))
                {
                    saver.AddAttribute(EventTriggerPropertyMetadata, _eventTrigger);
                }
                if (saver.ShouldSave(this, EventProviderPropertyMetadata))
                {
                    // SaveReference receives both the provider metadata and the previous value
                    // metadata, so the reference and its remembered fallback are handled together.
                    saver.SaveReference(this, EventProviderPropertyMetadata, PreviousEventProviderValuePropertyMetadata, (_eventProvider != null ? _eventProvider : null));
                }
                if (saver.ShouldSave(this, PreviousEventProviderValuePropertyMetadata))
                {
                    // The previous value is written only when it exists and there is no current
                    // provider. For example, if the provider is set, only the reference above is
                    // saved. If the provider is null and a previous value is held, that previous
                    // value is saved as its own attribute.
                    if (_previousEventProviderValue != null && _eventProvider == null)
                    {
                        saver.AddAttribute(PreviousEventProviderValuePropertyMetadata, _previousEventProviderValue);
                    }
                }
                if (saver.ShouldSave(this, PublicPropertyMetadata))
                {
                    saver.AddAttribute(PublicPropertyMetadata, _public);
                }
            }

            /// <summary>
            /// Children are loaded per collection through the metadata Index, after the base loads
            /// its own children.
            /// </summary>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(ActivityOutputParametersCollectionMetadata))
                {
                    loader.LoadChildren(this, ActivityOutputParametersCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ActivityCallbacksCollectionMetadata))
                {
                    loader.LoadChildren(this, ActivityCallbacksCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(ActivityActionsCollectionMetadata))
                {
                    loader.LoadChildren(this, ActivityActionsCollectionMetadata.Index);
                }
                if (loader.ShouldLoad(EventFiltersCollectionMetadata))
                {
                    loader.LoadChildren(this, EventFiltersCollectionMetadata.Index);
                }
            }

            /// <summary>
            /// Output parameters are saved in their sequence order. Callbacks, actions and event
            /// filters are sorted by Key first, so the saved order does not depend on how those
            /// collections enumerate.
            /// </summary>
            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, ActivityOutputParametersCollectionMetadata))
                {
                    saver.SaveChildren(this, ActivityOutputParametersCollectionMetadata, ActivityOutputParameters, ActivityOutputParameters.Count);
                }
                if (saver.ShouldSave(this, ActivityCallbacksCollectionMetadata))
                {
                    saver.SaveChildren(this, ActivityCallbacksCollectionMetadata, ActivityCallbacks.OrderBy(o => o.Key), ActivityCallbacks.Count);
                }
                if (saver.ShouldSave(this, ActivityActionsCollectionMetadata))
                {
                    saver.SaveChildren(this, ActivityActionsCollectionMetadata, ActivityActions.OrderBy(o => o.Key), ActivityActions.Count);
                }
                if (saver.ShouldSave(this, EventFiltersCollectionMetadata))
                {
                    saver.SaveChildren(this, EventFiltersCollectionMetadata, EventFilters.OrderBy(o => o.Key), EventFilters.Count);
                }
            }

            /// <summary>
            /// The comparison is by reference, cast to object. If newObject is not an
            /// AbstractEntity, the as cast yields null and the provider is cleared. Either way the
            /// change goes through SetEventProvider with SetReason.ReferenceReplaced rather than a
            /// direct field write.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_eventProvider != null && (object)previousObject == _eventProvider)
                {
                    AbstractEntity newValue = newObject as AbstractEntity;
                    SetEventProvider(newValue, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Unlike ReplaceReferences, this nulls the field directly without going through
            /// SetEventProvider. The debug check requires change tracking to be off in the owning
            /// eSpace while that happens.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_eventProvider != null && (object)previousObject == _eventProvider)
                {
                    _eventProvider = null;
                }
            }

            /// <summary>
            /// Yields everything the base refers to, then the event provider when one is set.
            /// Reference replacement and cleanup above act on that same provider.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (var referedObject in base.ReferedObjects)
                        yield return referedObject;
                    if (_eventProvider != null) yield return _eventProvider;
                }
            }

            /// <summary>
            /// True when no event filter has an identifier attribute with a non-null value. For
            /// example, with no filters the result is true. With one filter on an identifier
            /// attribute whose Value is set, the result is false.
            /// </summary>
            bool IEventConsumer.RequiresImplicitEventInput => EventFilters.FirstOrDefault(i => i.Attribute is { IsIdentifierAttribute: true } && i.Value != null) == null;

            void IEventConsumer.RefreshImplicitEventInput() => RefreshImplicitEventInput();

            PropertyDescriptor IEventConsumer.EventProviderPropertyDescriptor => EventProviderPropertyDescriptor;

            PropertyDescriptor IEventConsumer.EventTriggerPropertyDescriptor => EventTriggerPropertyDescriptor;

            /// <summary>
            /// Filters are synchronized before the refresh. RequiresImplicitEventInput is computed
            /// from EventFilters, so it already reflects the synchronized filters when the refresh
            /// runs.
            /// </summary>
            public void OnSynchronizeEvent()
            {
                EventFilter.SynchronizeEventFilters(this);
                RefreshImplicitEventInput();
            }

            /// <summary>
            /// Activity outputs are what this node offers as input parameters; each one is cast to
            /// IInputParameter.
            /// </summary>
            IEnumerable<IInputParameter> IArgumentParametersProvider<IInputParameter>.Parameters
            {
                get { return this.ActivityOutputParameters.Cast<IInputParameter>(); }
            }

            /// <summary>
            /// Adding is allowed only when the node is not read-only and its kind permits importing
            /// activity outputs. The tag name lookup passed to AllowImportOf always returns null.
            /// </summary>
            bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter => !IsReadOnly && AbstractObjectKind.AllowImportOf(this, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance, tagName => null);

            AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind
            {
                get { return Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance; }
            }

            /// <summary>
            /// The permission check throws InvalidOperationException before anything is created.
            /// The new output takes this node as parent. A type that is not an
            /// AbstractConstantDBType leaves Type null because of the as cast.
            /// </summary>
            IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter)
                {
                    throw new InvalidOperationException($"Cannot add parameters because the object is readonly");
                }
                return new Variables.ActivityOutput(this, name) { Type = type as Model.AbstractConstantDBType };
            }
        }
    }
}
