/*
 * Holds the plugin's settings in one shared instance. Each static property reads the current value
 * for its key through GetSetting on that instance, and GetDefaultValue returns the string default
 * for each key.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Plugins.AI.Common.Settings;
using System.Diagnostics;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Settings
{
    internal class Settings : AbstractSettings
    {
        public const string CutoffConfidenceKey = "AI.Cutoff.Confidence";
        public const string DebugCustomEndpointKey = "AI.Debug.CustomEndpoint";
        public const string DebugNeverDisableKey = "AI.Debug.NeverDisable";

        protected Settings() : base() { }

        public static float ConfidenceCutoff => Instance.GetSetting<float>(CutoffConfidenceKey);
        public static string Debug_CustomEndpoint => Instance.GetSetting<string>(DebugCustomEndpointKey);
        public static bool Debug_NeverDisable => Instance.GetSetting<bool>(DebugNeverDisableKey);

        public static readonly Settings Instance = new Settings();

        protected override string SettingsFolderName => "DataManipulationSmartAssistant";
        protected override string SettingsFileName => "ServiceStudio.Plugin.DataManipulationSmartAssistant.config";

        protected override string GetDefaultValue(string configKey)
        {
            switch (configKey)
            {
                // Cutoff below which results are filtered out
                case CutoffConfidenceKey:
                    // With a cutoff of "0", a confidence such as the 1 that LocalEngine assigns is
                    // not below the cutoff.
                    return "0";

                // Debug setting to test a prediction sevice
                case DebugCustomEndpointKey:
                    return null;

                // Debug setting to always keep predictions enabled
                case DebugNeverDisableKey:
                    return "true";

                default:
                    // Any other key, like the custom endpoint, defaults to null.
                    return null;
            }
        }

    }
}
