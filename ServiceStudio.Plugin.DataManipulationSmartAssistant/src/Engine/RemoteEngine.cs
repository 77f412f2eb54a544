/*
 * Sends a natural-language question about a database aggregate to a remote service and turns the
 * returned predictions into changes to that aggregate. ContextIsValid screens the request context,
 * GetRequestData packs the sentence, module and aggregate keys, a data model description and
 * sentence object info into a Request, and GetServerErrorMessage maps an oversize HTTP reply to a
 * plugin message. ProcessPredictions reads the Reply, sends telemetry and hands the predictions to
 * GetSuggestionsFromPredictions, which filters them and wraps each one kept in an ActionSuggestion
 * whose deferred factory rebuilds the aggregate. Reply and Request are the JSON contracts of the
 * exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using ServiceStudio.AI.Model.Metadata;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine.Sentence;
using ServiceStudio.Plugin.DataManipulationSmartAssistant.Telemetry;
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;
using ServiceStudio.Plugins.AI.Common.Engine.StateManager;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.UI.Mobile;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Plugin.DataManipulationSmartAssistant.Engine
{
    using Settings = ServiceStudio.Plugin.DataManipulationSmartAssistant.Settings.Settings;

    /// <summary>
    /// This class handles sending natural language queries to the remote service.
    /// It is based on the <see cref="AbstractRemoteEngine{TContext,TRequest,TReply,TSuggestion}"/> class and implements all necessary methods to work.
    /// </summary>
    internal class RemoteEngine : AbstractRemoteEngine<INaturalLanguageRequest, RemoteEngine.Request, RemoteEngine.Reply, ActionSuggestion<IDatabaseAggregate>>
    {
        #region SendRequest Implementation

        private const string DevServerEndpoint = "https://dev-service.example/nl2aggregate/";
        private const string ProdServerEndpoint = "https://api.example/ai/nl2aggregate/";
        /// <summary>
        /// Returned as SettingsBagGuidString, the key the base engine is given for this plugin's
        /// settings bag.
        /// </summary>
        private const string SettingsGuidString = "E7688D0D-1A9E-4D93-9F33-9FE79E30F429";
        /// <summary>
        /// Relative path of the service status endpoint, combined by the base engine with
        /// RemoteServiceBaseAddress; that address uses the custom endpoint setting unless it is
        /// null, empty or the literal text "null", in which case the production endpoint is used.
        /// </summary>
        private const string ServiceStateRelativeUri = "v1/status";

        /// <inheritdoc />
        protected sealed override string RemoteServiceBaseAddress =>
            (Settings.Debug_CustomEndpoint.IsOneOf(null, String.Empty, "null")) ? ProdServerEndpoint : Settings.Debug_CustomEndpoint;

        /// <inheritdoc />
        protected override string SettingsBagGuidString => SettingsGuidString;

        /// <inheritdoc />
        protected override string EventEmitterNameForTelemetry => nameof(DataManipulationSmartAssistant);

        /// <inheritdoc />
        protected override string RemoteServiceStateRelativeUri => ServiceStateRelativeUri;

        /// <summary>
        /// Initiate Engine
        /// </summary>
        /// <param name="telemetry"></param>
        /// <param name="statician"></param>
        /// <param name="stateManager"></param>
        public RemoteEngine(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry, IStatician statician, IStateManager stateManager = null)
            : base(telemetry, statician, stateManager, new StateManagerConfig(neverDisable: Settings.Debug_NeverDisable,
                telemetryParameters: new Telemetry.Telemetry.DataManipulationSmartAssistantOperationalTelemetryParameters()))
        {

        }

        /// <inheritdoc />
        protected override string GetRequestTraceId(INaturalLanguageRequest context) => context.Id ?? base.GetRequestTraceId(context);

        /// <inheritdoc />
        public override TelemetryParameters GetFeatureContextForTroubleshooting(INaturalLanguageRequest context)
        {
            // With no context there is nothing to describe, so an empty functional parameter set
            // is returned.
            if (context is null) return new Telemetry.Telemetry.DataManipulationSmartAssistantFunctionalTelemetryParameters();

            // The target may not be a database aggregate, so aggRef and eSpace can both be null;
            // every entry below uses null-conditional access and then holds null instead of
            // throwing.
            var aggRef = context.TargetObject as IDatabaseAggregate;
            var eSpace = (ESpace)aggRef?.GetESpace();
            // "aggregateType" is "screen" only when the target is an IScreenAggregate, otherwise
            // "node"; "isUserTriggered" is always true here.
            var functionalTelemetry = new Telemetry.Telemetry.DataManipulationSmartAssistantFunctionalTelemetryParameters
            {
                { "moduleKey", eSpace?.Key?.ToString() },
                { "aggregateKey", aggRef?.ObjectKey?.ToString() },
                { "questionId", context.Id },
                { "nlQuery", context.Sentence },
                { "moduleName", eSpace?.Name },
                { "moduleType", eSpace?.ESpaceType.ToString() },
                { "aggregateType", aggRef is IScreenAggregate ? "screen" : "node" },
                { "isUserTriggered", true }
            };
            return functionalTelemetry;
        }

        /// <inheritdoc />
        protected override bool ContextIsValid(INaturalLanguageRequest context)
        {
            // Valid only when there is a sentence and the target is an AbstractDataSet that is
            // loaded and not disabled; the casts in GetRequestData rely on a target of that kind.
            return !context.Sentence.IsNullOrEmpty()
                && context.TargetObject is AbstractDataSet { IsLoaded: true } ds && !ds.IsDisabled;
        }

        /// <inheritdoc />
        protected override Request GetRequestData(INaturalLanguageRequest context)
        {
            // Assumes the target belongs to an ESpace; the cast fails if GetESpace returns another
            // IESpace type.
            var targetESpace = (ESpace)context.TargetObject.GetESpace();
            // A client-side data set is described with only the current module's entities and
            // those it references; otherwise public entities from all modules are sent.
            var entitiesToProcess = ((AbstractDataSet)context.TargetObject).IsClientSide 
                ? EntitiesToProcess.CurrentAndReferencedInModule 
                : EntitiesToProcess.PublicInAllModules;

            // DataModelData describes the entities chosen above, and SentenceObjectsInfo holds the
            // parts of the sentence linked to model objects, as found by the processor for this
            // context.
            return new Request
            {
                Sentence = context.Sentence,
                ModuleKey = targetESpace.Key.ToString(),
                AggregateKey = context.TargetObject.ObjectKey.ToString(),
                DataModelData = CreateDataModelProcessorForRequest().GetDataModelInfo(targetESpace, entitiesToProcess),
                SentenceObjectsInfo = CreateSentenceInfoProcessorForRequest(context)?.GetSentenceObjectsInfo(context).ToArray()
            };
        }

        /// <summary>
        /// All four constructor flags are set to true for requests.
        /// </summary>
        protected static DataModelProcessor CreateDataModelProcessorForRequest() => new(true, true, true, true);

        protected static SentenceInfoProcessorBase CreateSentenceInfoProcessorForRequest(INaturalLanguageRequest context)
        {
            // Contexts without mentioned objects get the heuristic processor; those with at least
            // one mentioned object get the annotated processor.
            if (context.MentionedObjects.IsNullOrEmpty()) return new HeuristicSentenceInfoProcessor();
            else return new AnnotatedSentenceInfoProcessor();
        }

        /// <inheritdoc />
        protected override IMessageObject GetServerErrorMessage(HttpResponseMessage serverResponse)
        {
            // HTTP 413 means the data model payload was too large for the service, so the user
            // gets the specific DataModelTooLarge message.
            if (serverResponse.StatusCode == HttpStatusCode.RequestEntityTooLarge) return PluginMessage.Get(PluginMessageId.DataModelTooLarge);

            // Any other status gets no specific message from this engine.
            return null;
        }

        #endregion


        #region Prediction Handling


        /// <inheritdoc />
        protected override IEnumerable<ActionSuggestion<IDatabaseAggregate>> ProcessPredictions(INaturalLanguageRequest context, Action<string> logOperation, Reply serverResponse)
        {
            // Falls back to "unknown" so the log line and telemetry always carry a version string.
            var modelVersion = serverResponse?.Version ?? "unknown";
            logOperation?.Invoke($"Service called: {modelVersion} model returned {serverResponse?.Predictions?.Length ?? 0} predictions");

            var predictions = serverResponse?.Predictions;
            // A reply without a suggestions array returns null before any telemetry is sent; an
            // empty array still goes on and yields no suggestions.
            if (predictions is null) return null;

            // Telemetry is sent for every prediction received, before filtering, so discarded
            // predictions are still reported.
            Telemetry.Telemetry.SendPredictionsTelemetry(context, predictions, EngineNameForTelemetry, modelVersion, true);

            return GetSuggestionsFromPredictions(predictions, context, logOperation);
        }

        /// <inheritdoc cref="IPredictionRetriever{IAggregate}.GetSuggestionsFromPredictions"/>
        public static IEnumerable<ActionSuggestion<IDatabaseAggregate>> GetSuggestionsFromPredictions(IEnumerable<Reply.Prediction> predictions, INaturalLanguageRequest context, Action<string> logOperation)
        {
            var suggestions = new List<ActionSuggestion<IDatabaseAggregate>>();

            // The target is checked again because it may have been deleted or disabled while the
            // request was in flight; in that case all predictions are dropped at once.
            var dataSet = context.TargetObject as AbstractDataSet;
            if (dataSet is null || !dataSet.IsLoaded || dataSet.IsDisabled)
            {
                logOperation?.Invoke("Discarding suggestions: Aggregate was deleted or disabled in the meanwhile.");
                return Enumerable.Empty<ActionSuggestion<IDatabaseAggregate>>();
            }

            foreach (var prediction in predictions)
            {
                // Only predictions with exactly one node are used; a null prediction, null nodes,
                // zero nodes or two or more are skipped, with the count logged (empty when
                // unknown).
                if (prediction?.Nodes is not { Length: 1 } nodesPrediction)
                {
                    logOperation?.Invoke($"Discarding suggestions: Suggestion has {prediction?.Nodes?.Length} nodes instead of one node.");
                    continue;
                }

                var confidence = prediction.Confidence;
                // Settings.ConfidenceCutoff is an exclusive lower bound: a confidence equal to the
                // cutoff is kept, anything below it is skipped.
                if (confidence < Settings.ConfidenceCutoff)
                {
                    logOperation?.Invoke("Discarding suggestions: Suggestion confidence was below the cutoff.");
                    continue;
                }

                var nodePrediction = nodesPrediction.Single();
                // Skips the prediction if any entity it names cannot be found in the module or its
                // references.
                if (!SourcesAreValid(dataSet, nodePrediction))
                {
                    logOperation?.Invoke("Discarding suggestions: Suggestion sources are not valid.");
                    continue;
                }

                // The aggregate is not changed here: the lambda captures the data set, sentence
                // and node prediction and only rebuilds the aggregate when the suggestion's
                // factory is invoked.
                suggestions.Add(new ActionSuggestion<IDatabaseAggregate>(
                    String.Empty,
                    null,
                    0,
                    null,
                    () => CreateAggregateFromPrediction((IDatabaseAggregate)dataSet, context.Sentence, prediction, nodePrediction, logOperation),
                    false));
            }

            // Suggestions keep the order of the predictions received, minus the ones skipped.
            return suggestions;
        }

        /// <summary>
        /// Rebuilds the given aggregate in place from the node prediction, then stores the sentence
        /// as its natural-language metadata, and returns the same instance.
        /// </summary>
        private static IDatabaseAggregate CreateAggregateFromPrediction(IDatabaseAggregate agg, string nlSentence, Reply.Prediction prediction, Reply.NodePrediction nodePrediction, Action<string> logOperation = null)
        {
            CreateAggregateFromPrediction(agg, nodePrediction);
            DataSetMetadataManager.CreateOrUpdateNLMetadata(agg, nlSentence);
            return agg;
        }

        private static void CreateAggregateFromPrediction(IDatabaseAggregate agg, Reply.NodePrediction prediction)
        {
            // Resolved before the clear so entity lookup uses the aggregate's module.
            var eSpace = agg.GetESpace();

            // Removing the old content first means the prediction replaces the aggregate rather
            // than merging into it.
            ClearAggregateContent(agg);

            // Sources are keyed by their lower-cased name, so the join lookups below match aliases
            // regardless of case.
            var sources = new Dictionary<string, IAliasedSource>();

            var entityByName = GetAllEntities(eSpace);
            foreach (var entitySource in prediction.Sources.OrEmptyIfNull())
            {
                var entityName = entitySource.EntityName;
                // An entity no longer found is skipped silently; the earlier SourcesAreValid check
                // ran when the suggestion was built, not when it is applied.
                if (!entityByName.TryGetValue(entityName, out var entityRef))
                    continue;

                var source = agg.CreateSource((BridaNia.Model.Logic.Aggregates.IDataSource)entityRef, entitySource.Alias);
                // The key is the name of the created source, not the requested alias; if two
                // sources share a name, the later one replaces the earlier in the map.
                sources[source.Name.ToLower()] = source;
            }

            // Joins are built after all sources exist, because each one looks its two sides up in
            // the sources map.
            foreach (var joinPrediction in prediction.Joins.OrEmptyIfNull())
            {
                // An alias not found leaves that side null; TryGetValue does not throw.
                sources.TryGetValue(joinPrediction.LeftSourceAlias.ToLower(), out var leftSource);
                sources.TryGetValue(joinPrediction.RightSourceAlias.ToLower(), out var rightSource);

                var join = agg.CreateJoin();
                // ToModel converts the reply's JoinType into the model's join type; the same kind
                // of conversion is used for sort directions.
                join.JoinType = joinPrediction.Type.ToModel();
                join.LeftSource = leftSource;
                join.RightSource = rightSource;
                join.SetCondition(joinPrediction.ConditionExpression);
            }

            foreach (var filterExpression in prediction.Filters.OrEmptyIfNull())
            {
                agg.CreateFilter(filterExpression);
            }

            foreach (var orderByPrediction in prediction.OrderBys.OrEmptyIfNull())
            {
                var sort = agg.CreateSort();
                sort.SetAttribute(orderByPrediction.AttributeExpression);
                sort.IsDynamic = orderByPrediction.IsDynamic;
                sort.SortDirection = orderByPrediction.Direction.ToModel();
            }

            // Calculated attributes are created under the predicted alias and then given their
            // expression.
            foreach (var calcAttPrediction in prediction.CalculatedAttributes.OrEmptyIfNull())
            {
                var attribute = agg.CreateCalculatedAttribute(calcAttPrediction.Alias);
                attribute.SetValue(calcAttPrediction.AttributeExpression);
            }

            // Aggregated attributes get an expression and an AggregationType read from the reply,
            // such as a count or sum over a column.
            foreach (var aggreagedAttPrediction in prediction.AggregatedAttributes.OrEmptyIfNull())
            {
                var attribute = agg.CreateAggregateAttribute(aggreagedAttPrediction.Alias);
                attribute.SetAttribute(aggreagedAttPrediction.AttributeExpression);
                attribute.AggregationType = aggreagedAttPrediction.Type;
            }

            // The group-by section that follows (grouped attributes, group filters, sorts and
            // calculated attributes) mirrors the plain section above but is added through the
            // InGroupBy methods.
            foreach (var groupdedAttPrediction in prediction.GroupedAttributes.OrEmptyIfNull())
            {
                var attribute = agg.CreateGroupByAttribute(groupdedAttPrediction.Alias);
                attribute.SetAttribute(groupdedAttPrediction.AttributeExpression);
            }

            foreach (var groupFilterExpression in prediction.GroupFilters.OrEmptyIfNull())
            {
                agg.CreateFilterInGroupBy(groupFilterExpression);
            }

            foreach (var groupSortPrediction in prediction.GroupOrderBys.OrEmptyIfNull())
            {
                var sort = agg.CreateSortInGroupBy();
                sort.SetAttribute(groupSortPrediction.AttributeExpression);
                sort.IsDynamic = groupSortPrediction.IsDynamic;
                sort.SortDirection = groupSortPrediction.Direction.ToModel();
            }

            foreach (var groupCalcAttPrediction in prediction.GroupCalculatedAttributes.OrEmptyIfNull())
            {
                var attribute = agg.CreateCalculatedAttributeInGroupBy(groupCalcAttPrediction.Alias);
                attribute.SetValue(groupCalcAttPrediction.AttributeExpression);
            }

            // Name and max records are set last, after the structure is complete; SetNameIfDefault
            // acts on the finished aggregate.
            SetAggregateName(agg);
            SetAggregateMaxRecords(agg, prediction.MaxRecords);
        }

        /// <summary>
        /// Maps entity names to entities, ignoring case, across the module's own entities and all
        /// referenced ones. On a duplicate name the first one wins, and module entities come first,
        /// so a local "Customer" hides a referenced "customer".
        /// </summary>
        private static Dictionary<string, IEntitySignature> GetAllEntities(IESpace eSpace) => 
            eSpace.Entities
                .Concat(eSpace.References.SelectMany(r => r.Entities))
                .GroupBy(e => e.Name, StringComparer.InvariantCultureIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.InvariantCultureIgnoreCase);

        private static bool SourcesAreValid(IDatabaseAggregate agg, Reply.NodePrediction prediction)
        {
            // A node with no sources array is invalid; an empty array passes, because the loop has
            // nothing to reject.
            if (prediction.Sources == null) return false;

            var entityByName = GetAllEntities(agg.GetESpace());
            foreach (var entitySource in prediction.Sources)
            {
                // One unknown entity name is enough to reject the whole node.
                if (!entityByName.ContainsKey(entitySource.EntityName)) return false;
            }

            return true;
        }

        private static void SetAggregateName(IAggregate agg)
        {
            ((AbstractDataSet)agg).SetNameIfDefault();
        }

        /// <summary>
        /// A predicted value always wins. With none, a default limit on a node that returns a
        /// single child becomes "1", and an empty limit is set to the default. Example: prediction
        /// "", current text equal to MaxRecordsDefaultValue, ReturnsSingleChild true, gives "1".
        /// </summary>
        private static void SetAggregateMaxRecords(IAggregate agg, string predictedMaxRecords)
        {
            if (predictedMaxRecords.IsNullOrEmpty())
            {
                var node = (AbstractDataSet)agg;
                var currentMaxRecordsText = agg.MaxRecords?.Text;
                // The first branch needs the current text to equal the default exactly; any other
                // non-empty value is left as it is.
                if (currentMaxRecordsText == node.MaxRecordsDefaultValue && node.ReturnsSingleChild())
                    agg.SetMaxRecords("1");
                else if (currentMaxRecordsText.IsNullOrEmpty())
                    agg.SetMaxRecords(node.MaxRecordsDefaultValue);
            }
            else
                agg.SetMaxRecords(predictedMaxRecords);
        }

        /// <summary>
        /// Deletes the aggregate's table, which holds its sources, joins and the other parts
        /// rebuilt afterwards.
        /// </summary>
        private static void ClearAggregateContent(IAggregate agg)
        {
            var node = (AbstractDataSet)agg;
            node.Table?.Delete();
            // Checks, with the aggregate key in the message, that the table is no longer set after
            // the delete.
            node.Table.MustNotBeSet($"Expected Aggregate ({agg.ObjectKey}) to be empty by now");
        }

        /// <summary>
        /// Writes the confidence and the predicted nodes as indented JSON at the end of the
        /// aggregate's description.
        /// </summary>
        private static void AppendDebugInformationToDescription(IAggregate agg, Reply.Prediction prediction)
        {
            const string marker = "Score: ";
            // Anything from an earlier "Score: " marker onward is cut, so repeated calls replace
            // the debug block instead of stacking it.
            int startIdx = agg.Description?.IndexOf(marker) ?? -1;
            if (startIdx >= 0) agg.Description = agg.Description[..startIdx].Trim();

            // A blank line separates the user's own description from the debug block; an empty
            // description gets no leading newlines.
            if (!agg.Description.IsNullOrEmpty()) agg.Description += Environment.NewLine.Repeat(2);

            agg.Description += String.Join(Environment.NewLine,
                $"{marker}{prediction.Confidence}",
                $"Read JSON: {JsonConvert.SerializeObject(prediction.Nodes, Formatting.Indented)}");
        }


        #endregion
        /// <summary>
        /// JSON shape of the service reply, read with Newtonsoft attributes; property names map the
        /// service keys onto clearer field names.
        /// </summary>
        internal class Reply
        {
            [JsonProperty("version")] public string Version;
            /// <summary>
            /// The service key is "suggestions"; each entry is one candidate aggregate with its
            /// confidence.
            /// </summary>
            [JsonProperty("suggestions")] public Prediction[] Predictions;

            public class Prediction
            {
                [JsonProperty("confidence")] public double Confidence;
                /// <summary>
                /// Only predictions with exactly one node are turned into suggestions.
                /// </summary>
                [JsonProperty("nodes")] public NodePrediction[] Nodes;
            }

            public class NodePrediction
            {
                [JsonProperty("type")] public string Type;
                /// <summary>
                /// Read from "top" and kept as text; null or empty means no predicted limit.
                /// </summary>
                [JsonProperty("top")] public string MaxRecords;

                [JsonProperty("sources")] public DataSource[] Sources;
                [JsonProperty("joins")] public Join[] Joins;
                [JsonProperty("filters")] public string[] Filters;
                [JsonProperty("calculatedAttributes")] public CalculatedAttribute[] CalculatedAttributes;
                [JsonProperty("orderBys")] public OrderBy[] OrderBys;

                [JsonProperty("groupedAttributes")] public GroupedAttribute[] GroupedAttributes;
                [JsonProperty("groupFilters")] public string[] GroupFilters;
                [JsonProperty("aggregatedAttributes")] public AggregatedAttribute[] AggregatedAttributes;
                [JsonProperty("groupCalculatedAttributes")] public CalculatedAttribute[] GroupCalculatedAttributes;
                [JsonProperty("groupOrderBys")] public OrderBy[] GroupOrderBys;

                [JsonProperty("id")] public string Id;
            }

            public class DataSource
            {
                /// <summary>
                /// The service key "source" holds the entity name, looked up ignoring case against
                /// the module and its references.
                /// </summary>
                [JsonProperty("source")] public string EntityName;
                [JsonProperty("alias")] public string Alias;
            }

            public class Join
            {
                /// <summary>
                /// The two aliases name the join's left and right sources as created in the
                /// aggregate.
                /// </summary>
                [JsonProperty("sourceAlias1")] public string LeftSourceAlias;
                [JsonProperty("sourceAlias2")] public string RightSourceAlias;
                [JsonProperty("expression")] public string ConditionExpression;

                /// <summary>
                /// Sent as a string and read into the enum by StringEnumConverter.
                /// </summary>
                [JsonProperty("type")]
                [JsonConverter(typeof(StringEnumConverter))]
                public JoinType Type;
            }

            public class OrderBy
            {
                [JsonProperty("attribute")] public string AttributeExpression;

                [JsonProperty("direction")]
                [JsonConverter(typeof(StringEnumConverter))]
                public OrderByDirection Direction;

                /// <summary>
                /// When true, the created sort is marked dynamic.
                /// </summary>
                [JsonProperty("isDynamic")] public bool IsDynamic;
            }

            public class CalculatedAttribute
            {
                [JsonProperty("attribute")] public string AttributeExpression;

                [JsonProperty("alias")] public string Alias;
            }

            public class AggregatedAttribute
            {
                [JsonProperty("attribute")] public string AttributeExpression;

                /// <summary>
                /// Parsed straight into the model's AggregationType, so the service must use names
                /// that enum knows.
                /// </summary>
                [JsonProperty("type")]
                [JsonConverter(typeof(StringEnumConverter))]
                public BridaNia.Model.Enumerations.AggregationType Type;

                [JsonProperty("alias")] public string Alias;
            }

            public class GroupedAttribute
            {
                [JsonProperty("attribute")] public string AttributeExpression;
                [JsonProperty("alias")] public string Alias;
            }

            /// <summary>
            /// Reply-side enums, converted to model types with ToModel when the aggregate is built.
            /// </summary>
            public enum JoinType { Inner, Left, Right, Full };

            public enum OrderByDirection { Asc, Desc };
        }

        /// <summary>
        /// JSON body posted to the service, built by GetRequestData.
        /// </summary>
        internal class Request
        {
            /// <summary>
            /// Sent under the key "question".
            /// </summary>
            [JsonProperty("question")] public string Sentence;
            [JsonProperty("moduleKey")] public string ModuleKey;
            [JsonProperty("aggregateKey")] public string AggregateKey;
            /// <summary>
            /// Entity information produced by DataModelProcessor for the chosen entity scope.
            /// </summary>
            [JsonProperty("data_model")] public DataModelProcessor.DataModel DataModelData;

            /// <summary>
            /// Typed as the abstract base; Newtonsoft serializes each item by its runtime type, so
            /// subclass fields such as "key" or "fkRef" are written too.
            /// </summary>
            [JsonProperty("questionScopeInfo")] public SentenceObjectInfoBase[] SentenceObjectsInfo;

            /// <summary>
            /// Records whether an item came from the heuristic search or from objects picked in
            /// dropdown suggestions.
            /// </summary>
            public enum SentenceInfoOrigin { VariablesHeuristic, DropdownSuggestions }

            // Ref: https://github.com/Newtonsoft/Json.NET/issues/862
            public abstract class SentenceObjectInfoBase
            {
                [JsonProperty("origin")]
                [JsonConverter(typeof(StringEnumConverter))]
                public SentenceInfoOrigin Origin;

                [JsonProperty("category")]
                [JsonConverter(typeof(StringEnumConverter))]
                public SentenceObjectCategory Category;

                /// <summary>
                /// Start and Length give the item's span as an offset and character count in the
                /// sentence.
                /// </summary>
                [JsonProperty("start")] public int Start;
                [JsonProperty("length")] public int Length;
            }

            public sealed class SentenceModelObjectInfo : SentenceObjectInfoBase
            {
                /// <summary>
                /// Key of the model object the span refers to.
                /// </summary>
                [JsonProperty("key")] public string Key;
            }

            public sealed class SentenceScopeObjectInfo : SentenceObjectInfoBase
            {
                /// <summary>
                /// Type of the scope object and, under "fkRef", the key of the entity it
                /// references.
                /// </summary>
                [JsonProperty("type")] public string Type;
                [JsonProperty("fkRef")] public string ReferencedEntityKey;
            }
        }
    }
}
