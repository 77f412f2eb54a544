/*
 * Connects a natural-language assistant panel to a data set editor. It turns a typed sentence,
 * plus the suggestions the user picked from a dropdown, into a request to a plugin suggestions
 * provider that builds the data set's aggregate. The constructor stores the editor view, the data
 * set and the provider, then subscribes to the view's events and loads the panel. A background
 * task builds suggestion groups from the owning eSpace's entities and the data set's scope and
 * caches them; the view later pulls them from that cache. A submitted sentence runs on a queued
 * work item, and HandleResult maps the provider's result onto the editor's content state.
 * Telemetry is sent for sessions, the help popover and dropdown use.
 */
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.AI.Model.Metadata;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Concurrency;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.AI.NaturalLanguage;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DataSetSmartAssistant;
using ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static ServiceStudio.Presenter.Commands.DataSetSmartAssistantCommands;
using TextSelection = ServiceStudio.Presenter.TextSelection;

/// <summary>
/// Serves as the presenter of the assistant panel inside the data set editor. It also answers the
/// panel's callbacks for config and suggestions.
/// </summary>
internal class DataSetSmartAssistantPresenter : AbstractEditorPresenter, INaturalLanguagePresenter
{

    #region Constants

    /// <summary>
    /// HandleResult counts NoSuggestions results in a row against this limit. Counts 1 and 2 show
    /// Normalizing; count 3 is greater than 2 and shows NoSuggestions. A Success or Error result
    /// resets the count to 0.
    /// </summary>
    private const int MaxOfNormalizationRetries = 2;
    /// <summary>
    /// RecursivelyAddNames returns as soon as depth exceeds 5. Children are therefore read from
    /// nodes at depths 0 through 5 only.
    /// </summary>
    private const int MaxScopeDepth = 5;
    private readonly IDataSetSmartAssistantView smartAssistant;
    private readonly IDataSetEditorView DataSetEditorView;
    private readonly AbstractDataSet DataSetBeingEdited;
    /// <summary>
    /// ChooseRandomExample picks one of these for the input placeholder. It stores the pick in
    /// selectedPlaceholder, which is reported when a creation succeeds.
    /// </summary>
    private static readonly string[] ExampleSentences = new[]
    {
        StringResources.LookupString(244277),
        StringResources.LookupString(244294),
        StringResources.LookupString(244306),
        StringResources.LookupString(244328),
        StringResources.LookupString(244366),
        StringResources.LookupString(244392),
        StringResources.LookupString(244443),
        StringResources.LookupString(244453),
        StringResources.LookupString(244469),
        StringResources.LookupString(242975),
        StringResources.LookupString(243005),
        StringResources.LookupString(243037),
    };

    /// <summary>
    /// GetFunctions looks up builtin function names in this set and drops any that match. The set's
    /// default comparer matches exactly and is case-sensitive.
    /// </summary>
    private static readonly ICollection<string> BlacklistedFunctionNamesSet = new HashSet<string>()
    {
        StringResources.LookupString(243103),
        StringResources.LookupString(243106),
        StringResources.LookupString(243145),
        StringResources.LookupString(243166),
        StringResources.LookupString(243170),
        StringResources.LookupString(243186),
        StringResources.LookupString(242690),
        StringResources.LookupString(242710),
        StringResources.LookupString(242721),
        StringResources.LookupString(242737),
        StringResources.LookupString(242761),
    };

    /// <summary>
    /// IsEmptySentence compares a submitted sentence with each entry, ignoring case. A match means
    /// the sentence is treated as having no content.
    /// </summary>
    protected static readonly string[] ReservedWords = new[]
    {
        StringResources.LookupString(242781),
        StringResources.LookupString(242796),
        StringResources.LookupString(242812),
        StringResources.LookupString(242828),
        StringResources.LookupString(242836),
        StringResources.LookupString(242877),
        StringResources.LookupString(242886),
        StringResources.LookupString(242896),
        StringResources.LookupString(242915),
        StringResources.LookupString(242942),
        StringResources.LookupString(243457),
        StringResources.LookupString(243477),
    };
    #endregion

    #region Properties
    /// <summary>
    /// Null when the plugin provider returns none. In that case StartListeners marks the assistant
    /// unavailable.
    /// </summary>
    private readonly SuggestionsProvider<INaturalLanguageRequest, ActionSuggestion<IDatabaseAggregate>>? naturalLanguageToAggregateController;
    public override TextSelection TextSelection { get; set; }
    private readonly IDataSetEditionTelemetryManager telemetryManager;
    public override int HelpId => 30404;

    /// <summary>
    /// CreateDataSetFromSentence replaces this session on each submit, after the old one is passed
    /// to telemetry's RestartEdition.
    /// </summary>
    private DataSetSmartAssistantSessionId? dataSetSmartAssistantSessionId;
    public DataSetSmartAssistantSessionId? SessionId
    {
        get => dataSetSmartAssistantSessionId;
        private set => dataSetSmartAssistantSessionId = value;
    }

    /// <summary>
    /// Set only while the queued creation work item runs. While it is set, InnerRefreshView skips
    /// reporting the latest edition step.
    /// </summary>
    private bool isSentenceNormalizing;
    private string? selectedPlaceholder;
    /// <summary>
    /// Holds the view's latest text. The config callback returns it as lastSentence so the panel
    /// can restore it.
    /// </summary>
    private string selectedSentence;
    /// <summary>
    /// Starts as whether the data set had no table. InnerRefreshView recomputes it on every
    /// refresh, so after the first refresh it means the data set was empty at the last refresh.
    /// </summary>
    private bool isDataSetEmptyWhenStartedEdition;
    private int normalizationRetriesOfSameSentence;
    /// <summary>
    /// True only when the data set already has a table and the user setting asks for a collapsed
    /// panel. While it is true, StartSuggestionRefresh does nothing.
    /// </summary>
    private bool startsCollapsed;
    /// <summary>
    /// Once this is non-null, later calls to StartSuggestionRefresh start no new task.
    /// </summary>
    protected Task? refreshTask;
    /// <summary>
    /// Starts empty, so a GetSuggestions call before the first refresh yields zero groups. Each
    /// refresh replaces the whole array rather than changing it in place.
    /// </summary>
    private SmartAssistantSuggestionGroup[] _suggestionCache = Array.Empty<SmartAssistantSuggestionGroup>();
    /// <summary>
    /// Turns an icon and its object into a view icon. CreateSuggestion reads its source to fill
    /// iconUrl.
    /// </summary>
    private readonly Func<Icon, object, ViewIcon> ViewIconConversor;
    #endregion

    /// <summary>
    /// The presenter id is the parent's id plus a resource suffix. The view is the editor's
    /// assistant view. With autoStart false, no suggestion refresh starts until
    /// StartSuggestionRefresh is called.
    /// </summary>
    public DataSetSmartAssistantPresenter(IPresenter presenter, IDataSetEditorView dataSetEditorView, AbstractDataSet dataset, IDataSetEditionTelemetryManager telemetryManager, bool autoStart = true) : base(presenter.Id + StringResources.LookupString(243911),
        presenter, presenter.MergeContext, dataSetEditorView.SmartAssistant.View)
    {
        DataSetEditorView = dataSetEditorView;
        smartAssistant = DataSetEditorView.SmartAssistant.View;
        DataSetBeingEdited = dataset;
        // Asks for a provider that maps natural-language requests to database aggregate
        // suggestions. The result may be null.
        naturalLanguageToAggregateController = PluginProvider.GetActionSuggestionsProvider<INaturalLanguageRequest, IDatabaseAggregate>();
        normalizationRetriesOfSameSentence = 0;
        this.telemetryManager = telemetryManager;
        ViewIconConversor = PresenterUtils.GetViewIconConverter(dataSetEditorView);
        isDataSetEmptyWhenStartedEdition = DataSetBeingEdited.Table is null;
        // Reads the sentence stored in the data set's metadata. GetNaturalLanguageSentence falls
        // back to an empty string if reading fails.
        selectedSentence = GetNaturalLanguageSentence(dataset);

        startsCollapsed = DataSetBeingEdited.Table is not null && Settings.Instance.DataSetSmartAssistantStartsCollapsed;
        // Runs after all fields are set, because it reads the data set, the provider and the
        // collapse state.
        StartListeners();

        if (autoStart)
        {
            StartSuggestionRefresh();
        }
    }

    private void StartListeners()
    {
        // The assistant is available only when the feature flag, the user setting and a non-null
        // provider all hold.
        DataSetEditorView.IsSmartAssistantAvailable = FeaturesProvider.Values.AI_NL2Agg && Settings.Instance.ShowDataManipulationAssistant && naturalLanguageToAggregateController is not null;

        DataSetEditorView.SubmitFeedbackLinkClicked += OnSubmitFeedbackLinkClicked;
        DataSetEditorView.SmartAssistantHelpPopoverDismissed += DataSetEditorView_SmartAssistantHelpPopoverDismissed;
        DataSetEditorView.SmartAssistantHelpPopoverLinkClicked += DataSetEditorView_SmartAssistantHelpPopoverLinkClicked;


        // All panel handlers are attached before Load is called below.
        smartAssistant.GetSmartAssistantConfig += SmartAssistant_GetSmartAssistantConfig;
        smartAssistant.GetSuggestions += SmartAssistant_GetSuggestions;
        smartAssistant.CreateDataSetFromSentenceButtonClicked += SmartAssistant_CreateDataSetFromSentenceButtonClicked;
        smartAssistant.OnSentenceChanged += SmartAssistant_OnSentenceChanged;
        smartAssistant.SuggestionsMenuOpened += SmartAssistant_SuggestionsMenuOpened;
        smartAssistant.SuggestionSelected += SmartAssistant_SuggestionSelected;
        smartAssistant.PanelCollapsedOrExpanded += SmartAssistant_PanelCollapsedOrExpanded;
        smartAssistant.OnOpenMoreExamples += SmartAssistant_OnOpenMoreExamples;

        smartAssistant.DataSetKey = DataSetBeingEdited.Key.ToString();
        smartAssistant.IsDataSetInitiallyEmpty = DataSetBeingEdited.Table is null;
        smartAssistant.IsCreatingDataSet = false;
        // Focus goes to the input when the data set already has a table, or when it is a DataSet
        // rather than another AbstractDataSet subtype.
        smartAssistant.AutoFocus = (DataSetBeingEdited.Table is not null || DataSetBeingEdited is DataSet);

        smartAssistant.Load();
    }

    /// <summary>
    /// Each call builds a new placeholder through GetPlaceholderText. As a side effect, this
    /// changes selectedPlaceholder.
    /// </summary>
    private SmartAssistantConfig SmartAssistant_GetSmartAssistantConfig()
    {
        return new SmartAssistantConfig()
        {
            isDisabled = false,
            isInitiallyCollapsed = startsCollapsed,
            lastSentence = selectedSentence,
            inputPlaceholderText = GetPlaceholderText()
        };
    }

    /// <summary>
    /// Returns the cached array and computes nothing. RefreshSuggestionCache fills the cache and
    /// then asks the view to pull it again.
    /// </summary>
    private SmartAssistantSuggestionGroup[] SmartAssistant_GetSuggestions()
    {
        return _suggestionCache;
    }

    /// <summary>
    /// Saves the state to user settings. Expanding can start the first refresh. Collapsing sets
    /// startsCollapsed, so the call below does nothing.
    /// </summary>
    private void SmartAssistant_PanelCollapsedOrExpanded(bool isCollapsed)
    {
        startsCollapsed = isCollapsed;
        Settings.Instance.DataSetSmartAssistantStartsCollapsed = isCollapsed;
        StartSuggestionRefresh();
    }

    /// <summary>
    /// Captures the parent presenter context on the calling thread, so the queued work item runs
    /// against it. The loading state is shown before the reserved-word check, so a reserved-word
    /// sentence flips it straight to Disabled and ends creation.
    /// </summary>
    private void SmartAssistant_CreateDataSetFromSentenceButtonClicked(string sentence, SelectedSuggestion[] selectedSuggestions)
    {
        var curEditionPresenterContext = ParentPresenter.GetPresenterContext();

        smartAssistant.SetIsCreatingDataSet(true);
        telemetryManager.RestartEdition(SessionId);

        // The session id is built from the data set key and the owner eSpace key. Either can be
        // null because of the null-conditional access.
        SessionId = new DataSetSmartAssistantSessionId(DataSetBeingEdited.Key?.ToString(), DataSetBeingEdited.OwnerESpace?.Key?.ToString());

        DataSetEditorView.SetEditorContentState(EditorContentState.ShowingSmartAssistantLoading);

        if (IsEmptySentence(sentence))
        {
            DataSetEditorView.SetEditorContentState(EditorContentState.Disabled);
            smartAssistant.SetIsCreatingDataSet(false);
            return;
        }

        // Built on the calling thread before queueing, from the suggestions the user picked and
        // their positions.
        List<ISentenceObject> sentenceObjects = GetSentenceObjects(selectedSuggestions, sentence);
        Runtime.QueueWorkItem(ExceptionType.Fatal, curEditionPresenterContext,
        cancellationToken =>
        {
            isSentenceNormalizing = true;
            // .Result blocks the worker thread until the provider's task completes.
            Func<SuggestionsProviderResult> createDataSetFunction = () => CreateDataSetFromSentence(ParentPresenter, naturalLanguageToAggregateController, DataSetBeingEdited, SessionId, sentence, sentenceObjects).Result;
            // If the call throws, the OnError fallback supplies an Error result with no message,
            // and HandleResult then shows the generic error state.
            SuggestionsProviderResult dataSetMigrationResult = Safe.Function(createDataSetFunction)
                .OnError(_ => new SuggestionsProviderResult(ProviderResultType.Error, null))
                .ExecuteWithSilentErrorHandling(StringResources.LookupString(243627), ExceptionType.Fatal);
            HandleResult(dataSetMigrationResult);

            // Creation telemetry is sent only on Success, together with the placeholder shown and
            // the submitted sentence.
            if (dataSetMigrationResult.Type == ProviderResultType.Success)
            {
                telemetryManager.ReportCreationFromNaturalLanguage(selectedPlaceholder, sentence, SessionId);
            }

            // Both flags are reset after HandleResult. If HandleResult throws on an unknown result
            // type, these lines do not run.
            smartAssistant.SetIsCreatingDataSet(false);
            isSentenceNormalizing = false;
        }, 0);

    }

    private void DataSetEditorView_SmartAssistantHelpPopoverLinkClicked(SmartAssistantInteractionSource source)
    {
        HelpCommands.ShowHelpTopic((ITopLevelPresenter)Aggregator, HelpId, StringResources.LookupString(243943));
        DataSetSmartAssistantTelemetry.SendOpenDocumentationTelemetry(DataSetBeingEdited, SessionId, source);
    }

    private void SmartAssistant_OnOpenMoreExamples(SmartAssistantInteractionSource source)
    {
        DataSetEditorView.ShowSmartAssistantHelpPopover(source);
        DataSetSmartAssistantTelemetry.SendHelpPopoverTelemetry(DataSetBeingEdited, SessionId, source, true);
    }

    private void DataSetEditorView_SmartAssistantHelpPopoverDismissed()
    {
        var source = SmartAssistantInteractionSource.HelpPopover;
        DataSetSmartAssistantTelemetry.SendHelpPopoverTelemetry(DataSetBeingEdited, SessionId, source, false);
    }

    private void SmartAssistant_OnSentenceChanged(string sentence)
    {
        selectedSentence = sentence;
    }

    private void SmartAssistant_SuggestionsMenuOpened(double suggestionsAvailable, string source)
    {
        // The view passes counts as double. Convert.ToInt32 rounds them to the nearest integer,
        // and halves go to the even number.
        NaturalLanguageDropdownTelemetry.SendSuggestionsMenuOpened(DataSetBeingEdited, Convert.ToInt32(suggestionsAvailable), source);
    }

    private void SmartAssistant_SuggestionSelected(SelectedSuggestion selectedSuggestion, double suggestionsAvailable, double suggestionIndex, string source)
    {
        NaturalLanguageDropdownTelemetry.SendSuggestionSelected(DataSetBeingEdited, selectedSuggestion, Convert.ToInt32(suggestionsAvailable), Convert.ToInt32(suggestionIndex), source);
    }

    /// <summary>
    /// Keeps each suggestion only if its span lies inside the sentence, the sentence text at that
    /// span equals its value, and its category parses. For example, with a 10-character sentence,
    /// start 4 and value length 6 give end 10 and the suggestion is kept; a value length of 7 gives
    /// end 11 and it is dropped. Any exception inside, such as a failed key parse, discards the
    /// whole list, and an empty list is returned.
    /// </summary>
    public List<ISentenceObject> GetSentenceObjects(SelectedSuggestion[] selectedSuggestions, string sentence)
    {
        return Safe.Function(() => {
            var sentenceObjects = new List<ISentenceObject>();
            if (selectedSuggestions is null) { return sentenceObjects; }
            foreach (var suggestion in selectedSuggestions)
            {
                // The cast truncates any fractional start that comes from the view.
                var start = (int)suggestion.start;
                var length = suggestion.value.Length;
                var end = start + length;

                if (start < sentence.Length && // Bounds check: start in-bounds of sentence
                    end <= sentence.Length && // Bounds check: end not over the end of sentence
                    sentence.Substring(start, length).Equals(suggestion.value) && // Check the text between start and end equals value
                    Enum.TryParse<SentenceObjectCategory>(suggestion.category, out var category))
                {
                    // Variable and Function suggestions carry no object key (see
                    // CreateSuggestion). Their type is found by name instead.
                    sentenceObjects.Add(new SentenceObject(category, start, length, ObjectKey.Parse(suggestion.objectKey), GetObjectTypeFromCategoryAndName(category, suggestion.label)));
                }
            }
            return sentenceObjects;
        }).OnError(_ => new List<ISentenceObject>())
          .ExecuteWithSilentErrorHandling(StringResources.LookupString(244493), ExceptionType.Fatal);
    }

    /// <summary>
    /// Resolves a type by name in the data set's scope. Variables are looked up with false and
    /// functions with true, after a resource suffix is trimmed from the end of the name. Other
    /// categories, and names that do not resolve to a ScopeEntry, return null.
    /// </summary>
    private AbstractType? GetObjectTypeFromCategoryAndName(SentenceObjectCategory objectCategory, string objectName)
    {
        switch (objectCategory)
        {
            case SentenceObjectCategory.Variable:
                if (DataSetBeingEdited.Scope.Lookup(objectName, false) is ScopeEntry objVariable)
                {
                    return objVariable.Type;
                }
                return null;
            case SentenceObjectCategory.Function:
                if (DataSetBeingEdited.Scope.Lookup(StringUtils.RemoveIfEndsWith(objectName, StringResources.LookupString(244560)), true) is ScopeEntry objFunction)
                {
                    return objFunction.Type;
                }
                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// Maps a provider result onto the editor's content state and keeps the NoSuggestions counter.
    /// Success clears the editor state.
    /// </summary>
    private void HandleResult(SuggestionsProviderResult result)
    {
        switch (result.Type)
        {
            case ProviderResultType.Success:
                DataSetEditorView.ResetEditorContentState();
                normalizationRetriesOfSameSentence = 0;
                break;
            case ProviderResultType.Error:
                // When there is no message, the generic error view is shown. Otherwise the
                // message's Message and Detail fill the title and body.
                if (result.ErrorMessage is null)
                {
                    DataSetEditorView.SetEditorContentState(EditorContentState.ShowingSmartAssistantError);
                }
                else
                {
                    DataSetEditorView.SetEditorContentState(EditorContentState.ShowingSmartAssistantError,
                        new EditorContentStateMessage() { title = result.ErrorMessage.Message, message = result.ErrorMessage.Detail });
                }
                normalizationRetriesOfSameSentence = 0;
                break;
            case ProviderResultType.NoSuggestions:
                // The counter is not reset when a new sentence is typed. Only a Success or Error
                // result resets it.
                normalizationRetriesOfSameSentence++;
                if (normalizationRetriesOfSameSentence > MaxOfNormalizationRetries)
                {
                    DataSetEditorView.SetEditorContentState(EditorContentState.NoSuggestions);
                }
                else
                {
                    DataSetEditorView.SetEditorContentState(EditorContentState.Normalizing);
                }
                break;
            default:
                // Any other result type throws. This call sits outside the Safe.Function wrapper
                // in the work item, so the wrapper does not turn this into an Error result.
                throw new System.InvalidOperationException(StringResources.LookupString(244565) + result.ToString() + StringResources.LookupString(244582));
        }
    }

    private void OnSubmitFeedbackLinkClicked()
    {
        SingletonBase.Instance.ShowFeedbackDialog(ParentPresenter.Aggregator, CSATSource.DataSetSmartAssistant);
    }

    /// <summary>
    /// Returns an empty array instead of throwing when generation fails.
    /// </summary>
    public SmartAssistantSuggestionGroup[] GetSuggestionGroups()
    {
        return Safe.Function<SmartAssistantSuggestionGroup[]>(GenerateSuggestions)
            .OnError(_ => Array.Empty<SmartAssistantSuggestionGroup>())
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(244603), ExceptionType.Fatal);
    }

    /// <summary>
    /// Walks the scope tree depth-first and skips functions and aggregator entries along with their
    /// subtrees. Every other child is recursed into, but only those whose underlying type is a
    /// constant DB type become Variable suggestions. The check on View.IsDisposed stops the
    /// background walk once the view has closed.
    /// </summary>
    private void RecursivelyAddNames(ScopeEntry node, List<SmartAssistantSuggestion> suggestions, int depth = 0)
    {
        if (depth > MaxScopeDepth || View.IsDisposed)
        {
            return;
        }

        foreach (var child in node.Children)
        {
            if (!child.IsFunction && !child.IsAggregatorScopeEntry)
            {
                if (child.Type?.UnderlyingType.IsConstantDbType() == true) // Only constant type
                {
                    suggestions.Add(CreateSuggestion(child.FullName, child.FullName, child.Icon, child.OwnerObject, SentenceObjectCategory.Variable));
                }

                RecursivelyAddNames(child, suggestions, depth + 1);
            }
        }
    }

    /// <summary>
    /// Lazy iterator that runs only when CreateSuggestionGroup sorts it. It keeps builtin functions
    /// that take no parameters, whose type is null or a constant DB type, and whose name is not
    /// blacklisted. Each kept name gets a resource suffix appended.
    /// </summary>
    private IEnumerable<SmartAssistantSuggestion> GetFunctions(AbstractDataSet dataSet)
    {
        foreach (var child in ((ScopeEntry)dataSet.Scope).Children.OfType<BuiltinFunction>())

        {
            if (child.Parameters.IsEmpty() && // Only the ones that doesn't need arguments
                child.Type?.IsConstantDbType() != false && // Only constant type
                !BlacklistedFunctionNamesSet.Contains(child.Name)) // Filter out functions which doesn't make sense emitting to NLQ
            {
                var functionName = child.FullName + StringResources.LookupString(243636);
                yield return CreateSuggestion(functionName, functionName, child.Icon, null, SentenceObjectCategory.Function);
            }
        }
    }

    /// <summary>
    /// Despite its name this does not recurse. It takes the entities of every eSpace reference
    /// first, then the eSpace's own entities, and fills three lists in one pass. Static records are
    /// added only for static entities.
    /// </summary>
    private void RecursivelyAddEntities(ESpace eSpace, List<SmartAssistantSuggestion> entitySuggestions, List<SmartAssistantSuggestion> attributeSuggestions, List<SmartAssistantSuggestion> staticRecordSuggestions)
    {
        var allEntities = eSpace.References
        .SelectMany(reference => reference.ReferenceEntities)
        .Cast<AbstractEntity>()
        .Concat(eSpace.Entities);
        foreach (var entity in allEntities)
        {
            if (!IsActiveEntity(entity))
            {
                continue;
            }

            var entityName = entity.Name;
            entitySuggestions.Add(CreateSuggestion(entityName, entityName, entity.Icon, entity, SentenceObjectCategory.Entity));

            foreach (var attribute in entity.EntityAttributes)
            {
                // The attribute label is the attribute name, a resource separator, the entity name
                // and a resource suffix. Static record labels below use the same pattern.
                var attributeName = attribute.Name + StringResources.LookupString(244670) + entity.Name + StringResources.LookupString(244656);
                attributeSuggestions.Add(CreateSuggestion(attributeName, attributeName, attribute.Icon, attribute, SentenceObjectCategory.EntityAttribute));
            }

            if (!entity.IsStaticEntity)
            {
                continue;
            }

            foreach (var staticRecord in entity.GetStaticRecords())
            {
                var staticRecordName = staticRecord.Name + StringResources.LookupString(244670) + entity.Name + StringResources.LookupString(244656);
                staticRecordSuggestions.Add(CreateSuggestion(staticRecordName, staticRecordName, staticRecord.Icon, staticRecord, SentenceObjectCategory.StaticRecord));
            }
        }
    }

    /// <summary>
    /// Rejects hidden reference entities, entities of a kind the data set does not allow (client or
    /// server), blacklisted entities, and entities restricted in queries.
    /// </summary>
    private bool IsActiveEntity(AbstractEntity entity)
    {
        if (entity is ReferenceEntity referenceEntity && referenceEntity.Hidden)
        {
            return false;
        }

        if ((!DataSetBeingEdited.AllowClientEntities && entity.IsClientEntity) ||
            (!DataSetBeingEdited.AllowServerEntities && !entity.IsClientEntity) ||
            IsBlacklistedEntity(entity) ||
            entity.IsRestrictedInQueries)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only a static entity that comes through a reference can be blacklisted. It is blacklisted
    /// when its parent Reference's key is one of the charts component keys, or one of three other
    /// listed keys. An entity whose parent is not a Reference is kept.
    /// </summary>
    private bool IsBlacklistedEntity(AbstractEntity entity)
    {
        if (entity.IsStaticEntity && entity is ReferenceEntity)
        {
            var reference = ((AbstractObject)entity).GetParent() as Reference;
            if (reference != null)
            {
                if (Constants.ChartsComponentsKeys.Contains(reference.ReferenceKey) || reference.ReferenceKey.Equals(Constants.SilkMobile) || reference.ReferenceKey.Equals(Constants.OSWebPatterns))
                {
                    return true;
                }

                return reference.ReferenceKey.Equals(Constants.RichWidgetsESpaceKey);
            }
        }

        return false;
    }

    /// <summary>
    /// Materializes the options, sorted by label with the default string comparer. This is also
    /// where the lazy function iterator runs.
    /// </summary>
    private SmartAssistantSuggestionGroup CreateSuggestionGroup(string id, string label, bool labelVisible, IEnumerable<SmartAssistantSuggestion> options)
    {
        return new SmartAssistantSuggestionGroup()
        {
            id = id,
            label = label,
            labelVisible = labelVisible,
            options = options.OrderBy(s => s.label).ToArray()
        };
    }

    /// <summary>
    /// For Variable and Function suggestions the objectKey is left null, because those are resolved
    /// by name later. Other categories carry the object's key when an object is given.
    /// </summary>
    private SmartAssistantSuggestion CreateSuggestion(string value, string label, Icon iconType, AbstractObject? AbstractObject, SentenceObjectCategory type)
    {
        var sourceIconUrl = GetIconSourceUrl(iconType, AbstractObject);
        string? objectKey = type.IsOneOf(new[] { SentenceObjectCategory.Variable, SentenceObjectCategory.Function })
            ? null
            : AbstractObject?.Key.ToString();

        return new SmartAssistantSuggestion()
        {
            value = value,
            label = label,
            iconUrl = sourceIconUrl,
            category = type.ToString(),
            objectKey = objectKey,
        };
    }

    private string GetIconSourceUrl(Icon iconType, AbstractObject? AbstractObject)
    {
        return ViewIconConversor(iconType, AbstractObject).source;
    }

    /// <summary>
    /// Each call draws a new example, so the placeholder can change every time the panel asks for
    /// its config.
    /// </summary>
    private string GetPlaceholderText()
    {
        return StringResources.LookupString(244662) + ChooseRandomExample();
    }

    private string ChooseRandomExample()
    {
        // A new Random is created on each call. Besides returning the pick, the assignment records
        // it in selectedPlaceholder.
        return selectedPlaceholder = ExampleSentences[new Random().Next(ExampleSentences.Length)];
    }

    /// <summary>
    /// Pushes the stored sentence into the panel only when it is non-empty, the panel has no
    /// sentence yet, and the data set was empty at the last refresh. The emptiness flag is
    /// recomputed afterwards, so the check always uses the previous refresh's value.
    /// </summary>
    protected override void InnerRefreshView()
    {
        base.InnerRefreshView();

        var sentence = GetNaturalLanguageSentence(DataSetBeingEdited);
        if (!StringUtils.IsEmpty(sentence) && string.IsNullOrEmpty(selectedSentence) && isDataSetEmptyWhenStartedEdition)
        {
            smartAssistant.SetNLSentence(sentence);
        }

        isDataSetEmptyWhenStartedEdition = DataSetBeingEdited.Table is null;
        smartAssistant.SetIsDataSetEmpty(isDataSetEmptyWhenStartedEdition);

        if (!isSentenceNormalizing)
        {
            // Skipped while a creation is in progress. This keeps the intermediate refreshes
            // caused by the provider out of the edition steps.
            telemetryManager.ReportLatestEditionStep(SessionId);
        }
    }

    /// <summary>
    /// Static, so the constructor can use it. It casts the data set to IDatabaseAggregate, and any
    /// failure, including a failed cast, yields an empty string.
    /// </summary>
    public static string GetNaturalLanguageSentence(AbstractDataSet dataSet)
    {
        return Safe.Function(() => DataSetMetadataManager.GetNLSentence((IDatabaseAggregate)dataSet))
            .OnError(_ => string.Empty)
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(244684), ExceptionType.Fatal);
    }

    /// <summary>
    /// Compares the whole sentence, so a sentence that only contains a reserved word, such as one
    /// with extra words after it, is not treated as empty.
    /// </summary>
    private static bool IsEmptySentence(string sentence)
    {
        foreach (var reservedWord in ReservedWords)
        {
            if (string.Equals(sentence, reservedWord, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds five groups in a fixed order: entities, attributes, static records, the scope names
    /// from RecursivelyAddNames, and parameterless builtin functions. The scope names go into the
    /// list named functionSuggestions.
    /// </summary>
    private SmartAssistantSuggestionGroup[] GenerateSuggestions()
    {
        List<SmartAssistantSuggestion> entitySuggestions = new();
        List<SmartAssistantSuggestion> attributeSuggestions = new();
        List<SmartAssistantSuggestion> functionSuggestions = new();
        List<SmartAssistantSuggestion> staticRecordSuggestions = new();

        var reference = DataSetBeingEdited.OwnerESpace;

        RecursivelyAddEntities(reference, entitySuggestions, attributeSuggestions, staticRecordSuggestions);
        RecursivelyAddNames(DataSetBeingEdited.Scope, functionSuggestions);

        return new SmartAssistantSuggestionGroup[]
            {
            CreateSuggestionGroup(StringResources.LookupString(243513), StringResources.LookupString(243504), true, entitySuggestions),
            CreateSuggestionGroup(StringResources.LookupString(243535), StringResources.LookupString(243524), true, attributeSuggestions),
            CreateSuggestionGroup(StringResources.LookupString(243537), StringResources.LookupString(243554), true, staticRecordSuggestions),
            CreateSuggestionGroup(StringResources.LookupString(243571), StringResources.LookupString(243593), true, functionSuggestions),
            CreateSuggestionGroup(StringResources.LookupString(243591), StringResources.LookupString(243613), true, GetFunctions(DataSetBeingEdited))
            };
    }

    /// <summary>
    /// Starts at most one background refresh while the panel is expanded. Error handling is silent,
    /// so a failed run leaves the cache unchanged.
    /// </summary>
    protected void StartSuggestionRefresh()
    {
        if (!startsCollapsed && refreshTask is null)
        {
            refreshTask = TaskRunnerProvider.Instance.Run(RefreshSuggestionCache, default)
                .WithSilentErrorHandling(StringResources.LookupString(244244));
        }
    }

    /// <summary>
    /// Runs on the task runner. It swaps in the new array first, then asks the view to refresh, and
    /// the view reads the array through SmartAssistant_GetSuggestions.
    /// </summary>
    private void RefreshSuggestionCache()
    {
        _suggestionCache = GetSuggestionGroups();
        smartAssistant.RefreshSuggestions();
    }
}
