using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model.Integration
{
    /// <summary>
    /// Representation of a custom (i.e. created by the NET API) double
    /// Service Studio concepts. This is the equivalent of all client elements
    /// that are created in the platform Service Studio and inserted in an eSpace.
    /// A custom (or plugin) eSpace supports many different artifacts: Clients, Services, Structures, Entities and Others.
    /// </summary>
    public interface ICustomClient : ICustomObjectWithProperties, ICustomObjectWithExtendedProperties
    {
        /// <returns>Callable actions within this client</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomAction> GetActions();

        /// <returns>Callable flows within this client</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomActionFlow> GetActionFlows();
        /// <summary>
        /// Unlike ICustomService, a client exposes actions and structures as well as action flows.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomStructure> GetStructures();

        /// <returns>The id of this client's eSpace</returns>
        [STAttribute(Throws = "java.lang.Exception")]
        int GetEspaceId();
        /// <summary>
        /// ICustomService and ICustomStructure declare the same class-name method.
        /// </summary>
        string GetFullyQualifiedClassName();
    }

}
