/*
 * Adapts a trigger owner node to the public trigger interfaces. Trigger maps the entity to the
 * node's event provider and translates between the node's trigger enumeration and
 * EntityActionKind. ProcessTrigger adds nothing to this. ActivityTrigger also reads and writes the
 * id and tenant-id filters, which it finds among the node's existing event filters, so the entity
 * must be set before either filter can be set.
 */
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model.API.V1
{
    using System;
    using System.Linq;
    using BridaNia.Model.Data;
    using BridaNia.Model.Processes;

    /// <summary>
    /// Keeps no state of its own; every read and write goes straight through to the wrapped node.
    /// </summary>
    internal class Trigger : ITrigger
    {
        private readonly ITriggerOwner node;
        public Trigger(ITriggerOwner node) => this.node = node;

        public IEntitySignature? Entity
        {
            // Unchecked cast of the node's event provider; an empty provider reads back as null.
            get => (IEntitySignature) node.EventProvider;
            set
            {
                // Static and client entities are rejected; null is allowed and clears the entity.
                if (value is AbstractEntity e && (e.IsStaticEntity || e.IsClientEntity))
                {
                    throw new ArgumentException("The entity must be a server entity");
                }

                // A non-null value that is not an AbstractEntity makes this cast throw
                // InvalidCastException.
                node.EventProvider = (AbstractEntity?) value;
            }
        }

        public EntityActionKind Action
        {
            // Reading throws InvalidOperationException when the node holds any trigger value other
            // than these three, including values this setter never writes.
            get => node.EventTrigger switch
            {
                BridaNia.Model.Implementation.Enumerations.Trigger.CreateEntity    => EntityActionKind.Create,
                BridaNia.Model.Implementation.Enumerations.Trigger.DESTROY   => EntityActionKind.Destroy,
                BridaNia.Model.Implementation.Enumerations.Trigger.UpdateEntity    => EntityActionKind.Update,
                _ => throw new InvalidOperationException("There's a case missing in this switch")
            };

            set
            {
                // Values outside the three handled kinds are ignored, leaving the trigger
                // unchanged.
                switch (value)
                {
                    case EntityActionKind.Create:
                        node.EventTrigger = BridaNia.Model.Implementation.Enumerations.Trigger.CreateEntity;
                        break;

                    case EntityActionKind.Destroy:
                        node.EventTrigger = BridaNia.Model.Implementation.Enumerations.Trigger.DESTROY;
                        break;

                    case EntityActionKind.Update:
                        node.EventTrigger = BridaNia.Model.Implementation.Enumerations.Trigger.UpdateEntity;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Behaves exactly like Trigger and only adds the IProcessTrigger interface.
    /// </summary>
    internal class ProcessTrigger : Trigger, IProcessTrigger
    {
        public ProcessTrigger(ITriggerOwner node) :base(node)
        { }
    }

    internal class ActivityTrigger : Trigger, IActivityTrigger
    {
        /// <summary>
        /// Shadows the base field with the filter-capable owner type; both refer to the same node.
        /// </summary>
        private readonly ITriggerWithFiltersOwner node;

        /// <summary>
        /// Returns null when no entity is set; otherwise the first filter on the identifier or
        /// tenant-id attribute.
        /// </summary>
        private EventFilter GetFilter(bool forIdAttr) =>
            node.EventProvider == null ?
                null :
                forIdAttr ?
                    node.EventFilters.FirstOrDefault(f => f.Attribute.IsIdentifierAttribute):
                    node.EventFilters.FirstOrDefault(f => f.Attribute.IsTenantIdAttribute);

        /// <summary>
        /// Requires the entity to be set and to have the matching attribute, else
        /// ArgumentException.
        /// </summary>
        private void SetFilter(string value, bool forIdAttr)
        {
            if (node.EventProvider == null)
            {
                throw new ArgumentException("You cannot set the filter because the Entity and / or Action properties are not set");
            }

            // GetFilter only finds a filter that already exists on the node; a missing filter is
            // reported below rather than created.
            var idFilter = GetFilter(forIdAttr);
            if (idFilter == null)
            {
                throw new ArgumentException($"There's no {(forIdAttr ? "Id" : "TenantId")} attribute in the entity");
            }

            // The raw string goes to the filter as given, with no parsing or validation here.
            idFilter.SetValue(value);
        }

        /// <summary>
        /// Null either when no entity is set or when the entity has no identifier filter; otherwise
        /// the filter's expression.
        /// </summary>
        public BridaNia.Model.IExpression? IdFilter => GetFilter(true)?.Value;
        public void SetIdFilter(string value) => SetFilter(value, true);

        public BridaNia.Model.IExpression? TenantIdFilter => GetFilter(false)?.Value;
        public void SetTenantIdFilter(string value) => SetFilter(value, false);

        /// <summary>
        /// The base constructor stores the same node as ITriggerOwner; this field keeps the
        /// filter-capable view for GetFilter and SetFilter.
        /// </summary>
        public ActivityTrigger(ITriggerWithFiltersOwner node) : base(node)
            => this.node = node;
    }
}
