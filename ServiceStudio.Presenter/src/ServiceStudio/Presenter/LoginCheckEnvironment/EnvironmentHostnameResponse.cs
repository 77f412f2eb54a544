/*
 * Holds the details of one environment from a hostname lookup as four plain get/set properties,
 * each reading and writing its own private field with no checks. When Newtonsoft.Json reads or
 * writes the object, the public properties are what it sees, so they set the JSON shape.
 */
namespace ServiceStudio.Presenter.LoginCheckEnvironment
{
    using Newtonsoft.Json;
    using BridaNia.Communication;
    using static BridaNia.Communication.Identity.HostInfo;

    /// <summary>
    /// One environment returned by a lookup; also the base for EnvironmentHost.
    /// </summary>
    public class EnvironmentHostnameResponse
    {
        /// <summary>
        /// Until set, these fields keep their defaults: null hostname, false prospect flag and each
        /// enum's zero value.
        /// </summary>
        private string hostname;
        private EnvironmentState state;
        private bool isProspect;
        private EnvironmentType envType;
        
        public string Hostname
        {
            get
            {
                return hostname;
            }
            set
            {
                // Any string is stored as given, including null or empty, with no trimming or
                // validation.
                hostname = value;
            }
        }
        
        public EnvironmentState State
        {
            get
            {
                return state;
            }
            set
            {
                state = value;
            }
        }

        public bool IsProspect
        {
            get
            {
                return isProspect;
            }
            set
            {
                isProspect = value;
            }
        }

        /// <summary>
        /// EnvType is read and written through EnvironmentTypeConverter instead of
        /// Newtonsoft.Json's default enum handling.
        /// </summary>
        [JsonConverter(typeof(EnvironmentTypeConverter))]
        public EnvironmentType EnvType
        {
            get
            {
                return envType;
            }
            set
            {
                envType = value;
            }
        }
    }
}
