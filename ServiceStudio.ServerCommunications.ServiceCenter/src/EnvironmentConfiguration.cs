/*
 * Plain data classes that Newtonsoft.Json fills from an environment-details reply. An
 * EnvironmentDetailsResponse carries the environment key and a URL at the top level, and nests the
 * rest under "_embedded". That nested EnvironmentConfiguration groups three parts: the purpose
 * with its outputs, the license activation code, and one metadata entry per database. Each
 * property is bound by the JSON key in its JsonProperty attribute, not by its C# name. A key that
 * is missing from the reply leaves its property at the default: null for objects and strings,
 * false for bools.
 */
using Newtonsoft.Json;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class DatabaseMetadatum
    {
        [JsonProperty("databaseProvider")]
        public string DatabaseProvider { get; set; }

        [JsonProperty("isExternalConnection")]
        public bool IsExternalConnection { get; set; }

        /// <summary>
        /// A nested object; it stays null when the reply has no "properties" key for this database.
        /// </summary>
        [JsonProperty("properties")]
        public EnvironmentAdditionalProperties Properties { get; set; }
    }

    public class EnvironmentAdditionalProperties
    {
        /// <summary>
        /// Only these three fixed key names are mapped; with default serializer settings,
        /// Newtonsoft ignores any other keys in the properties object.
        /// </summary>
        [JsonProperty("additionalProp1")]
        public string AdditionalProp1 { get; set; }

        [JsonProperty("additionalProp2")]
        public string AdditionalProp2 { get; set; }

        [JsonProperty("additionalProp3")]
        public string AdditionalProp3 { get; set; }
    }

    public class EnvironmentConfiguration
    {
        [JsonProperty("configurations")]
        public EnvironmentMetadatum Configurations { get; set; }

        [JsonProperty("license")]
        public EnvironmentLicense License { get; set; }

        [JsonProperty("databaseMetadata")]
        public DatabaseMetadatum[] DatabaseMetadata { get; set; }
    }

    public class EnvironmentDetailsResponse
    {
        [JsonProperty("environmentKey")]
        public string EnvironmentKey { get; set; }

        [JsonProperty("lifetimeUrl")]
        public string LifetimeUrl { get; set; }

        /// <summary>
        /// Filled from the "_embedded" key. ServerAPIServices.GetEnvironment requests which parts
        /// to include through an embed=&lt;resources&gt; query, so parts that were not asked for
        /// may come back null.
        /// </summary>
        [JsonProperty("_embedded")]
        public EnvironmentConfiguration Embedded { get; set; }
    }
    
    public class EnvironmentLicense
    {
        [JsonProperty("activationCode")]
        public string ActivationCode { get; set; }
    }

    public class EnvironmentMetadatum
    {
        [JsonProperty("purpose")]
        public string Purpose { get; set; }

        [JsonProperty("outputs")]
        public EnvironmentOutput[] Outputs { get; set; }
    }

    public class EnvironmentOutput
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("endpoint")]
        public string Endpoint { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("metadata")]
        public string Metadata { get; set; }
    }
}
