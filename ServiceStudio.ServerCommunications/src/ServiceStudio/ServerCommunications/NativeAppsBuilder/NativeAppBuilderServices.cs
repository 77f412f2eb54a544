using Newtonsoft.Json;
using System;

namespace ServiceStudio.ServerCommunications.NativeAppsBuilder {

    /// <summary>
    /// Wrapper for the body of the response to the LatestBuilds operation
    /// </summary>
    public class LatestBuildResponse {
 
        /// <summary>
        /// Every property is nullable, so a field the response leaves out, such as one for a
        /// platform never built, stays null instead of failing deserialization.
        /// </summary>
        [JsonProperty("androidLastBuildBy")]
        public string? AndroidLastBuildBy { get; set; }

        [JsonProperty("androidLastBuildVersion")]
        public string? AndroidLastBuildVersion { get; set; }

        /// <summary>
        /// The key spelling, including "MABS", must match the server's JSON exactly, since the
        /// property name alone would not be used when this attribute is present.
        /// </summary>
        [JsonProperty("androidLastMABSVersion")]
        public string? AndroidLastMABSVersion { get; set; }
      
        /// <summary>
        /// The server key starts with lowercase "iOS" while the property is IOSLastBuildBy. The
        /// explicit mapping keeps serialization using the server's casing.
        /// </summary>
        [JsonProperty("iOSLastBuildBy")]
        public string? IOSLastBuildBy { get; set; }

        [JsonProperty("iOSLastBuildVersion")]
        public string? IOSLastBuildVersion { get; set; }

        [JsonProperty("iOSLastMABSVersion")]
        public string? IOSLastMABSVersion { get; set; }

        /// <summary>
        /// Newtonsoft parses the date text into DateTime. A missing or JSON null value leaves it
        /// null.
        /// </summary>
        [JsonProperty("androidLastBuildDate")]
        public DateTime? AndroidLastBuildDate { get; set; }

        /// <summary>
        /// Same nullable rule as the Android date; the two platforms are reported independently.
        /// </summary>
        [JsonProperty("iOSLastBuildDate")]
        public DateTime? IOSLastBuildDate { get; set; }
    }

    /// <summary>
    /// Wrapper for the body (not the status code) of the response to the GetBuildStatusTypes operation
    /// </summary>
    public class BuildStatusTypesResponse {

        /// <summary>
        /// List of build status types, which is specified in the body of the response to the GetBuildStatusTypes requests.
        /// </summary>
        [JsonProperty("statusTypes")]
        public BuildStatusType[] StatusTypes { get; set; } = new BuildStatusType[0];
    }

    /// <summary>
    /// Wrapper for one element of the list of build status types (it's the type of the elements, not the list itself)
    /// </summary>
    public class BuildStatusType {
        /// <summary>
        /// The build status type id 
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The build status type label 
        /// </summary>
        public string? Label { get; set; }

        /// <summary>
        /// The build status type builderStatus
        /// </summary>
        public string? BuilderStatus { get; set; }

        /// <summary>
        /// The build status type order to render 
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// The build status type is active to render 
        /// </summary>
        [JsonProperty("Is_Active")]
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Wrapper for one element of the list of Build Configurations.
    /// </summary>
    public class BuildConfigurations {

        /// <summary>
        /// Ios Build configuration
        /// </summary>
        [JsonProperty("iOS_Configuration")]
        public IOSBuildConfiguration? IOS { get; set; }

        /// <summary>
        /// Android Build Configurations
        /// </summary>
        [JsonProperty("AndroidConfiguration")]
        public AndroidBuildConfiguration? Android { get; set; }
    }


    /// <summary>
    /// Wrapper for the Ios Build configurations
    /// </summary>
    public class IOSBuildConfiguration {

        /// <summary>
        /// The Ios Application Identifier
        /// </summary>
        public string? ApplicationIdentifier { get; set; }

        /// <summary>
        /// Ios Certificate filename from the key used to generate the certificate
        /// </summary>
        public string? CertificateFilename { get; set; }

        /// <summary>
        /// Ios Certificate from the key used to generate the certificate
        /// </summary>
        public string? Certificate { get; set; }

        /// <summary>
        /// Ios Certificate Password from the key used to generate the certificate
        /// </summary>
        public string? CertificatePassword { get; set; }

        /// <summary>
        /// Ios Provisioning Profile filename
        /// </summary>
        public string? ProvisioningProfileFilename { get; set; }

        /// <summary>
        /// Ios Provisioning Profile
        /// </summary>
        public string? ProvisioningProfile { get; set; }

        /// <summary>
        /// Identifier of the build type
        /// </summary>
        public string? BuildType { get; set; }

        /// <summary>
        /// Build locked MABs version
        /// </summary>
        public string? LockedMABSVersion { get; set; }

    }

}
