/*
 * Extends a web destination and event handler target with output parameters that can be listed and
 * added by name and type.
 */
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.Model.Interfaces
{
    public interface IExecutableWebDestination : IExecutableWebDestinationWithNoOutputs, IEventHandlerTarget
    {
        /// <summary>
        /// Returns the new parameter typed as an input-or-output parameter.
        /// </summary>
        IInputOrOutputParameter AddNewOutputParameter(string name, AbstractType type);
        System.Collections.Generic.IEnumerable<ServiceStudio.Model.Variables.AbstractGenericOutputParameter> OutputParameters { get; }
        CollectionMetadata OutputParametersCollectionMetadata { get; }
    }
}
