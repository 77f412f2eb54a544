/*
 * An IObject that lists AbstractScreenActionFlow items through the read-only enumerable
 * ScreenActions.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithScreenActions : IObject
    {
        IEnumerable<Flows.AbstractScreenActionFlow> ScreenActions { get; }
    }
}
