/*
 * Describes an event that a custom object can raise, with display text, flags and optional
 * parameters, and finds the matching handler on a given object by comparing names.
 */
using System.Linq;

using BridaNia.Model.Plugins;
using BridaNia.Model.Plugins.UI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public class Event : AbstractEvent
    {
        public readonly string DisplayName;
        public readonly string Description;
        public readonly bool Mandatory;
        public readonly bool CanTriggerValidations;
        public readonly EventParameter[] Parameters;

        /// <summary>
        /// Parameters stays null when it is not given, and CanTriggerValidations stays false unless
        /// the second constructor is used.
        /// </summary>
        public Event(string name, string displayName, bool mandatory, string description, EventParameter[] parameters = null) :
            base(name)
        {
            DisplayName = displayName;
            Mandatory = mandatory;
            Description = description;
            Parameters = parameters;
        }

        public Event(string name, string displayName, bool mandatory, string description, bool canTriggerValidations, EventParameter[] parameters = null) :
            this(name, displayName, mandatory, description, parameters)
        {
            CanTriggerValidations = canTriggerValidations;
        }

        /// <summary>
        /// Returns the first handler whose Name equals this event's Name; First throws
        /// InvalidOperationException when the object has no handler with that name.
        /// </summary>
        public IEventHandler GetEventHandler(ICustomObjectWithEventHandlers obj)
        {
            return obj.GetEventHandlers().First(e => e.Name == Name);
        }

        public IEventHandlerTarget GetEventHandlerTarget(ICustomObjectWithEventHandlers obj)
        {
            return GetEventHandler(obj).Target;
        }

        /// <summary>
        /// Writes the new target onto the matched handler, so it has the same throwing behavior as
        /// GetEventHandler.
        /// </summary>
        public void SetHandlerTarget(ICustomObjectWithEventHandlers obj, IEventHandlerTarget handler)
        {
            GetEventHandler(obj).Target = handler;
        }
    }
}
