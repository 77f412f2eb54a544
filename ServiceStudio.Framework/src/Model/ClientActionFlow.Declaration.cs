#pragma warning disable IDE0030

using Newtonsoft.Json.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        /// <summary>
        /// Sealed and adds no members, so it only inherits AbstractClientActionFlow's behaviour,
        /// and the shared client action rules stay in the base class.
        /// </summary>
        public sealed partial class ClientActionFlow : AbstractClientActionFlow
        {
        }
    }
}
#pragma warning restore IDE0030
