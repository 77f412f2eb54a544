/*
 * Converts runs of server-side nodes in each flow of a screen-like target into a single generated
 * server action, which is called from the original place, and rewires the flow around it.
 * AggregateConsecutiveServerActionRuns first hoists client-only function calls out of server
 * action arguments into local variables. It then finds runs, names each bundle and extracts it.
 * Before extraction, each run records which node outputs are used outside it and, for divergent
 * runs, builds undoable scaffolding. After extraction, it rebuilds client-side routing and exposes
 * the recorded outputs as bundle output parameters. The flows it touches are recorded in the
 * caller's set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Scope;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Commands;
using ServiceStudio.Commands.FlowEditor;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.BasicTypes;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// Static helper with no state of its own; the only state shared across runs is the name set
    /// and the bundledFlows set passed into the entry method.
    /// </summary>
    internal static class ServerActionRunAggregator
    {
        /// <summary>
        /// Name token used for the preparation flow, both in bundle names and in the
        /// ConvertedFlowKey.
        /// </summary>
        private const string PreparationPrefixName = "Preparation";
        /// <summary>
        /// Base label for the relocation marker Assign nodes; PrepareDivergentRunForExtraction and
        /// ResolveRelocations must both append the same "(i)" suffix for the marker to be found
        /// again inside the bundle.
        /// </summary>
        private const string RelocationMarkerLabel = "Set relocation flag";
        /// <summary>
        /// Label of the Assign node added inside a bundle that copies node outputs into bundle
        /// output parameters.
        /// </summary>
        private const string BundleNodeOutputLabel = "Set node outputs";

        /// <summary>
        /// Entry point: handles each flow of context independently and adds a key to bundledFlows
        /// for each flow that had runs or hoisted arguments.
        /// </summary>
        internal static void AggregateConsecutiveServerActionRuns(WebNodePreparerContext context, ISet<ConvertedFlowKey> bundledFlows)
        {
            var callbackName = context.Target.Name;
            // Seeded with every existing user action name, ignoring case, and passed to each
            // extraction so wrapper names can be made unique against them.
            var userActionNames = new HashSet<string>(context.Target.OwnerESpace.UserActions.Select(a => a.Name), StringComparer.OrdinalIgnoreCase);

            var finder = new AggregatableRunFinder(NodeAggregationEligibility.IsAggregatable, NodeAggregationEligibility.IsFusableBranchNode);

            foreach (var flow in context.Flows)
            {
                var hoisted = HoistClientOnlyArgumentCalls(context.Target, flow);
                var runs = finder.FindAllRuns(flow);
                // A flow with no runs but with hoisted arguments is still recorded in
                // bundledFlows, because hoisting has already changed it.
                if (runs.Count == 0 && !hoisted) continue;

                var hasMultipleRuns = runs.Count > 1;
                var isPreparation = ReferenceEquals(flow, context.Preparation);
                var flowToken = isPreparation ? PreparationPrefixName : flow.Name;

                for (var i = 0; i < runs.Count; i++)
                {
                    // For example, callback "Home" on the preparation flow with two runs gives
                    // "Home_Preparation_1" and "Home_Preparation_2", and with one run gives
                    // "Home_Preparation".
                    var bundleName = hasMultipleRuns ? $"{callbackName}_{flowToken}_{i + 1}" : $"{callbackName}_{flowToken}";
                    // Failures inside a single run are logged, not thrown, so the remaining runs
                    // and flows are still processed.
                    ExtractRunToServerBundle(runs[i], context.MockAggregator, bundleName, userActionNames);
                }

                var flowName = isPreparation ? PreparationPrefixName : flow.Name;
                bundledFlows.Add(new ConvertedFlowKey(callbackName, flowName));
            }
        }

        /// <summary>
        /// Returns true if at least one argument was rewritten. Each rewritten argument gets a new
        /// local variable and an Assign node placed on every incoming non-comment link of the
        /// calling node. The argument then refers to the variable, so the client-only call is
        /// evaluated before the server call.
        /// </summary>
        private static bool HoistClientOnlyArgumentCalls(AbstractWebInteractiveContentNode target, AbstractFlow flow)
        {
            var hoisted = false;

            // Snapshotted with ToArray because new Assign nodes are added to flow.Nodes inside the
            // loop.
            foreach (var executeAction in flow.Nodes.OfType<ExecuteAction>().Where(ea => !ea.IsDisabled).ToArray())
            {
                if (!NodeAggregationEligibility.IsServerSideAction(executeAction.Action)) continue;

                foreach (var argument in executeAction.Arguments.OfType<Argument>().ToArray())
                {
                    // Only arguments whose whole expression is a call to one of the listed client
                    // action names qualify; a call nested deeper inside the expression is left
                    // alone.
                    if (!(argument.Value?.RootExpressionElement is CallFunction callFunction) ||
                        !MigrationConstants.ReferenceClientActionNames.Contains(callFunction.Reference.DisplayValue)) continue;

                    var sourceLinks = executeAction.NonCommentInLinks.ToList();
                    var resultType = callFunction.Type?.Type;
                    // Without an incoming link there is nowhere to insert the capture, and without
                    // a known result type the variable cannot be typed, so the argument is kept
                    // unchanged.
                    if (sourceLinks.Count == 0 || resultType == null) continue;

                    var argumentText = argument.Value.GetText();
                    var functionName = callFunction.Reference.DisplayValue;
                    var variableName = BuildHoistedVariableName(target, functionName);
                    var capturedVariable = new LocalVariable(target, variableName)
                    {
                        Type = resultType,
                    };
                    var capturedAssign = new Assign(flow)
                    {
                        Label = $"Get {functionName} before {executeAction.DisplayName}",
                    };
                    var capture = new Assignment(capturedAssign);
                    capture.SetVariable(capturedVariable.Name);
                    capture.SetValue(argumentText);

                    // The same Assign node is placed into each incoming link, so every path into
                    // the server call passes through the capture first.
                    foreach (var sourceLink in sourceLinks)
                    {
                        FlowArrange.PlaceNodeInLink(sourceLink, capturedAssign, false);
                    }

                    argument.SetValue(capturedVariable.Name);
                    hoisted = true;
                }
            }

            return hoisted;
        }

        /// <summary>
        /// Appends "Result" and, when that name is already taken (ignoring case), adds a counter
        /// that starts at 2. For example, "GetUserId" gives "GetUserIdResult", then
        /// "GetUserIdResult2", then "GetUserIdResult3".
        /// </summary>
        private static string BuildHoistedVariableName(AbstractWebInteractiveContentNode target, string functionName)
        {
            var baseName = functionName + "Result";
            var candidate = baseName;
            var suffix = 1;

            while (target.LocalVariables.Any(variable => string.Equals(variable.Name, candidate, StringComparison.OrdinalIgnoreCase)))
            {
                candidate = $"{baseName}{++suffix}";
            }

            return candidate;
        }

        private static void ExtractRunToServerBundle(AggregatableRun run, MockAggregatorPresenter mockAggregator, string bundleName, HashSet<string> existingNames)
        {
            // The owner flow is taken from the first run node's parent and is used both for the
            // extraction and for logging.
            var ownerFlow = (AbstractFlow)run.Nodes[0].Parent;

            try
            {
                ExtractRunToServerBundleCore(run, ownerFlow, mockAggregator, bundleName, existingNames);
            }
            catch (Exception ex)
            {
                // The exception is only logged. On divergent runs the core method has already
                // rolled back its scaffolding when the failure came from preparation or from a
                // missing extracted action.
                ownerFlow.GetGeneralLogger().LogException(ex);
            }
        }

        private static void ExtractRunToServerBundleCore(AggregatableRun run, AbstractFlow flow, MockAggregatorPresenter mockAggregator, string bundleName, HashSet<string> existingNames)
        {
            // A run is divergent when it has branch targets to relocate or terminals to merge, and
            // only then is undoable scaffolding built.
            var isDivergent = run.RelocatedTargets.Count > 0 || run.MergeableTerminals.Count > 0;
            var divergentPreparation = isDivergent ? new DivergentExtractionPreparation() : null;
            // Outputs are captured before extraction while all run nodes are still in the flow, so
            // references from outside the run can be told apart from references inside it.
            var capturedOutputs = CaptureRunNodeOutputs(run);

            var nodesToExtract = (IReadOnlyList<AbstractNode>)run.Nodes;
            if (isDivergent)
            {
                try
                {
                    // Returns the run nodes plus one marker Assign per relocated target, so the
                    // markers are extracted into the bundle together with the run.
                    nodesToExtract = PrepareDivergentRunForExtraction(run, flow, divergentPreparation);
                }
                catch
                {
                    // Undoes partial scaffolding, then rethrows so the outer method logs the
                    // failure.
                    divergentPreparation.Rollback();
                    throw;
                }
            }

            // The predicate argument marks local variables flagged with the "#DeleteAfter"
            // description.
            var extractResult = ExtractToActionCommand.Execute(nodesToExtract.Cast<AbstractObject>(), mockAggregator, true, IsMarkedForDeletionTempLocal);
            var extractedAction = extractResult?.Objects?.OfType<UserAction>().FirstOrDefault();

            if (extractedAction == null)
            {
                divergentPreparation?.Rollback();
                throw new InvalidOperationException($"ExtractToActionCommand.Execute did not return a UserAction for bundle '{bundleName}'.");
            }

            // Removes only the generated comment whose text contains both phrases, ignoring case;
            // other comments in the bundle stay.
            extractedAction.Nodes.OfType<Comment>()
                .Where(comment => comment.Text.ContainsIgnoreCase("This Action was automatically generated") && comment.Text.ContainsIgnoreCase("'Extract To Action'"))
                .ToList()
                .ForEach(comment => comment.Delete());

            var uiExposedFolder = CreateUiExposedServerActionWrappers.GetOrCreateUiExposedFolder(run.OwnerESpace);
            extractedAction.Folder = uiExposedFolder;

            // The unique name is checked against existingNames, which is shared by every run in
            // this call.
            var wrapperName = CreateUiExposedServerActionWrappers.BuildUniqueWrapperName(bundleName, existingNames);
            extractedAction.SetName(wrapperName);

            if (isDivergent)
            {
                // Must run before RelinkExternalNodeOutputs: routing locates the bundle call and
                // the link toward the pivot target, and the relinker also uses that call as the
                // caller.
                ReconstructClientSideRouting(flow, extractedAction, run, divergentPreparation);
            }

            RelinkExternalNodeOutputs(extractedAction, flow, capturedOutputs);
        }

        /// <summary>
        /// Mergeable terminals get an anchor, and their leaf links are pointed at the run's pivot
        /// target. Relocated targets are detached behind a marker node. Every redirected link is
        /// recorded with its original target so Rollback can restore it.
        /// </summary>
        private static List<AbstractNode> PrepareDivergentRunForExtraction(AggregatableRun run, AbstractFlow flow, DivergentExtractionPreparation preparation)
        {
            var preparedNodes = new List<AbstractNode>(run.Nodes);

            foreach (var mergeable in run.MergeableTerminals)
            {
                var mergeAnchor = DivergentBranchRelocator.CreateAnchor(flow, mergeable.Target);
                preparation.Anchors.Add(mergeAnchor);
                preparation.MergedTerminals.Add(mergeable.Target);

                foreach (var leaf in mergeable.LeafNodes)
                {
                    // Single throws unless each leaf has exactly one link to the target; the
                    // exception reaches the catch in the core method, which rolls back.
                    var leafLink = leaf.Links.Single(link => ReferenceEquals(link.TargetNode, mergeable.Target));
                    preparation.RedirectedLeafLinks.Add((leafLink, mergeable.Target));
                    leafLink.TargetNode = run.PivotTarget;
                }
            }

            for (var i = 0; i < run.RelocatedTargets.Count; i++)
            {
                var relocated = run.RelocatedTargets[i];

                var incomingLinks = relocated.LeafNodes
                    .Select(leaf => leaf.Links.Single(link => ReferenceEquals(link.TargetNode, relocated.Target)))
                    .ToList();

                incomingLinks.ForEach(link => preparation.RedirectedLeafLinks.Add((link, relocated.Target)));

                // The index i becomes part of the label, for example "Set relocation flag (0)".
                // ResolveRelocations rebuilds the same label to find this marker in the bundle.
                var markerLabel = $"{RelocationMarkerLabel} ({i})";
                var marker = DivergentBranchRelocator.Detach(incomingLinks, relocated.Target, run.PivotTarget, flow, markerLabel, out var anchor);
                // Keyed by the original target, so ResolveRelocations can pair each target with
                // its anchor after extraction.
                preparation.RelocationAnchors[relocated.Target] = anchor;
                preparation.Markers.Add(marker);
                preparedNodes.Add(marker);
            }

            return preparedNodes;
        }

        /// <summary>
        /// Reattaches each relocated target behind the bundle call as a chain of If nodes. It
        /// starts from the link that leads from the call to the pivot target, and each next If is
        /// hung on the previous If's false link. Merge anchors and merged terminals are deleted
        /// afterward.
        /// </summary>
        private static void ReconstructClientSideRouting(AbstractFlow flow, UserAction extractedAction, AggregatableRun run, DivergentExtractionPreparation preparation)
        {
            var bundleCallSite = FindBundleCaller(flow, extractedAction) ?? throw new InvalidOperationException("ServerActionRunAggregator - Could not find the bundle's call site after extraction.");
            var currentLink = FindLinkTargeting(bundleCallSite, run.PivotTarget) ?? throw new InvalidOperationException("ServerActionRunAggregator - Could not find the link reaching the run's pivot target after extraction.");
            var resolvedRelocations = ResolveRelocations(extractedAction, run, preparation);

            var bundleOutputParameterNames = new HashSet<string>(extractedAction.OutputParameters.Select(p => p.Name), StringComparer.OrdinalIgnoreCase);
            // Vertical spacing between the If nodes: the first If is placed 2660 below the call
            // site, the second 5320 below, and so on.
            var layoutStep = 2660;

            for (var i = 0; i < resolvedRelocations.Count; i++)
            {
                var relocation = resolvedRelocations[i];
                var conditionalIf = (If)DivergentBranchRelocator.Reattach(relocation.Marker, relocation.Target, relocation.Anchor, extractedAction, bundleCallSite, currentLink, bundleOutputParameterNames);
                conditionalIf.Y = bundleCallSite.Y + (layoutStep * (i + 1));
                // The next relocation is attached to this If's false branch, which makes the Ifs a
                // sequence of checks that ends on the pivot path.
                currentLink = conditionalIf.FalseLink;
            }

            // Deleted only on this success path; on failure, Rollback deletes the anchors and
            // leaves the terminals, whose links it restores.
            preparation.Anchors.ForEach(anchor => anchor.Delete());
            preparation.MergedTerminals.ForEach(terminal => terminal.Delete());
        }

        /// <summary>
        /// Matches each relocated target, by index, to its marker inside the bundle and to its
        /// anchor in the flow; throws if either is missing. SingleOrDefault also throws if two
        /// markers share a label.
        /// </summary>
        private static List<(AbstractNode Target, Assign Marker, AbstractNode Anchor)> ResolveRelocations(UserAction extractedAction, AggregatableRun run, DivergentExtractionPreparation preparation)
        {
            var resolved = new List<(AbstractNode Target, Assign Marker, AbstractNode Anchor)>();

            for (var i = 0; i < run.RelocatedTargets.Count; i++)
            {
                var target = run.RelocatedTargets[i].Target;

                var markerLabel = $"{RelocationMarkerLabel} ({i})";
                var marker = extractedAction.Nodes.OfType<Assign>().SingleOrDefault(node => node.Label == markerLabel);

                if (marker == null || !preparation.RelocationAnchors.TryGetValue(target, out var anchor))
                {
                    throw new InvalidOperationException($"ServerActionRunAggregator - Could not find the relocation marker '{markerLabel}' or its anchor after extraction.");
                }

                resolved.Add((target, marker, anchor));
            }

            return resolved;
        }

        private static ExecuteAction FindBundleCaller(AbstractFlow flow, UserAction bundle)
        {
            // Returns the first ExecuteAction in the flow that calls the bundle, or null when
            // there is none.
            return flow.Nodes.OfType<ExecuteAction>().FirstOrDefault(node => ReferenceEquals(node.Action, bundle));
        }

        /// <summary>
        /// Walks forward from start along single-successor nodes until a node has a link to target.
        /// Returns null when the walk reaches a node with no links or with several links, because
        /// from there the path is no longer a single line.
        /// </summary>
        private static AbstractLink FindLinkTargeting(AbstractNode start, AbstractNode target)
        {
            AbstractNode node = start;
            while (node != null)
            {
                var links = NodeGraph.FlowLinks(node);
                var link = links.FirstOrDefault(l => ReferenceEquals(l.TargetNode, target));
                if (link != null) return link;
                if (links.Count != 1) return null;
                node = links[0].TargetNode;
            }
            return null;
        }

        /// <summary>
        /// Walks up the scope chain, stopping before the root. The first LocalVariable owner found
        /// decides the result: true only if its description is exactly "#DeleteAfter". Owners that
        /// are not local variables are skipped.
        /// </summary>
        private static bool IsMarkedForDeletionTempLocal(ScopeEntry entry)
        {
            for (ScopeEntry current = entry; current != null && !(current is ScopeEntryRoot); current = current.Parent)
            {
                if (!(current.OwnerObject is LocalVariable variable)) continue;
                var description = variable.Description;
                return string.Equals(description, "#DeleteAfter", StringComparison.Ordinal);
            }

            return false;
        }

        /// <summary>
        /// Lists the named outputs a node exposes. ExecuteAction yields its output parameters,
        /// JSONSerialize yields "JSON" as Text, and JSONDeserialize yields "Data" with its type;
        /// any other node yields nothing.
        /// </summary>
        private static IEnumerable<(string Name, AbstractType Type)> GetNodeOutputs(AbstractNode node)
        {
            switch (node)
            {
                case ExecuteAction action:
                    foreach (var outputParameter in action.GetOutputParameters()) yield return (outputParameter.Name, outputParameter.Type);
                    yield break;
                case JSONSerialize jsonSerialize:
                    yield return ("JSON", (AbstractType)BasicTypes.GetTextType(jsonSerialize.OwnerESpace));
                    yield break;
                case JSONDeserialize jsonDeserialize:
                    yield return ("Data", jsonDeserialize.Type);
                    yield break;
            }
        }

        /// <summary>
        /// Returns one entry per output of each run node that is referenced from an expression
        /// owned by a node outside the run. Once a node qualifies, all of its outputs are captured,
        /// not only the ones used.
        /// </summary>
        private static List<CapturedNodeOutput> CaptureRunNodeOutputs(AggregatableRun run)
        {
            var captured = new List<CapturedNodeOutput>();
            var runNodes = new HashSet<AbstractNode>(run.Nodes);

            foreach (var runNode in run.Nodes)
            {
                var outputs = GetNodeOutputs(runNode).ToList();
                if (outputs.Count == 0) continue;

                // Only outputs with a literal reference outside the run are relinked server-side.
                var usedOutside = runNode.Referers.OfType<ParsedExpression>()
                    .Select(expression => expression.FindParent<AbstractNode>())
                    .Any(owner => owner != null && !runNodes.Contains(owner));

                if (!usedOutside) continue;

                foreach (var (Name, Type) in outputs)
                {
                    captured.Add(new CapturedNodeOutput(runNode.Name, Name, Type));
                }
            }

            return captured;
        }

        private static void RelinkExternalNodeOutputs(UserAction extractedAction, AbstractFlow flow, IReadOnlyList<CapturedNodeOutput> capturedOutputs)
        {
            // Nothing to relink when no run output is referenced outside the run, or when the
            // bundle call cannot be found.
            if (capturedOutputs.Count == 0) return;

            var caller = FindBundleCaller(flow, extractedAction);
            if (caller == null) return;

            new NodeOutputRelinker(extractedAction, caller).RewriteConsumersIn(flow, capturedOutputs);
        }

        private static bool IsExpressionIdentifierChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>
        /// Finds the next whole-reference match of token at or after startAt, or -1. A match must
        /// not be preceded by an identifier character or '.', nor followed by an identifier
        /// character. For token "GetUser.Name" in "MyGetUser.Name + GetUser.Name", the first hit is
        /// rejected because 'y' precedes it, and the second, at index 17, is returned.
        /// </summary>
        private static int FindReferenceToken(string text, string token, int startAt)
        {
            for (var index = text.IndexOf(token, startAt, StringComparison.Ordinal); index >= 0; index = text.IndexOf(token, index + 1, StringComparison.Ordinal))
            {
                var startsCleanly = index == 0 || (!IsExpressionIdentifierChar(text[index - 1]) && text[index - 1] != '.');
                var end = index + token.Length;
                var endsCleanly = end >= text.Length || !IsExpressionIdentifierChar(text[end]);
                if (startsCleanly && endsCleanly) return index;
            }

            return -1;
        }

        private static bool ContainsReferenceToken(string text, string token)
        {
            return FindReferenceToken(text, token, 0) >= 0;
        }

        /// <summary>
        /// Replaces every whole-reference match. The search resumes after the inserted text, so a
        /// replacement that contains the token is not matched again. For example, "A.B + A.B" with
        /// token "A.B" and replacement "C.Out_A_B" gives "C.Out_A_B + C.Out_A_B".
        /// </summary>
        private static string ReplaceReferenceToken(string text, string token, string replacement)
        {
            var result = text;
            var searchFrom = 0;
            int index;

            while ((index = FindReferenceToken(result, token, searchFrom)) >= 0)
            {
                result = result.Substring(0, index) + replacement + result.Substring(index + token.Length);
                searchFrom = index + replacement.Length;
            }

            return result;
        }

        /// <summary>
        /// Bound to one bundle and its calling node. It rewrites outside references to extracted
        /// node outputs so they read bundle output parameters from the call. Output parameters and
        /// copy Assigns are cached, so each output and each node is exposed at most once.
        /// </summary>
        private sealed class NodeOutputRelinker
        {
            private readonly UserAction bundle;
            private readonly ExecuteAction caller;
            /// <summary>
            /// Keyed by the "Node.Output" token, ignoring case, to the output parameter already
            /// created for it.
            /// </summary>
            private readonly Dictionary<string, GenericOutputParameter> exposedByToken = new Dictionary<string, GenericOutputParameter>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Keyed by node name, matched exactly, to the single Assign inside the bundle that
            /// holds every copy for that node.
            /// </summary>
            private readonly Dictionary<string, Assign> copyAssignByNode = new Dictionary<string, Assign>(StringComparer.Ordinal);
            /// <summary>
            /// Seeded with the bundle's own output parameter names and extended with each new one,
            /// so new names never clash with existing ones.
            /// </summary>
            private readonly HashSet<string> existingOutputParamNames;

            internal NodeOutputRelinker(UserAction bundle, ExecuteAction caller)
            {
                this.bundle = bundle;
                this.caller = caller;
                this.existingOutputParamNames = new HashSet<string>(bundle.OutputParameters.Select(parameter => parameter.Name), StringComparer.OrdinalIgnoreCase);
            }

            internal void RewriteConsumersIn(AbstractFlow flow, IReadOnlyList<CapturedNodeOutput> capturedOutputs)
            {
                flow.DoForSelfAndAllChildren(obj =>
                {
                    // Snapshotted because rewriting an expression may replace it among the
                    // object's parsed expressions.
                    foreach (var expression in obj.GetParsedExpressions().ToArray())
                    {
                        this.RewriteConsumerExpression(expression, capturedOutputs);
                    }
                });
            }

            private void RewriteConsumerExpression(ParsedExpression expression, IReadOnlyList<CapturedNodeOutput> capturedOutputs)
            {
                var text = expression.GetText();
                if (string.IsNullOrEmpty(text)) return;

                var rewritten = text;
                foreach (var capturedOutput in capturedOutputs)
                {
                    // For example, a captured output List of node GetOrders gives token
                    // "GetOrders.List". With the bundle call named Bundle1, the text
                    // "GetOrders.List.Length" becomes "Bundle1.Out_GetOrders_List.Length".
                    var token = $"{capturedOutput.NodeName}.{capturedOutput.OutputName}";
                    if (!ContainsReferenceToken(rewritten, token)) continue;

                    var exposed = this.ExposeOutput(capturedOutput, token);
                    // A null result means no matching node or copy point was found inside the
                    // bundle, and that reference is left as written.
                    if (exposed == null) continue;

                    rewritten = ReplaceReferenceToken(rewritten, token, $"{caller.Name}.{exposed.Name}");
                }

                // The expression is written back only when some token was replaced.
                if (rewritten != text)
                {
                    AbstractExpression.SetExpression(expression.GetParent(), expression.AssociatedProperty, rewritten);
                }
            }

            private GenericOutputParameter ExposeOutput(CapturedNodeOutput output, string token)
            {
                if (this.exposedByToken.TryGetValue(token, out var existing)) return existing;

                var copy = this.GetOrCreateCopyAssign(output.NodeName);
                if (copy == null) return null;

                // For example, node GetOrders and output List give "Out_GetOrders_List"; a unique
                // variant is generated only if that name is taken.
                var baseName = $"Out_{output.NodeName}_{output.OutputName}";
                var outputParamName = this.existingOutputParamNames.Contains(baseName)
                    ? EspaceUtils.GenerateUniqueName(baseName, this.existingOutputParamNames)
                    : baseName;

                var outputParam = new GenericOutputParameter(this.bundle, outputParamName) { Type = output.OutputType };
                this.existingOutputParamNames.Add(outputParam.Name);

                var capture = new Assignment(copy);
                capture.SetVariable(outputParam.Name);
                // Inside the bundle the extracted node keeps its name, so the original token still
                // resolves there and is copied into the new output parameter.
                capture.SetValue(token);

                this.exposedByToken[token] = outputParam;
                return outputParam;
            }

            /// <summary>
            /// Finds the extracted node in the bundle by exact name, limited to nodes that have
            /// outputs. It then places a new Assign between that node and the target of its first
            /// flow link. Returns null when the node, its link or its owning flow is missing.
            /// </summary>
            private Assign GetOrCreateCopyAssign(string nodeName)
            {
                if (this.copyAssignByNode.TryGetValue(nodeName, out var existing)) return existing;

                var server = ((AbstractFlow)this.bundle).Nodes
                    .FirstOrDefault(candidate => GetNodeOutputs(candidate).Any() && string.Equals(candidate.Name, nodeName, StringComparison.Ordinal));

                var link = server == null ? null : NodeGraph.FlowLinks(server).FirstOrDefault();
                if (server == null || link?.TargetNode == null || !(server.Parent is AbstractFlow bundleFlow)) return null;

                var copy = new Assign(bundleFlow) { Label = BundleNodeOutputLabel };
                // The copy is placed at the server node's coordinates.
                EspaceUtils.CopyNodeCoordinates(server, copy, true);

                var forward = link.TargetNode;
                link.TargetNode = copy;
                // The node's link is pointed at the copy and the copy links to the former
                // successor, so the copy runs right after the node has produced its outputs.
                copy.LinkTo(forward);

                this.copyAssignByNode[nodeName] = copy;
                return copy;
            }
        }

        /// <summary>
        /// Immutable record of one output to relink: the source node's name, the output's name and
        /// its type.
        /// </summary>
        private sealed class CapturedNodeOutput
        {
            internal CapturedNodeOutput(string nodeName, string outputName, AbstractType outputType)
            {
                this.NodeName = nodeName;
                this.OutputName = outputName;
                this.OutputType = outputType;
            }

            internal string NodeName { get; }

            internal string OutputName { get; }

            internal AbstractType OutputType { get; }
        }

        /// <summary>
        /// Book of the extra divergent-only statements so the run's whole divergent shape (every branch) can be undone.
        /// </summary>
        private sealed class DivergentExtractionPreparation
        {
            /// <summary>
            /// Deletes every throwaway artifact and returning the run to its original shape when aborting.
            /// </summary>
            internal void Rollback()
            {
                // Links are restored before the nodes are deleted, so no redirected link is left
                // pointing at a deleted marker or anchor.
                this.RedirectedLeafLinks.ForEach(entry => entry.Link.TargetNode = entry.OriginalTarget);
                this.Markers.ForEach(marker => marker.Delete());
                this.Anchors.ForEach(anchor => anchor.Delete());
                this.RelocationAnchors.Values.ToList().ForEach(anchor => anchor.Delete());
            }

            /// <summary>
            /// Anchors created for merged terminals; deleted by routing reconstruction on success,
            /// or by Rollback.
            /// </summary>
            internal List<ErrorHandler> Anchors { get; } = new List<ErrorHandler>();

            /// <summary>
            /// One marker per relocated target; these are also added to the extracted node list.
            /// </summary>
            internal List<Assign> Markers { get; } = new List<Assign>();

            /// <summary>
            /// Each redirected leaf link paired with the node it pointed at before preparation,
            /// used only by Rollback.
            /// </summary>
            internal List<(AbstractLink Link, AbstractNode OriginalTarget)> RedirectedLeafLinks { get; } = new List<(AbstractLink Link, AbstractNode OriginalTarget)>();

            /// <summary>
            /// Anchor returned by Detach for each relocated target, keyed by that target;
            /// ResolveRelocations reads it and Rollback deletes every value.
            /// </summary>
            internal Dictionary<AbstractNode, AbstractNode> RelocationAnchors { get; } = new Dictionary<AbstractNode, AbstractNode>();

            /// <summary>
            /// Terminals whose leaves were redirected to the pivot target; deleted only after
            /// successful routing reconstruction.
            /// </summary>
            internal List<AbstractNode> MergedTerminals { get; } = new List<AbstractNode>();
        }
    }
}
