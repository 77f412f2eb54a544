using System.Collections.Generic;
using ServiceStudio.PluginAPI.Suggestions;

namespace ServiceStudio.Plugins.AI.Common.Rules;

/// <summary>
/// A rules engine with the objective of "converting" a prediction into UI suggestions.
/// </summary>
/// <typeparam name="TContextType">If the rules need special parameters to be able to create the UI suggestions so that they can be displayed in Service Studio this is where they are passed.</typeparam>
/// <typeparam name="TPredictionType">The type of the prediction that is expected as the output of the AI model.</typeparam>
/// <typeparam name="TSuggestionType">The type of the UI suggestions that are converted from the predictions.</typeparam>
public interface IRulesEngine<in TContextType, in TPredictionType, TSuggestionType>
    where TSuggestionType : ISuggestion
{
    /// <summary>
    /// Function to perform validation on the predictions given by the model. This allows to stop even trying to convert an invalid prediction.
    /// </summary>
    /// <param name="prediction">A prediction from the AI model.</param>
    /// <returns>True if the prediction is valid.</returns>
    bool IsValidPrediction(TPredictionType prediction);

    /// <summary>
    /// Converts the an AI model prediction into UI code suggestions that Service Studio will be able to display on the user's screen.
    /// </summary>
    /// <returns>A list of possible UI code completions.</returns>
    IEnumerable<TSuggestionType> GetSuggestionsFromPredictions(TContextType context,
        IEnumerable<TPredictionType> predictions);
}
