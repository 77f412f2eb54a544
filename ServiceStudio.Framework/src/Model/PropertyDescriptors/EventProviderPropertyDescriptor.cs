/*
 * Edits the event provider entity of an event consumer together with a companion Trigger property,
 * so that one pick sets both. Choices carry a Pair of entity and trigger. SetValue stores the
 * trigger through the companion descriptor first and then the entity; whenever the trigger is
 * None, the entity is stored as null. Labels come from the consumer's GetTriggerName, built from
 * both halves.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.EntityActions;

namespace ServiceStudio.Model.PropertyDescriptors
{
    // ObjectType should be an IEventConsumer
    public sealed partial class EventProviderPropertyDescriptor<ObjectType> : ReferedByNamePropertyDescriptor<ObjectType, AbstractEntity>
        where ObjectType : AbstractObject, IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IEventConsumer
    {
        /// <summary>
        /// Companion descriptor that owns the Trigger value. It is read to label a bare provider
        /// and to decide whether a bare entity is kept.
        /// </summary>
        private readonly EnumPropertyDescriptor<ObjectType, Trigger> eventTriggerPropertyDescriptor;
        public EventProviderPropertyDescriptor(PropertyDescriptorInfo info, Func<ObjectType, PropertyMetadata> metadataGetter,
            Func<ObjectType, AbstractEntity> propertyGetter, Action<ObjectType, AbstractEntity> propertySetter,
            Func<ObjectType, PreviousValue> previousValueGetter, Action<ObjectType, PreviousValue> previousValueSetter,
            EnumPropertyDescriptor<ObjectType, Trigger> eventTriggerPropertyDescriptor) : base(info, metadataGetter, propertyGetter, propertySetter, previousValueGetter, previousValueSetter)
        {
            this.eventTriggerPropertyDescriptor = eventTriggerPropertyDescriptor.AndCheckNotNull();
        }

        protected override bool CanConvertToModel(ObjectType obj, object propValue)
        {
            if (propValue is Pair<AbstractEntity, Trigger> pair)
            {
                Trigger trigger = pair.Second;
                // A pair whose trigger is None is validated as having no provider, which matches
                // what SetValue will store.
                AbstractEntity provider = trigger == Trigger.None ? null : pair.First;
                return eventTriggerPropertyDescriptor.CanConvertToModel(obj, trigger) && CanConvertToModel(obj, provider);
            }
            return base.CanConvertToModel(obj, propValue);
        }

        protected override global::ServiceStudio.Commands.CommandResult SetValue(ObjectType obj, object propValue)
        {
            // Null clears both properties: the trigger becomes None and the provider becomes null.
            // Only the provider's CommandResult is returned; the trigger call's result is
            // discarded.
            if (propValue == null)
            {
                eventTriggerPropertyDescriptor.SetValue(obj, Trigger.None);
                return base.SetValue(obj, (AbstractEntity)null);
            }

            if (propValue is Pair<AbstractEntity, Trigger> pair)
            {
                Trigger trigger = pair.Second;
                AbstractEntity provider = trigger == Trigger.None ? null : pair.First;
                eventTriggerPropertyDescriptor.SetValue(obj, trigger);
                return base.SetValue(obj, provider);
            }

            // A bare entity keeps the stored trigger. If that trigger is None, the entity is
            // dropped and null is stored instead.
            bool providerIsNone = eventTriggerPropertyDescriptor.GetValue(obj) == Trigger.None;
            AbstractEntity propValueAsEntity = (AbstractEntity)(providerIsNone ? null : propValue);
            return base.SetValue(obj, propValueAsEntity);
        }

        protected override string GetStringRepresentation(IObject obj, object propValue, global::ServiceStudio.PluginAPI.Model.IContext context,
            bool forPredefinedValue, bool withExtraInfo)
        {
            if (propValue is Pair<AbstractEntity, Trigger> pair)
            {
                // A pair is labelled with its own trigger, not the stored one, so each choice in
                // the list shows the trigger it would set.
                return InnerGetStringRepresentation((ObjectType)obj, pair.First, pair.Second);
            }
            return base.GetStringRepresentation(obj, propValue, context, forPredefinedValue, withExtraInfo);
        }

        // This property can be modified only through SetValue, which must be overriden and
        // doesn't allow it to depend directly on another property that can also be changed through it's SetValue
        // To workaround this, we must use eventTriggerPropertyDescriptor.GetValue(...)
        protected override string InnerGetStringRepresentation(ObjectType obj, AbstractEntity provider,
            global::ServiceStudio.PluginAPI.Model.IContext context, bool forPredefinedValue, bool withExtraInfo)
        {
            return InnerGetStringRepresentation(obj, provider, eventTriggerPropertyDescriptor.GetValue(obj));
        }
        private string InnerGetStringRepresentation(ObjectType obj, AbstractEntity provider, Trigger trigger)
        {
            return obj.GetTriggerName(provider, trigger);
        }

        private PredefinedValue ToPresenter(ObjectType obj, AbstractEntity provider, Trigger trigger)
        {
            // The value of each choice is the Pair itself, which is what CanConvertToModel and
            // SetValue unpack.
            return new PredefinedValue(InnerGetStringRepresentation(obj, provider, trigger),
                CreateEntity.Kind.Instance.Icon, Pair.Create(provider, trigger), true);
        }

        protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(ObjectType obj, global::ServiceStudio.PluginAPI.Model.IContext context)
        {
            // Candidates are the user-visible entities of the owning module that expose process
            // events. The query is deferred, so it is enumerated again for each allowed trigger.
            var allEntities = obj.OwnerESpace
                .GetAllChildrenOfType<AbstractEntity>()
                .Where(e => e.IsUserVisible && e.ExposeProcessEvents)
                .OrderBy(ent => ent);

            // Builds one choice per trigger and entity, grouped by trigger: two allowed triggers
            // and three entities give six entries. NoValue is added after them when the property
            // is optional.
            List<PredefinedValue> values = obj.AllowedEventTriggers.SelectMany(trigger => allEntities.Select(e => ToPresenter(obj, e, trigger))).ToList();

            if (obj.PropertyIsOptional(this))
            {
                values.Add(NoValue);
            }
            return values;
        }
    }
}
