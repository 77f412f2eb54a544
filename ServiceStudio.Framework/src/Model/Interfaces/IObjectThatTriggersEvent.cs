/*
 * Exposes PreviousNames, a read-only enumerable of strings, and declares no other members.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectThatTriggersEvent
    {
        IEnumerable<string> PreviousNames { get; }
    }
}
