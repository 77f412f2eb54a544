/*
 * Describes an event by its name, parameter names, handler and stack-start name.
 */
using System.Collections.Generic;

namespace BridaNia.Model.Plugins.Model
{
    public interface IEvent
    {
        string Name { get; }

        IEnumerable<string> EventParameters { get; }

        IEventHandler EventHandler { get; }

        string NameForStackStart { get; }
    }
}
