using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model.Integration
{
    /// <summary>
    /// Representation of a custom (i.e. created by the NET API) external (application) service
    /// </summary>
    public interface ICustomService : ICustomObjectWithProperties, ICustomObjectWithExtendedProperties
    {
        /// <returns>The id of this service' eSpace</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        int GetEspaceId();

        /// <returns>Callable actions within this service</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomActionFlow> GetActionFlows();

        /// <summary>
        /// Services expose only action flows. Plain actions and structures belong to ICustomClient.
        /// </summary>
        string GetFullyQualifiedClassName();
    }
}
