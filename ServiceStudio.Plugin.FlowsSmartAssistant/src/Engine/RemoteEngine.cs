/*
 * Turns a remote model's reply into ranked next-node suggestions for a node in an action flow.
 * GetRequestData describes the context node, its optional outgoing link, the module's data model
 * and the parent flow; the base class sends this and deserializes the answer into Reply.
 * ProcessPredictions passes the reply to CreateCandidates, which rewrites some predicted node
 * names, drops kinds that are not valid at that spot, and sends each prediction to per-kind
 * builders that score candidates with CalculateCandidateConfidence. GetSuggestionsFromPrediction
 * then orders, highlights and caps the candidates, yields suggestions lazily, and reports
 * telemetry and latency. Successful responses can also retune cutoffs and weights in Settings
 * through UpdateConfigs, and the scoring code reads those settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Plugin.FlowsSmartAssistant.Suggestions;
using static ServiceStudio.Plugin.FlowsSmartAssistant.Telemetry;
using ServiceStudio.Plugin.FlowsSmartAssistant.Utils;
using ServiceStudio.Plugins.AI.Common;
using ServiceStudio.Plugins.AI.Common.Engine;
using ServiceStudio.Plugins.AI.Common.Engine.QueryGrabber;
using ServiceStudio.Plugins.AI.Common.Engine.Statician;
using ServiceStudio.Plugins.AI.Common.Engine.StateManager;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Scope;
using AbstractObjectKind = ServiceStudio.Model.AbstractObjectKind;
using ActionSuggestion = ServiceStudio.PluginAPI.Suggestions.ActionSuggestion<ServiceStudio.Model.AbstractNode>;
using ParsedExpression = ServiceStudio.Expressions.ParsedExpression;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Engine
{
    internal class RemoteEngine : AbstractRemoteEngine<NextNodeContext, RemoteEngine.Request, RemoteEngine.Reply, ActionSuggestion>,
        INextNodeEngine
    {
        #region Config Updates

        /// <summary>
        /// Response header names that may override settings. A header is copied only when its name
        /// is in this set, and the same string is used as the setting name.
        /// </summary>
        private static readonly IEnumerable<string> ConfigsToUpdate = new HashSet<string>
        {
            "AI.Cutoff.Kinds",
            "AI.Cutoff.ExecuteAction",
            "AI.Cutoff.DataSet",
            "AI.Cutoff.EntityAction",
            "AI.Cutoff.Variable",
            "AI.ConfidenceWeight.Kind",
            "AI.ConfidenceWeight.Entity",
            "AI.ConfidenceWeight.TargetAction",
            "AI.ConfidenceWeight.Variable"
        };

        /// <summary>
        /// Runs after each successful remote response. For each known name, it applies the value
        /// that FirstIfSingleOrDefault returns for that header; a missing header or a null result
        /// leaves the setting unchanged.
        /// </summary>
        private static void UpdateConfigs(HttpResponseMessage response)
        {
            // A null response has no headers to read, so nothing is updated.
            if (response == null) return;

            foreach (string configName in ConfigsToUpdate)
            {
                if (response.Headers.TryGetValues(configName, out IEnumerable<string> headerValues))
                {
                    var headerValue = headerValues.FirstIfSingleOrDefault();
                    if (headerValue != null)
                    {
                        // Settings updates live in memory only, so service-driven tuning does
                        // not outlive the session.
                        Settings.Instance.UpdateSetting(configName, headerValue);
                    }
                }
            }
        }
        #endregion

        #region Exposed Methods/Properties
        /// <summary>
        /// The state manager is optional. The base class gets a StateManagerConfig built from
        /// Debug_NeverDisable and a new, empty telemetry parameter set.
        /// </summary>
        public RemoteEngine(ServiceStudio.PluginAPI.Telemetry.Telemetry telemetry,
            IStatician statician, IStateManager stateManager = null)
            : base(telemetry,
                statician,
                stateManager,
                new StateManagerConfig(Settings.Debug_NeverDisable,
                    new FlowsSmartAssistantTelemetryParameters(),
                    null))
        {
            // Subscribing here means cutoff and weight values sent by the service reach Settings,
            // which CreateCandidates, ShouldHighlightSuggestion and CalculateCandidateConfidence
            // read.
            RemoteServiceResponseSuccessful += UpdateConfigs;

            // A single builder is shared by every suggestion this engine produces, and it is
            // tagged with this engine's telemetry name.
            suggestionsBuilder = new SuggestionsBuilder(telemetry, EngineNameForTelemetry);
        }

        /// <summary>
        /// A null reply gives null rather than an empty sequence. Otherwise candidates are built
        /// eagerly with ToArray, so their preparation latency is recorded before any suggestion is
        /// built. The reply's ModelVersion becomes the OracleId that appears in logs, telemetry and
        /// each built suggestion.
        /// </summary>
        protected override IEnumerable<ActionSuggestion> ProcessPredictions(NextNodeContext context, Action<string> logOperation, Reply serverResponse)
        {
            if (serverResponse == null) return null;

            var prediction = new Prediction
            {
                OracleEndpoint = EngineNameForTelemetry,
                OracleId = serverResponse.ModelVersion,
                Candidates = CreateCandidates(serverResponse.Suggestions, context).ToArray()
            };

            return GetSuggestionsFromPrediction(prediction, context, logOperation);
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the caller enumerates it. The log line and
        /// the telemetry are sent only when enumeration reaches the end. If the consumer stops
        /// early, only the finally block runs. Because the stopwatch keeps running across yields,
        /// the recorded latency also includes the time the consumer spends between items.
        /// </summary>
        protected IEnumerable<ActionSuggestion> GetSuggestionsFromPrediction(Prediction prediction,
            NextNodeContext context, Action<string> logOperation)
        {
            if (prediction.Candidates == null) yield break;

            var sw = Stopwatch.StartNew();
            try
            {
                // Keeps candidates of one kind together. Groups are ordered by the confidence of
                // each group's first candidate, and the order inside each group is preserved.
                // Example: [A kind X 0.9, B kind Y 0.8, C kind X 0.5] becomes [A, C, B]. The array
                // on the prediction is replaced, so the reordering is visible to later code.
                if (Settings.ShowSuggestionsGroupedByKind)
                {
                    prediction.Candidates = prediction.Candidates.GroupBy(can => can.Kind)
                        .OrderByDescending(c => c.First().Confidence)
                        .Select(grp => grp.ToList()).SelectMany(c => c).ToArray();
                }

                var rank = 0;
                var numOfBasicSuggestions = 0;
                var numOfSuggestionHighlights = 0;

                var candidatesToReport = new List<Candidate>();
                // Only Basic candidates count toward NumberOfBaseKindSuggestions. Advanced
                // candidates ahead of the last allowed Basic one are all emitted, and everything
                // after it is dropped. Example: with a cap of 2 and order [adv, basic, adv, basic,
                // adv], the first four are yielded.
                for (int i = 0;
                     i < prediction.Candidates.Length && numOfBasicSuggestions < Settings.NumberOfBaseKindSuggestions;
                     i++)
                {
                    var candidate = prediction.Candidates[i];
                    // Highlighting is decided before the suggestion is built. The counter is
                    // advanced only if the built suggestion reports Highlighted, so a candidate
                    // whose suggestion comes back null does not use a highlight slot.
                    candidate.IsHighlighted = ShouldHighlightSuggestion(candidate, numOfSuggestionHighlights);

                    var suggestion = suggestionsBuilder.BuildSuggestion(candidate, context,
                        prediction.OracleId, rank);
                    if (suggestion != null)
                    {
                        if (candidate.Type == SuggestionType.Basic)
                        {
                            numOfBasicSuggestions++;
                        }

                        if (suggestion.Highlighted)
                        {
                            numOfSuggestionHighlights++;
                        }

                        candidatesToReport.Add(candidate);
                        // Rank grows only for suggestions that were actually yielded, so ranks run
                        // 0, 1, 2 with no gaps even when some candidates build to null.
                        rank++;
                        yield return suggestion;
                    }
                }

                // Only candidates that produced a suggestion are logged and reported. Candidates
                // skipped by the cap or by a null build are left out.
                logOperation($"Reporting suggestions from {prediction.OracleEndpoint} {prediction.OracleId} " +
                                    $"[{string.Join(",", candidatesToReport.Select(c => c.KindName))}]");
                SendCandidatesTelemetry(context, prediction.OracleId,
                    candidatesToReport);
            }
            finally
            {
                sw.Stop();
                statician.RegisterNewSuggestionsBuildLatency((int)sw.Elapsed.TotalMilliseconds);
            }
        }

        /// <summary>
        /// No candidate is highlighted once NumberOfSuggestionHighlights is reached. Basic
        /// candidates need their confidence to be strictly above the base cutoff. Other candidates
        /// need their node-kind confidence above the base cutoff and their blended confidence above
        /// the advanced cutoff. A value equal to a cutoff is not highlighted.
        /// </summary>
        private bool ShouldHighlightSuggestion(Candidate candidate, int numHighlights)
        {
            if (numHighlights >= Settings.NumberOfSuggestionHighlights)
            {
                return false;
            }

            if (candidate.Type == SuggestionType.Basic)
            {
                return candidate.Confidence > Settings.SuggestionHighlightsBaseKindCutoff;
            }

            return candidate.NodeKindConfidence > Settings.SuggestionHighlightsBaseKindCutoff &&
                   candidate.Confidence > Settings.SuggestionHighlightsAdvancedCutoff;
        }

        /// <summary>
        /// Returns the advanced candidates, trimmed by the per-kind and total caps, followed by
        /// every basic candidate. An invalid context gives an empty list. The loop stops at the
        /// first prediction below KindsCutoff, so it relies on predictions being sorted by
        /// descending node confidence.
        /// </summary>
        internal List<Candidate> CreateCandidates(Reply.Prediction[] predictions, NextNodeContext context)
        {
            var sw = Stopwatch.StartNew();

            var advancedCandidates = new List<Candidate>();
            var basicCandidates = new List<Candidate>();
            try
            {
                if (!ContextIsValid(context))
                    return new List<Candidate>();

                foreach (Reply.Prediction pred in predictions)
                {
                    // This is a break, not a continue: every later prediction is assumed to have
                    // equal or lower confidence.
                    if (pred.Node.Confidence < Settings.KindsCutoff) break;

                    // Replace Node prediction "Nodes.Feedback_Message" with a corresponding ExecuteAction to "RichWidgets.Feedback_Message"
                    // as the model is not aware of the target param
                    if (pred.Node.Name == "Nodes.Feedback_Message" ||
                        (pred.Node.Name == "NRNodes.FeedbackMessage" &&
                         !context.Node.IsInsideClientSide))
                    {
                        // The prediction object itself is changed. Its name and targets now
                        // describe an ExecuteAction with one target. That is why the check below
                        // excludes pred itself when it looks for other ExecuteAction predictions.
                        pred.Node.Name = AbstractExecuteActionKind<ExecuteAction.Kind>.Instance.TagName;
                        pred.Targets = new[]
                        {
                            new Reply.TargetNode
                            {
                                Name = "Nodes.ExecuteAction.ReferenceAction.RichWidgets.Feedback_Message",
                                Confidence = pred.Node.Confidence
                            }
                        };

                        // The single target carries the node's own confidence, so the weighted
                        // blend in CalculateCandidateConfidence equals that confidence whatever
                        // the weights are. Example: node 0.7 with target 0.7 gives 0.7. The target
                        // still has to pass ExecuteActionCutoff and IsValidExecuteActionTarget.
                        // CandidateKindIsValid is not applied on this path.
                        BuildExecuteActionCandidates(pred, context.Node, AbstractExecuteActionKind<ExecuteAction.Kind>.Instance,
                            advancedCandidates);

                        // Check for remaining ExecuteAction candidates. If none, build the basic ExecuteAction candidate
                        if (!predictions.Any(p => p != pred &&
                            p.Node.Name == AbstractExecuteActionKind<ExecuteAction.Kind>.Instance.TagName &&
                            p.Node.Confidence >= Settings.KindsCutoff))
                        {
                            BuildBasicCandidate(pred, context.Node, AbstractExecuteActionKind<ExecuteAction.Kind>.Instance,
                                basicCandidates);
                        }

                        // Skips the general path so this prediction does not produce a second set
                        // of advanced candidates.
                        continue;
                    }

                    // Replace Node prediction "Nodes.End" with a corresponding "Nodes.UpdateScreen" when inside a Web Action
                    if (pred.Node.Name == "Nodes.End" && context.Node.Parent is WebScreenAction)
                    {
                        pred.Node.Name = "Nodes.UpdateScreen";
                    }

                    // Replace Node prediction "Nodes.Download" with a corresponding "NRNodes.Download" 
                    // when inside a reactive web screen action
                    if (pred.Node.Name == "Nodes.Download" && context.Node.Parent is ClientScreenActionFlow &&
                            context.Node.OwnerESpace.IsReactiveEspace)
                    {
                        pred.Node.Name = "NRNodes.Download";
                    }

                    // In a flow whose display name contains "Analyze" (a case-sensitive match) and
                    // that has an input of the module's binary data type, one fixed
                    // reference-action target is placed first with confidence 1.0. This is done
                    // only if no enabled ExecuteAction in the flow already calls the action
                    // identified by the key literal.
                    if (pred.Node.Name == AbstractExecuteActionKind<ExecuteAction.Kind>.Instance.TagName)
                    {
                        // The context node's parent is treated as an IActionFlow here, in
                        // BuildDataSetCandidates and when the request is built.
                        var parentFlow = (IActionFlow)context.Node.Parent;
                        if (parentFlow.SafeDisplayName().Contains("Analyze") &&
                            parentFlow.InputParameters.Any(p =>
                                p.VariableType == BasicTypes.GetBinaryDataType(parentFlow.OwnerESpace)))
                        {
                            var analyzeExecuteActionsAlreadyExist = parentFlow.Nodes.OfType<ExecuteAction>().Any(
                                ea => !ea.IsDisabled && ea.Action is ReferenceAction ra && ra.OriginalKey.ToString() == "RHYDIG69qUKi+7tJ6hOlFg");

                            if (!analyzeExecuteActionsAlreadyExist)
                            {
                                // Existing targets are kept after the added one. A null target
                                // list is treated as empty so Concat has a sequence to work with.
                                var targets = pred.Targets?.ToArray() ?? Array.Empty<Reply.TargetNode>();
                                pred.Targets = new[]
                                {
                                    new Reply.TargetNode
                                    {
                                        Name = "Nodes.ExecuteAction.ReferenceAction.DocumentProcessor.GetAnalyzeFormData",
                                        Confidence = 1.0
                                    }
                                }.Concat(targets).ToArray();
                            }
                        }
                    }

                    // A tag name that is unknown or is not a node kind resolves to null, and
                    // CandidateKindIsValid then rejects it.
                    AbstractNodeKind suggestionKind = TryGetKindFromNodeT(pred.Node.Name);
                    if (!CandidateKindIsValid(context.Node, suggestionKind, context.Link))
                        continue;

                    // A valid prediction can add several advanced candidates, and it adds one
                    // basic candidate unless that candidate is a DataSet inside an OnInitialize
                    // flow.
                    BuildAdvancedCandidate(pred, context.Node, suggestionKind, advancedCandidates);
                    BuildBasicCandidate(pred, context.Node, suggestionKind, basicCandidates);
                }

                // This runs before trimming, so a converted DataSet candidate that is later cut
                // can still cause a basic DataSet candidate to be added.
                AdjustBasicCandidatesFromGetEntityToDataSetConversion(predictions, context.Node, basicCandidates, advancedCandidates);

                advancedCandidates.RemoveAll(c => c == null);
                // Sorts by confidence, groups by kind (each group follows its best member), takes
                // up to the per-kind cap from each group, then applies the overall cap. Example:
                // per kind 2, total 3, input [DS .9, DS .8, DS .7, EA .6] gives DS .9, DS .8, EA
                // .6.
                advancedCandidates =
                    advancedCandidates.OrderByDescending(c => c.Confidence).GroupBy(c => c.Kind)
                        .SelectMany(c => c.Take(Settings.NumberOfAdvancedSuggestionsPerKind))
                    .Take(Settings.NumberOfAdvancedSuggestions).ToList();

                // Basic candidates are not capped here. GetSuggestionsFromPrediction limits them
                // when suggestions are built.
                advancedCandidates.AddRange(basicCandidates);
                return advancedCandidates;
            }
            finally
            {
                sw.Stop();
                statician.RegisterNewCandidatesPreparationLatency((int)sw.Elapsed.TotalMilliseconds);
            }
        }

        /// <summary>
        /// Sends each kind to its builder. Kinds not listed add no advanced candidate. The
        /// ExecuteAction, DataSet and Assign builders run only when the reply carries the list they
        /// loop over, so those builders never see a null list.
        /// </summary>
        private static void BuildAdvancedCandidate(Reply.Prediction pred, AbstractNode contextNode,
            AbstractNodeKind kind, List<Candidate> advancedCandidates)
        {
            switch (kind)
            {
                case AbstractExecuteActionKind _ when pred.Targets != null:
                    BuildExecuteActionCandidates(pred, contextNode, (AbstractExecuteActionKind)kind,
                        advancedCandidates);
                    break;
                case AbstractDataSetKind _ when pred.Entities != null:
                    BuildDataSetCandidates(pred, contextNode, advancedCandidates);
                    break;
                case Assign.Kind _ when pred.Variables != null:
                    BuildAssignCandidates(pred, contextNode, advancedCandidates);
                    break;
                case If.Kind _:
                    BuildIfCandidates(pred, contextNode, advancedCandidates);
                    break;
                case FeedbackMessage.Kind _:
                    BuildFeedbackMessageCandidates(pred, contextNode, advancedCandidates);
                    break;
                case ForEach.Kind _:
                    BuildForEachCandidates(pred, contextNode, advancedCandidates);
                    break;
                case RefreshQuery.Kind rqk:
                    BuildTargetedCandidates(pred, rqk, contextNode, advancedCandidates);
                    break;
                case WebDestination.Kind wdk:
                    BuildTargetedCandidates(pred, wdk, contextNode, advancedCandidates);
                    break;
            }
        }

        /// <summary>
        /// A basic candidate falls to the default branch of CalculateCandidateConfidence, so its
        /// confidence is the node confidence unchanged.
        /// </summary>
        private static void BuildBasicCandidate(Reply.Prediction sugg, AbstractNode contextNode,
            AbstractNodeKind kind, List<Candidate> candidates)
        {
            if (kind is AbstractDataSetKind && IsInsideOnInitializeFlow(contextNode))
            {
                return;
            }

            candidates.Add(BuildCandidate(kind, SuggestionType.Basic, sugg.Node.Confidence));
        }

        /// <summary>
        /// Entities are assumed sorted by descending confidence, so the loop stops at the first one
        /// below DataSetActionCutoff. An entity is skipped if it cannot be resolved or if its
        /// client-side flag differs from the context node's. When entityActionTarget is set (the
        /// GetEntity path), the candidate is also scored on the target's confidence.
        /// </summary>
        private static void BuildDataSetCandidates(Reply.Prediction sugg, AbstractNode contextNode,
            List<Candidate> candidates, Reply.TargetNode entityActionTarget = null)
        {
            if (IsInsideOnInitializeFlow(contextNode))
            {
                return;
            }

            double nodeConfidence = sugg.Node.Confidence;
            bool contextIsClientSide = contextNode.IsInsideClientSide;

            foreach (var entity in sugg.Entities)
            {
                if (entity.Confidence < Settings.DataSetActionCutoff) break;

                var ent = PredictionDecoder.GetLocalOrReferencedEntity(contextNode.OwnerESpace, entity);
                if (ent == null || contextIsClientSide != ent.IsClientEntity)
                    continue;

                List<Candidate> localCandidates = new List<Candidate>();
                // The filter-by-id variant is offered only if the lookup finds an identifier-typed
                // input variable and no enabled DataSet in the flow already filters this entity by
                // its identifier.
                bool filteredByIdVariableAvailable = ent.GetSingleScopeEntityIdentifierTypeInputVariable(contextNode) != null 
                    && !FlowHasDatasetFilteredByAttribute((IActionFlow)contextNode.Parent, ent, ent.GetIdentifier());
                if (filteredByIdVariableAvailable)
                {
                    localCandidates.Add(
                        BuildDatasetCandidate(nodeConfidence, entity, entityActionTarget,
                            SuggestionType.DatasetFilteredById));
                }

                var textAttributeVariableEntry =
                    ent.GetFirstTextTypeVariableThatMatchesEntityAttribute(contextNode);
                
                bool filteredByAttributeVariableAvailable = false;
                if (textAttributeVariableEntry != null)
                {
                    // First depends on the matched variable's name being an attribute name of the
                    // entity. It would throw if no attribute had that name.
                    var attribute =
                        ent.EntityAttributes.First(attribute => attribute.Name == textAttributeVariableEntry.Name);

                    filteredByAttributeVariableAvailable = !FlowHasDatasetFilteredByAttribute((IActionFlow)contextNode.Parent, ent, attribute);
                    if (filteredByAttributeVariableAvailable)
                    {
                        localCandidates.Add(BuildDatasetCandidate(nodeConfidence, entity, entityActionTarget, SuggestionType.DatasetFilteredByAttribute));
                    }
                }

                // The unfiltered DataSet is added only when neither filtered variant was added, so
                // each entity contributes one to two candidates.
                if (!filteredByIdVariableAvailable && !filteredByAttributeVariableAvailable)
                {
                    localCandidates.Add(BuildDatasetCandidate(nodeConfidence, entity, entityActionTarget));
                }
                
                // Replace GetEntity with Dataset when the result and filters match (depending on filtered type)
                localCandidates.ForEach(cand =>
                {
                    // The list is shared across predictions. If the GetEntity path added a DataSet
                    // for entity E at 0.6 and a later DataSet prediction scores E at 0.8 with the
                    // same type, the 0.8 candidate replaces it in place. A lower score is
                    // discarded.
                    int index = candidates.FindIndex(c => c.Kind is AbstractDataSetKind && c.EntityKey == entity.Key && c.Type == cand.Type);
                    if (index == -1)
                    {
                        candidates.Add(cand);
                    }
                    else if (cand.Confidence > candidates[index].Confidence)
                    {
                        candidates[index] = cand;
                    }
                });
            }
        }

        /// <summary>
        /// True only when the grandparent is an interactive content node and its OnInitialize
        /// destination is the context node's own flow. For any other grandparent, the
        /// null-conditional gives null, which does not equal the parent.
        /// </summary>
        private static bool IsInsideOnInitializeFlow(AbstractNode contextNode)
        {
            return (contextNode.Parent.Parent as NRNodes.AbstractWebInteractiveContentNode)?.OnInitialize.Destination ==
                    contextNode.Parent;
        }

        /// <summary>
        /// IsRule is set for DataSets that come from an entity-action target or from a filtered
        /// variant. A plain DataSet taken straight from a prediction is not a rule.
        /// </summary>
        private static Candidate BuildDatasetCandidate(double nodeConfidence, Reply.Entity entity,
            Reply.TargetNode entityActionTarget = null, SuggestionType type = SuggestionType.Dataset)
        {
            return BuildCandidate(AbstractDataSetKind<DataSet.Kind>.Instance, type,
                nodeConfidence, entityActionTarget, entity,
                isRule: entityActionTarget != null || type != SuggestionType.Dataset);
        }

        /// <summary>
        /// Targets are assumed sorted by confidence, so the loop breaks at the first one below
        /// ExecuteActionCutoff. Blank names are skipped. Entity-action targets need entities. A
        /// GetEntity target is turned into DataSet candidates. Any other entity action is expanded
        /// per entity, and any other target is checked with IsValidExecuteActionTarget.
        /// </summary>
        private static void BuildExecuteActionCandidates(Reply.Prediction sugg, AbstractNode contextNode,
            AbstractNodeKind suggestionKind, List<Candidate> candidates)
        {
            var nodeConfidence = sugg.Node.Confidence;
            foreach (var target in sugg.Targets)
            {
                if (target.Confidence < Settings.ExecuteActionCutoff) break;

                if (string.IsNullOrWhiteSpace(target.Name))
                    continue;

                if (PredictionDecoder.IsEntityAction(suggestionKind, target))
                {
                    if (sugg.Entities == null)
                        continue;

                    if (target.Name.EndsWith("EntityActions.GetEntity", StringComparison.Ordinal))
                    {
                        // Only the kind is checked, with no link, so the terminal-node rule in
                        // CandidateKindIsValid does not apply here.
                        if (CandidateKindIsValid(contextNode, AbstractDataSetKind<DataSet.Kind>.Instance))
                        {
                            BuildDataSetCandidates(sugg, contextNode, candidates, target);
                        }

                        continue;
                    }

                    // For entity actions, client side is taken from the suggested kind.
                    // BuildDataSetCandidates takes it from the context node instead.
                    bool contextIsClientSide = suggestionKind is ExecuteClientAction.Kind;
                    foreach (var entity in sugg.Entities)
                    {
                        if (entity.Confidence < Settings.EntityActionCutoff) break;

                        AbstractEntity ent = PredictionDecoder.GetLocalOrReferencedEntity(contextNode.OwnerESpace, entity);
                        if (ent == null || contextIsClientSide != ent.IsClientEntity)
                            continue;

                        // The action name is the last dotted segment. Every "Entity" in it is
                        // replaced by the entity name. Example: "CreateOrUpdateEntity" for entity
                        // Customer is compared with "CreateOrUpdateCustomer".
                        var actionName = target.Name.Split('.').Last();
                        // A wrapper found by CrudWrapperFinder both allows the candidate when the
                        // entity lacks the action and marks it as a rule.
                        bool isRule = CrudWrapperFinder.GetSingleEntityActionWrapper(contextNode.OwnerESpace, ent, actionName, true) != null;

                        if (ent.EntityActions.Any(ea =>
                                ea.Name == actionName.Replace("Entity", ent.Name)) ||
                            isRule)
                        {
                            candidates.Add(BuildExecuteActionCandidate(suggestionKind, nodeConfidence, target, entity,
                                isRule));
                        }
                    }
                }
                else if (PredictionDecoder.IsValidExecuteActionTarget(contextNode, suggestionKind, target))
                {
                    // Non-entity targets carry no entity, so they are typed ExecuteAction. IsRule
                    // is set only for names in TargetActionsSpecialCases.
                    candidates.Add(BuildExecuteActionCandidate(suggestionKind, nodeConfidence, target,
                        null, TargetActionsSpecialCases.Contains(target.Name)));
                }
            }
        }

        /// <summary>
        /// Target names whose ExecuteAction candidates are marked as rules. It includes the target
        /// inserted when a Feedback_Message prediction is rewritten.
        /// </summary>
        private static readonly IEnumerable<string> TargetActionsSpecialCases = new HashSet<string>
        {
            "Nodes.ExecuteAction.ReferenceAction.RichWidgets.Feedback_Message"
        };

        private static Candidate BuildExecuteActionCandidate(AbstractNodeKind suggestionKind, double nodeConfidence,
            Reply.TargetNode target, Reply.Entity entity = null, bool isRule = false)
        {
            // The type, and so the confidence formula, depends only on whether an entity is
            // supplied.
            SuggestionType suggType = entity != null ? SuggestionType.EntityAction : SuggestionType.ExecuteAction;
            return BuildCandidate(suggestionKind, suggType,
                nodeConfidence, target, entity, isRule: isRule);
        }

        /// <summary>
        /// Adds up to three If candidates, all marked as rules and all scored at the node's
        /// confidence.
        /// </summary>
        private static void BuildIfCandidates(Reply.Prediction prediction, AbstractNode contextNode,
            List<Candidate> candidates)
        {
            if (NodeScopeInspector.TryGetSingleScopeBooleanVarForIf(contextNode, out _))
            {
                candidates.Add(BuildCandidate(AbstractNodeKind<If.Kind>.Instance,
                    SuggestionType.IfSingleUnusedBoolVariableInScope,
                    prediction.Node.Confidence, isRule: true));
            }
            
            
            // outputParam is also used by the DataSet check below, and that check handles it being
            // null.
            if (NodeScopeInspector.TryGetSinglePreviousNodesBooleanOutParameterForIf(contextNode, out ScopeEntry outputParam))
            {
                candidates.Add(BuildCandidate(AbstractNodeKind<If.Kind>.Instance,
                    SuggestionType.IfSingleUnusedBoolPreviousNodeOutput,
                    prediction.Node.Confidence, isRule: true));
            }

            if(contextNode is DataSet)
            {
                // The empty-result If is skipped when the single previous boolean output is named
                // "Empty" and belongs to this DataSet's scope entry.
                if (outputParam == null || !outputParam.Name.Equals("Empty")
                                        || !outputParam.IsChildOf(contextNode.AsScopeEntry((ScopeEntry)contextNode.Scope, contextNode)))
                {
                    // only suggest if not completed with DataSetResultEmpty
                    candidates.Add(BuildCandidate(AbstractNodeKind<If.Kind>.Instance,
                        SuggestionType.IfDatasetResultEmpty,
                        prediction.Node.Confidence, isRule: true));
                }
            }
        }

        private static void BuildFeedbackMessageCandidates(Reply.Prediction prediction, AbstractNode contextNode,
            List<Candidate> candidates)
        {
            // A FeedbackMessage candidate is added only after an If, ExecuteAction or
            // ExecuteClientAction node. Any other context node gives none.
            switch (contextNode)
            {
                case If _:
                case ExecuteAction _:
                case ExecuteClientAction _:
                    candidates.Add(BuildCandidate(AbstractNodeKind<FeedbackMessage.Kind>.Instance,
                        SuggestionType.FeedbackMessageWithProperties,
                        prediction.Node.Confidence, isRule: true));
                    break;
            }
        }

        private static void BuildForEachCandidates(Reply.Prediction prediction, AbstractNode contextNode,
            List<Candidate> candidates)
        {
            // The two checks are independent, so a context can get zero, one or two ForEach
            // candidates.
            if (NodeScopeInspector.GetSinglePreviousNodeListOutput(contextNode) != null)
            {
                candidates.Add(BuildCandidate(AbstractNodeKind<ForEach.Kind>.Instance,
                    SuggestionType.ForEachPreviousNodeListOutput,
                    prediction.Node.Confidence, isRule: true));
            }
            if (NodeScopeInspector.GetSingleScopeListTypeInputVariable(contextNode) != null)
            {
                candidates.Add(BuildCandidate(AbstractNodeKind<ForEach.Kind>.Instance,
                    SuggestionType.ForEachListInput,
                    prediction.Node.Confidence, isRule: true));
            }
        }

        private static void BuildTargetedCandidates(Reply.Prediction prediction, AbstractNodeKind kind,
            AbstractNode contextNode, List<Candidate> candidates)
        {
            // Each branch applies only to its own kind, and a candidate is added only when the
            // inspector finds a target.
            if (kind is RefreshQuery.Kind && NodeScopeInspector.GetRefreshQueryTarget(contextNode) != null)
            {
                candidates.Add(BuildCandidate(kind, SuggestionType.Targeted,
                    prediction.Node.Confidence, isRule: true));
            }

            if (kind is WebDestination.Kind && NodeScopeInspector.GetSingleFlowSiblingScreen(contextNode) != null)
            {
                candidates.Add(BuildCandidate(kind, SuggestionType.Targeted, prediction.Node.Confidence, isRule: true));
            }
        }

        private static void BuildAssignCandidates(
            Reply.Prediction prediction, AbstractNode contextNode, List<Candidate> candidates)
        {
            // Variables are assumed sorted by confidence, so the loop breaks at the first one
            // below VariableCutoff. Only variables found in the scope of the context node or its
            // children become candidates, and these are not rules.
            foreach (var variable in prediction.Variables)
            {
                if (variable.Confidence < Settings.VariableCutoff) break;
                if (NodeScopeInspector.TryGetScopeEntryInSelfOrChildrenByKey(contextNode, variable.Key) != null)
                {
                    candidates.Add(BuildCandidate(AbstractNodeKind<Assign.Kind>.Instance,
                        SuggestionType.AssignSingleVariable,
                        prediction.Node.Confidence, variable: variable));
                }
            }
        }

        /// <summary>
        /// NodeKindConfidence keeps the raw kind score next to the blended Confidence, because
        /// ShouldHighlightSuggestion checks both for non-basic candidates.
        /// </summary>
        private static Candidate BuildCandidate(AbstractNodeKind kind, SuggestionType type, double nodeConfidence,
            Reply.TargetNode target = null, Reply.Entity entity = null,
            Reply.Variable variable = null, bool isRule = false)
        {
            return new Candidate
            {
                Kind = kind,
                NodeKindConfidence = nodeConfidence,
                Confidence = CalculateCandidateConfidence(type, nodeConfidence, out string debugInfo,
                    target?.Confidence, entity?.Confidence, variable?.Confidence),
                DebugInfo = debugInfo,
                Type = type,
                Target = target?.Name,
                ReferenceModuleKey = entity?.ReferenceModuleKey,
                EntityKey = entity?.Key,
                VariableKey = variable?.Key,
                IsRule = isRule
            };
        }

        /// <summary>
        /// Returns a weighted average of the node score and whichever of the target, entity and
        /// variable scores the type uses. Example: node 0.8, entity 0.6, kind weight 1, entity
        /// weight 3 gives (0.8 + 1.8) / 4 = 0.65. The confidences a branch uses must be supplied,
        /// because .Value throws on null. If a branch's weights sum to zero, the double division
        /// gives NaN or infinity instead of throwing.
        /// </summary>
        protected static double CalculateCandidateConfidence(SuggestionType candidateType, double nodeConfidence, out string debugInfo,
            double? targetConfidence = null, double? entityConfidence = null, double? variableConfidence = null)
        {
            var kindWeight = Settings.KindConfidenceWeight;
            var entityWeight = Settings.EntityConfidenceWeight;
            var targetActionWeight = Settings.TargetActionConfidenceWeight;
            var variableWeight = Settings.VariableConfidenceWeight;

            switch (candidateType)
            {
                // The when guards are checked first. A DataSet with no target gets the two-term
                // blend, and one with a target (from GetEntity) falls through to the three-term
                // blend below.
                case SuggestionType.Dataset when !targetConfidence.HasValue:
                case SuggestionType.DatasetFilteredById when !targetConfidence.HasValue:
                case SuggestionType.DatasetFilteredByAttribute when !targetConfidence.HasValue:
                    debugInfo = $"{nodeConfidence:F2} | {entityConfidence.Value:F2}";
                    return ((nodeConfidence * kindWeight) + (entityConfidence.Value * entityWeight)) / (kindWeight + entityWeight);
                case SuggestionType.EntityAction:
                case SuggestionType.Dataset:
                case SuggestionType.DatasetFilteredById:
                case SuggestionType.DatasetFilteredByAttribute:
                    debugInfo = $"{nodeConfidence:F2} | {targetConfidence.Value:F2} | {entityConfidence.Value:F2}";
                    return ((nodeConfidence * kindWeight) + (targetConfidence.Value * targetActionWeight) + (entityConfidence.Value * entityWeight)) / (kindWeight + targetActionWeight + entityWeight);
                case SuggestionType.ExecuteAction:
                    debugInfo = $"{nodeConfidence:F2} | {targetConfidence.Value:F2}";
                    return ((nodeConfidence * kindWeight) + (targetConfidence.Value * targetActionWeight)) / (kindWeight + targetActionWeight);
                case SuggestionType.AssignSingleVariable:
                    debugInfo = $"{nodeConfidence:F2} | {variableConfidence.Value:F2}";
                    return ((nodeConfidence * kindWeight) + (variableConfidence.Value * variableWeight)) / (kindWeight + variableWeight);
                // Basic candidates and the rule types (If, ForEach, FeedbackMessage, Targeted)
                // keep the node confidence.
                default:
                    debugInfo = $"{nodeConfidence:F2}";
                    return nodeConfidence;
            }
        }

        /// <summary>
        /// When a DataSet candidate came from a GetEntity target (it has a Target) and no basic
        /// DataSet exists, a basic DataSet is added at the first prediction's node confidence.
        /// There is always at least one prediction when the first condition holds. The OnInitialize
        /// check in BuildBasicCandidate still applies.
        /// </summary>
        private static void AdjustBasicCandidatesFromGetEntityToDataSetConversion(Reply.Prediction[] predictions, AbstractNode contextNode, List<Candidate> basicCandidates,
            List<Candidate> advancedCandidates)
        {
            DataSet.Kind dataSetKind = AbstractDataSetKind<DataSet.Kind>.Instance;
            if (advancedCandidates.Any(c => c.Kind == dataSetKind && !string.IsNullOrEmpty(c.Target)) &&
                !basicCandidates.Any(c => c.Kind == dataSetKind))
            {
                BuildBasicCandidate(predictions.First(), contextNode, dataSetKind, basicCandidates);
            }
        }

        protected override Request GetRequestData(NextNodeContext context)
        {
            return InnerGetRequestData(context.Node, context.Link);
        }
        #endregion

        #region Validations

        /// <summary>
        /// Rejects a null kind and kinds not allowed in the context's parent. When there is a link
        /// and the kind is terminal, it is kept only if the link already leads to a terminal node
        /// of a different kind. Example: with a link to End, End is rejected; with a link to an
        /// Assign, any terminal kind is rejected.
        /// </summary>
        private static bool CandidateKindIsValid(AbstractNode context, AbstractNodeKind kind, AbstractLink link = null)
        {
            if (kind == null) return false;
            if (!kind.IsAllowedIn(context.Parent.AsAbstractObject)) return false;
            if (link != null && kind.IsTerminalNode())
            {
                if (!link.TargetNode.AbstractNodeKind.IsTerminalNode() || ReferenceEquals(kind, link.TargetNode.AbstractNodeKind))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A null link counts as valid; this is the dragged-connector case. A present link must be
        /// loaded, with both ends loaded and enabled.
        /// </summary>
        private static bool ConnectorIsValid(AbstractLink link)
        {
            if (link != null)
            {
                if (!link.IsLoaded ||
                    link.SourceNode == null || !link.SourceNode.IsLoaded || link.SourceNode.IsDisabled ||
                    link.TargetNode == null || !link.TargetNode.IsLoaded || link.TargetNode.IsDisabled)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool NodeIsValid(AbstractNode node)
        {
            return node != null && node.IsLoaded && !node.IsDisabled;
        }

        /// <summary>
        /// The context is valid when the node passes NodeIsValid and the link, if any, passes
        /// ConnectorIsValid.
        /// </summary>
        protected override sealed bool ContextIsValid(NextNodeContext context)
        {
            return NodeIsValid(context.Node) && ConnectorIsValid(context.Link);
        }

        #endregion

        #region Request

        /// <summary>
        /// Only kinds that are node kinds are returned. Other registered kinds and unknown tags
        /// give null.
        /// </summary>
        private static AbstractNodeKind TryGetKindFromNodeT(string nodet)
        {
            if (nodet != null && AbstractObjectKind.TryGetWithTagName(nodet, out var kind) &&
                kind is AbstractNodeKind nodeKind)
                return nodeKind;

            return null;
        }

        /// <summary>
        /// Only enabled DataSets count, so a disabled one that filters the same attribute does not
        /// suppress a filtered suggestion.
        /// </summary>
        private static bool FlowHasDatasetFilteredByAttribute(IActionFlow flow, AbstractEntity entity,
            AbstractAttribute attribute)
        {
            return flow.Nodes.OfType<DataSet>().Any(ds => !ds.IsDisabled && DatasetHasFilterByAttribute(ds, entity, attribute));
        }

        private static bool DatasetHasFilterByAttribute(DataSet dataset, AbstractEntity entity,
            AbstractAttribute attribute)
        {
            // Only DataSets whose master entity is this exact entity are checked; the comparison
            // is by reference.
            if (dataset.GetMasterEntity() != entity)
                return false;

            var filters = dataset.Table?.TableOperations.OfType<ServiceStudio.Model.DataSetOperations.CombineSources>()
                .SelectMany(op => op.Filters);

            if (filters == null) return false;

            foreach (var filter in filters)
            {
                    // In a binary filter, the side with the implicit parameter tells which side
                    // holds the attribute. If neither side has one, filterAttribute stays null,
                    // and the reference comparison below then matches only a null attribute.
                    if (filter.Condition is ParsedExpression pe &&
                        pe.RootExpressionElement is ServiceStudio.Expressions.ExpressionElements.BinaryOperation bo)
                    {
                        AbstractAttribute filterAttribute = null;
                        if (bo.LeftSide.ImplicitParameter != null)
                        {
                            filterAttribute = bo.RightSide.TryGetAttribute();
                        }
                        else if (bo.RightSide.ImplicitParameter != null)
                        {
                            filterAttribute = bo.LeftSide.TryGetAttribute();
                        }
                        if (filterAttribute == attribute)
                            return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// With no link, NextNode is null and the link kind comes from the node's next-link kind.
        /// The parent flow is serialized with the two debug collection flags from Settings.
        /// </summary>
        private static Request InnerGetRequestData(AbstractNode node, AbstractLink link)
        {
            return new Request
            {
                TargetNode = node.Key.ToString(),
                NextNode = link?.TargetNode?.Key?.ToString(),
                LinkKind = link?.AbstractLinkKind?.TagName ?? node.GetNextLinkKindAndDisplayName().First.TagName,
                DataModelProcessor = "v2",
                DataModelData = CreateDataModelProcessorForRequest().GetDataModelInfo(node.OwnerESpace),
                FlowData = new ActionFlows(
                    collectBothInferenceAndTrainingObjects: Settings.Debug_CollectBothInferenceAndTrainingObjects,
                    collectIncompleteAssignments: Settings.Debug_CollectIncompleteAssignments).GetFlowInfo(string.Empty, (IActionFlow)node.Parent)
            };
        }

        /// <summary>
        /// The JsonProperty names set the wire names of the request fields; the C# names play no
        /// part in serialization.
        /// </summary>
        internal class Request
        {
            [JsonProperty("target_node")] public string TargetNode;
            [JsonProperty("next_node")] public string NextNode;
            [JsonProperty("link_kind")] public string LinkKind;
            [JsonProperty("data_model_processor")] public string DataModelProcessor;
            [JsonProperty("data_model_data")] public DataModelProcessor.DataModel DataModelData;
            [JsonProperty("flow_data")] public IFlowData FlowData;
        }

        protected static DataModelProcessor CreateDataModelProcessorForRequest()
        {
            return new DataModelProcessor();
        }
        #endregion

        #region Reply

        /// <summary>
        /// Deserialized reply. The order of Suggestions and of each nested array matters, because
        /// the candidate builders stop at the first entry below a cutoff.
        /// </summary>
        internal class Reply
        {
            [JsonProperty("modelVersion")] public string ModelVersion;
            [JsonProperty("suggestions")] public Prediction[] Suggestions;

            public class Prediction
            {
                [JsonProperty("ent")] public Entity[] Entities;
                [JsonProperty("nodet")] public Node Node;
                [JsonProperty("target")] public TargetNode[] Targets;
                [JsonProperty("var")] public Variable[] Variables;
            }

            public class Entity
            {
                [JsonProperty("confidence")] public double Confidence;
                [JsonProperty("key")] public string Key;
                [JsonProperty("refModuleKey")] public string ReferenceModuleKey;
                [JsonProperty("name")] public string Name;
            }

            public class Node
            {
                [JsonProperty("confidence")] public double Confidence;
                [JsonProperty("name")] public string Name;
            }

            public class TargetNode
            {
                [JsonProperty("confidence")] public double Confidence;
                [JsonProperty("name")] public string Name;
            }

            public class Variable
            {
                [JsonProperty("varKey")] public string Key;
                [JsonProperty("varConfidence")] public double Confidence;
                [JsonProperty("varInScope")] public bool? IsInScope;
                [JsonProperty("varInScopeConfidence")] public double? IsInScopeConfidence;
            }
        }

        #endregion

        #region Endpoints
        private const string DevServerEndpoint = "https://qa.ai.assistant.example/nbx-nodes/";
        private const string ProdServerEndpoint = "https://api.assistant.example/ai/nbx-nodes/";

        /// <summary>
        /// The custom debug endpoint is used unless it is null, empty or the literal text "null";
        /// in those cases the production address is used.
        /// </summary>
        protected sealed override string RemoteServiceBaseAddress =>
            Settings.Debug_CustomEndpoint.IsOneOf(null, string.Empty, "null")
                ? ProdServerEndpoint
                : Settings.Debug_CustomEndpoint;
        #endregion

        #region Overriden Methods

        /// <summary>
        /// Assigned once in the constructor and used for every candidate in
        /// GetSuggestionsFromPrediction.
        /// </summary>
        private readonly SuggestionsBuilder suggestionsBuilder;
        private const string SettingsGuidString = "A39CEF1A-0D16-4E70-82D7-0BD6E94A5FAE";
        protected override string SettingsBagGuidString => SettingsGuidString;
        protected override string EventEmitterNameForTelemetry => "NextNodeSuggestions";
        protected override bool ShouldTraceRequest => false;
        protected override bool ShouldLogErrorResponses => false;

        /// <summary>
        /// Appends the model version as a query parameter when one is configured. Example: base
        /// path P with version V becomes P?impl=V. Otherwise the base value is returned as is.
        /// </summary>
        protected override string RemoteServiceRelativeUri
        {
            get
            {
                string result = base.RemoteServiceRelativeUri;
                if (!Settings.ModelVersionInAPI.IsNullOrEmpty())
                {
                    result = $"{result}?impl={Settings.ModelVersionInAPI}";
                }

                return result;
            }
        }

        public override TelemetryParameters GetFeatureContextForTroubleshooting(NextNodeContext context)
        {
            return new FlowsSmartAssistantTelemetryParameters();
        }

        #endregion

        #region Telemetry

        /// <summary>
        /// A missing link means the connector was dragged, and that case also counts as the next
        /// node being terminal. nth2 is the tag of the parent of the node's first incoming link, or
        /// null when the node has none.
        /// </summary>
        protected void SendCandidatesTelemetry(NextNodeContext context, string oracleId,
            IEnumerable<Candidate> candidates, string error = null)
        {
            var node = context.Node;
            var link = context.Link;
            var dragged = link == null;
            var nextNodeIsTE = dragged || link.TargetNode is AbstractTerminalNode;

            telemetry.Event(
                eventName: EventName.Result.ToString(),
                eventEmitter: EventEmitterNameForTelemetry,
                parameters: new FlowsSmartAssistantTelemetryParameters
                {
                    { "engine", EngineNameForTelemetry },
                    { "modelId", oracleId },
                    { "flow", node.GetParent().TagName },
                    { "flowKey", node.GetParent().Key.ToString() },
                    { "target", node.TagName },
                    { "targetKey", node.Key.ToString() },
                    { "nth2", node.InLinks.FirstOrDefault()?.GetParent().TagName },
                    { "isDraggedConnector", dragged },
                    { "nextIsTerminal", nextNodeIsTE },
                    { "suggested", candidates.ToArray() },
                    { "reason", error }
                }
            );
        }

        /// <summary>
        /// Sends the same Result event with model id "none", no candidates, and the given reason.
        /// </summary>
        public void ReportOpenWithErrorToTelemetry(NextNodeContext context, string reason)
        {
            SendCandidatesTelemetry(context, "none", Enumerable.Empty<Candidate>(), reason);
        }

        #endregion
    }
}
