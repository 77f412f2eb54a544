using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.Presenter.DataSetSmartAssistant;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Presenter;

namespace ServiceStudio.Presenter.Commands
{
    public static class DataSetSmartAssistantCommands
    {
        internal const string GetDataCaption = "Get Data";

        /// <summary>
        /// The result of applying a suggestion from the given provider.
        /// </summary>
        public enum ProviderResultType
        {
            /// <summary>
            /// Suggestions were obtained successfully.
            /// </summary>
            Success,

            /// <summary>
            /// The provider did not apply to the DataSet, or no suggestions were returned.
            /// </summary>
            NoSuggestions,

            /// <summary>
            /// An error occurred while fetching suggestions or applying them.
            /// </summary>
            Error
        }

        /// <summary>
        /// Represents the result of applying a suggestion from the given provider. 
        /// </summary>
        public struct SuggestionsProviderResult
        {
            public readonly ProviderResultType Type;
            public readonly IMessageObject ErrorMessage;

            /// <summary>
            /// ErrorMessage is optional and stays null for Success and NoSuggestions.
            /// </summary>
            public SuggestionsProviderResult(ProviderResultType type, IMessageObject errorMessage = null)
            {
                Type = type;
                ErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// The entry point for creating a DataSet from natural language.
        /// </summary>
        public static async Task<SuggestionsProviderResult> CreateDataSetFromSentence(IPresenter targetPresenter,
            SuggestionsProvider<INaturalLanguageRequest, ActionSuggestion<IDatabaseAggregate>> provider,
            AbstractDataSet dataSet, DataSetSmartAssistantSessionId sessionId, string nlSentence,
            IEnumerable<ISentenceObject> mentionedObjects)
        {
            var topLevelPresenter = targetPresenter.TopLevelPresenter;

            // Every log line is tagged with the provider name so messages from different providers
            // can be told apart.
            void LogMessage(string message) =>
                topLevelPresenter.GetGeneralLogger().LogOperation(provider.Name, message);

            // Validate if the provider applies to the given target object.
            if (!provider.AppliesTo(dataSet))
            {
                // A provider that does not apply to this DataSet is reported as NoSuggestions, not as
                // an error.
                LogMessage($"LOG: ABORT: ApplyTo failed");
                return new SuggestionsProviderResult(ProviderResultType.NoSuggestions);
            }

            // The request id comes from the session, so repeated requests in the same session
            // share an id that plugins can use to cache suggestions.
            var request = new NaturalLanguageRequest(sessionId.NLRequestId, nlSentence, dataSet, mentionedObjects);
            LogMessage($"LOG: RETURN: Natural Language Request: {request.Id}");

            var pluginWorkspace = Runtime.Instance.GetPluginWorkspace(targetPresenter.Aggregator);
            var suggestionsResults = await provider.GetSuggestionsAsync(request, LogMessage, pluginWorkspace);

            // The results may be null here, so the failure message is read with a null-conditional
            // access and may itself be null.
            if (Results.Failed(suggestionsResults))
            {
                LogMessage($"LOG: ABORT: GetSuggestionsAsync failed");
                return new SuggestionsProviderResult(ProviderResultType.Error, suggestionsResults?.FailureMessage);
            }

            // Only the first suggestion is ever applied; the rest are ignored.
            var firstSuggestion = suggestionsResults.FirstOrDefault();
            if (firstSuggestion is null)
            {
                LogMessage($"LOG: RETURN: Suggestions Result: No suggestions");
                return new SuggestionsProviderResult(ProviderResultType.NoSuggestions);
            }

            // The suggestion is applied inside one undoable command captioned "Get Data", so a
            // successful apply can be undone as a single step and a failed one leaves no partial
            // change.
            var result = ExecuteWithRollbackOnCrash(targetPresenter, GetDataCaption, () =>
            {
                firstSuggestion.Apply();

                // After the suggestion changes the DataSet, attributes in use are made visible; a
                // DataSet with no table is skipped.
                dataSet.Table?.MakeAttributesInUseVisible();

                return CommandResult.Open(dataSet);
            });

            // Only this path is logged as a warning; the caller receives Error with no message,
            // since the exception was already handled silently.
            if (result is null)
                LogMessage($"LOG: WARNING: ABORT: Applying suggestion failed");

            return result != null
                ? new SuggestionsProviderResult(ProviderResultType.Success)
                : new SuggestionsProviderResult(ProviderResultType.Error, null);
        }

        /// <summary>
        /// Returns the action's result, or null when the action threw or returned null; in both
        /// null cases the current command is rolled back.
        /// </summary>
        private static CommandResult ExecuteWithRollbackOnCrash(IPresenter presenter, string caption, Func<CommandResult> action)
        {
            return Command.Execute(presenter.GetPresenterContext(), caption, () =>
            {
                // Any exception from the action is swallowed and turned into null, so a crash
                // inside the plugin's Apply never escapes the command.
                CommandResult commandResult = Safe
                    .Function(action)
                    .OnError(_ => null)
                    .ExecuteWithSilentErrorHandling();
                if (commandResult != null)
                    return commandResult;
                // A null result means the action failed or returned nothing; rolling back discards
                // whatever the action changed before it stopped.
                Command.RollbackCurrentCommand(presenter.Aggregator);
                return null;
            });
        }

        /// <summary>
        /// Implementation of <see cref="INaturalLanguageRequest"/> 
        /// </summary>
        ///
        /// <param name="Id">Unique identifier that allows plugins to cache requests and their responses (suggestions).</param>
        /// <param name="Sentence">Human-readable sentence written by the user.</param>
        /// <param name="TargetObject">Logical reference to the object affected by the request.</param>
        /// <param name="MentionedObjects">Optional object references referred by the user in the natural language sentence.</param>
        internal readonly struct NaturalLanguageRequest : INaturalLanguageRequest
        {
            public string Id { get; }
            public string Sentence { get; }
            public IObject TargetObject { get; }
            public IEnumerable<ISentenceObject> MentionedObjects { get; }

            public NaturalLanguageRequest(string id, string sentence, IObject targetObject, IEnumerable<ISentenceObject> mentionedObjects)
            {
                Id = id;
                Sentence = sentence;
                MentionedObjects = mentionedObjects;
                TargetObject = targetObject;
            }
        }
    }
}
