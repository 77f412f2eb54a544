using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// An integration client (a consumed REST API, a SOAP web service, ...): the actions,
    /// callback flows, structures and entities a plugin creates under it.
    /// </summary>
    public interface ICustomClient : ICustomObject, IModelObjectWithDescription, ICustomCommandTarget
    {
        IEnumerable<ICustomAction> Actions { get; }
        IEnumerable<ICustomActionFlow> CallbackFlows { get; }
        IEnumerable<ICustomStructure> Structures { get; }
        IEnumerable<ICustomEntity> Entities { get; }

        /// <summary>
        /// The client's image; an empty array or null when it has none.
        /// </summary>
        byte[] Icon { get; set; }

        ICustomAction CreateAction(string name, CustomObjectDescriptor actionDescriptor);
        ICustomActionFlow CreateCallbackFlow(string name, CustomObjectDescriptor callbackFlowDescriptor);
        ICustomStructure CreateStructure(string name, CustomObjectDescriptor structureDescriptor);
        ICustomEntity CreateEntity(string name, CustomObjectDescriptor entityDescriptor);
    }
}
