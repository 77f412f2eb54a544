using System.Collections.Generic;
using BridaNia.CompilerAPI.Model.Integration;
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// eSpace representation
    /// </summary>
    public interface IESpace
    {
        /// <summary>
        /// Clients and services are listed lazily as IEnumerable and may be enumerated more than
        /// once.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// All Custom clients in the eSpace
        /// </summary>
        [STAttribute(Throws = "Exception")]
        IEnumerable<ICustomClient> ICustomClients { get; }

        /// <summary>
        /// All Custom Services in the eSpace
        /// </summary>
        [STAttribute(Throws = "Exception")]
        IEnumerable<ICustomService> ICustomServices { get; }
    }
}
