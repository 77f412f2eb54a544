 /*
  * Holds the plugin's configuration keys and typed accessors over a single shared settings
  * instance, stored in a folder and file named after the plugin. Each static property calls
  * GetSetting with its key on every access, and GetDefaultValue supplies the text default for a
  * key. The keys cover the model version, confidence cutoffs, value-prediction confidence
  * adjustment, debug switches and the UI timeout read by the suggestions provider.
  */
 using ServiceStudio.Plugins.AI.Common.Settings;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Settings
{
    internal class Settings : AbstractSettings
    {
        /// <summary>
        /// Single shared instance; the constructor is protected, so other code reaches settings
        /// through this field or the static properties.
        /// </summary>
        public static readonly Settings Instance = new();

        public const string ModelVersionInAPIKey = "AI.ModelVersionInAPI";
        public static string ModelVersionInAPI => Instance.GetSetting<string>(ModelVersionInAPIKey);

        public const string CutoffVariableKey = "AI.Cutoff.Variable";
        /// <summary>
        /// Defaults to 0.1, while the value cutoff below defaults to 0.07.
        /// </summary>
        public static float VariableCutoff => Instance.GetSetting<float>(CutoffVariableKey);

        public const string CutoffValueKey = "AI.Cutoff.Value";
        public static float ValueCutoff => Instance.GetSetting<float>(CutoffValueKey);
        
        public const string AdjustValuePredictionsConfidenceKey = "AI.Assign.ValuePredictions.AdjustConfidence";
        public static bool AdjustValuePredictionsConfidence => Instance.GetSetting<bool>(AdjustValuePredictionsConfidenceKey);
        
        public const string VariablesCategoryConfidenceThresholdKey = "AI.Assign.ValuePredictions.VariablesCategoryConfidenceThreshold";
        /// <summary>
        /// Defaults to 0.5; the incorrect-category penalty below defaults to 0.1.
        /// </summary>
        public static float VariablesCategoryConfidenceThreshold => Instance.GetSetting<float>(VariablesCategoryConfidenceThresholdKey);
        
        public const string IncorrectCategoryPenaltyKey = "AI.Assign.ValuePredictions.IncorrectCategoryPenalty";
        public static float IncorrectCategoryPenalty => Instance.GetSetting<float>(IncorrectCategoryPenaltyKey);

        public const string DebugCustomEndpointKey = "AI.Debug.CustomEndpoint";
        /// <summary>
        /// Defaults to null, the same as any key missing from GetDefaultValue.
        /// </summary>
        public static string Debug_CustomEndpoint => Instance.GetSetting<string>(DebugCustomEndpointKey);
        
        public const string DebugNeverDisableKey = "AI.Debug.NeverDisable";
        public static bool Debug_NeverDisable => Instance.GetSetting<bool>(DebugNeverDisableKey);
        
        public const string DebugConfidenceInLabelsKey = "AI.Debug.ConfidenceInLabels";
        public static bool Debug_ConfidenceInLabels => Instance.GetSetting<bool>(DebugConfidenceInLabelsKey);

        public const string DebugCollectBothInferenceAndTrainingObjectsKey = "AI.Debug.ActionFlowsQG.CollectBothInferenceAndTrainingObjects";
        public static bool Debug_CollectBothInferenceAndTrainingObjects => Instance.GetSetting<bool>(DebugCollectBothInferenceAndTrainingObjectsKey);
        /// <summary>
        /// Unlike the other debug switches, this one defaults to true.
        /// </summary>
        public const string DebugCollectIncompleteAssignmentsKey = "AI.Debug.ActionFlowsQG.CollectIncompleteAssignments";
        public static bool Debug_CollectIncompleteAssignments => Instance.GetSetting<bool>(DebugCollectIncompleteAssignmentsKey);
        
        public const string ProviderUITimeoutMsKey = "AI.Provider.UITimeout.Milliseconds";
        /// <summary>
        /// Read by PropertySuggestionsProvider.GetSuggestionsAsync as the delay before a request
        /// counts as timed out; the default is 1500 ms.
        /// </summary>
        public static int ProviderUITimeoutMs => Instance.GetSetting<int>(ProviderUITimeoutMsKey);

        protected Settings() { }
        
        protected override string SettingsFolderName => nameof(PropertiesSmartAssistant);
        
        protected override string SettingsFileName => "ServiceStudio.Plugin.PropertiesSmartAssistant.config";
        
        /// <summary>
        /// Every default is returned as text, numbers and booleans included, and
        /// GetSetting&lt;T&gt; is asked for the typed value; keys not listed fall to the discard
        /// arm and get null.
        /// </summary>
        protected override string GetDefaultValue(string configKey)
            => configKey switch
            {
                ModelVersionInAPIKey => "20221016",
                CutoffVariableKey => "0.1",
                CutoffValueKey => "0.07",
                AdjustValuePredictionsConfidenceKey => "true",
                VariablesCategoryConfidenceThresholdKey => "0.5",
                IncorrectCategoryPenaltyKey => "0.1",
                DebugCustomEndpointKey => null,
                DebugNeverDisableKey => "false",
                DebugConfidenceInLabelsKey => "false",
                DebugCollectBothInferenceAndTrainingObjectsKey => "false",
                DebugCollectIncompleteAssignmentsKey => "true",
                ProviderUITimeoutMsKey => "1500",
                _ => null
            };
    }
}
