/*
 * Extension holding a user's name and email, written by Newtonsoft under the keys given below.
 */
using Newtonsoft.Json;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Extensions;

namespace ServiceStudio.Telemetry
{
    public class UserInfo : Extension
    {
        [JsonProperty("username")]
        public string Username;
        [JsonProperty("useremail")]
        public string Email;

        /// <summary>
        /// Always passes Terminal as the extension type.
        /// </summary>
        public UserInfo() : base(ExtensionType.Terminal) { }
    }
}
