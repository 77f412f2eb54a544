/*
 * Rewrites client-side calls to server actions in a reactive eSpace so that each call goes through
 * a generated wrapper server action kept in one dedicated server-actions folder. Execute runs the
 * pass as one named command. CreateAndReplaceUiExposedWrappers first indexes the wrappers already
 * in the folder by original-action key plus a fingerprint of baked arguments. It then walks the
 * eSpace client actions and the client actions of screens and blocks, and for each matching
 * execute-action node it reuses or creates a wrapper and retargets the node. Constant arguments,
 * and mixed expressions of Site properties and simple variables, are baked into the wrapper's
 * inner call, while the variables lifted out of them become new wrapper inputs. The wrapper cache
 * and the case-insensitive set of used action names are shared by every call in one run, and
 * afterwards the folder is selected and expanded in the eSpace tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using WebFlow = ServiceStudio.Model.NRFlows.WebFlow;
using WebScreen = ServiceStudio.Model.NRNodes.WebScreen;
using WebBlock = ServiceStudio.Model.NRNodes.WebBlock;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds no state between runs; the wrapper cache and the used-name set are built per run in
    /// CreateAndReplaceUiExposedWrappers and passed down to every call that needs them.
    /// </summary>
    public static class CreateUiExposedServerActionWrappers
    {
        /// <summary>
        /// Wrappers are recognised by living in a server-actions folder of this name, both when the
        /// folder is looked up and when existing wrappers are collected, so renaming it would make
        /// earlier wrappers invisible to later runs.
        /// </summary>
        internal const string ExposedFolderName = "ExposedToClientSide";
        private const string CommandDescription = "Create exposed action wrappers";

        /// <summary>
        /// Appended to the original action name to form the wrapper name within the
        /// MaxIdentifierNameLength budget; for example an original named GetOrders yields
        /// GetOrdersSrv.
        /// </summary>
        internal const string WrapperNameSuffix = "Srv";
        /// <summary>
        /// Upper bound on generated wrapper names; BuildUniqueWrapperName trims the base so that
        /// base plus suffix fits, and EnsureUniqueUserActionName trims again before checking
        /// uniqueness.
        /// </summary>
        private const int MaxIdentifierNameLength = 50;
        /// <summary>
        /// Describes one variable lifted out of a partially baked argument: it becomes a mandatory
        /// wrapper input of the same name, and the call site passes the variable itself, which is
        /// why ValueText is the variable name rather than a value.
        /// </summary>
        private sealed class WrapperExtraInput
        {
            public WrapperExtraInput(AbstractVariable variable)
            {
                Variable = variable;
            }

            public AbstractVariable Variable { get; }
            public string Name => Variable.Name;
            public string ValueText => Variable.Name;
        }

        /// <summary>
        /// Runs the whole pass as one command under CommandDescription. The two steps are wrapped
        /// separately, so a failure while creating wrappers is handled silently and the selection
        /// step still runs; in that case uiExposedFolder stays null and the selection step returns
        /// at once.
        /// </summary>
        public static void Execute(IAggregatorPresenter target, ESpace eSpace)
        {
            Command.Execute(
                target.GetPresenterContext(),
                CommandDescription,
                () =>
                {
                    ModelFolder uiExposedFolder = null;

                    Safe.Action(() =>
                    {
                        uiExposedFolder = CreateAndReplaceUiExposedWrappers(eSpace);
                    })
                        .ExecuteWithSilentErrorHandling("CreateUiExposedServerActionWrappers - Failed to create wrapper actions");

                    Safe.Action(() =>
                    {
                        TrySelectAndExpandUiExposedFolder(target, uiExposedFolder);
                    })
                        .ExecuteWithSilentErrorHandling("CreateUiExposedServerActionWrappers - Failed to select ui-exposed folder");
                });
        }

        /// <summary>
        /// Returns null without touching the model unless the eSpace is reactive. Otherwise it
        /// ensures the folder exists, seeds the wrapper cache from earlier runs, and processes
        /// eSpace-level client actions first and then the client actions of screens and blocks in
        /// each web flow, so a wrapper created for one call site is reused by later ones with the
        /// same key.
        /// </summary>
        private static ModelFolder CreateAndReplaceUiExposedWrappers(ESpace eSpace)
        {
            if (eSpace?.IsReactiveEspace != true)
            {
                return null;
            }

            var uiExposedFolder = GetOrCreateUiExposedFolder(eSpace);
            var wrapperByOriginalKey = BuildExistingWrapperCache(eSpace, uiExposedFolder);
            // Case-insensitive, so a new wrapper name that differs from an existing action only by
            // case is treated as taken; EnsureUniqueUserActionName adds each name it hands out,
            // keeping later wrappers in the same run distinct.
            var existingUserActionNames = new HashSet<string>(eSpace.UserActions.Select(a => a.Name), StringComparer.OrdinalIgnoreCase);

            // Snapshot taken before the loop because the loop body creates user actions and
            // retargets nodes in the model.
            var clientActionFlows = eSpace.ClientActionFlows.ToArray();
            foreach (var clientFlow in clientActionFlows)
            {
                if (clientFlow == null || clientFlow.IsZombie)
                {
                    continue;
                }

                ReplaceExecuteServerActionNodes(eSpace, clientFlow, uiExposedFolder, wrapperByOriginalKey, existingUserActionNames);
            }

            // A null web-flow collection is treated as empty.
            var nrFlows = (eSpace.NRWebFlows)?.ToArray() ?? Array.Empty<WebFlow>();
            foreach (var nrFlow in nrFlows)
            {
                if (nrFlow == null || nrFlow.IsZombie)
                {
                    continue;
                }

                // Only screens and blocks directly under the flow are visited; both are handled
                // through their common base so that their client actions share one loop.
                var contentNodes = nrFlow.GetDirectChildrenOfType<WebScreen>().Cast<AbstractWebInteractiveContentNode>()
                    .Concat(nrFlow.GetDirectChildrenOfType<WebBlock>().Cast<AbstractWebInteractiveContentNode>());

                foreach (var contentNode in contentNodes)
                {
                    if (contentNode == null || contentNode.IsZombie)
                    {
                        continue;
                    }

                    var clientActions = contentNode.ClientActions.ToArray();
                    foreach (var clientFlow in clientActions)
                    {
                        // Client actions of screens and blocks that are not inside the client side
                        // are left as they are.
                        if (clientFlow == null || clientFlow.IsZombie || !clientFlow.IsInsideClientSide)
                        {
                            continue;
                        }

                        ReplaceExecuteServerActionNodes(eSpace, clientFlow, uiExposedFolder, wrapperByOriginalKey, existingUserActionNames);
                    }
                }
            }

            return uiExposedFolder;
        }

        /// <summary>
        /// Best-effort UI step. It returns quietly when there is no presenter or folder, when the
        /// folder was deleted, when no eSpace tree is selected, when the folder is not shown in
        /// that tree, or when the tree has no node for it; only past all of these does it select
        /// the folder, expand it one level and highlight it.
        /// </summary>
        private static void TrySelectAndExpandUiExposedFolder(IAggregatorPresenter aggregator, ModelFolder uiExposedFolder)
        {
            if (aggregator == null || uiExposedFolder == null || uiExposedFolder.IsZombie)
            {
                return;
            }

            aggregator.EnsureESpaceTreeTabIsSelected(uiExposedFolder);

            if (!(aggregator.GetSelectedESpaceTreePresenter() is IESpaceTreePresenter tree)
                || !tree.IsShown(uiExposedFolder))
            {
                return;
            }

            var node = tree.GetNode(uiExposedFolder, true);
            if (node == null)
            {
                return;
            }

            tree.Selection = new ICommandTarget[] { uiExposedFolder };
            tree.ExpandNode(node, expandDescendants: false);
            tree.ActivateAndBlink();
        }

        /// <summary>
        /// Processes every execute-action node under one client flow. Nodes with no target, targets
        /// that cannot be called as server actions from the client side, and calls that already
        /// target a wrapper in the exposed folder are left alone, so running the command again does
        /// not wrap a wrapper.
        /// </summary>
        private static void ReplaceExecuteServerActionNodes(
            ESpace eSpace,
            AbstractFlow clientFlow,
            ModelFolder uiExposedFolder,
            Dictionary<(ObjectKey OriginalActionKey, string LiteralsFingerprint), UserAction> wrapperByOriginalKey,
            HashSet<string> existingUserActionNames)

        {
            var executeActions = GetAllExecuteActionNodes(clientFlow);
            foreach (var executeAction in executeActions)
            {
                if (executeAction == null || executeAction.IsZombie)
                {
                    continue;
                }

                var originalAction = executeAction.Action;
                if (originalAction == null || !originalAction.IsIServerExecuteActionClientSideTarget())
                {
                    continue;
                }

                if (executeAction.Action is UserAction originalUserAction && IsInUiExposedFolder(originalUserAction, uiExposedFolder))
                {
                    continue;
                }

                // Capture constant arguments and decide which variables still need to be
                // exposed as wrapper parameters.
                var (bakedArguments, extraInputs) = BuildArgumentBakingPlan(executeAction);

                // The cache key pairs the original action's key with the fingerprint of what gets
                // baked. Calls to the same action with different constant arguments therefore get
                // different wrappers, while calls with identical baked text share one. A cached
                // wrapper that has since been deleted is replaced, and its cache entry is
                // overwritten.
                var originalActionKey = (originalAction.AsAbstractObject.Key, LiteralsFingerprint: ComputeLiteralFingerprint(bakedArguments));
                if (!wrapperByOriginalKey.TryGetValue(originalActionKey, out var wrapperAction)
                    || wrapperAction.IsZombie)
                {
                    wrapperAction = CreateWrapperServerAction(
                        eSpace,
                        executeAction.Action,
                        originalAction,
                        uiExposedFolder,
                        existingUserActionNames,
                        bakedArguments,
                        extraInputs);

                    wrapperByOriginalKey[originalActionKey] = wrapperAction;
                }

                // Retargeting happens for both reused and new wrappers; extraInputs comes from
                // this call site's plan, so the lifted inputs are bound to the variables visible
                // in this flow.
                ReplaceExecuteActionTargetPreservingArguments(executeAction, wrapperAction, extraInputs);
            }
        }

        /// <summary>
        /// Collects the flow itself and all its descendants into a list before any of them are
        /// changed, so retargeting nodes later does not disturb the traversal.
        /// </summary>
        private static IEnumerable<ExecuteAction> GetAllExecuteActionNodes(AbstractFlow flow)
        {
            var executeActions = new List<ExecuteAction>();

            flow.DoForSelfAndAllChildren(obj =>
            {
                if (obj is ExecuteAction executeAction)
                {
                    executeActions.Add(executeAction);
                }
            });

            return executeActions;
        }

        /// <summary>
        /// Swaps the call target while keeping what the call site passed. Values are read before
        /// the swap, the target is changed, and the node name is restored if the swap renamed it.
        /// Values are then written back to arguments with the same display name, lifted variables
        /// are bound, and leftover arguments marked unused are deleted. Baked parameters have no
        /// wrapper input, so their captured text is not written back anywhere.
        /// </summary>
        private static void ReplaceExecuteActionTargetPreservingArguments(
            ExecuteAction executeAction,
            UserAction wrapperAction,
            IReadOnlyList<WrapperExtraInput> extraInputs)
        {
            var originalName = executeAction.Name;
            // Capture argument values by display name so a parameter-order mismatch between
            // the original action and the regenerated wrapper cannot misalign the call.
            var argumentTextsByParameterName = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var argument in executeAction.Arguments.OfType<Argument>())
            {
                // Arguments without a display name, and list or record literals, are not captured
                // as text, so the loop below does not write them back.
                if (string.IsNullOrEmpty(argument.DisplayName) || argument.Value is ListLiteralExpression
                        || argument.Value is RecordLiteralExpression)
                {
                    continue;
                }

                argumentTextsByParameterName[argument.DisplayName] = argument.Value?.GetText();
            }

            executeAction.Action = wrapperAction;

            // The name is restored only when the old one was not blank and the assignment above
            // changed it.
            if (!string.IsNullOrWhiteSpace(originalName) && !string.Equals(executeAction.Name, originalName, StringComparison.Ordinal))
            {
                executeAction.SetName(originalName);
            }

            foreach (var argument in executeAction.Arguments.OfType<Argument>())
            {
                // Blank captured texts are not written, so an optional argument that was empty
                // before stays untouched.
                if (!string.IsNullOrEmpty(argument.DisplayName)
                        && argumentTextsByParameterName.TryGetValue(argument.DisplayName, out var valueText)
                        && !string.IsNullOrWhiteSpace(valueText))
                {
                    argument.SetValue(valueText);
                }
            }

            // Pass each lifted variable to the wrapper input of the same name.
            foreach (var extra in extraInputs)
            {
                // Example: a baked argument Site.Prefix + UserName produces an extra input
                // UserName, and the call site's UserName argument is set to the text UserName,
                // which passes its own variable. If the wrapper call has no argument of that name,
                // nothing is set.
                var copiedArgument = executeAction.Arguments.OfType<Argument>()
                    .FirstOrDefault(arg => string.Equals(arg.DisplayName, extra.Name, StringComparison.Ordinal));

                copiedArgument?.SetValue(extra.ValueText);
            }

            // The unused arguments are copied to an array before deletion so that the argument
            // collection is not modified while it is being enumerated.
            var unusedArguments = executeAction.Arguments
                .OfType<Argument>()
                .Where(argument => argument.IsUnused)
                .ToArray();

            foreach (var unusedArgument in unusedArguments)
            {
                unusedArgument.Delete();
            }
        }

        /// <summary>
        /// Looks up the folder by tree section and exact name and creates it in the ServerActions
        /// section when it is absent, so repeated runs reuse one folder.
        /// </summary>
        internal static ModelFolder GetOrCreateUiExposedFolder(ESpace eSpace)
        {
            var folder = eSpace.Folders.FirstOrDefault(f => f.ESpaceTreeFolder == ESpaceTreeFolder.ServerActions && f.Name == ExposedFolderName);
            if (folder != null)
            {
                return folder;
            }

            return new ModelFolder(eSpace, ExposedFolderName, ESpaceTreeFolder.ServerActions);
        }

        /// <summary>
        /// Indexes wrappers left by earlier runs so they can be reused. A folder action is skipped
        /// when its first node after Start is not an execute action with a target, or when its
        /// inputs and outputs no longer line up with the original action once baked parameters are
        /// excluded; a wrapper whose original changed signature is thus not reused, and a new one
        /// is created. When two wrappers yield the same key, the later one in eSpace.UserActions
        /// order wins.
        /// </summary>
        private static Dictionary<(ObjectKey OriginalActionKey, string LiteralsFingerprint), UserAction> BuildExistingWrapperCache(ESpace eSpace, ModelFolder uiExposedFolder)
        {
            var cache = new Dictionary<(ObjectKey OriginalActionKey, string LiteralsFingerprint), UserAction>();

            var existingWrappers = eSpace.UserActions
                .Where(action => IsInUiExposedFolder(action, uiExposedFolder))
                .ToArray();

            foreach (var wrapperAction in existingWrappers)
            {
                if (!TryGetWrapperOriginalAction(wrapperAction, out var originalTarget, out var originalAction, out var internalExecuteAction))
                {
                    continue;
                }

                // Wrapper input names are compared with exact case; any original parameter not
                // among them is treated as baked, and its value is recovered only if the inner
                // call passes it a constant.
                var wrapperInputNames = new HashSet<string>(wrapperAction.InputParameters.Select(p => p.Name), StringComparer.Ordinal);
                // Baked arguments map original parameter names to their captured expression text.
                var bakedArguments = CollectBakedArguments(internalExecuteAction, paramName => !wrapperInputNames.Contains(paramName));

                if (!ActionSignaturesMatch(originalAction, wrapperAction, bakedArguments.Keys))
                {
                    continue;
                }

                cache[(originalTarget.AsAbstractObject.Key, LiteralsFingerprint: ComputeLiteralFingerprint(bakedArguments))] = wrapperAction;
            }

            return cache;
        }

        /// <summary>
        /// Reads the layout written by CreateWrapperServerAction, where Start links straight to the
        /// inner execute action. All outputs are null when it returns false, and SingleOrDefault
        /// throws if the action has more than one Start node.
        /// </summary>
        private static bool TryGetWrapperOriginalAction(
            UserAction wrapperAction,
            out IExecuteActionTarget originalTarget,
            out IAction originalAction,
            out ExecuteAction internalExecuteAction)
        {
            originalTarget = null;
            originalAction = null;
            internalExecuteAction = null;

            var start = wrapperAction.Nodes.OfType<Start>().SingleOrDefault();
            var targetNode = start?.Links.FirstOrDefault()?.TargetNode;

            if (!(targetNode is ExecuteAction executeAction) || executeAction.Action == null)
            {
                return false;
            }

            var actionTarget = executeAction.Action;
            var action = actionTarget;

            if (action == null)
            {
                return false;
            }

            originalTarget = executeAction.Action;
            originalAction = action;
            internalExecuteAction = executeAction;
            return true;
        }

        /// <summary>
        /// Compares inputs and outputs position by position, so reordering counts as a mismatch.
        /// Inputs must agree on name, type key and mandatory flag, and outputs on name and type
        /// key. A null list of baked names is treated as empty. Example: original inputs (Id,
        /// Filter, Page) with Page baked are compared as (Id, Filter) against wrapper inputs (Id,
        /// Filter).
        /// </summary>
        private static bool ActionSignaturesMatch(IAction original, UserAction wrapper, IEnumerable<string> bakedParameterNames)
        {
            if (original == null || wrapper == null)
            {
                return false;
            }

            // Parameters baked into the wrapper are not among its inputs, so they are
            // excluded from the comparison.
            var bakedNames = new HashSet<string>(bakedParameterNames ?? Enumerable.Empty<string>(), StringComparer.Ordinal);

            var originalInputs = original.InputParameters
                .Where(p => !bakedNames.Contains(p.Name))
                .ToArray();
            var wrapperInputs = wrapper.InputParameters.ToArray();
            if (originalInputs.Length != wrapperInputs.Length)
            {
                return false;
            }

            for (var i = 0; i < originalInputs.Length; i++)
            {
                if (!string.Equals(originalInputs[i].Name, wrapperInputs[i].Name, StringComparison.Ordinal))
                {
                    return false;
                }

                if (originalInputs[i].VariableType?.Key != wrapperInputs[i].VariableType?.Key)
                {
                    return false;
                }

                if (originalInputs[i].IsMandatory != wrapperInputs[i].IsMandatory)
                {
                    return false;
                }
            }

            var originalOutputs = original.OutputParameters.ToArray();
            var wrapperOutputs = wrapper.OutputParameters.ToArray();
            if (originalOutputs.Length != wrapperOutputs.Length)
            {
                return false;
            }

            for (var i = 0; i < originalOutputs.Length; i++)
            {
                if (!string.Equals(originalOutputs[i].Name, wrapperOutputs[i].Name, StringComparison.Ordinal))
                {
                    return false;
                }

                if (originalOutputs[i].VariableType?.Key != wrapperOutputs[i].VariableType?.Key)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Membership is decided by folder section and name, not by folder identity, so any
        /// server-actions folder with the exposed name counts.
        /// </summary>
        private static bool IsInUiExposedFolder(UserAction action, ModelFolder uiExposedFolder)
        {
            if (action?.Folder == null || uiExposedFolder == null)
            {
                return false;
            }

            return action.Folder.ESpaceTreeFolder == ESpaceTreeFolder.ServerActions
                   && string.Equals(action.Folder.Name, uiExposedFolder.Name, StringComparison.Ordinal);
        }

        /// <summary>
        /// Builds a new wrapper. It picks a unique name, copies IsFunction, removes the default
        /// Start link, clones the non-baked inputs, appends lifted variables as inputs and clones
        /// the outputs. It then adds one inner call to the original target and chains Start, the
        /// call, an optional output assignment and the final node.
        /// </summary>
        private static UserAction CreateWrapperServerAction(
            ESpace eSpace,
            IExecuteActionTarget originalTarget,
            IAction originalAction,
            ModelFolder uiExposedFolder,
            HashSet<string> existingUserActionNames,
            IReadOnlyDictionary<string, string> bakedArguments,
            IReadOnlyList<WrapperExtraInput> extraInputs)

        {
            var wrapperName = BuildUniqueWrapperName(originalAction.AsAbstractObject.Name, existingUserActionNames);

            var wrapper = new UserAction(eSpace, wrapperName)
            {
                Folder = uiExposedFolder,
                IsFunction = originalAction.IsFunction
            };

            wrapper.CreateStandardNodes();

            var start = wrapper.Nodes.OfType<Start>().First();
            // CreateStandardNodes is expected to leave exactly one link from Start, and Single
            // throws otherwise; that link's target is kept as the final node before the link is
            // deleted.
            var end = start.Links.Single().TargetNode;

            start.Links.ToArray().Apply(link => link.Delete());

            // Order matters: AddExtraInputParameters checks names against this cloned list, so a
            // lifted variable whose name matches a kept input is not added twice.
            var inputParameters = CloneInputParameters(originalAction, wrapper, bakedArguments);
            AddExtraInputParameters(wrapper, inputParameters, extraInputs);
            var outputParameters = CloneOutputParameters(originalAction, wrapper);

            // The inner node is named after the original action, and the output assignments below
            // build their values from this node's name.
            var executeAction = new ExecuteAction(wrapper, originalAction.AsAbstractObject.Name)
            {
                Action = originalTarget
            };

            var baked = bakedArguments ?? new Dictionary<string, string>(StringComparer.Ordinal);
            // Baked arguments get their captured expression text; the remaining ones are
            // assigned the wrapper input of the same name.
            foreach (var argument in executeAction.Arguments.OfType<Argument>())
            {
                // A non-empty baked value wins. An empty baked value, from an unset optional
                // parameter, is skipped here, and because that parameter was also excluded from
                // the wrapper inputs the argument is left unset. Example: Page baked as 10 gets
                // 10, while Id, not baked, gets the text Id, naming the wrapper input.
                var paramName = argument.Parameter?.Name;
                if (string.IsNullOrEmpty(paramName))
                {
                    continue;
                }

                if (baked.TryGetValue(paramName, out var bakedValue)
                    && !string.IsNullOrEmpty(bakedValue))
                {
                    argument.SetValue(bakedValue);
                    continue;
                }

                if (inputParameters.Any(p => string.Equals(p.Name, paramName, StringComparison.Ordinal)))
                {
                    argument.SetValue(paramName);
                }
            }

            // Nodes are stacked at one X with equal vertical spacing: Start at Y 800 and the call
            // at 3460, then either the assignment at 6120 and the final node at 8780, or the final
            // node at 6120 when there are no outputs.
            const int nodeOffset = 2660;

            start.X = 3196;
            start.Y = 800;

            executeAction.X = start.X;
            executeAction.Y = start.Y + nodeOffset;

            end.X = 3196;

            // With outputs, each wrapper output is assigned from the inner call's output of the
            // same name; for example, Result gets GetOrders.Result when the inner node is named
            // GetOrders.
            if (outputParameters.Count > 0)
            {
                var assign = new Assign(wrapper)
                {
                    Label = "SetOutputs"
                };

                assign.X = start.X;
                assign.Y = executeAction.Y + nodeOffset;

                end.Y = assign.Y + nodeOffset;

                start.LinkTo(executeAction);
                executeAction.LinkTo(assign);
                assign.LinkTo(end);

                foreach (var outputParameter in outputParameters)
                {
                    var assignment = new Assignment(assign);
                    assignment.SetVariable(outputParameter.Name);
                    assignment.SetValue($"{executeAction.Name}.{outputParameter.Name}");
                }
            }
            else
            {
                end.Y = executeAction.Y + nodeOffset;
                start.LinkTo(executeAction);
                executeAction.LinkTo(end);
            }

            return wrapper;
        }

        /// <summary>
        /// Clones every input not present in bakedArguments, copying type, mandatory flag,
        /// description and any non-blank default value. An empty baked value still excludes its
        /// parameter, because only key presence is checked.
        /// </summary>
        private static List<GenericInputParameter> CloneInputParameters(IAction source, UserAction wrapperAction, IReadOnlyDictionary<string, string> bakedArguments)
        {
            var clonedParameters = new List<GenericInputParameter>();

            // Exclude parameters that were baked into the wrapper.
            foreach (var original in source.InputParameters)
            {
                if (bakedArguments != null && bakedArguments.ContainsKey(original.Name))
                {
                    continue;
                }

                var cloned = new GenericInputParameter(wrapperAction, original.Name)
                {
                    Type = original.VariableType,
                    IsMandatory = original.IsMandatory,
                    Description = (original as IObjectWithDescription)?.CompleteDescription
                };

                if (original is IObjectWithDefaultValue defaultValueProvider && cloned is IObjectWithDefaultValue wrapperDefaultValueProvider)
                {
                    var defaultValueText = defaultValueProvider.DefaultValue?.GetText();
                    if (!string.IsNullOrWhiteSpace(defaultValueText))
                    {
                        wrapperDefaultValueProvider.SetDefaultValue(defaultValueText);
                    }
                }

                clonedParameters.Add(cloned);
            }

            return clonedParameters;
        }

        /// <summary>
        /// Clones every output with its type, description and, when both sides support it, a
        /// non-blank default value; outputs are never baked.
        /// </summary>
        private static List<GenericOutputParameter> CloneOutputParameters(IAction source, UserAction wrapperAction)
        {
            var clonedParameters = new List<GenericOutputParameter>();

            foreach (var original in source.OutputParameters)
            {
                var cloned = new GenericOutputParameter(wrapperAction, original.Name)
                {
                    Type = original.VariableType,
                    Description = (original as IObjectWithDescription)?.CompleteDescription
                };

                if (original is IObjectWithDefaultValue defaultValueProvider && cloned is IObjectWithDefaultValue wrapperDefaultValueProvider)
                {
                    var defaultValueText = defaultValueProvider.DefaultValue?.GetText();
                    if (!string.IsNullOrWhiteSpace(defaultValueText))
                    {
                        wrapperDefaultValueProvider.SetDefaultValue(defaultValueText);
                    }
                }

                clonedParameters.Add(cloned);
            }

            return clonedParameters;
        }

        /// <summary>
        /// Builds the baking plan for one execute-action call:
        /// <list type="bullet">
        /// <item><c>Baked</c> — constant arguments, and arguments that mix constants and Site
        /// properties with simple variables, keyed by parameter name with their expression text.</item>
        /// <item><c>Extras</c> — the simple variables of the mixed arguments, which become
        /// wrapper inputs.</item>
        /// </list>
        /// </summary>
        private static (Dictionary<string, string> Baked, List<WrapperExtraInput> Extras) BuildArgumentBakingPlan(
            ExecuteAction executeAction)
        {
            var baked = new Dictionary<string, string>(StringComparer.Ordinal);
            var extras = new List<WrapperExtraInput>();

            if (executeAction == null)
            {
                return (baked, extras);
            }

            // Needed for the Site property lookups done by both the constant check and the partial
            // check.
            var eSpace = executeAction.OwnerESpace;

            // Parameter names of the original action; a lifted variable may not share its
            // name with any parameter other than the one being baked.
            var originalParameterNames = new HashSet<string>(
                executeAction.Arguments.OfType<Argument>()
                    .Select(a => a.Parameter?.Name)
                    .Where(n => !string.IsNullOrEmpty(n)),
                StringComparer.Ordinal);
            var takenExtraNames = new HashSet<string>(StringComparer.Ordinal);

            // Example: for a call with Page = 10, Label = Site.Prefix + UserName and Id = LocalId,
            // the plan bakes Page as 10 and Label as its full text, lifts UserName as an extra,
            // and leaves Id as an ordinary pass-through input.
            foreach (var argument in executeAction.Arguments.OfType<Argument>())
            {
                var paramName = argument.Parameter?.Name;
                if (string.IsNullOrEmpty(paramName))
                {
                    continue;
                }

                // Fully constant arguments are settled here; the partial path below only sees
                // arguments that failed the constant test.
                if (TryGetConstantArgumentText(argument, eSpace, out var literalText))
                {
                    baked[paramName] = literalText;
                    continue;
                }

                // Partially constant: bake the expression and lift its variables into
                // wrapper inputs.
                if (!TryGetPartialBakingComponents(argument, eSpace, out var templateText, out var variables))
                {
                    continue;
                }

                // Rejects the argument when a lifted variable would share its name with another
                // parameter of the original action, because that parameter stays a wrapper input
                // of that name. Example: for Label = Site.Prefix + Id, where Id is also a
                // parameter, Label is neither baked nor lifted; a variable named Label itself is
                // allowed because Label is baked away.
                if (variables.Any(v => originalParameterNames.Contains(v.Name) && !string.Equals(v.Name, paramName, StringComparison.Ordinal)))
                {
                    continue;
                }

                baked[paramName] = templateText;

                foreach (var variable in variables)
                {
                    // First lifted argument claiming a variable turns it into a wrapper
                    // input; later arguments referencing the same name share that input.
                    if (takenExtraNames.Add(variable.Name))
                    {
                        extras.Add(new WrapperExtraInput(variable));
                    }
                }
            }

            return (baked, extras);
        }

        /// <summary>
        /// Adds each lifted variable as a mandatory input parameter on the wrapper,
        /// skipping any whose name already exists.
        /// </summary>
        private static void AddExtraInputParameters(
            UserAction wrapperAction,
            List<GenericInputParameter> wrapperInputs,
            IReadOnlyList<WrapperExtraInput> extraInputs)

        {
            foreach (var extra in extraInputs)
            {
                if (wrapperInputs.Any(p => string.Equals(p.Name, extra.Name, StringComparison.Ordinal)))
                {
                    continue;
                }

                // The type comes from the lifted variable; the input is mandatory, and call sites
                // fill it with their variable of the same name.
                var input = new GenericInputParameter(wrapperAction, extra.Name)
                {
                    Type = extra.Variable.VariableType,
                    IsMandatory = true
                };

                wrapperInputs.Add(input);
            }
        }

        /// <summary>
        /// Decomposes a mixed expression into its text plus every simple user variable it
        /// references (only GetUserId calls, no compound attributes, no session state).
        /// Returns true only when the expression references a Site property and at least
        /// one variable.
        /// </summary>
        private static bool TryGetPartialBakingComponents(
            Argument argument,
            ESpace eSpace,
            out string fullText,
            out List<AbstractVariable> variables)

        {
            fullText = null;
            // The variables list starts empty so callers can read it even on failure; duplicates
            // are kept here and removed by name later in BuildArgumentBakingPlan.
            variables = new List<AbstractVariable>();

            if (!(argument.Value is ParsedExpression parsedExpression)
                || parsedExpression.RootExpressionElement == null)
            {
                return false;
            }

            var gatheredVariables = new List<AbstractVariable>();
            var referencesSiteProperty = false;

            if (!TryDecomposeIntoConstantsAndSimpleVariables(
                    parsedExpression.RootExpressionElement,
                    eSpace,
                    gatheredVariables,
                    ref referencesSiteProperty))
            {
                return false;
            }

            if (!referencesSiteProperty || gatheredVariables.Count == 0)
            {
                return false;
            }

            fullText = parsedExpression.GetText();
            variables = gatheredVariables;
            return !string.IsNullOrEmpty(fullText);
        }

        /// <summary>
        /// Recursive check used by the partial path. It accepts literals, unary and binary
        /// operations and GetUserId calls whose children pass, Site properties (setting the flag),
        /// static records, and plain variables, which are appended in visiting order; anything else
        /// fails the whole expression. The flag may be set before a later child fails, but the
        /// caller discards it on false.
        /// </summary>
        private static bool TryDecomposeIntoConstantsAndSimpleVariables(
            ExpressionElement element,
            ESpace eSpace,
            List<AbstractVariable> variables,
            ref bool referencesSiteProperty)

        {
            if (element == null)
            {
                return false;
            }

            if (element is Literal)
            {
                return true;
            }

            if (element is BinaryOperation || element is UnaryOperation)
            {
                foreach (var child in element.ChildElements)
                {
                    if (!TryDecomposeIntoConstantsAndSimpleVariables(child, eSpace, variables, ref referencesSiteProperty))
                    {
                        return false;
                    }
                }

                return true;
            }

            if (element is CallFunction functionCall)
            {
                if (!string.Equals(functionCall.Reference?.DisplayValue, "GetUserId", StringComparison.Ordinal))
                {
                    return false;
                }

                foreach (var child in element.ChildElements)
                {
                    if (!TryDecomposeIntoConstantsAndSimpleVariables(child, eSpace, variables, ref referencesSiteProperty))
                    {
                        return false;
                    }
                }

                return true;
            }

            if (element is IdentifierPart identifierPart)
            {
                if (IsSitePropertyReference(identifierPart, eSpace))
                {
                    referencesSiteProperty = true;
                    return true;
                }

                // Site properties were caught just above, so in practice this branch accepts
                // static-record references.
                if (ResolvesToStaticRecordOrSiteProperty(identifierPart, eSpace))
                {
                    return true;
                }

                // Any other identifier must be a simple variable, otherwise it is rejected.
                if (TryGetSimpleParameterizableVariable(identifierPart, out var variable))
                {
                    variables.Add(variable);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Walks CompoundIdentifier.Rest down to the last segment and tests that segment. Example:
        /// Site.Prefix is a compound whose leaf is Prefix.
        /// </summary>
        private static bool IsSitePropertyReference(IdentifierPart identifierPart, ESpace eSpace)
        {
            var leaf = identifierPart;
            while (leaf is CompoundIdentifier compound && compound.Rest != null)
            {
                leaf = compound.Rest;
            }

            return IsSitePropertyReferenceLeaf(leaf, identifierPart, eSpace);
        }

        /// <summary>
        /// Matches when the leaf refers to a SiteProperty, or, for a compound whose head displays
        /// as Site, when the eSpace has a Site property whose name equals the leaf name exactly.
        /// </summary>
        private static bool IsSitePropertyReferenceLeaf(IdentifierPart leaf, IdentifierPart identifierPart, ESpace eSpace)
        {
            if (leaf.ReferedObject is SiteProperty)
            {
                return true;
            }

            if (identifierPart is CompoundIdentifier && identifierPart.Reference?.DisplayValue == "Site")
            {
                var leafName = identifierPart.TryGetLeafIdentifierName();
                return eSpace?.SiteProperties.Any(sp => sp.Name == leafName) == true;
            }

            return false;
        }

        /// <summary>
        /// Accepts only a single-segment identifier that refers to a variable which is neither a
        /// Site property nor a session variable.
        /// </summary>
        private static bool TryGetSimpleParameterizableVariable(IdentifierPart identifierPart, out AbstractVariable variable)
        {
            variable = null;

            // Compound identifiers (record attributes) are not parameterizable wrapper inputs.
            if (identifierPart is CompoundIdentifier)
            {
                return false;
            }

            if (identifierPart.ReferedObject is AbstractVariable candidate
                && !(candidate is SiteProperty)
                && !(candidate is SessionVariable))
            {
                variable = candidate;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used when rebuilding the cache. It returns the constant argument texts of the parameters
        /// accepted by includeParam, using the same constant test and text capture as
        /// BuildArgumentBakingPlan.
        /// </summary>
        private static Dictionary<string, string> CollectBakedArguments(ExecuteAction executeAction, Func<string, bool> includeParam)
        {
            var baked = new Dictionary<string, string>(StringComparer.Ordinal);

            if (executeAction == null)
            {
                return baked;
            }

            var eSpace = executeAction.OwnerESpace;

            foreach (var argument in executeAction.Arguments.OfType<Argument>())
            {
                var paramName = argument.Parameter?.Name;
                if (string.IsNullOrEmpty(paramName) || !includeParam(paramName))
                {
                    continue;
                }

                if (TryGetConstantArgumentText(argument, eSpace, out var literalText))
                {
                    baked[paramName] = literalText;
                }
            }

            return baked;
        }

        /// <summary>
        /// Extracts the expression text of a constant argument, or an empty text for an
        /// unset optional argument. Returns false for anything that is not constant or
        /// whose text cannot be captured.
        /// </summary>
        private static bool TryGetConstantArgumentText(Argument argument, ESpace eSpace, out string literalText)
        {
            literalText = null;

            if (argument == null)
            {
                return false;
            }

            // Applies only to a known optional parameter; an empty mandatory argument falls
            // through to the checks below and is not baked on that ground. The empty text still
            // becomes a key in the baked map, so the parameter is dropped from the wrapper and
            // contributes a Name= entry to the fingerprint.
            if (argument.Parameter != null && !argument.Parameter.IsMandatory && IsArgumentEmpty(argument))
            {
                literalText = string.Empty;
                return true;
            }

            if (!(argument.Value is ParsedExpression parsed) || parsed.RootExpressionElement == null)
            {
                return false;
            }

            // Deep inspection: only compositions of literals, static records and Site
            // properties are baked; any variable reference rejects the argument.
            if (!IsConstantExpressionElement(parsed.RootExpressionElement, eSpace))
            {
                return false;
            }

            // The text comes from the whole parsed expression, so an expression combining a Site
            // property and a literal is stored as written, not evaluated.
            literalText = parsed.GetText();
            return !string.IsNullOrEmpty(literalText);
        }

        /// <summary>
        /// True when an argument carries no expression at all: no value set, or an
        /// expression whose text is blank.
        /// </summary>
        private static bool IsArgumentEmpty(Argument argument)
        {
            if (argument.Value == null)
            {
                return true;
            }

            return string.IsNullOrWhiteSpace(argument.Value.GetText());
        }

        /// <summary>
        /// True when the expression tree consists only of literals, binary/unary operations,
        /// GetUserId calls, and references to static records and Site properties. Any other
        /// function or identifier disqualifies the element.
        /// </summary>
        private static bool IsConstantExpressionElement(ExpressionElement element, ESpace eSpace)
        {
            if (element == null)
            {
                return false;
            }

            if (element is Literal)
            {
                return true;
            }

            if (element is BinaryOperation || element is UnaryOperation)
            {
                return element.ChildElements.All(child => IsConstantExpressionElement(child, eSpace));
            }

            // GetUserId is the only function accepted, and only when all of its own arguments are
            // constant.
            if (element is CallFunction functionCall)
            {
                if (!string.Equals(functionCall.Reference?.DisplayValue, "GetUserId", StringComparison.Ordinal))
                {
                    return false;
                }

                return element.ChildElements.All(child => IsConstantExpressionElement(child, eSpace));
            }

            if (element is IdentifierPart identifierPart)
            {
                return ResolvesToStaticRecordOrSiteProperty(identifierPart, eSpace);
            }

            return false;
        }

        /// <summary>
        /// True when an identifier resolves to a static record or a Site property.
        /// </summary>
        private static bool ResolvesToStaticRecordOrSiteProperty(IdentifierPart identifierPart, ESpace eSpace)
        {
            var leaf = identifierPart;
            while (leaf is CompoundIdentifier compound && compound.Rest != null)
            {
                leaf = compound.Rest;
            }

            if (leaf.ReferedObject is AbstractStaticRecord)
            {
                return true;
            }

            return IsSitePropertyReferenceLeaf(leaf, identifierPart, eSpace);
        }

        /// <summary>
        /// Order-independent fingerprint of a baked-argument map, appended to the wrapper cache
        /// key so call sites with the same inputs but different literal values do not share a
        /// wrapper.
        /// </summary>
        private static string ComputeLiteralFingerprint(IReadOnlyDictionary<string, string> bakedArguments)
        {
            // An empty or null map gives an empty fingerprint, which all calls with nothing baked
            // share.
            if (bakedArguments == null || bakedArguments.Count == 0)
            {
                return string.Empty;
            }

            var builder = new System.Text.StringBuilder();
            // Pairs are sorted by parameter name, so dictionary order does not matter, and each
            // pair ends with a separator character. Example: {Page=10, Label=Site.Prefix} becomes
            // Label=Site.Prefix, separator, Page=10, separator.
            foreach (var pair in bakedArguments.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                builder.Append(pair.Key).Append('=').Append(pair.Value ?? string.Empty).Append('\u001F');
            }

            return builder.ToString();
        }

        /// <summary>
        /// Falls back to a fixed name for blank input, trims it, cuts it to
        /// MaxIdentifierNameLength, and returns it unchanged if the case-insensitive set accepts
        /// it. Otherwise EspaceUtils.GenerateUniqueName derives another name, which is also
        /// recorded so that later wrappers in the same run avoid it.
        /// </summary>
        private static string EnsureUniqueUserActionName(string baseName, HashSet<string> existingUserActionNames)
        {
            var sanitized = string.IsNullOrWhiteSpace(baseName) ? "ExposedActionSrv" : baseName.Trim();

            if (sanitized.Length > MaxIdentifierNameLength)
            {
                sanitized = sanitized.Substring(0, MaxIdentifierNameLength);
            }

            if (existingUserActionNames.Add(sanitized))
            {
                return sanitized;
            }

            var uniqueName = EspaceUtils.GenerateUniqueName(sanitized, existingUserActionNames);
            existingUserActionNames.Add(uniqueName);
            return uniqueName;
        }

        /// <summary>
        /// Example: a 60-character base is cut to 47 characters, so adding Srv gives exactly 50; a
        /// blank base becomes ExposedActionSrv. The combined name is then made unique against the
        /// shared name set.
        /// </summary>
        internal static string BuildUniqueWrapperName(string baseName, HashSet<string> existingUserActionNames)
        {
            var sanitized = string.IsNullOrWhiteSpace(baseName) ? "ExposedAction" : baseName.Trim();

            // Reserve room for the suffix within the maximum identifier length.
            if (sanitized.Length + WrapperNameSuffix.Length > MaxIdentifierNameLength)
            {
                sanitized = sanitized.Substring(0, MaxIdentifierNameLength - WrapperNameSuffix.Length);
            }

            return EnsureUniqueUserActionName(sanitized + WrapperNameSuffix, existingUserActionNames);
        }
    }
}
