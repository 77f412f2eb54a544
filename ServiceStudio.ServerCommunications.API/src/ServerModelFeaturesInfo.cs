/*
 * Server feature data: the features of the connected environment and the other environments, each
 * with its own features. ServerInfo and most FeatureInfo members are fixed at construction, while
 * FeatureInfo keeps Status and Enabled settable.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public class ServerModelFeaturesInfo
    {
        /// <summary>
        /// Starting with empty arrays keeps both properties non-null when no data is given.
        /// </summary>
        public ServerModelFeaturesInfo()
        {
            ConnectedEnvironment = new FeatureInfo[0];
            OtherEnvironments = new ServerInfo[0];
        }

        /// <summary>
        /// Stores the arrays as given, so null arguments leave the properties null.
        /// </summary>
        public ServerModelFeaturesInfo(FeatureInfo[] connectedEnvironment, ServerInfo[] otherEnvironments)
        {
            ConnectedEnvironment = connectedEnvironment;
            OtherEnvironments = otherEnvironments;
        }

        public FeatureInfo[] ConnectedEnvironment { get; set; }
        /// <summary>
        /// Has no setter, so only a constructor assigns it, unlike ConnectedEnvironment.
        /// </summary>
        public ServerInfo[] OtherEnvironments { get; }
    }

    public class ServerInfo
    {
        public ServerInfo(string name, string key, string version, FeatureInfo[] features)
        {
            Name = name;
            Key = key;
            Version = version;
            Features = features;
        }

        public FeatureInfo[] Features { get; }
        public string Name { get; }
        public string Key { get; }
        public string Version { get; }
    }

    public class FeatureInfo
    {
        public FeatureInfo(string id, string name, string status, bool enabled,  bool predatesContinuousDelivery)
        {
            Id = id;
            Name = name;
            Status = status;
            Enabled = enabled;
            PredatesContinuousDelivery = predatesContinuousDelivery;
        }

        public string Id { get; }
        public string Name { get; }
        public string Status { get; set; }
        public bool Enabled { get; set; }
        public bool PredatesContinuousDelivery { get; }
    }
}
