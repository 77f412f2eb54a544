/*
 * A plain value type grouping the Key, ESpace and Hash strings of a templates bundle, with no
 * behaviour of its own.
 */
using ServiceStudio.Common;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.ServiceCenter;
using BridaNia.FrameworkExtensions;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public struct TemplatesBundle
    {
        public string Key { get; set; }
        public string ESpace { get; set; }
        public string Hash { get; set; }
    }
}
