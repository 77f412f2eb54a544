using BridaNia.RuntimeCommon;
using System;

namespace BridaNia.CompilerAPI.Model
{
    /// <summary>
    /// Listed by ICustomObjectWithExtendedProperties, which actions, flows, clients and services
    /// implement.
    /// </summary>
    public interface ICustomExtendedProperty
    {
        string GetName();

        /// <summary>
        /// This method is responsible for dumping the value of the extended property at runtime.
        /// </summary>
        [STAttribute(Throws = "java.lang.Exception")]
        String DumpValue();
    }
}
