using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.PropertiesSmartAssistant.Settings;
using ServiceStudio.PluginAPI.Common;
using System.Security.Cryptography;

namespace ServiceStudio.Plugin.PropertiesSmartAssistant.Engine;

internal static class EngineExtensions
{

    /// <summary>
    /// Mutates and returns the same request instance, so it must only be called on a request built
    /// for keying, not one still needed for sending.
    /// </summary>
    public static RemoteEngine.Request CleanUpForCacheUse(this RemoteEngine.Request request)
    {
        // Remove PropertyDescriptor so the request doesn't have
        // this variable.
        //
        request.PropertyDescriptor = string.Empty;

        // Remove names from the nodes, so the DTO doesn't
        // change overtime changes are made to variables/actions/...
        request.FlowData.graph.Values.Apply(
            n =>
            {
                // Names and positions change with renames and layout moves; blanking them keeps
                // the serialized request, and so its hash key, stable across such edits.
                n.displayName = string.Empty;
                n.pos = [];
            }
         );

        return request;
    }

    public static void AdjustValueConfidenceByCategory(this RemoteEngine.Reply.Prediction variablePrediction)
    {
        if (variablePrediction.ValuePredictions.IsNullOrEmpty())
        {
            return;
        }

        // The confidence penalty is only applied when the setting allows it and no
        // variable-category value is already above the threshold.
        if (Settings.Settings.AdjustValuePredictionsConfidence)
        {
            // If no variable prediction has a confidence above the threshold,
            // reduce the confidence of predictions outside the ideal category
            //
            if (!variablePrediction.ValuePredictions
                   .Any(p => p.Category == RemoteEngine.Reply.ValueCategory.Variable && p.Confidence > Settings.Settings.VariablesCategoryConfidenceThreshold))
            {

                // For example, a penalty of 0.3 gives a multiplier of 0.7, so a 0.8 confidence
                // becomes 0.56.
                float penaltyMultiplier = 1.0f - Settings.Settings.IncorrectCategoryPenalty;
                // A category confidence of exactly zero selects Expression as the ideal category;
                // any other value, even a small one, selects Variable.
                RemoteEngine.Reply.ValueCategory idealCategory = variablePrediction.ValuePredictionsAreVariableCategoryConfidence == 0
                    ? RemoteEngine.Reply.ValueCategory.Expression
                    : RemoteEngine.Reply.ValueCategory.Variable;
                foreach (var prediction in variablePrediction.ValuePredictions)
                {
                    // HasFlag tests whether the prediction's bits are contained in the ideal mask;
                    // Unknown is zero and so is never penalized.
                    if (!idealCategory.HasFlag(prediction.Category))
                    {
                        prediction.Confidence *= penaltyMultiplier;
                    }
                }
            }
        }
    }
}
