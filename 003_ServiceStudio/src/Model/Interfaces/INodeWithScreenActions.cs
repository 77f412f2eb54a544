using System.Collections.Generic;

namespace ServiceStudio.Model.Interfaces
{
    public interface INodeWithScreenActions
    {
        IEnumerable<Flows.AbstractScreenActionFlow> ScreenActions { get; }
    }
}
