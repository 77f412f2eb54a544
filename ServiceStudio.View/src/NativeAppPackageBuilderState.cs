/*
 * Holds view state for building native app packages for Android and iOS. BuildStatus gives each
 * platform a status, one message and a progress number. BuildStatusInfo pairs those two statuses
 * with a shared message list. Available build types, file-name checks and validation errors for
 * each platform's signing files sit alongside. The Configurations region groups the latest build
 * details and the identifier, build type and signing settings, kept separately for each platform.
 */
namespace ServiceStudio.View
{
    public struct NABMessage{
        public string id { get; set; }
        public NABMessageType type { get; set; }
        public string  text { get; set; }
        public bool canDismiss { get; set; }
        public string code { get; set; }
        public string docUrl { get; set; }
        /// <summary>
        /// Ties a message to one platform, so a single messages array can mix messages for both.
        /// </summary>
        public Platform platform { get; set; }
    }

    public struct BuildStatus{
        public BuildStatusType status { get; set; }
        public NABMessage message { get; set; }
        public double progress { get; set; }
    }

    public struct BuildStatusInfo{
        public NABMessage[] messages { get; set; }
        public BuildStatus android { get; set; }
        public BuildStatus ios { get; set; }
    }

    public struct BuildTypesInfo{
        /// <summary>
        /// The two arrays are independent, so each platform can offer its own set of value and
        /// label pairs.
        /// </summary>
        public BuildType[] android { get; set; }
        public BuildType[] ios { get; set; }
    }

    public struct BuildType{
        public string value { get; set; }
        public string label { get; set; } 
    }

    /// <summary>
    /// Pairs a file name with an error text and a format-valid flag; the flag and the error text
    /// are separate fields and are not kept in step by this type.
    /// </summary>
    public struct UpdateFilename {
        public string filename { get; set; }
        public string error { get; set; }
        public bool isFormatValid { get; set; }
    }

    # region Configurations

    public struct BuildInfo{
        public string buildBy { get; set; }
        public string version { get; set; }
        /// <summary>
        /// The date is kept as a string, so its format is whatever the producer wrote.
        /// </summary>
        public string date { get; set; }
        public string mabsVersion { get; set; }
    }

    public struct LatestBuildInfo{
        public BuildInfo android { get; set; }
        public BuildInfo iOS { get; set; }
    }

    public struct AndroidFileErrors{
        public string keystoreError { get; set; }
        public bool isFormatValid { get; set; }
    }

    /// <summary>
    /// Certificate and provisioning profile are checked separately, each with its own error text
    /// and format flag, unlike the single keystore check on Android.
    /// </summary>
    public struct IOSFilesErrors{
        public string certificateError { get; set; }
        public string provisioningProfileError { get; set; }
        public bool isCertificateFormatValid { get; set; }
        public bool isProvisioningProfileFormatValid { get; set; }
    }

    public struct NativeAppAndroidConfiguration{
        public string alias { get; set; }
        public string aliasPassword { get; set; }
        public string applicationIdentifier { get; set; }
        public string buildType { get; set; }
        public string keystoreFilename { get; set; }
        public string keystorePassword { get; set; }
        public string lockedMABSVersion { get; set; }
    }

    public struct NativeAppIOSConfiguration{
        public string applicationIdentifier { get; set; }
        public string buildType {get; set;}
        public string certificateFilename { get; set; } 
        public string certificatePassword { get; set; } 
        public string provisioningProfileFilename { get; set; } 
        public string lockedMABSVersion { get; set; } 
    }

    /// <summary>
    /// Both platform configurations travel together; as structs they are copied whole on each read
    /// of these properties.
    /// </summary>
    public struct Configurations{
        public NativeAppIOSConfiguration iOSConfiguration { get; set; }
        public NativeAppAndroidConfiguration androidConfiguration { get; set; }
    }

    # endregion
}
