using ServiceStudio.PluginAPI.Descriptors;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// A flow a plugin object owns: a service's action flow or a client's callback flow.
    /// </summary>
    public interface ICustomActionFlow : ICustomObject, IModelObjectWithDescription, ICustomCommandTarget
    {
        IEnumerable<ICustomActionInput> InputParameters { get; }
        IEnumerable<ICustomActionOutput> OutputParameters { get; }

        ICustomActionInput CreateActionInput(CustomObjectDescriptor inputDescriptor);
        ICustomActionInput CreateActionInput(string name, CustomObjectDescriptor inputDescriptor);
        ICustomActionOutput CreateActionOutput(string name, CustomObjectDescriptor outputDescriptor);
    }
}
