/*
 * Produces a suggestion locally, without the remote engine, when the request sentence is a single
 * word. The word, or the first mentioned object if that is an entity, is resolved to the name of
 * an entity or reference entity in the aggregate's module. A match becomes a one-prediction reply
 * with confidence 1, and RemoteEngine.GetSuggestionsFromPredictions turns it into suggestions. For
 * sentences of more than one word the method returns null rather than a task, so the caller can
 * fall back to the remote engine.
 */
using BridaNia.Internal.Db;
using BridaNia.Model.Events;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Telemetry = ServiceStudio.PluginAPI.Telemetry.Telemetry;
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Common;
using AbstractDataSet = ServiceStudio.Model.Nodes.AbstractDataSet;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine
{
    static class LocalEngine
    {
        private const string LocalEngineNameForTelemetry = "local";

        public static Task<Results<ActionSuggestion<BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate>>> GetSuggestions(INaturalLanguageRequest context, System.Action<string> logOperation)
        {
            // If the sentence is composed of only one word, then return the entity as a data provider suggestion directly.
            var words = context.Sentence.Trim().Split(' ');
            if (words.Length == 1)
            {
                var reply = TryGetPredictionForSingleEntity(context, words[0]);
                return Task.FromResult(ProcessPredictions(context, reply, logOperation));
            }
            // A null Task, not a failed result, tells NL2AggregateSuggestionsProvider that this
            // engine does not handle the sentence.
            return null;
        }

        private static Results<ActionSuggestion<BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate>> ProcessPredictions(INaturalLanguageRequest context, RemoteEngine.Reply reply, System.Action<string> logOperation)
        {
            var replyPredictions = reply?.Predictions;

            // Telemetry is sent before the null check, so a miss is also reported, as an empty
            // prediction list from the "local" engine with model version "unknown".
            Telemetry.Telemetry.SendPredictionsTelemetry(context, replyPredictions ?? Array.Empty<RemoteEngine.Reply.Prediction>(), LocalEngineNameForTelemetry, "unknown", isServerPrediction: false);

            if (replyPredictions is null)
            {
                // No matching entity means a failed result carrying the single-word message, not
                // an empty success.
                return Results.Failure<ActionSuggestion<BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate>>(PluginMessage.Get(PluginMessageId.NoSuggestionsForSingleWordSentence));
            }

            return Results.Success(RemoteEngine.GetSuggestionsFromPredictions(replyPredictions, context, logOperation));
        }

        // Returns a prediction created from the given nlSentenceWord, if the sentence is in the data model,
        // otherwise returns null.
        private static RemoteEngine.Reply TryGetPredictionForSingleEntity
            (
            INaturalLanguageRequest context,
            string nlSentenceWord
            )
        {
            var dataset = (AbstractDataSet)context.TargetObject;
            string entityName;
            // Check if there is a mentioned object (a entity or reference).
            if (!context.MentionedObjects.IsEmpty() && context.MentionedObjects.ElementAt(0).Category == SentenceObjectCategory.Entity)
            {
                entityName = TryGetMentionedObjectNameFromDataModel(dataset, context.MentionedObjects.ElementAt(0));
            }
            else
            {
                entityName = TryGetEntityNameFromDataModel((AbstractDataSet)context.TargetObject, nlSentenceWord);
            }

            if (!entityName.IsNullOrEmpty())
            {
                return new RemoteEngine.Reply() { Predictions = new[] { CreateSingleEntityPrediction(entityName) } };
            }
            return null;
        }

        private static RemoteEngine.Reply.Prediction CreateSingleEntityPrediction(string entityName)
        {
            return new RemoteEngine.Reply.Prediction()
            {
                Confidence = 1,
                Nodes = new[] { new RemoteEngine.Reply.NodePrediction() { Sources = new[] { new RemoteEngine.Reply.DataSource() { EntityName = entityName } } } }
            };
        }

        private static string TryGetMentionedObjectNameFromDataModel(AbstractDataSet dataSet, ISentenceObject mentionedObj)
        {
            // Entities of the module itself are checked first, then each reference in enumeration
            // order; the first key hit wins.
            if (dataSet.OwnerESpace.Entities.TryGetValue(mentionedObj.ObjectKey, out Entity ent))
            {
                return ent.Name;
            }

            foreach (var reference in dataSet.OwnerESpace.References)
            {
                reference.ReferenceEntities.TryGetValue(mentionedObj.ObjectKey, out ReferenceEntity r);
                if (r != null)
                {
                    return r.Name;
                }
            }
            return null;
        }

        // Given a string, returns the name of the data model entity that matches the string.
        private static string TryGetEntityNameFromDataModel(AbstractDataSet dataSet, string word)
        {
            // Module entities come before reference entities, and the first name equal to the word
            // or to its Pluralizer.ToSingular form wins, ignoring case under the invariant
            // culture; null if none matches.
            return dataSet.OwnerESpace.Entities.Select(e => e.Name)
                       .Concat(dataSet.OwnerESpace.References.SelectMany(e => e.ReferenceEntities).Select(e => e.Name))
                       .Where(entName => entName.Equals(word, StringComparison.InvariantCultureIgnoreCase) ||
                                         entName.Equals(Pluralizer.ToSingular(word), StringComparison.InvariantCultureIgnoreCase))
                       .FirstOrDefault();
        }

    }
}
