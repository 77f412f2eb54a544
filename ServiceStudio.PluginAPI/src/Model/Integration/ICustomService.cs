using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// An integration service the module exposes (a REST API): its action flows, callback flows
    /// and structures.
    /// </summary>
    public interface ICustomService : ICustomObject, IModelObjectWithDescription, ICustomCommandTarget
    {
        IEnumerable<ICustomActionFlow> ActionFlows { get; }
        IEnumerable<ICustomActionFlow> CallbackFlows { get; }
        IEnumerable<ICustomStructure> Structures { get; }

        ICustomActionFlow CreateActionFlow(string name, CustomObjectDescriptor actionFlowDescriptor);
        ICustomActionFlow CreateCallbackFlow(string name, CustomObjectDescriptor callbackFlowDescriptor);
        ICustomStructure CreateStructure(string name, CustomObjectDescriptor structureDescriptor);
    }
}
