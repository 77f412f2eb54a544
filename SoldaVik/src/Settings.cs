/*
 * Reads all updater configuration once, at construction, from the application's appSettings
 * section into read-only properties. Text settings fall back to an empty string when their key is
 * absent, so consumers never get null from them. Timeouts are configured in whole seconds and fall
 * back to built-in defaults when the value is missing or not an integer.
 */
using Microsoft.Win32;
using System;
using System.Configuration;

namespace SoldaVik
{
    internal class Settings : ISettings
    {
        /// <summary>
        /// Keys looked up in appSettings; renaming one changes which configuration entry is read.
        /// </summary>
        private const string ComponentRootDirectorySetting = "ComponentRootDirectory";
        private const string ComponentDirectorySetting = "ComponentDirectory";
        private const string FeaturesOverrideDirectorySetting = "FeaturesOverrideDirectory";
        private const string ComponentExecFileNameSetting = "ComponentExecFileName";
        private const string ComponentAppFileNameSetting = "ComponentAppFileName";
        private const string ComponentInfoCommandLineSetting = "ComponentInfoCommandLine";
        private const string ComponentSetting = "Component";
        /// <summary>
        /// 3600 seconds, one hour.
        /// </summary>
        private static readonly TimeSpan DefaultDownloadTimeout = TimeSpan.FromSeconds(3600);
        private const string DownloadTimeoutSecondsSetting = "DownloadTimeoutSeconds";
        /// <summary>
        /// 90 seconds.
        /// </summary>
        private static readonly TimeSpan DefaultUpdaterTimeout = TimeSpan.FromSeconds(90);
        private const string UpdaterFinishTimeoutSecondsSetting = "UpdaterFinishTimeoutSeconds";
        /// <summary>
        /// 30 seconds.
        /// </summary>
        private static readonly TimeSpan DefaultCertificateValidationTimeout = TimeSpan.FromSeconds(30);
        private const string CertificateValidationTimeoutSecondsSetting = "CertificateValidationTimeoutSeconds";
        private const string EndpointBaseSetting = "EndpointBase";
        private const string EndpointVersionSetting = "EndpointVersion";
        private const string EndpointNameSetting = "EndpointName";
        private const string EndpointChannelSetting = "EndpointChannel";

        public string Component { get; }
        public string ComponentRootDirectory { get; }
        public string ComponentDirectory { get; }
        public string FeaturesOverrideDirectory { get; }
        public string ComponentExecFileName { get; }
        public string ComponentAppFileName { get; }
        public string ComponentInfoCommandLine { get; }
        public TimeSpan DownloadTimeout { get; }
        public TimeSpan UpdaterFinishTimeout { get; }
        public TimeSpan CertificateValidationTimeout { get; }
        public string EndpointBase { get; }
        public string EndpointVersion { get; }
        public string EndpointName { get; }
        public string EndpointChannel { get; }

        public Settings()
        {
            // Each value is captured here and never re-read, so configuration changes after
            // construction are not seen by this instance.
            var appSettings = ConfigurationManager.AppSettings;
            Component = appSettings.Get(ComponentSetting) ?? string.Empty;
            ComponentRootDirectory = appSettings.Get(ComponentRootDirectorySetting) ?? string.Empty;
            ComponentDirectory = appSettings.Get(ComponentDirectorySetting) ?? string.Empty;
            FeaturesOverrideDirectory = appSettings.Get(FeaturesOverrideDirectorySetting) ?? string.Empty;
            ComponentExecFileName = appSettings.Get(ComponentExecFileNameSetting) ?? string.Empty;
            ComponentAppFileName = appSettings.Get(ComponentAppFileNameSetting) ?? string.Empty;
            ComponentInfoCommandLine = appSettings.Get(ComponentInfoCommandLineSetting) ?? string.Empty;
            // Example: DownloadTimeoutSeconds set to "600" gives a 10-minute download timeout;
            // without the key it stays one hour.
            DownloadTimeout = GetSettingSeconds(appSettings.Get(DownloadTimeoutSecondsSetting), DefaultDownloadTimeout);
            UpdaterFinishTimeout = GetSettingSeconds(appSettings.Get(UpdaterFinishTimeoutSecondsSetting), DefaultUpdaterTimeout);
            CertificateValidationTimeout = GetSettingSeconds(appSettings.Get(CertificateValidationTimeoutSecondsSetting), DefaultCertificateValidationTimeout);
            EndpointBase = appSettings.Get(EndpointBaseSetting) ?? string.Empty;
            EndpointVersion = appSettings.Get(EndpointVersionSetting) ?? string.Empty;
            EndpointName = appSettings.Get(EndpointNameSetting) ?? string.Empty;
            EndpointChannel = appSettings.Get(EndpointChannelSetting) ?? string.Empty;
        }

        /// <summary>
        /// int.TryParse fails on null, empty, fractional or out-of-range text, which gives the
        /// default: "120" yields 2 minutes, while "1.5" or a missing key yields the default. A
        /// negative number also parses and yields a negative span.
        /// </summary>
        private static TimeSpan GetSettingSeconds(string configValue, TimeSpan defaultValue)
        {
            if (int.TryParse(configValue, out int seconds))
            {
                return TimeSpan.FromSeconds(seconds);
            }
            return defaultValue;
        }
    }
}
