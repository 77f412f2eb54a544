/*
 * Builds the node suggestions offered while a link is dragged or text is typed in a flow editor's
 * suggestion box, and inserts the chosen node into the flow. There are two paths. A plugin
 * action-suggestions provider is used by GetNodeSuggestionsAsync and
 * PrepareSuggestionsInBackground. A local search (GetFilteredSuggestions, then
 * PopulateFilteredActionSuggestionsList) merges omni search objects, toolbox kinds and keyword
 * catalog entries into SuggestionCandidate objects, sorts them and caps them at MaxResultsOnMenu.
 * Each candidate becomes a SuggestionItem whose ApplyAction closure creates the node only when the
 * item is picked. ExecuteSuggestion runs that closure inside a command, auto-fills arguments of
 * new execute-action nodes and jumps to a verify error. FlowTelemetry records events along the
 * way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.Utils;
using ServiceStudio;
using ServiceStudio.BuiltInBehaviors.AI.NaturalLanguage;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Commands;
using ServiceStudio.Commands.DataSets;
using ServiceStudio.Commands.Properties;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.Presenter;
using static ServiceStudio.Presenter.Commands.NavigationCommands;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using Switch = ServiceStudio.Model.Nodes.Switch;
using Download = ServiceStudio.Model.Nodes.Download;

internal static class FlowSuggestions
{
    /// <summary>
    /// Menu size limit. MergeSuggestions and PopulateFilteredActionSuggestionsList cut their lists
    /// to this size with Take. SuggestionCatalog stops adding entries once a list holds exactly
    /// this many. That equality test works because the list has already been cut to at most this
    /// size before the catalog runs.
    /// </summary>
    internal const int MaxResultsOnMenu = 10;

    /// <summary>
    /// Pattern read from resources. ShouldRemoveReq tests it against the trimmed abbreviation. A
    /// match enables two things: stripping a catalog keyword from the omni search query, and the
    /// keyword catalog lookup.
    /// </summary>
    private static readonly Regex reqRegex = new Regex(StringResources.LookupString(253732), RegexOptions.Compiled);

    /// <summary>
    /// Case-insensitive pattern made of a resource prefix and suffix around every catalog key,
    /// joined by a resource separator. Any keyword of SuggestionCatalog.typesOfAction can therefore
    /// be matched and removed from the typed text. Reading CatalogNames here initializes the nested
    /// catalog class first.
    /// </summary>
    private static readonly Regex abbreviationRegex = new Regex(
        StringResources.LookupString(253758) + string.Join(StringResources.LookupString(253747), SuggestionCatalog.CatalogNames) + StringResources.LookupString(253758),
        RegexOptions.IgnoreCase | RegexOptions.Compiled);

    /// <summary>
    /// Predefined argument values that TryAutoFillArguments never chooses. Each entry is a resource
    /// string with the AppendValueSuffix resource appended. Lookups use the default comparer, so a
    /// value must match an entry exactly, including case, to be excluded.
    /// </summary>
    private static readonly HashSet<string> excludedValues = new HashSet<string>
    {
        AppendValueSuffix(StringResources.LookupString(253749)),
        AppendValueSuffix(StringResources.LookupString(253762)),
        AppendValueSuffix(StringResources.LookupString(253785)),
        AppendValueSuffix(StringResources.LookupString(253802)),
        AppendValueSuffix(StringResources.LookupString(253799)),
    };

    /// <summary>
    /// Endings that disqualify a value in the name-matching branch of TryAutoFillArguments.
    /// HasNoExcludedSuffix puts a resource separator in front of each entry before testing
    /// EndsWith.
    /// </summary>
    private static readonly HashSet<string> excludedSuffixes = new HashSet<string>
    {
        StringResources.LookupString(253812),
        StringResources.LookupString(253839),
        StringResources.LookupString(253825),
        StringResources.LookupString(253855),
        StringResources.LookupString(253847),
        StringResources.LookupString(253862),
        StringResources.LookupString(253887),
        StringResources.LookupString(253873),
        StringResources.LookupString(253876),
        StringResources.LookupString(253903),
        StringResources.LookupString(253900),
        StringResources.LookupString(253893),
        StringResources.LookupString(253913),
    };

    /// <summary>
    /// Tag names that TryGetEntityActionKind looks for among the '|'-separated parts of a plugin
    /// suggestion key. A matching part is resolved to an entity action kind for the tooltip
    /// description.
    /// </summary>
    private static readonly HashSet<string> entityActionKindTags = new HashSet<string>
    {
        StringResources.LookupString(253917),
        StringResources.LookupString(253925),
        StringResources.LookupString(253442),
        StringResources.LookupString(253487),
        StringResources.LookupString(253518),
        StringResources.LookupString(253539),
        StringResources.LookupString(253573),
        StringResources.LookupString(253607),
    };

    #region Query Constants

    /// <summary>
    /// Contains a dictionary with types of query and their representation on UI
    /// </summary>
    private static readonly IReadOnlyDictionary<AbstractNodeKind, string> typesToText = new Dictionary<AbstractNodeKind, string>
    {
        { AbstractNodeKind<RefreshQuery.Kind>.Instance, "Refresh_NodeKind" },
        { AbstractDestinationNodeKind<WebDestination.Kind>.Instance, "WebDestination_NodeKind" },
        { AbstractExecuteActionKind<ExecuteAction.Kind>.Instance, "ExecuteAction_NodeKind" },
        { AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance, "ExecuteAction_NodeKind" },
        { AbstractDataSetKind<DataSet.Kind>.Instance, "DataSet_NodeKind" },
        { AbstractNodeKind<If.Kind>.Instance, "If_NodeKind" },
        { AbstractNodeKind<Assign.Kind>.Instance, "Assign_NodeKind" },
        { AbstractNodeKind<FeedbackMessage.Kind>.Instance, "FeedbackMessage_NodeKind" },
        { AbstractNodeKind<ForEach.Kind>.Instance, "ForEach_NodeKind" },
        { AbstractTerminalNodeKind<RaiseError.Kind>.Instance, "RaiseError_NodeKind" },
    };

    /// <summary>
    /// Contains a dictionary with types of query and their display representation on UI
    /// </summary>
    private static readonly IReadOnlyDictionary<AbstractObjectKind, string> typesToDisplayText = new Dictionary<AbstractObjectKind, string>
    {
        { AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance, "ExecuteClientAction_ObjectKind" },
        { AbstractExecuteActionKind<ExecuteAction.Kind>.Instance, "ExecuteAction_ObjectKind" },
        { (AbstractObjectKind)AbstractDataSetKind<DataSet.Kind>.Instance, "DataSet_ObjectKind" },
        { AbstractQueryKind<AdvancedQuery.Kind>.Instance, "AdvancedQuery_ObjectKind" },
        { AbstractNodeKind<RefreshQuery.Kind>.Instance, "RefreshEntityAction_ObjectKind" },
        { AbstractNodeKind<AjaxRefresh.Kind>.Instance, "AjaxRefresh_ObjectKind" },
        { AbstractNodeKind<If.Kind>.Instance, "If_ObjectKind" },
        { AbstractNodeKind<Switch.Kind>.Instance, "Switch_ObjectKind" },
        { AbstractNodeKind<ForEach.Kind>.Instance, "ForEach_ObjectKind" },
        { AbstractNodeKind<Assign.Kind>.Instance, "Assign_ObjectKind" },
        { AbstractNodeKind<RecordListToExcel.Kind>.Instance, "RecordListToExcel_ObjectKind" },
        { AbstractNodeKind<ExcelToRecordList.Kind>.Instance, "ExcelToRecordList_ObjectKind" },
        { AbstractNodeKind<JSONSerialize.Kind>.Instance, "JSONSerialize_ObjectKind" },
        { AbstractNodeKind<JSONDeserialize.Kind>.Instance, "JSONDeserialize_ObjectKind" },
        { AbstractNodeKind<JavascriptNode.Kind>.Instance, "JavascriptNode_ObjectKind" },
        { AbstractNodeKind<TriggerEvent.Kind>.Instance, "TriggerEvent_ObjectKind" },
        { AbstractNodeKind<FeedbackMessage.Kind>.Instance, "FeedbackMessage_ObjectKind" },
        { AbstractNodeKind<ErrorHandler.Kind>.Instance, "ErrorHandler_ObjectKind" },
        { AbstractTerminalNodeKind<RaiseError.Kind>.Instance, "RaiseError_ObjectKind" },
        { AbstractDestinationNodeKind<WebDestination.Kind>.Instance, "WebDestination_ObjectKind" },
        { AbstractTerminalNodeKind<Download.Kind>.Instance, "Download_ObjectKind" },
        { AbstractNodeKind<ServiceStudio.Model.Nodes.SendEmail.Kind>.Instance, "SendEmail_ObjectKind" },
        { AbstractNodeKind<ServiceStudio.Model.NRNodes.SendEmail.Kind>.Instance, "SendEmail_ObjectKind" },
        { AbstractTerminalNodeKind<UpdateScreen.Kind>.Instance, "UpdateScreen_ObjectKind" },
        { AbstractTerminalNodeKind<End.Kind>.Instance, "UpdateScreen_ObjectKind" },
        { AbstractTerminalNodeKind<Outcome.Kind>.Instance, "Outcome_ObjectKind" },
    };

    #endregion

    /// <summary>
    /// True when the dragged link is not a comment link and its source node is enabled and is not a
    /// comment node. SourceNode must be set, because IsNonCommentNode reads its properties.
    /// </summary>
    public static bool IsSelectableLink(AbstractLink linkBeingDragged)
    {
        return linkBeingDragged.AbstractLinkKind != AbstractLinkKind<ServiceStudio.Model.Links.Comment.Kind>.Instance &&
               IsNonCommentNode(linkBeingDragged.SourceNode);
    }

    /// <summary>
    /// Returns false when no plugin provider is registered for the node/link pair type. Otherwise
    /// the provider decides through AppliesTo whether it handles the current flow. The out value
    /// can be non-null even when false is returned, so callers must check the return value before
    /// using it.
    /// </summary>
    public static bool TryGetSuggestionsProvider(IFlowEditorPresenter presenter, out SuggestionsProvider<Tuple<AbstractNode, AbstractLink>, ActionSuggestion<AbstractNode>> provider)
    {
        provider = PluginProvider.GetActionSuggestionsProvider<Tuple<AbstractNode, AbstractLink>, AbstractNode>();
        if (provider == null)
        {
            return false;
        }

        return provider.AppliesTo(presenter.CurrentFlow);
    }

    /// <summary>
    /// Gate shared by every suggestion entry point. The checks run in order: an unattended
    /// aggregator, read-only mode, an active merge context and a disabled feature flag each return
    /// false. If all pass, the user setting for the flow assistant decides.
    /// </summary>
    public static bool CanShowSuggestions(IFlowEditorPresenter presenter)
    {
        if (presenter.Aggregator.IsUnattended)
        {
            return false;
        }
        if (presenter.ReadOnlyMode)
        {
            return false;
        }
        if (!presenter.MergeContext.IsNone())
        {
            return false;
        }
        if (!FeaturesProvider.Values.AI_NBX_ActionSuggestion)
        {
            return false;
        }
        return Settings.Instance.ShowAIFlowAssistant;
    }

    /// <summary>
    /// Given a <see cref="AbstractNode"/>, retrieve its action suggestion provider and get the available suggestions.
    /// </summary>
    /// <returns>The action suggestions, in the form of <see cref="SuggestionItem{AbstractObject}"/></returns>
    public static async Task<IEnumerable<SuggestionItem<AbstractNode>>> GetNodeSuggestionsAsync(IFlowEditorPresenter presenter, AbstractNode node, AbstractLink linkBeingDragged)
    {
        // Returns null, not an empty sequence, when suggestions are disabled or no provider
        // applies, so callers must handle null.
        if (!CanShowSuggestions(presenter) || !TryGetSuggestionsProvider(presenter, out var suggestionProvider))
        {
            return null;
        }

        IWorkspace workspace = GetWorkspace(presenter);
        // Error strings reported by the plugin go to the general logger under the provider's name,
        // through LogToPlugin.
        var results = await suggestionProvider.GetSuggestionsAsync(Tuple.Create(node, linkBeingDragged),
            error => LogToPlugin(presenter, suggestionProvider, error), workspace);

        // A null plugin result stays null. Otherwise the conversion is lazy, so tooltips are built
        // only when the caller enumerates the items.
        return ConvertActionSuggestionsToSuggestionItems(results, presenter.CurrentFlow);
    }

    /// <summary>
    /// Lets the plugin provider prepare suggestions for this node and link ahead of a later
    /// GetNodeSuggestionsAsync call. It uses the same gating. Any exception is swallowed by
    /// ExecuteWithSilentErrorHandling under a resource tag, and the cancellation token is passed
    /// through to the provider.
    /// </summary>
    public static void PrepareSuggestionsInBackground(IFlowEditorPresenter presenter, AbstractNode node, AbstractLink linkBeingDragged, CancellationToken cancellationToken)
    {
        if (CanShowSuggestions(presenter) && TryGetSuggestionsProvider(presenter, out var suggestionProvider))
        {
            IWorkspace workspace = GetWorkspace(presenter);
            Safe.Action(() => suggestionProvider.PrepareSuggestions(Tuple.Create(node, linkBeingDragged), cancellationToken,
                    error => LogToPlugin(presenter, suggestionProvider, error), workspace))
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(253045), ExceptionType.StackTrace);
        }
    }

    /// <summary>
    /// Given a <see cref="AbstractNode"/>, retrieve the suggestions for its actions.
    /// </summary>
    /// <param name="requestID">A unique identifier assigned to text changes when search service queries with abbreviations are generated.</param>
    /// <param name="requestNumber">An ordinal that represents the abbreviation position within the sequence of all abbreviations entered on the same suggestions textbox
    /// instance; counter resets only on textbox focus.</param>
    /// <returns>The action suggestions, in the form of <see cref="SuggestionItem{AbstractObject}"/> if the feature is turned on, else null</returns>
    public static IEnumerable<SuggestionItem<AbstractNode>> GetFilteredSuggestions(IFlowEditorPresenter presenter, ISearchService searchService, AbstractNode node, AbstractLink linkBeingDragged, Guid requestID, int requestNumber, string abbreviation, bool fromNodeOmniSuggestions = false, bool applyMenuAutofilling = false)
    {
        // This local search path needs only the general gate, not a plugin provider. The
        // abbreviation drives the omni search, the toolbox search and the keyword catalog.
        if (!CanShowSuggestions(presenter))
        {
            return null;
        }

        // The result is null when the search throws, because GetFilteredActionSuggestionItems maps
        // errors to null.
        var actionSuggestions = GetFilteredActionSuggestionItems(presenter, node, linkBeingDragged, searchService, abbreviation, fromNodeOmniSuggestions, applyMenuAutofilling);
        // Recorded even when the result is null; TrackSuggestionsShown then sends null for the
        // suggestion list.
        FlowTelemetry.TrackSuggestionsShown(requestID, requestNumber, abbreviation, actionSuggestions);

        return actionSuggestions;
    }

    /// <summary>
    /// Given a <see cref="AbstractNode"/>, retrieve its omni search suggestions and augment them with the filtered suggestions.
    /// </summary>
    /// <param name="requestID">A unique identifier assigned to text changes when search service queries with abbreviations are generated.</param>
    /// <param name="requestNumber">An ordinal that represents the abbreviation position within the sequence of all abbreviations entered on the same suggestions textbox
    /// instance; counter resets only on textbox focus.</param>
    /// <returns>The omnisearchSuggestions, augmented with the filtered suggestions</returns>
    public static IEnumerable<SuggestionItem<AbstractNode>> MergeSuggestions(IFlowEditorPresenter presenter, ISearchService searchService, AbstractNode node, AbstractLink linkBeingDragged, Guid requestID, int requestNumber, IEnumerable<SuggestionItem<AbstractNode>> omnisearchSuggestions, string abbreviation)
    {
        // The local suggestions are fetched with fromNodeOmniSuggestions set, and their shown
        // event is recorded before the merge.
        IEnumerable<SuggestionItem<AbstractNode>> filteredActionSuggestions = GetFilteredSuggestions(presenter, searchService, node, linkBeingDragged, requestID, requestNumber, abbreviation, fromNodeOmniSuggestions: true);

        // With no omni search items, the local list (possibly null) is returned unmerged.
        if (omnisearchSuggestions.IsNullOrEmpty())
        {
            return filteredActionSuggestions;
        }

        // Omni items come first, but only those whose DisplayText contains the abbreviation,
        // ignoring case. Duplicates by DisplayText keep the first occurrence, and the result is
        // capped at ten. Example: 4 matching omni items plus 9 local items, 2 of which repeat omni
        // names, give 11 distinct items; the first 10 are returned. ToList fixes the filtered omni
        // items before the concatenation.
        return omnisearchSuggestions
            .Where(item => item.DisplayText.ContainsIgnoreCase(abbreviation))
            .ToList()
            .Concat(filteredActionSuggestions)
            .Distinct(item => item.DisplayText)
            .Take(MaxResultsOnMenu);
    }

    /// <summary>
    /// Given an SuggestionItem element, create the corresponding node, set its values accordingly, and place it on the flow.
    /// </summary>
    /// <param name="X">Suggestion Node coordinate</param>
    /// <param name="suggestion">The suggestion item chosen.</param>
    /// <returns>CommandResult to add the selection</returns>
    public static CommandResult ExecuteSuggestion(IPresenter presenter, int X, int Y, AbstractLink linkBeingDragged, SuggestionItem<AbstractNode> suggestion)
    {
        // editorOpened is filled through the out argument by the first command and read by the
        // second for telemetry. The same requestID is passed to both commands.
        bool editorOpened = false;
        Guid requestID = Guid.NewGuid();
        var result = Command.Execute(presenter.GetPresenterContext(), "AddActionSuggestionToFlow",
            () => AddActionSuggestionToFlow(presenter, X, Y, linkBeingDragged, suggestion.ApplyAction,
                suggestion.ShouldShowStars, suggestion.FollowingInteraction, out editorOpened), requestID);

        // Runs after the node exists. Each execute-action node in the result that references an
        // action gets its arguments auto-filled.
        Command.Execute(presenter.GetPresenterContext(), "FocusInputParameter", () =>
        {
            var nodes = result.Objects;
            if (nodes == null)
            {
                return;
            }
            nodes.OfType<AbstractExecuteAction>().Where(actionNode => actionNode.Action != null).Apply(n => AutoFillArguments(presenter, n, editorOpened));
        }, requestID);

        // Navigation happens only when exactly one object was produced; FirstIfSingleOrDefault
        // gives null otherwise and GoToVerifyErrorDefinition returns early.
        GoToVerifyErrorDefinition(presenter, result.Objects.FirstIfSingleOrDefault());

        return result;
    }

    /// <summary>
    /// Picks the first verify error of the new object that is not a required-connector error and
    /// that GoToDefinitionFromMessage applies to for this presenter, then executes that command on
    /// it. Nothing happens when no error qualifies.
    /// </summary>
    private static void GoToVerifyErrorDefinition(IPresenter presenter, AbstractObject newObject)
    {
        if (newObject == null)
        {
            return;
        }

        var command = AutoRegistryType<GoToDefinitionFromMessage>.Instance;
        VerifyMessage messageComp = newObject.GetVerifyErrors().FirstOrDefault(verifyMsg => !verifyMsg.MessageId.IsRequiredConnectorError() && command.AppliesTo(verifyMsg, presenter));
        if (messageComp != null)
        {
            command.Execute(messageComp, presenter);
        }
    }

    /// <summary>
    /// Returns false when either argument is null, without recording telemetry. Otherwise the
    /// decision is recorded through TrackNodeChange.
    /// </summary>
    public static bool NeedsAssignmentSuggestions(IAggregatorPresenter presenter, SuggestionFollowUp followUp, AbstractNode node, AbstractLink linkBeingDragged)
    {
        if (node == null || linkBeingDragged == null)
        {
            return false;
        }

        bool needsSuggestions;
        // A data set that will be opened, a ForEach and an invalid node all yield false.
        if ((node.AbstractNodeKind == AbstractDataSetKind<DataSet.Kind>.Instance && followUp == SuggestionFollowUp.Open) ||
            node.AbstractNodeKind == AbstractNodeKind<ForEach.Kind>.Instance ||
            !node.IsValid)
        {
            needsSuggestions = false;
        }
        else
        {
            // Any other non-Assign node yields true. An Assign node yields true only when it
            // already has assignments. Example: an Assign with 0 assignments gives false, one with
            // 2 gives true, an If gives true.
            needsSuggestions = !(node is Assign assignNode) || !assignNode.Assignments.IsEmpty();
        }

        FlowTelemetry.TrackNodeChange(node, needsSuggestions);
        return needsSuggestions;
    }

    /// <summary>
    /// Standardizes the format of the suggestions.
    /// </summary>
    private static IEnumerable<SuggestionItem<AbstractNode>> ConvertActionSuggestionsToSuggestionItems(IEnumerable<ActionSuggestion<AbstractNode>> actionSuggestions, AbstractFlow flow)
    {
        // Keeps null as null so GetNodeSuggestionsAsync can pass the provider's "no result"
        // through.
        return actionSuggestions == null ? null :
            ConvertActionSuggestionsToSuggestionItemsEnumerable(actionSuggestions, flow);
    }

    /// <summary>
    /// Iterator: each enumeration converts the suggestions again and recomputes every tooltip.
    /// </summary>
    private static IEnumerable<SuggestionItem<AbstractNode>> ConvertActionSuggestionsToSuggestionItemsEnumerable(IEnumerable<ActionSuggestion<AbstractNode>> actionSuggestions, AbstractFlow flow)
    {
        foreach (var suggestion in actionSuggestions)
        {
            // A missing icon becomes Icon.Empty. The tooltip falls back from GetTooltip to the raw
            // description and then to an empty string.
            yield return new SuggestionItem<AbstractNode>()
            {
                Key = suggestion.Key,
                DisplayText = suggestion.DisplayText,
                Icon = suggestion.Icon?.ToIcon() ?? Icon.Empty,
                IsHighlighted = suggestion.Highlighted,
                Kind = suggestion.Kind,
                Tooltip = GetTooltip(suggestion, flow) ?? suggestion.Description ?? string.Empty,
                FollowingInteraction = suggestion.FollowingInteraction,
                ShouldShowStars = suggestion.ShouldShowStars,
                ApplyAction = suggestion.Apply,
            };
        }
    }

    /// <summary>
    /// Builds the description in priority order. A non-blank plugin description is used first.
    /// Otherwise the suggestion's Kind tag is resolved: execute-action kinds use the entity action
    /// kind found in the key when there is one, data set kinds use the flow-specific description,
    /// and other kinds use the generic one. An unresolvable kind leaves the description empty.
    /// </summary>
    private static string GetTooltip(ActionSuggestion<AbstractNode> suggestion, AbstractFlow flow)
    {
        string description = string.Empty;
        if (!string.IsNullOrWhiteSpace(suggestion.Description))
        {
            description = suggestion.Description;
        }
        else if (suggestion.Kind != null && AbstractObjectKind.TryGetWithTagName(suggestion.Kind, out AbstractObjectKind kind))
        {
            if (kind is AbstractExecuteActionKind executeActionKind)
            {
                description = TryGetEntityActionKind(suggestion.Key, out AbstractEntityActionKind entityActionKind)
                    ? PresenterExtensions.GetDescription(entityActionKind, executeActionKind)
                    : PresenterExtensions.GetDescription(kind);
            }
            else if (kind is DataSet.Kind dataSetKind)
            {
                description = PresenterExtensions.GetDescription(dataSetKind, flow);
            }
            else
            {
                description = PresenterExtensions.GetDescription(kind);
            }
        }

        return PresenterExtensions.GetToolTipForTools(suggestion.DisplayText, description);
    }

    /// <summary>
    /// Creates the node through actionApplyer, either a closure from CreateApplyAction or a plugin
    /// Apply delegate. It then turns the follow-up into a CommandResult. editorOpened becomes true
    /// only when an editor is opened directly.
    /// </summary>
    private static CommandResult AddActionSuggestionToFlow(IPresenter presenter, int X, int Y, AbstractLink linkBeingDragged,
        Func<AbstractNode> actionApplyer, bool shouldShowStars, SuggestionFollowUp followUp, out bool editorOpened)
    {
        editorOpened = false;

        AbstractNode anActionNode = actionApplyer();

        // The explicit drop point is used only without a dragged link. It is assigned after the
        // applier, so it overrides any position set during placement.
        if (linkBeingDragged == null)
        {
            anActionNode.X = X;
            anActionNode.Y = Y;
        }

        if (shouldShowStars)
        {
            // TargetAggregator may be null, in which case no animation starts.
            presenter.GetPresenterContext().TargetAggregator()?.StartStarsAnimation(anActionNode);
        }

        // With the NL2Agg flag on, a data set that already has sources gets its natural-language
        // sentence set or generated.
        if (FeaturesProvider.Values.AI_NL2Agg && anActionNode is AbstractDataSet abstractDataSetNode && abstractDataSetNode.HasSources)
        {
            DataSetNLMetadataGenerator.TrySetOrGenerateDataSetSentence(abstractDataSetNode);
        }

        switch (followUp)
        {
            case SuggestionFollowUp.Select:
                return CommandResult.Select(anActionNode);

            case SuggestionFollowUp.FocusBody:
                // Selects the node and focuses its magic property (see GetMagicProperty).
                return CommandResult.Select(anActionNode, GetMagicProperty(anActionNode));

            case SuggestionFollowUp.Open:
            case SuggestionFollowUp.SearchForDuplicates:
                // For a data set without a table, and only when the NL2Agg flag is off, the
                // AddSource command runs. When that command returns null, any table then assigned
                // to the node is deleted.
                if (anActionNode is AbstractDataSet dataSetNode && dataSetNode.Table == null && !FeaturesProvider.Values.AI_NL2Agg && AutoRegistryType<DataSetCommands.AddSource>.Instance.Execute(anActionNode, presenter) == null)
                {
                    (dataSetNode.Table as AbstractObject)?.Delete();
                }
                PropertyDescriptor openAction = GetMagicProperty(anActionNode);

                // Opens the editor only when exactly one editor candidate exists for the node and
                // property. Otherwise the node is selected with that property focused.
                if (EditorRegistry.GetCandidates(anActionNode, openAction, MergeContext.None).Count() == 1)
                {
                    editorOpened = true;
                    return CommandResult.Open(anActionNode, openAction);
                }

                return CommandResult.Select(anActionNode, openAction);

            default:
                // Reached by any follow-up value not handled above.
                throw new InvalidOperationException("No default property exists for this type!");
        }
    }

    /// <summary>
    /// Plays the stars animation and records telemetry only when at least one argument was filled.
    /// </summary>
    private static void AutoFillArguments(IPresenter presenter, AbstractExecuteAction newFlowActionNode, bool editorOpened)
    {
        if (!TryAutoFillArguments(newFlowActionNode, out IEnumerable<Argument> filledArguments))
        {
            return;
        }

        presenter.GetPresenterContext().TargetAggregator()?.StartStarsAnimation(newFlowActionNode);

        FlowTelemetry.TrackAutoFilledArguments(newFlowActionNode, editorOpened, filledArguments);
    }

    /// <summary>
    /// Walks the action's input parameters in order and finds each one's argument by ParameterName.
    /// It reads the predefined values from the argument's transformed value descriptor and drops
    /// the excluded ones. A value is chosen when it is the only one left. Otherwise the value is
    /// taken only if exactly one value ends with the parameter name (ignoring case) and has no
    /// excluded suffix. Example: for parameter "ClientId" with values {"ClientId", "OtherId"}, only
    /// "ClientId" qualifies, so it is set. If both values ended in "ClientId", nothing would be
    /// set.
    /// </summary>
    internal static bool TryAutoFillArguments(AbstractExecuteAction newFlowActionNode, out IEnumerable<Argument> filledArguments)
    {
        bool autoFillOccurred = false;
        var dictionary = new Dictionary<string, Argument>();

        // Skips blank values and values already given to an earlier argument, so no two arguments
        // receive the same value. The dictionary is keyed by value to enforce that.
        void FillArgument(Argument argument, string chosenValue)
        {
            if (string.IsNullOrWhiteSpace(chosenValue) || dictionary.ContainsKey(chosenValue))
            {
                return;
            }

            argument.SetValue(chosenValue);
            dictionary[chosenValue] = argument;
            autoFillOccurred = true;
        }

        // Lazy: arguments are looked up while the loop runs. A parameter without a matching
        // argument yields null.
        var arguments = newFlowActionNode.Action.InputParameters
            .Select(inParameter => newFlowActionNode.Arguments.FirstOrDefault(x => x.ParameterName == inParameter.Name));
        foreach (var argument in arguments)
        {
            var argumentDescriptor = PropertyTransformer.TransformProperty(argument, Argument.ValuePropertyDescriptor, MergeContext.None, false) as ArgumentWrapperPropertyDescriptor;
            var predefinedValues = argumentDescriptor?
                .GetPredefinedValues(argument)
                .Where(p => !IsExcludedValue(p.StringRepresentation))
                .Select(v => v.StringRepresentation);

            if (!predefinedValues.IsNullOrEmpty())
            {
                //Pick a value if one (and one only) is predefined, or the one that ends with the parameter name
                FillArgument(argument, predefinedValues.FirstIfSingleOrDefault() ??
                    predefinedValues.FirstIfSingleOrDefault(s => HasNoExcludedSuffix(s) && s.EndsWithIgnoreCase(argument.ParameterName)));
            }
        }

        // One entry per argument that was actually filled.
        filledArguments = dictionary.Values;
        return autoFillOccurred;
    }

    /// <summary>
    /// When reqRegex matches, the first catalog keyword matched by abbreviationRegex is removed so
    /// the omni search uses the rest of the text. If the removal leaves only whitespace, for
    /// example when the input is just a keyword, the original text is returned so the query is not
    /// blank.
    /// </summary>
    private static string RemoveReqAndAbbreviationFromString(string toRemove)
    {
        // Empty input, and input that does not match reqRegex, is returned unchanged.
        if (toRemove.IsNullOrEmpty() || !ShouldRemoveReq(toRemove))
        {
            return toRemove;
        }

        var afterRemovingReqTrimmed = abbreviationRegex.Replace(toRemove, string.Empty, 1);

        if (!string.IsNullOrWhiteSpace(afterRemovingReqTrimmed))
        {
            return afterRemovingReqTrimmed;
        }

        return toRemove;
    }

    /// <summary>
    /// Any exception in the local search is logged silently under a resource tag and turned into a
    /// null result.
    /// </summary>
    private static IEnumerable<SuggestionItem<AbstractNode>> GetFilteredActionSuggestionItems(IFlowEditorPresenter presenter, AbstractNode node, AbstractLink linkBeingDragged, ISearchService searchService, string abbreviation, bool fromNodeOmniSuggestions = false, bool applyMenuAutofilling = false)
    {
        return Safe.Function(() => PopulateFilteredActionSuggestionsList(abbreviation, searchService, presenter, node, linkBeingDragged, fromNodeOmniSuggestions, applyMenuAutofilling))
            .OnError(_ => null)
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(253163), ExceptionType.StackTrace);
    }

    /// <summary>
    /// Chooses what happens after insertion. The first matching kind pattern wins. A data set with
    /// an entity target is selected, because CreateApplyAction already sets its source; otherwise
    /// it is opened. If and execute-action nodes open only when no target was chosen. ForEach and
    /// Assign always open. A feedback message focuses its body. Any other kind is selected when it
    /// has a target and opened otherwise.
    /// </summary>
    private static SuggestionFollowUp GetFollowUp(SuggestionCandidate chosenNodeKind)
    {
        return chosenNodeKind.NodeKind switch
        {
            DataSet.Kind => chosenNodeKind.Target is AbstractEntity ? SuggestionFollowUp.Select : SuggestionFollowUp.Open,
            If.Kind => chosenNodeKind.Target == null ? SuggestionFollowUp.Open : SuggestionFollowUp.Select,
            AbstractExecuteActionKind => chosenNodeKind.Target == null ? SuggestionFollowUp.Open : SuggestionFollowUp.Select,
            ForEach.Kind => SuggestionFollowUp.Open,
            Assign.Kind => SuggestionFollowUp.Open,
            FeedbackMessage.Kind => SuggestionFollowUp.FocusBody,
            _ => chosenNodeKind.Target != null ? SuggestionFollowUp.Select : SuggestionFollowUp.Open,
        };
    }

    /// <summary>
    /// Sorts by Order ascending, then by kind display name. Candidates with a target come before
    /// those without, because false sorts before true, and then targets are ordered by name.
    /// Catalog candidates use int.MaxValue as Order, so they fall after omni and toolbox results of
    /// lower order.
    /// </summary>
    private static IEnumerable<SuggestionCandidate> SortAndFilterSuggestions(IEnumerable<SuggestionCandidate> results)
    {
        return results.OrderBy(r => r.Order)
            .ThenBy(r => r.NodeKind.DisplayName)
            .ThenBy(r => r.Target == null)
            .ThenBy(r => r.Target?.Name);
    }

    /// <summary>
    /// Finds the node kind an object would turn into by running a drop of it onto the current flow.
    /// The result is null when the drop fails or yields zero or several node kinds.
    /// </summary>
    private static AbstractNodeKind GetNodeKindForObject(IFlowEditorPresenter presenter, AbstractObject target)
    {
        if (!TrySimulateDrop(presenter, target, out DropResult dropResult))
        {
            return null;
        }

        return dropResult.NewOrUpdatedObjectKinds?.OfType<AbstractNodeKind>().FirstIfSingleOrDefault();
    }

    /// <summary>
    /// Casts the target to IDraggableObject and the flow to IDropTarget and drops at point (1000,
    /// 1000) with copy/create and link create/update allowed. Any exception, including a failed
    /// cast, is logged and reported as false.
    /// </summary>
    private static bool TrySimulateDrop(IFlowEditorPresenter presenter, AbstractObject target, out DropResult dropResult)
    {
        dropResult = null;
        try
        {
            var parameters = new DropParameters((IDraggableObject)target, presenter, AllowedDropTypes.CopyOrCreate | AllowedDropTypes.LinkCreateOrLinkUpdate, true, null);
            dropResult = DropHandler.HandleDrop(presenter.GetPresenterContext(), (IDropTarget)presenter.CurrentFlow, new InSpecificPointDropTargetRelativeLocation(1000, 1000), parameters);
        }
        catch (Exception e)
        {
            presenter.TopLevelPresenter.GetGeneralLogger().LogOperation(StringResources.LookupString(253174), ExceptionUtils.GetExceptionStack(e));
        }

        return dropResult != null;
    }

    /// <summary>
    /// With no target, the display-text key from typesToDisplayText is returned when present. Every
    /// key of typesToText is also a key of typesToDisplayText, so the formatting steps below run
    /// only for a non-null target. A data set with an entity target is formatted with the entity's
    /// plural pretty name; other targets use their safe display name. Kinds missing from
    /// typesToText fall back to DisplayName.
    /// </summary>
    private static string GetDisplayText(AbstractNodeKind suggestionKind, AbstractObject modelObject)
    {
        if (modelObject == null && typesToDisplayText.TryGetValue(suggestionKind, out string text))
        {
            return text;
        }

        if (!typesToText.TryGetValue(suggestionKind, out text))
        {
            return suggestionKind.DisplayName;
        }

        if (suggestionKind is DataSet.Kind && modelObject is AbstractEntity entity)
        {
            return text.F(entity.GetPrettyNamePlural());
        }

        return text.F(modelObject.SafeDisplayName());
    }

    /// <summary>
    /// Starts from the kind's description, or the flow-specific one for data sets. With no target,
    /// the kind's display name is the title. With a target, a non-blank complete description wins,
    /// and otherwise an entity action target describes itself relative to the node kind. The title
    /// then comes from GetDisplayText.
    /// </summary>
    private static string GetTooltip(AbstractFlow flow, AbstractNodeKind suggestionKind, AbstractObject modelObject)
    {
        string description = PresenterExtensions.GetDescription(suggestionKind);
        if (suggestionKind is DataSet.Kind dataSetKind)
        {
            description = PresenterExtensions.GetDescription(dataSetKind, flow);
        }

        if (modelObject == null)
        {
            return PresenterExtensions.GetToolTipForTools(suggestionKind.DisplayName, description);
        }

        if (modelObject is IObjectWithDescription objectWithDescription && !string.IsNullOrWhiteSpace(objectWithDescription.CompleteDescription))
        {
            description = objectWithDescription.CompleteDescription;
        }
        else if (modelObject.AbstractObjectKind is AbstractEntityActionKind entityActionKind)
        {
            description = PresenterExtensions.GetDescription(entityActionKind, suggestionKind);
        }

        return PresenterExtensions.GetToolTipForTools(GetDisplayText(suggestionKind, modelObject), description);
    }

    /// <summary>
    /// Everything needed to insert the node is captured now, while the menu is built, and the node
    /// is created only when the returned delegate runs. A nodeFactory (used by catalog feedback
    /// candidates) replaces plain kind instantiation. The chosen object is applied by type: an
    /// entity becomes a data set source, a raisable exception is set on a RaiseError node, and
    /// anything else goes into the kind's default property. Placement and selection telemetry
    /// follow.
    /// </summary>
    private static Func<AbstractNode> CreateApplyAction(IParent<AbstractNode> parent, AbstractNode node, AbstractLink linkBeingDragged, AbstractNodeKind nodeKind, AbstractObject chosenObject, SuggestionCandidate.SearchSource searchSource, Func<IParent<AbstractNode>, AbstractNode> nodeFactory, int suggestionCount, int suggestionIndex)
    {
        return () =>
        {
            AbstractNode newCreatedAction = nodeFactory != null ? nodeFactory(parent) : nodeKind.CreateInstanceInParent(parent);
            // Debug check that a custom factory produced a node of the kind the menu advertised.
            DebugExtensions.MustBeEqualTo(newCreatedAction.AbstractNodeKind, nodeKind);

            if (chosenObject != null)
            {
                if (newCreatedAction is DataSet dataSet && chosenObject is AbstractEntity dataSource)
                {
                    SetDataSetSource(dataSet, dataSource);
                }
                else if (newCreatedAction is RaiseError raiseError && chosenObject is IUserRaisableException userRaisableException)
                {
                    SetException(raiseError, userRaisableException);
                }
                else
                {
                    SetDefaultProperty(newCreatedAction, chosenObject);
                }
            }

            ActionPlacement(node, linkBeingDragged, newCreatedAction);
            FlowTelemetry.TrackSuggestionSelected(suggestionCount, suggestionIndex, newCreatedAction, true, searchSource);
            return newCreatedAction;
        };
    }

    /// <summary>
    /// Does nothing when the kind has no default property.
    /// </summary>
    private static void SetDefaultProperty(AbstractNode node, AbstractObject value)
    {
        PropertyDescriptor defaultProperty = node.AbstractNodeKind.DefaultPropertyForKind;
        if (defaultProperty != null)
        {
            defaultProperty.SetValue(node, value);
        }
    }

    private static void SetException(RaiseError raiseError, IUserRaisableException exception)
    {
        raiseError.Exception = exception;
    }

    private static void SetDataSetSource(DataSet dataSetNode, AbstractEntity entity)
    {
        CreateDataSetCommands.UpdateDataSet(dataSetNode, entity, null, null, true, true);
    }

    /// <summary>
    /// Splits the key on '|' and stops at the first part that is one of the entity action tags. If
    /// that tag does not resolve to an object kind, the result is false. When it resolves, true is
    /// returned, and entityActionKind is null if the resolved kind is not an entity action kind.
    /// Example: for key "a|t|b" where only "t" is in the set, "t" alone decides.
    /// </summary>
    private static bool TryGetEntityActionKind(string key, out AbstractEntityActionKind entityActionKind)
    {
        string[] parts = key.Split('|', StringSplitOptions.None);
        entityActionKind = null;
        foreach (string part in parts)
        {
            if (!entityActionKindTags.Contains(part))
            {
                continue;
            }

            if (!AbstractObjectKind.TryGetWithTagName(part, out AbstractObjectKind kind))
            {
                return false;
            }

            entityActionKind = kind as AbstractEntityActionKind;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The provider name may be null; the error is still logged.
    /// </summary>
    private static void LogToPlugin(IFlowEditorPresenter presenter, SuggestionsProvider<Tuple<AbstractNode, AbstractLink>, ActionSuggestion<AbstractNode>> suggestionProvider, string error)
    {
        presenter.TopLevelPresenter.GetGeneralLogger().LogOperation(suggestionProvider?.Name, error);
    }

    /// <summary>
    /// The plugin workspace for this presenter's aggregator, passed to every provider call.
    /// </summary>
    private static IWorkspace GetWorkspace(IFlowEditorPresenter presenter)
    {
        return Runtime.Instance.GetPluginWorkspace(presenter.Aggregator);
    }

    private static bool IsExcludedValue(string value)
    {
        return excludedValues.Contains(value);
    }

    /// <summary>
    /// True when the value ends with none of the excluded suffixes, each preceded by the resource
    /// separator. The comparison is culture-sensitive and case-sensitive, as with plain EndsWith.
    /// </summary>
    private static bool HasNoExcludedSuffix(string value)
    {
        return !excludedSuffixes.Any(suffix => value.EndsWith(StringResources.LookupString(251270) + suffix));
    }

    /// <summary>
    /// Rejects null kinds, comment nodes and start nodes. A null kind comes from an omni object
    /// whose drop produced no single node kind, so such objects drop out of the menu here.
    /// </summary>
    private static bool IsInsertableKind(AbstractObjectKind kind)
    {
        if (kind == null || kind is ServiceStudio.Model.Nodes.Comment.Kind)
        {
            return false;
        }

        return !(kind is Start.Kind);
    }

    /// <summary>
    /// An Assign with no assignments gets a descriptor for the variable of assignment index 0, so
    /// the first row is focused. Any other node uses its default property.
    /// </summary>
    private static PropertyDescriptor GetMagicProperty(AbstractNode node)
    {
        if (node is Assign assignNode && assignNode.Assignments.IsEmpty())
        {
            return new AssignmentWrapperPropertyDescriptor(assignNode, null, Assignment.VariablePropertyDescriptor, 0);
        }

        return node.DefaultProperty;
    }

    /// <summary>
    /// Builds the entries of excludedValues from their resource bases.
    /// </summary>
    private static string AppendValueSuffix(string value)
    {
        return value + StringResources.LookupString(253735);
    }

    /// <summary>
    /// Disabled nodes and comment nodes are not valid link sources for suggestions.
    /// </summary>
    private static bool IsNonCommentNode(AbstractNode node)
    {
        return !node.IsDisabled && !(node is ServiceStudio.Model.Nodes.Comment);
    }

    /// <summary>
    /// Also gates AddCatalogSuggestions, so the query stripping and the keyword catalog are
    /// switched on together.
    /// </summary>
    private static bool ShouldRemoveReq(string abbreviation) => !abbreviation.IsNullOrEmpty() && reqRegex.IsMatch(abbreviation.Trim());

    /// <summary>
    /// Method to place an action somewhere in the flow.
    /// </summary>
    private static void ActionPlacement(AbstractNode node, AbstractLink linkBeingDragged, AbstractNode newFlowActionNode)
    {
        if (HasNoInLinks(newFlowActionNode.AbstractNodeKind))
        {
            if (node == null || !HasNoInLinks(node.AbstractNodeKind))
            {
                return;
            }

            newFlowActionNode.CopyCoordinatesFrom(node);
            if (linkBeingDragged != null)
            {
                linkBeingDragged.SourceNode = newFlowActionNode;
            }

            node.Delete();
            return;
        }

        if (linkBeingDragged == null)
        {
            node.LinkTo(newFlowActionNode);
            return;
        }

        // A new node with no outgoing links replaces the link's current target when that target
        // also has none. It takes the target's position, receives the link, and the old target is
        // deleted before the in-link placement below.
        if (HasNoOutLinks(newFlowActionNode.AbstractNodeKind))
        {
            AbstractNode existingPathway = linkBeingDragged.TargetNode;

            if (existingPathway != null && HasNoOutLinks(existingPathway.AbstractNodeKind))
            {
                newFlowActionNode.CopyCoordinatesFrom(existingPathway);
                linkBeingDragged.TargetNode = newFlowActionNode;
                existingPathway.Delete();
            }
        }

        //Position new action node inside of flow link
        FlowArrange.PlaceNodeInLink(linkBeingDragged, newFlowActionNode);
    }

    /// <summary>
    /// Copies the coordinates param node coordinates
    /// </summary>
    private static void CopyCoordinatesFrom(this AbstractNode widget, AbstractNode model)
    {
        widget.X = model.X;
        widget.Y = model.Y;
    }

    /// <summary>
    /// Zero allowed outgoing links marks terminal kinds such as the end or raise nodes used in
    /// ActionPlacement.
    /// </summary>
    private static bool HasNoOutLinks(AbstractNodeKind kind)
    {
        return kind.AllowedOutLinks == 0;
    }

    /// <summary>
    /// Counts only non-comment incoming links, so a node that accepts comment links alone still
    /// counts as having none.
    /// </summary>
    private static bool HasNoInLinks(AbstractNodeKind kind)
    {
        return kind.AllowedNonCommentInLinks == 0;
    }

    /// <summary>
    /// Collects the suggestions that match a given abbreviation from the omni search, the toolbox and the keyword catalog.
    /// </summary>
    /// <param name="abbreviation">The abbreviation or node name being currently typed by the user</param>
    /// <param name="node">The node our drag link starts at</param>
    /// <param name="linkBeingDragged">The drag link being edited</param>
    /// <returns><see cref="SuggestionItem{AbstractNode}"/> with the suggestions to add to the drag link contents</returns>
    private static List<SuggestionItem<AbstractNode>> PopulateFilteredActionSuggestionsList(string abbreviation, ISearchService searchService, IFlowEditorPresenter presenter, AbstractNode node, AbstractLink linkBeingDragged, bool fromNodeOmniSuggestions, bool applyMenuAutofilling)
    {
        var suggestionsPlacedOnFlow = new List<SuggestionItem<AbstractNode>>();

        string query = RemoveReqAndAbbreviationFromString(abbreviation);

        // The second tuple item becomes the candidate's Order and the first is the target object.
        // Its node kind comes from a drop run per object. Sorting enumerates the whole sequence,
        // so a drop runs for every omni result, not just the ten kept.
        IEnumerable<SuggestionCandidate> filteredOmniSuggestions = searchService.GetUnsortedSearchableObjectsFromTabs(query, ModuleTreeTabs.NonUI, null)
            .SelectMany(searchableObjects => searchableObjects.Value)
            .Select(omniObj => new SuggestionCandidate(omniObj.Item2, GetNodeKindForObject(presenter, omniObj.Item1), omniObj.Item1, SuggestionCandidate.SearchSource.OmniSearch))
            .Where(candidate => IsInsertableKind(candidate.NodeKind));

        IEnumerable<SuggestionCandidate> toolboxSuggestions = searchService.GetUnsortedSearchableToolboxObjects(presenter.CurrentFlow, abbreviation, fromNodeOmniSuggestions, applyMenuAutofilling, GetObjectKindDescription)
            .Select(toolboxObj => new SuggestionCandidate(toolboxObj.Item2, toolboxObj.Item1 as AbstractNodeKind, null, SuggestionCandidate.SearchSource.Toolbox))
            .Where(candidate => IsInsertableKind(candidate.NodeKind));

        List<SuggestionCandidate> candidates = SortAndFilterSuggestions(filteredOmniSuggestions.Concat(toolboxSuggestions)).Take(MaxResultsOnMenu).ToList();

        if (SuggestionCatalog.AddCatalogSuggestions(presenter, abbreviation, candidates))
        {
            // Re-sorting is needed only when catalog entries were appended after the cut.
            candidates = SortAndFilterSuggestions(candidates).ToList();
        }

        // index is passed by value to each CreateApplyAction call, so every closure keeps its own
        // position. Each closure reports that position and the total count when picked.
        int index = 0;
        int count = candidates.Count;
        foreach (var candidate in candidates)
        {
            suggestionsPlacedOnFlow.Add(new SuggestionItem<AbstractNode>()
            {
                Key = Guid.NewGuid().ToString(),
                DisplayText = GetDisplayText(candidate.NodeKind, candidate.Target),
                Tooltip = GetTooltip(presenter.CurrentFlow, candidate.NodeKind, candidate.Target),
                Icon = candidate.GetIcon(presenter.CurrentFlow),
                Kind = candidate.NodeKind.TagName,
                IsHighlighted = false,
                ShouldShowStars = true,
                FollowingInteraction = GetFollowUp(candidate),
                ApplyAction = CreateApplyAction(presenter.CurrentFlow, node, linkBeingDragged, candidate.NodeKind, candidate.Target, candidate.Source, candidate.NodeFactory, count, index),
            });
            index++;
        }

        return suggestionsPlacedOnFlow;
    }

    /// <summary>
    /// Tries to retrieve the display representation of the given <see cref="AbstractObjectKind"/>.
    /// </summary>
    /// <returns>The text or null (if not found)</returns>
    internal static string GetObjectKindDescription(AbstractObjectKind suggestionKind)
    {
        return typesToDisplayText.TryGetValue(suggestionKind, out string text) ? text : null;
    }

    /// <summary>
    /// Static methods for telemetry events.
    /// </summary>
    public static class FlowTelemetry
    {
        /// <summary>Telemetry feature for FlowEditor.</summary>
        internal const string TelemetryFeatureFlowEditor = "FlowEditor";

        /// <summary>Telemetry operation for the Auto-filled arguments.</summary>
        internal const string TelemetryOperationArgumentsAutoFilling = "ArgumentsAutoFilling";

        /// <summary>Telemetry operation for the suggestions menu autoOpen</summary>
        internal const string SuggestionsMenuAutoOpen = "SuggestionsMenuAutoOpen";

        /// <summary>
        /// Telemetry operation for picking a suggestion
        /// </summary>
        internal const string PickSuggestion = "PickSuggestion";

        internal const string FetchQuickSearchResults = "FetchQuickSearchResults";

        #region Telemetry

        /// <summary>
        /// Telemetry of the Auto-filled arguments.
        /// </summary>
        /// <param name="newAction"><see cref="AbstractNode">Model Object</see> of the newly added action.</param>
        /// <param name="usedDescriptions">Flag sent along with the arguments.</param>
        /// <param name="autoFilledArgs">Arguments that were auto-filled.</param>
        public static void TrackAutoFilledArguments(AbstractExecuteAction newAction,
            bool usedDescriptions,
            IEnumerable<Argument> autoFilledArgs)
        {
            // Assumes the action node's parent is an action flow. Each filled argument is marked
            // ValueIsFlowNodeOut when any object its value references is, or sits inside, a node
            // of that same flow. ToArray fixes the snapshot before sending.
            var objFlow = (AbstractActionFlow)newAction.Parent;
            var autoFilledArgsInfo = autoFilledArgs.Select(arg =>
                        new AutoFilledArgumentsInfo
                        {
                            ObjInEditionKey = arg.Key.ToString(),
                            Name = arg.ParameterName,
                            Type = ((AbstractObject)arg.Parameter.Type).TagName,
                            Value = arg.Value.GetText(),
                            ValueIsFlowNodeOut = arg.Value.ReferedObjects?.Any(obj => objFlow.Nodes?.Contains(obj.FindParentOrSelf<AbstractNode>()) == true) == true,
                        }).ToArray();

            string telemetryFeature = TelemetryFeatureFlowEditor;
            string telemetryOperation = TelemetryOperationArgumentsAutoFilling;

            // Some keys come from nameof and others from resource strings; the key set is the
            // event's schema.
            TelemetryParameters details = new()
            {
                { nameof(TelemetryFeatureFlowEditor), TelemetryFeatureFlowEditor },
                { nameof(objFlow), objFlow.Key.ToString() },
                { StringResources.LookupString(252713), objFlow.TagName },
                { nameof(newAction), newAction.Key.ToString() },
                { StringResources.LookupString(252728), newAction.TagName },
                { nameof(newAction.Action), ((AbstractObject)newAction.Action).Key.ToString() },
                { StringResources.LookupString(252749), newAction.Action.TagName },
                { nameof(usedDescriptions), usedDescriptions },
                { nameof(autoFilledArgsInfo), autoFilledArgsInfo },
                { "DefaultParameters", new[] { EmptyTelemetryExtras } },
            };

            SSTelemetry.SystemEvent.Generic(telemetryFeature, telemetryOperation, null, null, details);
        }

        /// <summary>
        /// Telemetry of a change on a node inside of a flow
        /// </summary>
        /// <param name="objInEdition"><see cref="AbstractObject"/> in edition - Node inside of a flow</param>
        public static void TrackNodeChange(AbstractNode objInEdition, bool usedDescriptions)
        {
            // Records whether NeedsAssignmentSuggestions chose to show suggestions for the node,
            // under a fixed operation name.
            string nameAutomaticSuggestionsTriggerFunctionality = "NodeManualSuggestionsTrigger";

            TelemetryParameters details = new()
            {
                { nameof(TelemetryFeatureFlowEditor), TelemetryFeatureFlowEditor },
                { nameof(objInEdition.TelemetryRepresentation), objInEdition.TelemetryRepresentation },
                { nameof(usedDescriptions), usedDescriptions },
                { "DefaultParameters", new[] { EmptyTelemetryExtras } },
            };

            SSTelemetry.SystemEvent.Generic(TelemetryFeatureFlowEditor, nameAutomaticSuggestionsTriggerFunctionality, null, null, details);
        }

        /// <summary>
        /// Telemetry data for a selected suggestion
        /// </summary>
        /// <param name="actionSuggestionNode">The node created from the suggestion</param>
        /// <param name="omniSearchTag">Source of the selected suggestion</param>
        public static void TrackSuggestionSelected(int left, int top, AbstractNode actionSuggestionNode,
                                        bool usedDescriptions, SuggestionCandidate.SearchSource omniSearchTag)
        {
            // Called from the ApplyAction closure each time a local suggestion creates a node. It
            // records the new node's kind tag, the search source by name, and the two integers it
            // receives.
            string nameAutomaticSuggestionsTriggerFunctionality = "NodeAutomaticSuggestionsTrigger";

            TelemetryParameters details = new()
            {
                { nameof(TelemetryFeatureFlowEditor), StringResources.LookupString(252927) },
                { nameof(actionSuggestionNode.TagName), actionSuggestionNode.AbstractNodeKind.TagName },
                { nameof(left), left },
                { nameof(top), top },
                { nameof(actionSuggestionNode.TelemetryRepresentation), actionSuggestionNode.TelemetryRepresentation },
                { nameof(usedDescriptions), usedDescriptions },
                { "DefaultParameters", new[] { EmptyTelemetryExtras } },
                { nameof(omniSearchTag), omniSearchTag.ToString() },
            };

            SSTelemetry.SystemEvent.Generic(TelemetryFeatureFlowEditor, nameAutomaticSuggestionsTriggerFunctionality, null, null, details);
        }

        /// <summary>
        /// Telemetry data on the suggestion menu autoOpen.
        /// </summary>
        /// <param name="requestId">The unique identifier of the suggestion menu autoOpen request, tied to all subsequent telemetry data generated by the request.</param>
        /// <param name="requestNumber">The suggestion request number; i.e. the number of search queries generated on the same suggestions textbox instance; counter resets only on textbox focus.</param>
        /// <param name="abbreviation">The textbox text (i.e. the suggestion request query).</param>
        /// <param name="actionSuggestions">The suggestions resultset.</param>
        public static void TrackSuggestionsShown(Guid requestId, int requestNumber, string abbreviation, IEnumerable<SuggestionItem<AbstractNode>> actionSuggestions)
        {
            // A null suggestion list is sent as null; otherwise only Kind and DisplayText of each
            // item are sent.
            Dictionary<string, object>[] actionSuggestionsInfo = actionSuggestions?.Select(s => new Dictionary<string, object> {
                                                                                       [nameof(SuggestionItem<AbstractObject>.Kind)] = s.Kind,
                                                                                       [nameof(SuggestionItem<AbstractObject>.DisplayText)] = s.DisplayText,
                                                                                   }).ToArray();

            string operation = SuggestionsMenuAutoOpen;

            TelemetryParameters details = new()
            {
                { nameof(SuggestionsMenuAutoOpen), TelemetryFeatureFlowEditor },
                { StringResources.LookupString(252559), requestId },
                { nameof(requestNumber), requestNumber },
                { nameof(abbreviation), abbreviation },
                { nameof(actionSuggestions), actionSuggestionsInfo },
                { "DefaultParameters", new[] { EmptyTelemetryExtras } },
            };

            SSTelemetry.SystemEvent.Generic(TelemetryFeatureFlowEditor, operation, null, null, details);
        }

        #endregion Telemetry

        /// <summary>
        /// Returns a new empty dictionary on every access, so no instance is shared between events.
        /// </summary>
        public static IDictionary<string, object> EmptyTelemetryExtras => new Dictionary<string, object>();

        /// <summary>
        /// Serializable payload for each auto-filled argument in TrackAutoFilledArguments.
        /// </summary>
        [Serializable]
        public class AutoFilledArgumentsInfo
        {
            public string ObjInEditionKey { get; set; }

            public string Name { get; set; }

            public string Type { get; set; }

            public string Value { get; set; }

            public bool ValueIsFlowNodeOut { get; set; }
        }
    }

    /// <summary>
    /// Keyword catalog: entries whose key starts with the typed text add node kinds or preset nodes
    /// to the local menu.
    /// </summary>
    private static class SuggestionCatalog
    {
        /// <summary>
        /// Keyword to node kinds. Keys are matched by prefix, ignoring case, in
        /// AddCatalogSuggestions and also make up abbreviationRegex. The same kind may appear under
        /// several keys.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, AbstractNodeKind[]> typesOfAction = new Dictionary<string, AbstractNodeKind[]>
        {
            [StringResources.LookupString(252650)] = new AbstractNodeKind[] { AbstractExecuteActionKind<ExecuteAction.Kind>.Instance, AbstractExecuteActionKind<ExecuteClientAction.Kind>.Instance },
            ["Decision"] = new AbstractNodeKind[] { AbstractNodeKind<If.Kind>.Instance, AbstractNodeKind<Switch.Kind>.Instance },
            ["Excel"] = new AbstractNodeKind[] { AbstractNodeKind<RecordListToExcel.Kind>.Instance, AbstractNodeKind<ExcelToRecordList.Kind>.Instance },
            ["JSON"] = new AbstractNodeKind[] { AbstractNodeKind<JSONDeserialize.Kind>.Instance },
            ["Download"] = new AbstractNodeKind[] { AbstractTerminalNodeKind<Download.Kind>.Instance },
            ["End"] = new AbstractNodeKind[] { AbstractTerminalNodeKind<End.Kind>.Instance },
            ["Loop"] = new AbstractNodeKind[] { AbstractNodeKind<ForEach.Kind>.Instance },
            ["Message"] = new AbstractNodeKind[] { AbstractNodeKind<FeedbackMessage.Kind>.Instance },
            ["Variable"] = new AbstractNodeKind[] { AbstractDataSetKind<DataSet.Kind>.Instance },
            ["Redirect"] = new AbstractNodeKind[] { AbstractDestinationNodeKind<WebDestination.Kind>.Instance },
            ["Error Handler"] = new AbstractNodeKind[] { AbstractNodeKind<ErrorHandler.Kind>.Instance },
            ["JavaScript"] = new AbstractNodeKind[] { AbstractNodeKind<JavascriptNode.Kind>.Instance },
            [StringResources.LookupString(251168)] = new AbstractNodeKind[] { AbstractNodeKind<ForEach.Kind>.Instance },
            ["Raise"] = new AbstractNodeKind[] { AbstractTerminalNodeKind<RaiseError.Kind>.Instance },
            ["Refresh"] = new AbstractNodeKind[] { AbstractNodeKind<RefreshQuery.Kind>.Instance, AbstractNodeKind<AjaxRefresh.Kind>.Instance },
            ["Run"] = new AbstractNodeKind[] { AbstractNodeKind<JavascriptNode.Kind>.Instance, AbstractQueryKind<AdvancedQuery.Kind>.Instance },
            ["Send"] = new AbstractNodeKind[] { AbstractNodeKind<ServiceStudio.Model.Nodes.SendEmail.Kind>.Instance, AbstractNodeKind<ServiceStudio.Model.NRNodes.SendEmail.Kind>.Instance },
            ["Serialize"] = new AbstractNodeKind[] { AbstractNodeKind<JSONSerialize.Kind>.Instance },
            ["Set"] = new AbstractNodeKind[] { AbstractNodeKind<Assign.Kind>.Instance },
            ["Warn"] = new AbstractNodeKind[] { AbstractNodeKind<FeedbackMessage.Kind>.Instance },
            ["Trigger"] = new AbstractNodeKind[] { AbstractNodeKind<TriggerEvent.Kind>.Instance },
        };

        /// <summary>
        /// Preset candidates checked before the keywords. Each factory takes the module and returns
        /// one candidate: a feedback message with a fixed type and icon, or a web destination aimed
        /// at the module's previous screen.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, Func<ESpace, SuggestionCandidate>> alwaysIncludedActions = new Dictionary<string, Func<ESpace, SuggestionCandidate>>
        {
            { StringResources.LookupString(251241), space => CreateFeedbackCandidate(FeedbackMessageType.Info) },
            { "Message.Success", space => CreateFeedbackCandidate(FeedbackMessageType.Success) },
            { "Screen", space => CreateWebDestinationCandidate(space) },
            { StringResources.LookupString(251254), space => CreateFeedbackCandidate(FeedbackMessageType.Warning) },
            { "Message.Error", space => CreateFeedbackCandidate(FeedbackMessageType.Error) },
        };

        /// <summary>
        /// Key order is the dictionary's enumeration order, which is the order the abbreviation
        /// regex lists them.
        /// </summary>
        public static IEnumerable<string> CatalogNames => typesOfAction.Keys;

        /// <summary>
        /// Adds the suggestions of the keywords that start with the given abbreviation, up to the menu limit.
        /// </summary>
        /// <returns>True if any suggestion was added</returns>
        public static bool AddCatalogSuggestions(IFlowEditorPresenter presenter, string abbreviation, IList<SuggestionCandidate> result)
        {
            if (!ShouldRemoveReq(abbreviation) || result.Count == MaxResultsOnMenu)
            {
                return false;
            }

            AbstractFlow flow = presenter.CurrentFlow;
            bool added = false;

            foreach (Func<ESpace, SuggestionCandidate> candidateProvider in FilterByPrefix(alwaysIncludedActions, abbreviation.Trim()))
            {
                if (result.Count == MaxResultsOnMenu)
                {
                    return added;
                }

                SuggestionCandidate candidate = candidateProvider(flow.OwnerESpace);
                if (!candidate.NodeKind.IsAllowedIn(flow))
                {
                    continue;
                }

                added |= AddIfMissing(flow, result, candidate);
            }

            foreach (AbstractNodeKind[] nodesKindsFromQuery in FilterByPrefix(typesOfAction, abbreviation.Trim()))
            {
                foreach (AbstractObject child in flow.OwnerESpace.DirectChildren)
                {
                    if (result.Count == MaxResultsOnMenu)
                    {
                        return added;
                    }

                    added |= SearchForNodesInModule(presenter, result, nodesKindsFromQuery, child);
                }

                foreach (IDraggableKind draggableKind in ToolsProvider.GetAllObjectDraggableKinds(flow, null))
                {
                    if (result.Count == MaxResultsOnMenu)
                    {
                        return added;
                    }

                    added |= SearchForToolsInModule(presenter, result, nodesKindsFromQuery, draggableKind);
                }
            }

            return added;
        }

        /// <summary>
        /// Adds a toolbox kind without a target when it is insertable and is one of the keyword's
        /// kinds. The array is viewed as IEnumerable&lt;IDraggableKind&gt; so Contains compares it
        /// with the draggable kind directly.
        /// </summary>
        private static bool SearchForToolsInModule(IFlowEditorPresenter presenter, IList<SuggestionCandidate> result, AbstractNodeKind[] nodesKindsFromQuery, IDraggableKind draggableModelObject)
        {
            if (!IsInsertableKind(draggableModelObject.AsAbstractObjectKind)
                || !((IEnumerable<IDraggableKind>)nodesKindsFromQuery).Contains(draggableModelObject))
            {
                return false;
            }

            return AddIfMissing(presenter.CurrentFlow, result, new SuggestionCandidate(int.MaxValue, draggableModelObject as AbstractNodeKind, null, SuggestionCandidate.SearchSource.ActionWordFilter));
        }

        /// <summary>
        /// Lazy filter that keeps entry order. An empty prefix matches every key. Example among the
        /// literal keys: "se" matches "Send", "Serialize" and "Set", since case is ignored by
        /// default.
        /// </summary>
        private static IEnumerable<T> FilterByPrefix<T>(IEnumerable<KeyValuePair<string, T>> entries, string prefix, StringComparison comparison = StringComparison.InvariantCultureIgnoreCase)
        {
            foreach (KeyValuePair<string, T> entry in entries)
            {
                if (entry.Key.StartsWith(prefix, comparison))
                {
                    yield return entry.Value;
                }
            }
        }

        /// <summary>
        /// Keeps a module child only when dropping it yields exactly one insertable node kind that
        /// belongs to the keyword. The child becomes the candidate's target.
        /// </summary>
        private static bool SearchForNodesInModule(IFlowEditorPresenter presenter, IList<SuggestionCandidate> result, AbstractNodeKind[] nodesKindsFromQuery, AbstractObject child)
        {
            if (!TrySimulateDrop(presenter, child, out DropResult dropResult))
            {
                return false;
            }

            AbstractNodeKind nodeKind = dropResult.NewOrUpdatedObjectKinds?.OfType<AbstractNodeKind>().FirstIfSingleOrDefault();

            if (!IsInsertableKind(nodeKind) || !nodesKindsFromQuery.Contains(nodeKind))
            {
                return false;
            }

            return AddIfMissing(presenter.CurrentFlow, result, new SuggestionCandidate(int.MaxValue, nodeKind, child, SuggestionCandidate.SearchSource.ActionWordFilter));
        }

        /// <summary>
        /// Duplicates are judged by IsSameAs, which compares kind, target and icon. Returns whether
        /// the candidate was added.
        /// </summary>
        private static bool AddIfMissing(AbstractFlow flow, IList<SuggestionCandidate> result, SuggestionCandidate candidate)
        {
            if (result.Any(existing => existing.IsSameAs(candidate, flow)))
            {
                return false;
            }

            result.Add(candidate);
            return true;
        }

        /// <summary>
        /// The fixed icon and factory make the four message types distinct to IsSameAs, even though
        /// they share kind and a null target. Once picked, the factory creates the node with its
        /// Type already set.
        /// </summary>
        private static SuggestionCandidate CreateFeedbackCandidate(FeedbackMessageType type)
        {
            return new SuggestionCandidate(int.MaxValue, AbstractNodeKind<FeedbackMessage.Kind>.Instance, null, SuggestionCandidate.SearchSource.ActionWordFilter,
                FeedbackMessage.GetIconFromType(type), parent => new FeedbackMessage(parent) { Type = type });
        }

        /// <summary>
        /// The target is the module's previous screen and may be null, in which case the candidate
        /// behaves like a plain web destination.
        /// </summary>
        private static SuggestionCandidate CreateWebDestinationCandidate(ESpace space)
        {
            return new SuggestionCandidate(int.MaxValue, AbstractDestinationNodeKind<WebDestination.Kind>.Instance, space.PreviousScreen, SuggestionCandidate.SearchSource.ActionWordFilter);
        }
    }

    /// <summary>
    /// One entry of the local menu before it becomes a SuggestionItem. Order and the remaining
    /// fields drive sorting, display, follow-up and node creation.
    /// </summary>
    public class SuggestionCandidate
    {
        /// <summary>
        /// Optional fixed icon. When present, GetIcon returns it instead of deriving one from the
        /// target or kind.
        /// </summary>
        private readonly Icon? icon;

        public SuggestionCandidate(int order, AbstractNodeKind nodeKind, AbstractObject target, SearchSource source, Icon? icon = default, Func<IParent<AbstractNode>, AbstractNode> nodeFactory = null)
        {
            Order = order;
            NodeKind = nodeKind;
            Target = target;
            Source = source;
            NodeFactory = nodeFactory;
            this.icon = icon;
        }

        public int Order { get; set; }

        public AbstractNodeKind NodeKind { get; set; }

        public AbstractObject Target { get; set; }

        public SearchSource Source { get; set; }

        public Func<IParent<AbstractNode>, AbstractNode> NodeFactory { get; set; }

        /// <summary>
        /// Uses the fixed icon first. Without a target, the kind's icon for the flow is used. A
        /// target's own non-empty icon comes next, and otherwise the kind's icon for that target.
        /// </summary>
        public Icon GetIcon(AbstractFlow flow)
        {
            if (icon.HasValue)
            {
                return icon.Value;
            }

            if (Target == null)
            {
                return NodeKind.GetIconForObject(flow, true);
            }

            if (Target.Icon != Icon.Empty)
            {
                return Target.Icon;
            }

            return NodeKind.GetIconForObject(Target, true);
        }

        /// <summary>
        /// Kind and target are compared by reference first; only then are the icons computed for
        /// the flow and compared.
        /// </summary>
        public bool IsSameAs(SuggestionCandidate other, AbstractFlow flow)
        {
            if (NodeKind != other.NodeKind || Target != other.Target)
            {
                return false;
            }

            return GetIcon(flow) == other.GetIcon(flow);
        }

        /// <summary>
        /// Telemetry sends the value's name through ToString, so renaming a member changes the
        /// reported data.
        /// </summary>
        [Serializable]
        public enum SearchSource
        {
            OmniSearch = 0,
            Toolbox = 1,
            ActionWordFilter = 2,
        }
    }
}
