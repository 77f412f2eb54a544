/*
 * Models an action of an integration client. Its parameters are plugin objects whose kind comes
 * from the descriptor passed when each one is created.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.PluginAPI.Model.Integration
{
    /// <summary>
    /// An action of an integration client, with its input and output parameters.
    /// </summary>
    public interface ICustomAction : ICustomObject, IModelObjectWithDescription, ICustomCommandTarget
    {
        IEnumerable<ICustomActionInput> InputParameters { get; }
        IEnumerable<ICustomActionOutput> OutputParameters { get; }

        /// <summary>
        /// Only inputs can be created without a name; every output overload takes one.
        /// </summary>
        ICustomActionInput CreateActionInput(CustomObjectDescriptor inputDescriptor);
        ICustomActionInput CreateActionInput(string name, CustomObjectDescriptor inputDescriptor);
        /// <summary>
        /// The index overloads let the caller choose where the new parameter goes.
        /// </summary>
        ICustomActionInput CreateActionInput(string name, int index, CustomObjectDescriptor inputDescriptor);
        ICustomActionOutput CreateActionOutput(string name, CustomObjectDescriptor outputDescriptor);
        ICustomActionOutput CreateActionOutput(string name, int index, CustomObjectDescriptor outputDescriptor);
    }
}
