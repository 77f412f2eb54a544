/*
 * Object listing its extended events and returning name suggestions for them, where the allEvents
 * flag is optional and defaults to false.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithExtendedEvents : IObject
    {
        System.Collections.Generic.IEnumerable<ExtendedEvent> ExtendedEvents { get; }
        IEnumerable<ISuggestion> GetExtendedEventNameSuggestions(bool allEvents = false);
    }
}
