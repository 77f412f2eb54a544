/*
 * Turns a ranked candidate for the next node of an action flow into an ActionSuggestion the user
 * can pick. BuildSuggestion sets defaults from the candidate's node kind. For non-basic
 * candidates, BuildAdvancedSuggestion dispatches on kind and suggestion type to one builder, which
 * may reject the candidate or else rewrite the name, icon, follow-up, stars and key parts through
 * ref parameters. Each builder also wraps the node creator in a step that fills node properties
 * and reports them to telemetry. Nothing is created until the composed creator runs: it makes the
 * node in the context node's parent, fills it, sends pick telemetry, then places it in the flow.
 */
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.AI.Model.Suggestions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.Plugin.FlowsSmartAssistant.Engine;
using ServiceStudio.Plugin.FlowsSmartAssistant.Utils;
using ServiceStudio.Scope;
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces = ServiceStudio.Model.Interfaces;
using NRNodes = ServiceStudio.Model.NRNodes;
using PropertyDescriptors = ServiceStudio.Model.PropertyDescriptors;
using Telemetry = ServiceStudio.Plugin.FlowsSmartAssistant.Telemetry;

namespace ServiceStudio.Plugin.FlowsSmartAssistant.Suggestions
{
    /// <summary>
    /// Holds the telemetry sink, the engine name stamped on pick events and a type validator. All
    /// builders share them and write only to the ref parameters and the returned creator, so one
    /// instance can build many suggestions in turn.
    /// </summary>
    internal class SuggestionsBuilder {
        protected readonly PluginAPI.Telemetry.Telemetry telemetry;
        /// <summary>
        /// Sent as the "engine" value of every pick event, so events from different engines can be
        /// told apart.
        /// </summary>
        protected readonly string engineName;

        /// <summary>
        /// Used only by TryGetSingleSuitableValueFromScope to decide which scope entries may be
        /// assigned to a given left-hand side.
        /// </summary>
        protected readonly ITypeCompatibilityValidator typeValidator;

        /// <summary>
        /// The validator is always created here and not injected, so every builder instance checks
        /// assignment compatibility the same way.
        /// </summary>
        public SuggestionsBuilder(PluginAPI.Telemetry.Telemetry telemetry, string engineName) {
            this.telemetry = telemetry;
            this.engineName = engineName;
            this.typeValidator = new TypeCompatibilityValidator();
        }

        /// <summary>
        /// Returns null when an advanced builder rejects the candidate, so callers must skip null
        /// results. The modelId and rank arguments do not affect the suggestion itself; they only
        /// travel into the pick telemetry sent when the node is created.
        /// </summary>
        public ActionSuggestion<AbstractNode> BuildSuggestion(Candidate candidate, NextNodeContext context, string modelId, int rank) {
            AbstractNodeKind kind = candidate.Kind;
            // Every key starts with the kind's tag name; builders append further parts such as
            // variable, entity or action names.
            List<string> keyParts = [kind.TagName];

            string name = ConciseSuggestionNames.GetBasicConciseName(kind);
            string description = null;
            PluginAPI.Commands.IIcon icon = kind.GetIconForObject(context.Node, true);
            SuggestionFollowUp followUp = SuggestionFollowUp.Open;
            bool showStars = false;
            // Deferred so that nothing is added to the model while suggestions are only listed.
            // The node is created in the context node's parent, which makes it a sibling of the
            // context node in the same flow.
            Func<AbstractNode> creator = delegate {
                return kind.CreateInstanceInParent(context.Node.Parent);
            };

            // Basic candidates keep the plain kind name and an empty node. Every other type
            // must pass its builder, and a builder that returns false hides the suggestion by
            // returning null.
            if (candidate.Type != SuggestionType.Basic)
                if (!BuildAdvancedSuggestion(context.Node, candidate, ref name, ref description, ref icon, ref followUp, ref creator, ref showStars, ref keyParts))
                    return null;

            // Runs after any fill step that a builder composed, so the telemetry representation of
            // the node already includes the properties filled automatically.
            creator = FlowBuilder.Compose(creator, node => {
                SendPickedSuggestionTelemetry(candidate, rank, modelId, node);
                return node;
            });

            // Placement comes last, after filling and telemetry, and uses the context node and
            // link to put the new node into the flow.
            creator = FlowBuilder.Compose(creator, FlowBuilder.PlaceInFlow(context.Node, context.Link));

            // ToArray copies the key parts, so later changes to the list no longer affect the
            // built suggestion.
            return new ActionSuggestion<AbstractNode>(name, description, 0, icon, creator, candidate.IsHighlighted, followUp, kind.TagName, showStars, keyParts.ToArray());
        }

        /// <summary>
        /// Targeted candidates are handled first for any kind. Other types are matched by node kind
        /// and then by suggestion type. A kind and type pair with no case here leaves success
        /// false, so the suggestion is hidden. Builders change the ref values only on their success
        /// path, although some append to keyParts or set other values before they can still fail.
        /// </summary>
        internal bool BuildAdvancedSuggestion(AbstractNode contextNode, Candidate candidate, ref string name, ref string description, ref PluginAPI.Commands.IIcon icon, ref SuggestionFollowUp followUp, ref Func<AbstractNode> creator, ref bool showStars, ref List<string> keyParts) {
            // The target is looked up only for refresh-query and web-destination kinds; any other
            // targeted kind leaves the getter null and is rejected in BuildTargetedSuggestion.
            if(candidate.Type == SuggestionType.Targeted) {
                Func<ScopeEntry> targetGetter = null;
                PropertyDescriptors.PropertyDescriptor targetProperty = null;
                
                // The two checks are separate ifs, so a kind matching neither keeps both the
                // getter and the property null.
                if (candidate.Kind is RefreshQuery.Kind) {
                    targetGetter = () => NodeScopeInspector.GetRefreshQueryTarget(contextNode);
                    targetProperty = RefreshQuery.TargetPropertyDescriptor;
                }
                if (candidate.Kind is ServiceStudio.Model.Nodes.WebDestination.Kind) {
                    targetGetter = () => NodeScopeInspector.GetSingleFlowSiblingScreen(contextNode);
                    targetProperty = ServiceStudio.Model.Nodes.WebDestination.DestinationPropertyDescriptor;
                }

                return BuildTargetedSuggestion(targetGetter, candidate.Kind, targetProperty, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
            }

            // Stays false for any kind outside these cases and for any unhandled type inside a
            // matched kind.
            bool success = false;
            switch (candidate.Kind) {
                case DataSet.Kind:
                    success = BuildDataSetSuggestion(contextNode, candidate, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                    break;
                // A type pattern on the abstract kind, so every execute-action kind, server or
                // client, reaches the inner switch on suggestion type.
                case AbstractExecuteActionKind:
                    switch (candidate.Type) {
                        case var st when st == SuggestionType.ExecuteAction:
                            success = BuildExecuteActionSuggestion(contextNode, candidate, ref name, ref description, ref icon, 
                                                                      ref followUp, ref creator, ref keyParts);
                            break;
                        case var st when st == SuggestionType.EntityAction:
                            success = BuildEntityActionSuggestion(contextNode, candidate, ref name, ref icon, ref followUp, 
                                                                   ref creator, ref showStars, ref keyParts);
                            break;
                    }
                    break;
                case If.Kind:
                    switch (candidate.Type) {
                        case var st when st == SuggestionType.IfDatasetResultEmpty:
                            success = BuildIfEmptySuggestion(contextNode, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                        case var st when st == SuggestionType.IfSingleUnusedBoolVariableInScope:
                            success = BuildIfBooleanVarSuggestion(contextNode, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                        case var st when st == SuggestionType.IfSingleUnusedBoolPreviousNodeOutput:
                            success = BuildIfBooleanPreviousNodeOutputSuggestion(contextNode, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                    }
                    break;
                case NRNodes.FeedbackMessage.Kind:
                    switch (candidate.Type) {
                        case var st when st == SuggestionType.FeedbackMessageWithProperties:
                            success = BuildFeedbackMessageWithFilledPropertiesSuggestion(contextNode, ref name, ref icon, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                    }
                    break;
                case ForEach.Kind:
                    switch (candidate.Type) {
                        case var st when st == SuggestionType.ForEachPreviousNodeListOutput:
                            success = BuildPreviousNodeListOutputForEachSuggestion(contextNode, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                        case var st when st == SuggestionType.ForEachListInput:
                            success = BuildInputListForEachSuggestion(contextNode, ref name, ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                    }
                    break;
                case Assign.Kind:
                    switch (candidate.Type) {
                        case var st when st == SuggestionType.AssignSingleVariable:
                            success = BuildAssignVarOrOutputSuggestion(contextNode, candidate, ref name, 
                                                                      ref followUp, ref creator, ref showStars, ref keyParts);
                            break;
                    }
                    break;
            }
            return success;
        }

        /// <summary>
        /// Suggests an Assign to the variable the candidate names by key, with a right-hand side
        /// chosen from scope when exactly one fits. The candidate is rejected when the key doesn't
        /// resolve to a variable. Example: for variable "Order" and single suitable value
        /// "GetOrder.List.Current.Order", the name is the base text with "Order" and " to
        /// GetOrder.List.Current.Order". The key parts are "Order", then "GetOrder", "List",
        /// "Current" and "Order".
        /// </summary>
        private bool BuildAssignVarOrOutputSuggestion(
            AbstractNode contextNode, 
            Candidate candidate,
            ref string name, 
            ref SuggestionFollowUp followUp, 
            ref Func<AbstractNode> creator, 
            ref bool showStars, 
            ref List<string> keyParts
        ) {
            // The cast assumes the context node sits directly in an action flow; the flow is only
            // used to compute the flow-value flags in telemetry.
            AbstractActionFlow flow = (AbstractActionFlow)contextNode.Parent;
            string leftHandSideString = string.Empty;
            string rightHandSideString = string.Empty;

            ScopeEntry variable = NodeScopeInspector.TryGetScopeEntryInSelfOrChildrenByKey(contextNode, candidate.VariableKey);
            // Scope entries owned by anything other than a variable, or a key that doesn't
            // resolve, give false and hide the suggestion.
            if(variable?.OwnerObject is AbstractVariable) {
                leftHandSideString = variable.FullName;
            } else {
                return false;
            }

            // May be null when no single suitable value exists; the name then ends in "..." and no
            // value is filled.
            ScopeEntry value = TryGetSingleSuitableValueFromScope(contextNode, variable);
            rightHandSideString = value?.FullName;

            string baseText = ConciseSuggestionNames.GetComplexConciseName(Assign.Kind.Instance);
            string suffix = string.IsNullOrWhiteSpace(rightHandSideString) ? "..." : " to " + rightHandSideString;
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = StringUtils.F(baseText, leftHandSideString, suffix);
            keyParts.Add(leftHandSideString);
            if (!string.IsNullOrWhiteSpace(rightHandSideString))
                keyParts.AddRange(rightHandSideString.Split('.'));

            // The captured variable, value and strings were resolved when the suggestion was
            // listed, not when it is picked.
            creator = FlowBuilder.Compose(creator, node => {
                Assign assign = node as Assign;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                // The node label drops the " to value" suffix that the suggestion name carries, so
                // it shows only the assigned variable.
                string label = StringUtils.F(baseText, leftHandSideString, string.Empty);
                assign.Label = label;
                // The label's flow-value flag follows where the assigned variable comes from, not
                // the label text itself.
                filledProps.Add((assign, Assign.LabelPropertyDescriptor, label, SuggestionsBuilder.IsFlowValue(flow, variable)));

                // Assign them all if the output is a record type and no value was found
                var voRt = ((AbstractVariable)variable.OwnerObject).VariableType as Interfaces.IRecordType;
                // A record-typed target with no value found gets one assignment per attribute
                // instead of one empty whole-record assignment.
                if (voRt != null && string.IsNullOrWhiteSpace(rightHandSideString)) {
                    var attrs = voRt.GetAttributes();
                    var assignVarSelect = leftHandSideString;

                    // FirstIfSingleOrDefault gives the attribute only when the record has exactly
                    // one. If that attribute is itself a record, the selection goes one level
                    // deeper. For example, variable "Rec" wrapping a single record attribute
                    // "Customer" yields assignments like "Rec.Customer.Name".
                    var firstVarAttr = attrs.FirstIfSingleOrDefault()?.AttributeType as Interfaces.IRecordType;
                    if(firstVarAttr != null) {
                        assignVarSelect = $"{assignVarSelect}.{firstVarAttr.Object.Name}";
                        attrs = firstVarAttr.GetAttributes();
                    }
                    
                    // Each attribute gets its own Assignment with left side "select.attribute".
                    // Its right side is filled only when the scope lookup below finds one.
                    foreach (var attr in attrs) {
                        Assignment assignment = new Assignment(assign);

                        string leftHandSide = $"{assignVarSelect}.{attr.Name}";
                        assignment.SetVariable(leftHandSide);
                        filledProps.Add((assignment, Assignment.VariablePropertyDescriptor, leftHandSide, SuggestionsBuilder.IsFlowValue(flow, variable)));

                        // The attribute is turned into a scope entry under the variable, so the
                        // value search uses the attribute's own type and full name.
                        ScopeEntry scopedAttr = attr.AsScopeEntry(variable, contextNode);
                        ScopeEntry suitableValue = TryGetSingleSuitableValueFromScope(contextNode, scopedAttr);
                        // The value is filled only if no assignment in this node already holds the
                        // same text. This keeps two attributes from getting the same value; the
                        // later attribute keeps an empty right side.
                        if (suitableValue != null && !assign.Assignments.Any(a => a.Value?.GetText() == suitableValue.FullName)) {
                            assignment.SetValue(suitableValue.FullName);
                            filledProps.Add((assignment, Assignment.ValuePropertyDescriptor, suitableValue.FullName, SuggestionsBuilder.IsFlowValue(flow, suitableValue)));
                        }
                    }
                } else {
                    // Non-record variables, and record variables with a found value, get one
                    // assignment of the whole variable.
                    Assignment assignment = new Assignment(assign);
                    assignment.SetVariable(leftHandSideString);
                    filledProps.Add((assignment, Assignment.VariablePropertyDescriptor, leftHandSideString, SuggestionsBuilder.IsFlowValue(flow, variable)));
                    
                    if (!string.IsNullOrWhiteSpace(rightHandSideString)) {
                        assignment.SetValue(rightHandSideString);
                        filledProps.Add((assignment, Assignment.ValuePropertyDescriptor, rightHandSideString, SuggestionsBuilder.IsFlowValue(flow, value)));
                    }
                }

                ReportAutomaticallyFilledArgumentsToTelemetry(assign, filledProps);
                return assign;

            });

            return true;
        }

        /// <summary>
        /// Always succeeds. It relies on the context node exposing a List output, since the
        /// condition is built as "&lt;node name&gt;.List.Empty". Example: context node "GetOrders"
        /// gives the condition "GetOrders.List.Empty". The name is the If base text with
        /// "GetOrders" plus " is Empty".
        /// </summary>
        private bool BuildIfEmptySuggestion(
            AbstractNode contextNode,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            string text = ConciseSuggestionNames.GetComplexConciseName(If.Kind.Instance).F(contextNode.Name) + " is Empty";
            keyParts.Add(contextNode.Name); 
            keyParts.Add("Empty");
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = text;

            creator = FlowBuilder.Compose(creator, node => {
                If ifNode = node as If;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                ifNode.Label = text;
                // Both flags are true because label and condition refer to the context node's
                // output, which belongs to the flow.
                filledProps.Add((ifNode, If.LabelPropertyDescriptor, text, true));

                string condition = $"{contextNode.Name}.List.Empty";
                ifNode.SetCondition(condition);
                filledProps.Add((ifNode, If.ConditionPropertyDescriptor, condition, true));

                ReportAutomaticallyFilledArgumentsToTelemetry(ifNode, filledProps);
                return ifNode;
            });

            return true;
        }

        /// <summary>
        /// Succeeds only when the scope inspector finds exactly one boolean variable suited to an
        /// If. The condition compares it to True, e.g. "IsValid = True".
        /// </summary>
        private bool BuildIfBooleanVarSuggestion(
            AbstractNode contextNode,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            if (!NodeScopeInspector.TryGetSingleScopeBooleanVarForIf(contextNode, out AbstractScopedVariable scopeBoolVar)) {
                return false;
            }

            string text = ConciseSuggestionNames.GetComplexConciseName(If.Kind.Instance).F(scopeBoolVar.Name);
            keyParts.Add(scopeBoolVar.Name); 
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = text;

            creator = FlowBuilder.Compose(creator, node => {
                If ifNode = node as If;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                ifNode.Label = text;
                // Flags are false because the value is a scoped variable and not a node output.
                filledProps.Add((ifNode, If.LabelPropertyDescriptor, text, false));

                string condition = scopeBoolVar.Name + " = True";
                ifNode.SetCondition(condition);
                filledProps.Add((ifNode, If.ConditionPropertyDescriptor, condition, false));

                ReportAutomaticallyFilledArgumentsToTelemetry(ifNode, filledProps);
                return ifNode;
            });

            return true;
        }

        /// <summary>
        /// Uses the single boolean output parameter of a preceding node. For output
        /// "CheckUser.IsValid", the name shows "CheckUser IsValid", with dots turned to spaces. The
        /// key parts are "CheckUser" and "IsValid", and the condition is "CheckUser.IsValid =
        /// True".
        /// </summary>
        private bool BuildIfBooleanPreviousNodeOutputSuggestion(
            AbstractNode contextNode,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            if (!NodeScopeInspector.TryGetSinglePreviousNodesBooleanOutParameterForIf(contextNode, out ScopeEntry output)) {
                return false;
            }

            string text = ConciseSuggestionNames.GetComplexConciseName(If.Kind.Instance).F(output.FullName.Replace('.', ' '));
            keyParts.AddRange(output.FullName.Split('.')); 
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = text;

            creator = FlowBuilder.Compose(creator, node => {
                If ifNode = node as If;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                ifNode.Label = text;
                // Flags are true since the condition reads an output of a node in the flow.
                filledProps.Add((ifNode, If.LabelPropertyDescriptor, text, true));

                string condition = output.FullName + " = True";
                ifNode.SetCondition(condition);
                filledProps.Add((ifNode, If.ConditionPropertyDescriptor, condition, true));

                ReportAutomaticallyFilledArgumentsToTelemetry(ifNode, filledProps);
                return ifNode;
            });

            return true;
        }

        /// <summary>
        /// Picks the message type from the kind of the context node and rejects any other context.
        /// After an If the message is an Error. After a server or client execute action it is a
        /// Success. Unlike the other builders, the follow-up stays Open.
        /// </summary>
        private bool BuildFeedbackMessageWithFilledPropertiesSuggestion(
            AbstractNode contextNode,
            ref string name,
            ref PluginAPI.Commands.IIcon icon,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {
            FeedbackMessageType msgType;
            switch (contextNode) {
                case If: msgType = FeedbackMessageType.Error; break;
                case ExecuteAction or ExecuteClientAction: msgType = FeedbackMessageType.Success; break;
                default: return false;
            }

            keyParts.Add(msgType.ToString());
            followUp = SuggestionFollowUp.Open;
            showStars = true;
            name = ConciseSuggestionNames.GetComplexConciseName(NRNodes.FeedbackMessage.Kind.Instance).F(BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(msgType));
            // The icon is taken from the chosen type, so the list shows an error or a success icon
            // instead of the kind's generic one.
            icon = NRNodes.FeedbackMessage.GetIconFromType(msgType);

            creator = FlowBuilder.Compose(creator, node => {
                NRNodes.FeedbackMessage fm = node as NRNodes.FeedbackMessage;

                fm.Type = msgType;
                ReportAutomaticallyFilledArgumentsToTelemetry(fm, [
                    (fm, NRNodes.FeedbackMessage.TypePropertyDescriptor, msgType.ToString(), false)
                ]);

                return fm;
            });

            return true;
        }

        /// <summary>
        /// Rejects when no getter was chosen, the getter finds no target, or no property descriptor
        /// was given. Otherwise the descriptor sets the target's owner object on the new node. The
        /// owner's display name is used in the suggestion name, the key parts and telemetry.
        /// </summary>
        private bool BuildTargetedSuggestion(
            Func<ScopeEntry> targetGetter,
            AbstractNodeKind kind,
            PropertyDescriptors.PropertyDescriptor targetProperty,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            // The getter runs here, at listing time, so the target found now is the one set later
            // even if the scope has changed since.
            ScopeEntry target = targetGetter?.Invoke();

            if (target == null || targetProperty == null) return false;

            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = StringUtils.F(ConciseSuggestionNames.GetTargetedConciseName(kind), target.OwnerObject.DisplayName);
            keyParts.Add(target.OwnerObject.DisplayName);

            creator = FlowBuilder.Compose(creator, node => {
                targetProperty.SetValue(node, target.OwnerObject);
                ReportAutomaticallyFilledArgumentsToTelemetry(node, [
                    (node, targetProperty, target.OwnerObject.DisplayName, false)
                ]);
                return node;
            });
            return true;
        }

        /// <summary>
        /// Suggests a For Each over the single list output of a preceding node and rejects when
        /// there is none. The label matches the suggestion name. The record list is the output's
        /// full name, and both telemetry entries are flagged as flow values.
        /// </summary>
        private bool BuildPreviousNodeListOutputForEachSuggestion(
            AbstractNode contextNode,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            ScopeEntry outputList = NodeScopeInspector.GetSinglePreviousNodeListOutput(contextNode);

            if(outputList == null) {
                return false;
            }

            string text = GetForEachSuggestionName(contextNode, outputList);
            keyParts.Add(outputList.FullName);
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = text;

            creator = FlowBuilder.Compose(creator, node => {
                var feNode = node as ForEach;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                feNode.Label = text;
                filledProps.Add((feNode, ForEach.LabelPropertyDescriptor, text, true));

                feNode.SetRecordList(outputList.FullName);
                filledProps.Add((feNode, ForEach.RecordListPropertyDescriptor, outputList.FullName, true));

                ReportAutomaticallyFilledArgumentsToTelemetry(feNode, filledProps);

                return feNode;
            });

            return true;
        }

        /// <summary>
        /// Default label is the list's own name. After an execute action the node name is appended,
        /// e.g. list "Items" after "GetItems" becomes "Items (GetItems)". After a data set only the
        /// node name is used, since its list output would read the same for every query.
        /// </summary>
        private static string GetForEachSuggestionName(AbstractNode contextNode, ScopeEntry targetList) {
            string contextNodeListName = targetList.Name;
            switch (contextNode.AbstractNodeKind) {
                case AbstractExecuteActionKind:
                        contextNodeListName = $"{targetList.Name} ({contextNode.Name})";
                    break;
                case AbstractDataSetKind:
                    contextNodeListName = contextNode.Name;
                    break;
            }
            return $"{ConciseSuggestionNames.GetComplexConciseName(ForEach.Kind.Instance)}".F(contextNodeListName);
        }

        /// <summary>
        /// Suggests a For Each over the single list-typed input variable in scope and rejects when
        /// there is none. The name shows the short name, while the key parts and the record list
        /// use the full name. Flags are false since inputs are not node outputs.
        /// </summary>
        private bool BuildInputListForEachSuggestion(
            AbstractNode contextNode,
            ref string name,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {

            ScopeEntry inputList = NodeScopeInspector.GetSingleScopeListTypeInputVariable(contextNode);

            if (inputList == null) {
                return false;
            }

            string text = ConciseSuggestionNames.GetComplexConciseName(ForEach.Kind.Instance).F(inputList.Name);
            keyParts.Add(inputList.FullName);
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            name = text;

            creator = FlowBuilder.Compose(creator, node => {
                ForEach feNode = node as ForEach;
                List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps = [];

                feNode.Label = text;
                filledProps.Add((feNode, ForEach.LabelPropertyDescriptor, text, false));

                feNode.SetRecordList(inputList.FullName);
                filledProps.Add((feNode, ForEach.RecordListPropertyDescriptor, inputList.FullName, false));

                ReportAutomaticallyFilledArgumentsToTelemetry(feNode, filledProps);

                return feNode;
            });

            return true;
        }

        /// <summary>
        /// Resolves the candidate's entity and entity action. It prefers a single wrapper action
        /// for that operation over the entity's built-in action, and rejects when neither is found
        /// or the result isn't visible from this flow for the candidate's kind.
        /// </summary>
        private bool BuildEntityActionSuggestion(
            AbstractNode contextNode,
            Candidate candidate,
            ref string name,
            ref PluginAPI.Commands.IIcon icon,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref bool showStars,
            ref List<string> keyParts
        ) {
            AbstractEntity entity = PredictionDecoder.GetLocalOrReferencedEntity(contextNode.OwnerESpace, candidate);
            if(entity == null) return false;

            AbstractActionFlow flow = (AbstractActionFlow)contextNode.Parent;
            // Only the text after the last dot names the operation, e.g. a target ending in
            // ".CreateEntity" gives "CreateEntity".
            string entityAction = candidate.Target.Split('.').Last();
            IExecuteActionTarget action = null;

            // Prefer a wrapper of the entity action, if there is a single one
            var potentialWrapper = CrudWrapperFinder.GetSingleEntityActionWrapper(contextNode.OwnerESpace, entity, entityAction, true);

            // A wrapper equal to the flow being edited is ignored, so a flow isn't suggested
            // calling itself; the built-in action is used instead.
            if (potentialWrapper != null && potentialWrapper != flow) 
                action = potentialWrapper;
            else {
                // Built-in action names are matched by replacing "Entity" with the entity name,
                // e.g. "CreateEntity" for entity "Order" looks for "CreateOrder".
                action = entity.EntityActions.FirstOrDefault(ea => ea.Name == entityAction.Replace("Entity", entity.Name));
            }

            AbstractNodeKind kind = candidate.Kind;

            // Visibility is checked against the flow and the execute kind, so server and client
            // flows each get only actions they can call.
            if (action == null || !action.IsVisibleOnActionFlow(flow, kind as AbstractExecuteActionKind))
                return false;

            keyParts.Add(action.AsAbstractObject.AbstractObjectKind.TagName);
            keyParts.Add(action.AsAbstractObject.Name);
            keyParts.Add(entity.Name);
            followUp = SuggestionFollowUp.Select;
            icon = action.AsAbstractObject.Icon as PluginAPI.Commands.IIcon;
            // SafeDisplayName is used here, while the execute-action builder formats with the
            // plain object name.
            name = ConciseSuggestionNames.GetComplexConciseName(kind).F(action.SafeDisplayName());
            creator = FlowBuilder.Compose(creator, node => {
                var executeActionNode = node as AbstractExecuteAction;
                executeActionNode.Action = action;

                ReportAutomaticallyFilledArgumentsToTelemetry(executeActionNode, [
                    (executeActionNode, AbstractExecuteAction.ActionPropertyDescriptor, action.AsAbstractObject.Name, false)
                ]);

                return executeActionNode;
            });

            // Stars are set only once every check has passed, so rejected candidates leave the
            // flag untouched.
            showStars = true;
            return true;
        }

        /// <summary>
        /// Resolves the target action from the candidate and sets it on the new execute node.
        /// Unlike the other builders it never sets showStars, so these suggestions keep the default
        /// false. It also passes the action's complete description when the action carries one, and
        /// null otherwise.
        /// </summary>
        private bool BuildExecuteActionSuggestion(
            AbstractNode contextNode,
            Candidate candidate,
            ref string name,
            ref string description,
            ref PluginAPI.Commands.IIcon icon,
            ref SuggestionFollowUp followUp,
            ref Func<AbstractNode> creator,
            ref List<string> keyParts
        ) {
            AbstractNodeKind kind = candidate.Kind;

            if (!PredictionDecoder.TryGetTargetAction(contextNode, candidate, out IExecuteActionTarget action))
                return false;

            keyParts.Add(action.AsAbstractObject.AbstractObjectKind.TagName);
            keyParts.Add(action.AsAbstractObject.Name);
            followUp = SuggestionFollowUp.Select;

            icon = action.AsAbstractObject.Icon as PluginAPI.Commands.IIcon;
            name = ConciseSuggestionNames.GetComplexConciseName(kind).F(action.AsAbstractObject.Name);
            description = (action as IObjectWithDescription)?.CompleteDescription;
            creator = FlowBuilder.Compose(creator, node => {
                var executeActionNode = node as AbstractExecuteAction;
                executeActionNode.Action = action;

                ReportAutomaticallyFilledArgumentsToTelemetry(executeActionNode, [
                    (executeActionNode, AbstractExecuteAction.ActionPropertyDescriptor, action.AsAbstractObject.Name, false)
                ]);

                return executeActionNode;
            });

            return true;
        }

        /// <summary>
        /// Rejects when the candidate's entity can't be resolved. Otherwise the fill step builds a
        /// data set with the entity as source and an is-active filter when one can be added. For
        /// "by id" and "by attribute" types it also names the query and adds a matching filter. The
        /// suggestion name and key parts are computed right away, while the fill step waits until
        /// the suggestion is picked.
        /// </summary>
        private bool BuildDataSetSuggestion(AbstractNode contextNode, Candidate candidate, ref string name, ref SuggestionFollowUp followUp,
                                            ref Func<AbstractNode> creator, ref bool showStars, ref List<string> keyParts) {

            AbstractEntity ent = PredictionDecoder.GetLocalOrReferencedEntity(contextNode.OwnerESpace, candidate);
            if(ent == null) return false;

            creator = FlowBuilder.Compose(creator, node => {
                var filledProps = new List<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)>();
                DataSet datasetNode = node as DataSet;
                // Must run before datasetNode.Table is read on the next line; the constructed
                // object is reached through the node afterwards.
                new DataTable(datasetNode);

                AddSource addSource = datasetNode.Table.AddDataSourceAndDependencies(ent, true);
                addSource.ShowAllPreviewAttributes();

                filledProps.Add((addSource, AddSource.SourcePropertyDescriptor, ent.Name, false));
                
                // May return null, in which case no filter entry is reported.
                Filter filter = datasetNode.Table.TryAddIsActiveFilter(addSource);
                if(filter != null)
                    filledProps.Add((filter, Filter.ConditionPropertyDescriptor, filter.Condition.GetText(), false));

                switch (candidate.Type) {
                    case SuggestionType.DatasetFilteredById:
                        ScopeEntry idVar = NodeScopeInspector.GetSingleScopeEntityIdentifierTypeInputVariable(ent, contextNode);
                        // This local is the query name, distinct from the ref suggestion name that
                        // lambdas can't capture. Example: entity "Order" with identifier "Id"
                        // gives "GetOrderById".
                        string name = "Get" + ent.GetPrettyName() + "By" + StringUtils.ToPascalCase(ent.GetIdentifier().Name);

                        datasetNode.SetName(name);
                        filledProps.Add((datasetNode, AbstractQuery.NamePropertyDescriptor, name, false));

                        // Compares the alias-prefixed identifier attribute with the single
                        // identifier-typed input in scope, e.g. "<alias>.Id = OrderId".
                        string condition = datasetNode.Table.PrefixWithAlias(ent, ent.GetIdentifier().Name) + " = " + idVar.Name;
                        Filter filterByOperator = datasetNode.Table.AddFilter(condition);
                        filledProps.Add((filterByOperator, Filter.ConditionPropertyDescriptor, condition, false));

                        // A lookup by identifier returns at most one row, so max records is set to
                        // "1".
                        string maxRecords = "1";
                        datasetNode.SetMaxRecords(maxRecords);
                        filledProps.Add((datasetNode, AbstractQuery.MaxRecordsPropertyDescriptor, maxRecords, false));
                        break;
                    case SuggestionType.DatasetFilteredByAttribute:
                        ScopeEntry textAttr = NodeScopeInspector.GetFirstTextTypeVariableThatMatchesEntityAttribute(ent, contextNode);
                        // The scope variable was matched by name to an entity attribute, so the
                        // same name serves both sides of the condition. Example: variable "Code"
                        // gives query "GetOrdersByCode" and condition "<alias>.Code = Code".
                        string queryName = "Get" + ent.GetPrettyNamePlural() + "By" + textAttr.Name;

                        datasetNode.SetName(queryName);
                        filledProps.Add((datasetNode, AbstractQuery.NamePropertyDescriptor, queryName, false));

                        string queryCondition = datasetNode.Table.PrefixWithAlias(ent, textAttr.Name) + " = " + textAttr.Name;
                        Filter filterByAttribute = datasetNode.Table.AddFilter(queryCondition);
                        filledProps.Add((filterByAttribute, Filter.ConditionPropertyDescriptor, queryCondition, false));
                        break;
                }


                ReportAutomaticallyFilledArgumentsToTelemetry(datasetNode, filledProps);

                return datasetNode;
            });

            // Also appends the entity and filter key parts. This runs at listing time, unlike the
            // fill step above, which runs only when the suggestion is picked.
            name = GetDataSetSuggestionName(ent, contextNode, candidate.Type, ref keyParts);
            followUp = SuggestionFollowUp.Select;
            showStars = true;
            return true;
        }

        /// <summary>
        /// Key parts get the entity name, then the identifier or attribute name for filtered types.
        /// The "By Id" name ends in " By Id" whatever the identifier is called, and the plain type
        /// uses the plural entity name.
        /// </summary>
        private static string GetDataSetSuggestionName(AbstractEntity entity, AbstractNode contextNode, SuggestionType datasetSuggestionType, ref List<string> keyParts) {
            keyParts.Add(entity.Name);
            switch (datasetSuggestionType) {
                case SuggestionType.DatasetFilteredById:
                    keyParts.Add(entity.GetIdentifier().Name);
                    return $"{ConciseSuggestionNames.GetComplexConciseName(DataSet.Kind.Instance)}".F(entity.GetPrettyName()) + " By Id";
                case SuggestionType.DatasetFilteredByAttribute:
                    // Repeats the scope lookup of the fill step, so the name and the created query
                    // name the same variable while the scope is unchanged.
                    ScopeEntry textAttr = NodeScopeInspector.GetFirstTextTypeVariableThatMatchesEntityAttribute(entity, contextNode);
                    keyParts.Add(textAttr.Name);
                    return $"{ConciseSuggestionNames.GetComplexConciseName(DataSet.Kind.Instance)}".F(entity.GetPrettyNamePlural()) + " By " + textAttr.Name;
                default:
                    return $"{ConciseSuggestionNames.GetComplexConciseName(DataSet.Kind.Instance)}".F(entity.GetPrettyNamePlural());
            }
        }

        /// <summary>
        /// Returns the single scope entry that can fill the given left-hand side, or null.
        /// Candidates must be assignable to its type, must not be the entry itself or one of its
        /// children, and must be valid within the screen's data source. A lone candidate wins at
        /// once. Otherwise the single candidate whose full name ends the left side's full name
        /// wins, compared without case. For example, left "Form.Customer.Name" picks
        /// "Customer.Name".
        /// </summary>
        private ScopeEntry TryGetSingleSuitableValueFromScope(AbstractNode contextNode, ScopeEntry leftHandSideObject) {
            var matching = NodeScopeInspector.GetFirstMatchingScopeEntries(contextNode,
                                                                se => typeValidator.CanBeAssignedFrom(leftHandSideObject.Type, se.Type, true)
                                                                      && !ReferenceEquals(se.OwnerObject, leftHandSideObject.OwnerObject) // No reference to itself
                                                                      && !se.IsChildOf(leftHandSideObject)                                // No references to children
                                                                      && VerifyUtils.IsValidWithinScreenDataSource(contextNode, se));


            // Look for the same expression
            ScopeEntry result = matching.FirstIfSingleOrDefault() ??
                matching.FirstIfSingleOrDefault(entry => 
                    leftHandSideObject.FullName.EndsWithIgnoreCase(entry.FullName));

            if(result != null) {
                return result;
            }

            // When the match is by type, we give preference to values not yet in use
            IEnumerable<ScopeEntry> matchingType = matching.Where(entry => entry.Type == leftHandSideObject.Type);

            // A single exact-type match wins. Otherwise the single one whose expression isn't yet
            // used wins, and with none or several the result is null.
            return matchingType.FirstIfSingleOrDefault() ??
                   matchingType.FirstIfSingleOrDefault(entry => !NodeScopeInspector.IsExpressionUsed(entry));
        }

        /// <summary>
        /// Judges a scope entry by its top ancestor's owner, so "GetOrders.List.Current" counts as
        /// a flow value when node GetOrders is in the flow.
        /// </summary>
        private static bool IsFlowValue(AbstractActionFlow flow, ScopeEntry value) => IsFlowValue(flow, value.GetScopeEntryAncestor().OwnerObject);
        /// <summary>
        /// True when the node containing the value, or the value itself if it is a node, is among
        /// the flow's nodes; a missing node collection gives false.
        /// </summary>
        private static bool IsFlowValue(AbstractActionFlow flow, AbstractObject value) 
            => flow.Nodes?.Contains(value?.FindParentOrSelf<AbstractNode>()) ?? false;

        /// <summary>
        /// One row per filled property in the auto-fill event. The fields come in order from the
        /// tuple: the edited object's key, the property's display name, the property type, the
        /// value text and the flow-value flag.
        /// </summary>
        public class AutoFilledPropertyInfo {

            public string ObjInEditionKey { get; set; }
            public string Name { get; set; }
            public string Type { get; set; }
            public string Value { get; set; }
            public bool ValueIsFlowNodeOut { get; set; }
        }
        // Telemetry, events and more parameters 
        protected void SendPickedSuggestionTelemetry(Candidate candidate, int rank, string modelId, AbstractNode result) {
            // Sent from inside the creator, so it fires only when a suggestion is picked, after
            // filling and before placement in the flow.
            telemetry.Event(Telemetry.EventName.PickSuggestion.ToString(), "NextNodeSuggestions", new Telemetry.FlowsSmartAssistantTelemetryParameters {
                { "engine", engineName },
                { "modelId", modelId },
                { "pick", candidate },
                { "rank", rank },
                { "result", result.TelemetryRepresentation }
            });
        }

        /// <summary>
        /// Converts the fill tuples into AutoFilledPropertyInfo rows and sends one event per
        /// created node. The cast of the node's parent requires the node to already sit in an
        /// action flow, which holds because the creator builds it in the context node's parent.
        /// </summary>
        protected void ReportAutomaticallyFilledArgumentsToTelemetry(AbstractNode node, IEnumerable<(AbstractObject, PropertyDescriptors.PropertyDescriptor, string, bool)> filledProps) {
            var eventName = Telemetry.EventName.ArgumentsAutoFilling.ToString();
            AbstractActionFlow parentFlow = (AbstractActionFlow) node.Parent;

            // ToArray materialises the rows before the event is sent, so the lazy selection runs
            // exactly once.
            var filledArgs = filledProps.Select(propInfo => new AutoFilledPropertyInfo() { 
                ObjInEditionKey = propInfo.Item1.Key.ToString(), 
                Name = propInfo.Item2.GetDisplayName(propInfo.Item1),
                Type = propInfo.Item2.PropertyType.ToString(), 
                Value = propInfo.Item3,
                ValueIsFlowNodeOut = propInfo.Item4
            }).ToArray();

            // Besides the filled rows, the event carries the flow and node keys and tag names,
            // plus the AI feature flags wrapped in a one-element array.
            telemetry.Event(eventName, "NextNodeSuggestions", new PluginAPI.Telemetry.TelemetryParameters() {
                {"eventName", eventName}, 
                {"experiments", new IDictionary<string, object>[]{ Telemetry.FlowsSmartAssistantTelemetryParameters.AIFeatureFlags }}, 
                {"flowKey", parentFlow.Key.ToString()},
                {"flowKind", parentFlow.TagName},
                {"nodeKey", node.Key.ToString()},
                {"nodeKind", node.TagName},
                {"filledArgs", filledArgs}
            });
        }
    }
}
