/*
 * Runs the guided help dialog and its announcement popup, and reports telemetry around them.
 * ShowGetHelpDialog builds the dialog, creates a GuidanceRequest held in searchContext, wires the
 * view's events to handlers here, and may start an initial search or suggestion fetch. The
 * guidance service calls finish in task continuations that store results on searchContext and tell
 * the view to refresh; the view then pulls display items through GetSuggestionsForDisplay and
 * GetResultsForDisplay. Clicks open links and log statistics that read the same searchContext.
 * Closing the dialog cancels the active search, clears the dialog tuple so the next call builds a
 * new one, and sends a closing event plus a module snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using static ServiceStudio.Presenter.GuidanceSmartAssistant.GuidanceService;

/// <summary>
/// Keeps at most one Get Help dialog and one announcement popup per instance, each tracked by a
/// tuple whose first item is null when none is open.
/// </summary>
internal class GuidedAssistanceProvider2 : IGuidedAssistanceProvider
{
    public const string GuidedAssistanceFeatureName = "GuidedAssistance";
    private const string GuidedAssistanceFeatureId = "";
    private const string LookingForSomethingElseFeature = "GuidedAssistance/LookingForSomethingElse";
    private const string LookingForSomethingElseFeatureId = "";
    private const string LookingForSomethingElseTitle = "What were you looking for?";
    private const string LookingForSomethingElseDescription = "Tell us a bit more about what you were trying to do. We'll use your feedback to improve our search results and better assist you in the future.";
    private const string FeatureAnnouncementFeature = "GuidedAssistance/FeatureAnnouncement";
    private const string FeatureAnnouncementFeatureId = "";

    private const string StatisticsFeatureName = "GuidedAssistance";
    private const string RequestContextEventName = "GuidedAssistance_RequestContext";
    private const string FetchResultsEventName = "GuidedAssistance_FetchResults";
    private const string FireGatheredContextEventName = "GuidedAssistance_FireGatheredContext";
    private const string ClickResultEventName = "GuidedAssistance_ClickResult";
    private const string ClickHowToLinkEventName = "GuidedAssistance_ClickHowToLink";
    private const string LookingForSomethingElseEventName = "GuidedAssistance_LookingForSomethingElse";
    private const string AnnouncementPopupEventName = "GuidedAssistance_AnnouncementPopup";
    private const string GetHelpCommandOpenEventName = "GetHelpCommandOpen";
    private const string GetHelpCommandCloseEventName = "GetHelpCommandClose";
    private const string GetHelpCommandAvailableEventName = "GetHelpCommandAvailable";

    /// <summary>
    /// Help ids for which ShouldShowGuidedAssistance returns false even when the feature is
    /// available.
    /// </summary>
    private static readonly HashSet<int> MessagesBlacklistedFromTriggering = new HashSet<int>
    {
         30134, 30180, 30170, 30231, 30089, 30258, 30259, 30191, 30171, 30113, 30114, 30087, 30093, 30155, 30157, 30195, 30189, 30132, 30128, 30129, 30127, 30118, 30092, 30093, 30094, 30095, 30253, 30254, 30256, 1, 30376, 30404, 30255, 30288, 30299, 30393
    };

    private readonly ITopLevelPresenter parentPresenter;
    private readonly IGuidanceService guidanceApi;
    /// <summary>
    /// The announcement popup as (presenter, dialog view, content view); the default tuple means no
    /// popup is open, which CloseAnnouncementPopup relies on.
    /// </summary>
    private (IDialogPresenter, IDialogView, IGuidedAssistanceAnnouncementView) announcementDialogPresenter;
    /// <summary>
    /// The Get Help dialog as (presenter, dialog view, content view); a non-null first item means a
    /// dialog is open, so ShowGetHelpDialog only activates it instead of building another.
    /// </summary>
    private (IDialogPresenter, IDialogView, IGuidedAssistanceView) getHelpDialogPresenter;
    /// <summary>
    /// State of the current dialog session, replaced on each new dialog; it is not cleared when the
    /// dialog closes, so the close handlers can still read it.
    /// </summary>
    private GuidanceRequest searchContext;

    public GuidedAssistanceProvider2(ITopLevelPresenter parentPresenter, IGuidanceService guidanceApi)
    {
        this.parentPresenter = parentPresenter;
        this.guidanceApi = guidanceApi;
    }

    /// <summary>
    /// Indicates whether this provider is available to be selected.
    /// </summary>
    public bool IsAvailable()
    {
        // All three must hold: the smart guidance feature flag is on, communications are not
        // disabled in user settings, and the guidance service reports itself available.
        return FeaturesProvider.Values.AI_SmartGuidance && 
               !Settings.Instance.DisabledCommunications && 
               guidanceApi.IsAvailable;
    }

    public static string GetHelpTitle => StringResources.LookupString(257023);

    public static ServiceStudio.Model.Icon GetHelpIcon => ModelExtensions.ToIcon(StringResources.LookupString(257013));

    /// <summary>
    /// Returns false only when building the dialog throws, because OnError flips isShown; an
    /// already open dialog is brought forward and counts as shown.
    /// </summary>
    public bool ShowGetHelpDialog(GuidedAssistanceEntryPointContext context)
    {
        var isShown = true;

        // These local handlers read the fields when the view raises them, not when they are wired,
        // so they see whatever searchContext and view are current at that moment.
        void OnSearchRequested(string searchText, SearchTriggerSource triggerSource)
        {
            RequestSearch(getHelpDialogPresenter.Item3, searchText, triggerSource, searchContext);
        }

        void OnResultItemClicked(double index, bool isSuggestion)
        {
            OpenSearchResult((int)index, isSuggestion);
        }

        void OnDialogClosedInternal()
        {
            OnGuidedAssistanceClosed(searchContext.Context.EntryPoint);
        }

        void OnError(Exception e)
        {
            isShown = false;
        }

        if (getHelpDialogPresenter.Item1 != null)
        {
            getHelpDialogPresenter.Item1.Activate();
            return isShown;
        }

        // Any exception aborts the rest of the setup and is routed to OnError, so the method then
        // returns false.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(ExecutionExtensions.OnError(Safe.Action(() =>
        {
            getHelpDialogPresenter = parentPresenter.CreateDialog<IGuidedAssistanceView>(StringResources.LookupString(255924), "");
            // Prepare dialog
            getHelpDialogPresenter.Item2.Type = DialogType.PopUp;
            getHelpDialogPresenter.Item2.ConfigureLayout(625, 604, null, null, false);
            // Prepare view
            searchContext = new GuidanceRequest(context);
            getHelpDialogPresenter.Item3.StartingSearchMode = StartingSearchMode.NewSearchStep;
            getHelpDialogPresenter.Item3.IsFeedbackDisabled = Settings.Instance.IsFeedbackDisabled;
            // The view pulls display data through these two callbacks whenever it is told to
            // refresh.
            getHelpDialogPresenter.Item3.GetSuggestions += GetSuggestionsForDisplay;
            getHelpDialogPresenter.Item3.GetSearchResults += GetResultsForDisplay;
            getHelpDialogPresenter.Item3.SearchRequested += OnSearchRequested;
            getHelpDialogPresenter.Item3.SearchResultItemClicked += OnResultItemClicked;
            getHelpDialogPresenter.Item3.LookingForSomethingDifferentButtonClicked += HandleLookingForSomethingElseButtonClicked;
            getHelpDialogPresenter.Item3.GetHowTosGroups += () =>
            {
                return new[]
                {
                    HowTosGroupsDefinitions.LearnBridaNiaGroup,
                    HowTosGroupsDefinitions.DataAndUIGroup,
                    HowTosGroupsDefinitions.IntegrationsAndExtensibilityGroup
                };
            };
            getHelpDialogPresenter.Item3.HowTosLinkItemClicked += OnHowToLinkItemClicked;
            // Subscribed before ShowDialog adds OnGetHelpDialogClosed, so the close telemetry
            // handler is registered first.
            getHelpDialogPresenter.Item1.Closed += OnDialogClosedInternal;

            // If we received a search term it means our context configured in the entry point should make
            // Guided Assistance already start in a search term, so we do this
            if (!string.IsNullOrWhiteSpace(searchContext.Context.InitialSearchTerm))
            {
                getHelpDialogPresenter.Item3.IsFetchingResults = true;
                // The initial term is tagged with the KeyboardShortcut trigger source in the
                // results telemetry.
                RequestSearch(getHelpDialogPresenter.Item3, searchContext.Context.InitialSearchTerm, SearchTriggerSource.KeyboardShortcut, searchContext);
            }
            // Otherwise, if we're in the context of some help, correlate it with that context
            else if (ShouldStartSearchFromHelpTopicId(searchContext.Context))
            {
                // Only HelpTopic and ContextMenu entry points reach here; any other entry point
                // without an initial term shows the view without setting IsFetchingResults.
                getHelpDialogPresenter.Item3.IsFetchingResults = true;
                FetchSuggestions(getHelpDialogPresenter.Item3, searchContext);
            }

            // Load runs after the requests are started; their results arrive later in task
            // continuations and reach the view through RefreshSuggestions, RefreshSearchResults or
            // ShowStartingSearchStep.
            getHelpDialogPresenter.Item3.Load();

            // At this point the dialog is ready to be displayed
            CloseAnnouncementPopup();
            ShowDialog();
            // Setting this flag makes TryShowFeatureAnnouncementPopupIfAppropriate return early
            // from now on.
            Settings.Instance.HasUsedSmartGuidance = true;
            // Must run after searchContext is assigned, since the opened event reads it.
            SendGetHelpOpenedStatistics(parentPresenter);
        }), OnError), StringResources.LookupString(256547));

        return isShown;
    }

    public bool ShouldShowGuidedAssistance(int helpId)
    {
        // Example: with the feature available, help id 30134 gives false because it is in
        // MessagesBlacklistedFromTriggering, while an id absent from the set gives true.
        return IsAvailable() && ShouldTriggerGuidedAssistance(helpId);
    }

    private static bool ShouldTriggerGuidedAssistance(int helpId)
    {
        return !MessagesBlacklistedFromTriggering.Contains(helpId);
    }

    private static bool ShouldStartSearchFromHelpTopicId(GuidedAssistanceEntryPointContext context)
    {
        // True only when there is no initial term and the entry point is HelpTopic or ContextMenu;
        // an entry point with a term takes the search path instead.
        return String.IsNullOrWhiteSpace(context.InitialSearchTerm) &&
            context.EntryPoint.IsOneOf(GuidedAssistanceEntryPointType.HelpTopic, GuidedAssistanceEntryPointType.ContextMenu);
    }

    #region Getting Data

    /// <summary>
    /// Asks the guidance API to fetch suggestions and handles the response through the appropriate events hooked up.
    /// </summary>
    private void FetchSuggestions(IGuidedAssistanceView view, GuidanceRequest request)
    {
        // Logged before the service call with an empty search id and empty text, marking it as a
        // suggestions request rather than a search.
        SendRequestStatistics(parentPresenter, request, Guid.Empty, string.Empty, GuidedAssistanceRequestType.Suggestions);

        // The call returns a task and the continuation below runs when it completes, so this
        // method returns before any results exist.
        var query = guidanceApi.GetSuggestions(parentPresenter.OwnerESpace, request.RequestId, request.Context.TargetArea, request.Context.TargetObjectKind, request.Context.TargetObjectName, request.Context.HelpRef);
        query.ContinueWith(guidanceResponses =>
        {
            // A response flagged canceled is dropped without telemetry or view updates, leaving
            // the earlier request state untouched.
            if (guidanceResponses.Result?.IsCanceled == true)
            {
                return;
            }

            SendStatisticsOnResults(
                request.RequestId,
                request.Context.EntryPoint,
                /*searchId*/ Guid.Empty,
                /*searchTriggerSource*/ default,
                /*searchHistory*/ request.SearchIdHistory,
                /*isSuggestion*/ true,
                /*results*/ guidanceResponses.Result?.Results?.ToArray()
            );

            // Showing suggestions clears the current search identity, so later click and feedback
            // telemetry reports an empty search id and a zero opened count for this set.
            request.SearchId2 = Guid.Empty;
            request.SearchText = string.Empty;
            request.SuggestionResults = guidanceResponses.Result?.Results;
            request.ResultsOpenedCount = 0;

            // Null or empty results fall back to the starting search step instead of an empty
            // suggestions card.
            if (guidanceResponses.Result is null || guidanceResponses.Result.Results.IsNullOrEmpty())
            {
                view.ShowStartingSearchStep();
            }
            else
            {
                view.RefreshSuggestions();
            }
        });
    }

    /// <summary>
    /// Asks the guidance API to fetch search results and handles the response through the appropriate events hooked up.
    /// </summary>
    private void RequestSearch(IGuidedAssistanceView view, string searchText, SearchTriggerSource triggerSource, GuidanceRequest request)
    {
        // Each search gets its own id, distinct from the dialog-wide RequestId.
        var searchId = Guid.NewGuid();

        view.SetIsFetchingResults(searchText);

        SendRequestStatistics(parentPresenter, request, searchId, searchText, GuidedAssistanceRequestType.Search);

        // The last argument is true only before any search has completed, since the id is added to
        // the history in the continuation, not here. Example: the first search passes true; once
        // its results arrive the history holds one id and the next search passes false.
        var query = guidanceApi.GetSearchResults(parentPresenter.OwnerESpace, request.RequestId, searchId, searchText, request.SearchIdHistory.IsEmpty());
        query.ContinueWith(guidanceResponses =>
        {
            // A canceled response never adds its id to the history, so if no search completed
            // before, the next one is still treated as the first.
            if (guidanceResponses.Result?.IsCanceled == true)
            {
                return;
            }

            // The history count reported here excludes the current search, which is added just
            // below.
            SendStatisticsOnResults(
                request.RequestId,
                request.Context.EntryPoint,
                searchId,
                triggerSource,
                request.SearchIdHistory,
                /*isSuggestion*/ false,
                /*results*/ guidanceResponses.Result?.Results?.ToArray()
            );

            request.SearchIdHistory.Add(searchId);

            request.SearchId2 = searchId;
            request.SearchText = searchText;
            request.SearchResults = guidanceResponses.Result?.Results;
            request.ResultsOpenedCount = 0;

            // Unlike FetchSuggestions, the view is refreshed even when results are null;
            // GetResultsForDisplay then returns null.
            view.RefreshSearchResults();
        });
    }

    private LabelledResults GetSuggestionsForDisplay()
    {
        // The suggestions card is labelled with the target object's display name from the entry
        // point context.
        var suggestionsCard = new LabelledResults
        {
            label = searchContext.Context.TargetObjectDisplayName,
            results = GetensureResultsAreSetAndMapThemToViewElements(searchContext.SuggestionResults, true)
        };

        return suggestionsCard;
    }

    private ResultItem[] GetResultsForDisplay()
    {
        return GetensureResultsAreSetAndMapThemToViewElements(searchContext.SearchResults, false);
    }

    /// <summary>
    /// Returns null, not an empty array, when no results are stored, while an empty list yields an
    /// empty array. A null category stays null, any other is Pascal-cased, and a missing IsAnswered
    /// becomes false.
    /// </summary>
    private static ResultItem[] GetensureResultsAreSetAndMapThemToViewElements(IEnumerable<Result> resultsToConvert, bool isSuggestion)
    {
        if (resultsToConvert is not null)
        {
            var resultItems = resultsToConvert.Select(resultItem => new ResultItem
            {
                title = resultItem.Header,
                snippet = resultItem.PreviewSnippet,
                category = resultItem.Category != null ? StringUtils.ToPascalCase(resultItem.Category) : null,
                isAnswered = resultItem.IsAnswered.GetValueOrDefault(),
                isSuggestion = isSuggestion,
            });

            return resultItems.ToArray();
        }

        return null;
    }

    #endregion

    #region Handling User Interactions

    private void OpenSearchResult(int index, bool isSuggestion)
    {
        // The index refers to the list currently held on searchContext, in the same order the
        // items were mapped for display; the view sends it as a double and the caller truncates it
        // to int.
        var result = isSuggestion
            ? searchContext.SuggestionResults.ElementAt(index)
            : searchContext.SearchResults.ElementAt(index);

        // Link must parse as an absolute URI, or the Uri constructor throws before any statistics
        // are sent.
        ServiceStudio.Runtime.Instance.Open((IBaseTopLevelPresenter)parentPresenter, new Uri(result.Link));
        // Statistics are sent before the increment, so the first click on a result set reports an
        // opened count of 0.
        SendClickStatistics(result, index, searchContext, isSuggestion);

        searchContext.ResultsOpenedCount++;
    }

    private void OnHowToLinkItemClicked(string link, string url)
    {
        // If the URL already contains the first looked-up marker, the other looked-up string is
        // used as separator, otherwise that marker itself is; the session's RequestId is then
        // appended after a looked-up prefix.
        var separator = url.Contains(StringResources.LookupString(256562))
            ? StringResources.LookupString(256560)
            : StringResources.LookupString(256562);
        var fullUrl = $"{url}{separator}{StringResources.LookupString(256566)}{searchContext.RequestId}";

        ServiceStudio.Runtime.Instance.Open((IBaseTopLevelPresenter)parentPresenter, new Uri(fullUrl));
        SendHowToLinkClicked(link, fullUrl);
    }

    /// <summary>
    /// Creates and configures the Announcement Popup and then puts it into screen.
    /// </summary>
    private void CreateAnnouncementPopup()
    {
        // The close button is wired to CloseAnnouncementPopup, which closes this popup and clears
        // the tuple.
        announcementDialogPresenter = parentPresenter.CreateDialog<IGuidedAssistanceAnnouncementView>(StringResources.LookupString(255827), "");
        announcementDialogPresenter.Item2.Type = DialogType.PopUp;
        announcementDialogPresenter.Item2.ConfigureLayout(261, 114, null, null, false);
        announcementDialogPresenter.Item3.CloseButtonClicked += CloseAnnouncementPopup;
        announcementDialogPresenter.Item3.Load();
        announcementDialogPresenter.Item1.Display();

        // Only reached when every previous step succeeded; a failure is reported with success
        // false by the error handler in TryShowFeatureAnnouncementPopupIfAppropriate.
        SendStatisticsAfterPopupHasShownToUser(true, null);
    }

    private void HandleLookingForSomethingElseButtonClicked()
    {
        // The handler passed last receives the text the user enters.
        SingletonBase.Instance.ShowFeedbackForm(
            parentPresenter,
            CSATFeedbackType.FreeText,
            CSATSource.GuidedAssistance,
            StringResources.LookupString(256641),
            StringResources.LookupString(256696),
            "",
            StringResources.LookupString(256709),
            HandleLookingForSomethingElseFeedback);
    }

    private bool HandleLookingForSomethingElseFeedback(string feedback)
    {
        // Always returns true after logging; the logging runs under silent error handling, so it
        // does not throw out of here.
        SendLookingForSomethingElseStatistics(feedback, searchContext);

        return true;
    }

    #endregion

    #region Dialogs management

    /// <summary>
    /// Closes and removes from the memory the Announcement Popup.
    /// </summary>
    private void CloseAnnouncementPopup()
    {
        // The null check makes repeated calls do nothing, and resetting to default lets a later
        // CreateAnnouncementPopup start fresh.
        if (announcementDialogPresenter.Item1 != null)
        {
            announcementDialogPresenter.Item1.Close();
            announcementDialogPresenter = default;
        }
    }

    /// <summary>
    /// Sets up the Guided Assistance dialog elements and puts them into screen.
    /// </summary>
    private void ShowDialog()
    {
        // Subscribed on the newly created presenter each time a dialog is shown, so each presenter
        // gets this handler once.
        getHelpDialogPresenter.Item1.Closed += OnGetHelpDialogClosed;
        getHelpDialogPresenter.Item1.Display();
    }

    private void OnGetHelpDialogClosed()
    {
        // Stops any search still in flight before the dialog reference is dropped.
        guidanceApi.CancelActiveSearch();

        // Clearing the tuple is what lets the next ShowGetHelpDialog call build a new dialog
        // instead of activating this one.
        getHelpDialogPresenter = default;
    }

    #endregion

    #region Statistics

    private void SendHowToLinkClicked(string link, string url)
    {
        // Logs both the label the user clicked and the full URL that was opened, including the
        // appended request id.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var eventName = StringResources.LookupString(254811);
            var eventData = new TelemetryParameterBag
                {
                    {StringResources.LookupString(254843), StringResources.LookupString(254833)},
                    {StringResources.LookupString(254848), searchContext.RequestId },
                    {StringResources.LookupString(254870), link },
                    {StringResources.LookupString(254893), url },
                };

            SSTelemetry.Statistics.Generic(eventName, eventData);
        }), StringResources.LookupString(255769));
    }

    private void OnGuidedAssistanceClosed(GuidedAssistanceEntryPointType entryPoint)
    {
        // The closing event is sent every time; the snapshot follows only when at least one search
        // completed, since suggestions never add to SearchIdHistory.
        SendGetHelpClosedStatistics(entryPoint, parentPresenter);

        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            if (searchContext == null || searchContext.SearchIdHistory.IsEmpty())
            {
                return;
            }

            // The snapshot re-reads the module and runs its verification at close time, so it
            // reflects the module as it is then, not when the dialog opened.
            SSTelemetry.Statistics.Generic(StringResources.LookupString(255862), CreateContextSnapshot(parentPresenter, searchContext));

        }), StringResources.LookupString(255134));
    }

    #region Guidance Statistics

    private static void SendRequestStatistics(ITopLevelPresenter presenter, GuidanceRequest request, Guid searchId, string searchText, GuidedAssistanceRequestType requestType)
    {
        // Collects the request context together with module type, verification messages, open
        // presenter states and server versions; an exception in any of these helpers drops the
        // whole event silently.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var eventName = StringResources.LookupString(255596);
            var eventData = new TelemetryParameterBag
            {
                {StringResources.LookupString(255628), StringResources.LookupString(255642)},
                {StringResources.LookupString(255657), request.RequestId},
                {StringResources.LookupString(255679), requestType.ToString()},
                {StringResources.LookupString(255691), searchId},
                {StringResources.LookupString(255682), searchText},
                {StringResources.LookupString(255710), request.SearchIdHistory.IsEmpty()},
                {StringResources.LookupString(255720), request.Context.TargetArea},
                {StringResources.LookupString(255717), request.Context.TargetObjectKind},
                {StringResources.LookupString(255732), request.Context.TargetObjectName},
                {StringResources.LookupString(254235), request.Context.HelpRef},
                {StringResources.LookupString(254236), presenter?.OwnerESpace?.ESpaceType.ToString()},
                {StringResources.LookupString(254249), GetVerifyMessages(presenter)},
                {StringResources.LookupString(254270), GetPresenterInfos(presenter)},
                {StringResources.LookupString(254287), RuntimeImplementation.GetVersionStamp()},
                {StringResources.LookupString(254277), GetServerVersions()},
                {StringResources.LookupString(254291), SystemInformation.GetOSName()},
            };

            SSTelemetry.Statistics.Generic(eventName, eventData);
        }), StringResources.LookupString(255141));
    }

    private static void SendStatisticsOnResults(Guid contextId, GuidedAssistanceEntryPointType entryPoint,
        Guid searchId, SearchTriggerSource searchTriggerSource, HashSet<Guid> searchHistory,
        bool isSuggestion, Result[] results)
    {
        // Takes the id fields as arguments rather than a GuidanceRequest; the results count is
        // null, not zero, when the service returned no result list.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var eventName = StringResources.LookupString(254292);
            var eventData = new TelemetryParameterBag
            {
                {StringResources.LookupString(254326), StringResources.LookupString(254348)},
                {StringResources.LookupString(254355), contextId},
                {StringResources.LookupString(254369), entryPoint.ToString()},
                {StringResources.LookupString(254411), searchId},
                {StringResources.LookupString(254402), searchTriggerSource.ToString()},
                {StringResources.LookupString(254428), searchHistory.IsEmpty()},
                {StringResources.LookupString(254446), searchHistory.Count},
                { StringResources.LookupString(253962), isSuggestion },
                { StringResources.LookupString(253957), results?.Length },
                { StringResources.LookupString(253970), results },
            };

            SSTelemetry.Statistics.Generic(eventName, eventData);
        }), StringResources.LookupString(255180));
    }

    private static void SendLookingForSomethingElseStatistics(string feedback, GuidanceRequest request)
    {
        // Reports the search id and opened count current at feedback time; both are reset whenever
        // new suggestions or results arrive.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var eventName = StringResources.LookupString(253994);
            var eventData = new TelemetryParameterBag
            {
                {StringResources.LookupString(254017), StringResources.LookupString(254047)},
                {StringResources.LookupString(254062), request.RequestId },
                {StringResources.LookupString(254076), request.SearchId2 },
                {StringResources.LookupString(254091), request.ResultsOpenedCount },
                {StringResources.LookupString(254120), feedback},
            };

            SSTelemetry.Statistics.Generic(eventName, eventData);

        }), StringResources.LookupString(255211));
    }

    private static void SendClickStatistics(Result result, int index, GuidanceRequest request, bool isSuggestion)
    {
        // The opened count is the value before this click is added.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var eventName = StringResources.LookupString(254119);
            var eventData = new TelemetryParameterBag
            {
                {StringResources.LookupString(254146), StringResources.LookupString(254168)},
                {StringResources.LookupString(254191), request.RequestId },
                {StringResources.LookupString(254205), request.SearchId2 },
                {StringResources.LookupString(254196), index },
                {StringResources.LookupString(254734), result.Category },
                {StringResources.LookupString(254725), result.IsAnswered },
                {StringResources.LookupString(254738), result.Link },
                {StringResources.LookupString(254742), request.ResultsOpenedCount },
                {StringResources.LookupString(254792), isSuggestion },
            };

            SSTelemetry.Statistics.Generic(eventName, eventData);
        }), StringResources.LookupString(255218));
    }

    #endregion

    #endregion

    #region Announcement Popup statistics & request

    public void TryShowFeatureAnnouncementPopupIfAppropriate()
    {
        // Login info is read with null-conditional access, so a null presenter still reaches the
        // early return below.
        var userName = parentPresenter?.ServerCommunicationsProvider?.LoginInfo?.UserName;
        var secret = parentPresenter?.ServerCommunicationsProvider?.LoginInfo?.Secret;

        // Conditions are checked in order and stop at the first that fails, so SilentLogin is only
        // attempted when a presenter exists, the feature is available and the session is not
        // unattended.
        if (parentPresenter is null || !IsAvailable() || parentPresenter.IsUnattended ||
            !LoginEnvironmentChecker.SharedInstance.SilentLogin(userName, secret) ||
            Settings.Instance.HasUsedSmartGuidance || SampleAppTour.Instance.IsDialogOpen)
        {
            return;
        }

        ExecutionExtensions.ExecuteWithSilentErrorHandling(ExecutionExtensions.OnError(Safe.Action(CreateAnnouncementPopup), e =>
        {
            // Keeps the flag false after a failed popup so a later call may try again, and reports
            // the failure with its exception.
            Settings.Instance.HasUsedSmartGuidance = false;
            SendStatisticsAfterPopupHasShownToUser(false, e);
        }), StringResources.LookupString(255316));
    }

    /// <summary>
    /// Sends the Announcement dialog statistic.
    /// This is important in order to understand how many people have seen the popup.
    /// </summary>
    private static void SendStatisticsAfterPopupHasShownToUser(bool success, Exception e = null)
    {
        // Not wrapped in silent error handling, so an exception here propagates to the caller.
        var parameters = new TelemetryParameterBag
        {
            {StringResources.LookupString(255355), StringResources.LookupString(255345)},
            {StringResources.LookupString(255360), success}
        };

        // The exception message is added only on failure; the success call passes null.
        if (e is not null)
        {
            parameters.Add(StringResources.LookupString(255403), e.Message);
        }

        SSTelemetry.Statistics.Generic(StringResources.LookupString(255418), parameters);
    }

    #endregion

    #region Smart Guidance Statistics

    private void SendGetHelpOpenedStatistics(ITopLevelPresenter presenter)
    {
        // Requires searchContext to be set; when the entry point supplies additional info, it is
        // merged in through the parameters type's addition operator.
        var parameters = new TelemetryParameters
        {
            {StringResources.LookupString(255455), searchContext.RequestId},
            {StringResources.LookupString(255469), searchContext.Context.InitialSearchTerm},
            {StringResources.LookupString(255482), searchContext.Context.TargetArea},
            {StringResources.LookupString(254985), searchContext.Context.TargetObjectKind},
            {StringResources.LookupString(255000), searchContext.Context.TargetObjectName},
            {StringResources.LookupString(255023), searchContext.Context.HelpRef},
        };

        if (!searchContext.Context.AdditionalInfo.IsNullOrEmpty())
        {
            parameters += searchContext.Context.AdditionalInfo;
        }

        SendGetHelpEvent(StringResources.LookupString(255008), searchContext.Context.EntryPoint, presenter, parameters);
    }

    private void SendGetHelpClosedStatistics(GuidedAssistanceEntryPointType entryPoint, ITopLevelPresenter presenter)
    {
        // Reads RequestId from searchContext, which still holds the session that just closed.
        var parameters = new TelemetryParameters
        {
            {StringResources.LookupString(255029), searchContext.RequestId},
        };

        SendGetHelpEvent(StringResources.LookupString(255067), entryPoint, presenter, parameters);
    }

    internal static void TrackEntryPointOpened(GuidedAssistanceEntryPointType entryPointType, ITopLevelPresenter presenter)
    {
        // Sends only the common base fields, since no extra parameters are given.
        SendGetHelpEvent(StringResources.LookupString(255087), entryPointType, presenter, null);
    }

    private static void SendGetHelpEvent(string eventName, GuidedAssistanceEntryPointType entryPointType, ITopLevelPresenter presenter, TelemetryParameters extraParameters = null)
    {
        // Builds a base bag of user, host, server and usage counters from settings, then copies
        // the extra parameters in by indexer, so an extra key equal to a base key replaces the
        // base value.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() =>
        {
            var loginInfo = presenter?.ServerCommunicationsProvider?.LoginInfo;
            var licensingInfo = presenter?.ServerCommunicationsProvider?.ServerLicensingInfo;
            var userName = loginInfo?.UserName;
            var hostName = loginInfo?.HostInfo?.HostName;
            var serverName = licensingInfo?.ServerName;

            var eventData = new TelemetryParameterBag
            {
                {StringResources.LookupString(255963), StringResources.LookupString(255953)},
                {StringResources.LookupString(255968), userName},
                {StringResources.LookupString(255999), hostName},
                {StringResources.LookupString(255500), serverName},
                {StringResources.LookupString(255516), Settings.Instance.UserActiveDays},
                {StringResources.LookupString(255529), Settings.Instance.UserSuccessful1CPs},
                {StringResources.LookupString(255546), Settings.Instance.CountOfConsecutiveUserFailed1CPs},
                {StringResources.LookupString(255543), Settings.Instance.CountOfUserGenerateNativeApps},
                {StringResources.LookupString(255579), Settings.Instance.CountOfUserCreateEntityAttributes},
            };

            if (extraParameters != null)
            {
                foreach (var parameter in extraParameters)
                {
                    eventData[parameter.Key] = parameter.Value;
                }
            }

            // Sent as a system event with the entry point type as its second argument, unlike the
            // other senders, which use Statistics.Generic.
            SSTelemetry.SystemEvent.Generic(eventName, entryPointType.ToString(), null, null, eventData, false);
        }), StringResources.LookupString(255095));
    }

    #endregion

    #region Provider Statistics

    private static ContextSnapshot CreateContextSnapshot(ITopLevelPresenter presenter, GuidanceRequest request)
    {
        // presenter must be non-null because OwnerESpace is read directly; with no module the
        // snapshot keeps only the ids and ModuleInEdition stays null.
        var snapshot = new ContextSnapshot
        {
            GuidanceRequestId = request.RequestId,
            SearchId = request.SearchId2,
            AllSearchIds = request.SearchIdHistory.ToArray(),
        };

        var eSpace = presenter.OwnerESpace;
        if (eSpace is not null)
        {
            snapshot.ModuleInEdition = new ModuleInfo
            {
                Kind = eSpace.ESpaceType.ToString(),
                NumDependencies = eSpace.References.Count(),
                HasExtDbIntegration = eSpace.References.Any(reference => reference.IsExtensionReference && !ServiceStudio.Model.Collections.IsEmpty(reference.ReferenceEntities)),
                NumActions = eSpace.UserActions.Count(),
                NumClientActions = eSpace.ClientActionFlows.Count(),
                NumScreens = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.Nodes.AbstractWebContentNode>(eSpace).Count(),
                NumClientScreens = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.AbstractWebContentNode>(eSpace).Count(),
                NumBlocks = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.Nodes.WebBlock>(eSpace).Count(),
                NumClientBlocks = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.NRNodes.WebBlock>(eSpace).Count(),
                NumScreenActions = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.Flows.WebScreenAction>(eSpace).Count(),
                NumClientScreenActions = ModelExtensions.GetAllChildrenOfType<ServiceStudio.Model.NRFlows.ClientScreenActionFlow>(eSpace).Count(),
                NumEntities = eSpace.Entities.Count(),
                NumClientEntities = eSpace.Entities.Count(entity => entity.IsClientEntity),
                NumStaticEntities = eSpace.Entities.Count(entity => entity.IsStaticEntity),
                NumStructures = eSpace.Structures.Count(),
                Timers = eSpace.Timers.Count(),
                Processes = eSpace.Processes.Count(),
                Messages = eSpace.Verify().Select(message => new MsgInfo
                {
                    Type = message.Type.ToString(),
                    MessageId = message.MessageId.Id,
                    HelpId = message.MessageDefinition.HelpRef.ToString(),
                    IsHidden = message.IsHidden,
                }).ToArray(),
                Integrations = eSpace.CustomClients?.Select(client => new IntegrationInfo
                {
                    Kind = client.TagName.Split('.').Last(),
                    Name = client.DisplayName,
                    NumActions = client.CustomActions?.Count() ?? 0,
                    NumEntities = client.CustomEntities?.Count() ?? 0,
                    NumStructures = client.CustomStructures?.Count() ?? 0,
                }).ToArray(),
            };
        }

        return snapshot;
    }

    private static VerifyMessageDto[] GetVerifyMessages(ITopLevelPresenter presenter)
    {
        // Takes messages from the verify pane and skips those without ExtraInfo; returns an empty
        // array when presenter is not an aggregator or any link in the chain is null.
        var messages = (presenter as IAggregatorPresenter)?.BottomPanePresenter?.VerifyMessagesPanePresenter?.Messages;

        return messages?
            .Where(message => message.ExtraInfo != null)
            .Select(message => new VerifyMessageDto
            {
                MessageType = message.ExtraInfo.Type.ToString(),
                MessageId2 = message.ExtraInfo.MessageId.Id,
                HelpId2 = message.ExtraInfo.MessageDefinition.HelpRef.ToString(),
                IsHidden2 = message.ExtraInfo.IsHidden,
            })
            .ToArray() ?? Array.Empty<VerifyMessageDto>();
    }

    private static string GetServerVersions()
    {
        try
        {
            // Gathers the distinct trimmed versions of all top-level presenters that have
            // licensing info, sorted as strings, and passes them to StrCat with a looked-up
            // separator; for example "11.2" and "11.10" sort with "11.10" first. Any exception
            // yields the looked-up fallback below.
            return RuntimeImplementation.Instance.GetAllTopLevelPresenters()
                .Select(presenter => presenter.ServerCommunicationsProvider)
                .Where(provider => provider is not null)
                .Where(provider => provider.ServerLicensingInfo.HasValue)
                .Select(provider => provider.ServerLicensingInfo.Value.Version.Trim())
                .Distinct()
                .OrderBy(version => version)
                .StrCat(StringResources.LookupString(255776));
        }
        catch
        {
        }

        return StringResources.LookupString(255781);
    }

    private static PresenterInfoDto[] GetPresenterInfos(ITopLevelPresenter presenter)
    {
        // Walks the presenter and its descendants, keeps those that can report pending state, and
        // drops any whose info came back null.
        var presenters = (presenter as IAggregatorPresenter)?.GetSelfAndDescendants()?.ToArray();

        return presenters?
            .OfType<IPendingStateProvider>()
            .Select(CreatePresenterInfo)
            .Where(info => info != null)
            .ToArray() ?? Array.Empty<PresenterInfoDto>();
    }

    private static PresenterInfoDto CreatePresenterInfo(IPendingStateProvider provider)
    {
        // Returns null when the pending state has no properties or when anything throws, through
        // the error handler; the error context names the provider's type.
        return ExecutionExtensions.ExecuteWithSilentErrorHandling<PresenterInfoDto>(
            ExecutionExtensions.OnError<PresenterInfoDto>(Safe.Function<PresenterInfoDto>(() =>
            {
                var info = provider.CreatePendingState();
                if (info.Properties.IsNullOrEmpty())
                {
                    return null;
                }

                if (provider is AbstractPresenter abstractPresenter)
                {
                    // The help id and the edit details below go into the same properties
                    // dictionary that becomes PresenterContext.
                    info.Properties.Add(StringResources.LookupString(254885), abstractPresenter.HelpId.ToString());
                }

                if (provider is IEditorPresenter editorPresenter)
                {
                    // Null-conditional access stores null values when nothing is in edition.
                    info.Properties.Add(StringResources.LookupString(254910), editorPresenter.ObjectInEdition?.AbstractObjectKind.TagName);
                    info.Properties.Add(StringResources.LookupString(254926), editorPresenter.PropertyInEdition?.Name);
                }

                return new PresenterInfoDto
                {
                    PresenterType = info.TypeName,
                    PresenterContext = info.Properties,
                };
            }), e => null),
            StringResources.LookupString(255805) + provider.GetType().Name);
    }

    /// <summary>
    /// Per-dialog session state shared by the search, click, feedback and close handlers.
    /// </summary>
    private class GuidanceRequest
    {
        public Guid RequestId { get; set; }
        public GuidedAssistanceEntryPointContext Context { get; set; }

        public IList<GuidanceService.Result> SuggestionResults { get; set; }

        /// <summary>
        /// Ids of completed, non-canceled searches; its emptiness is the first-search flag passed
        /// to the service.
        /// </summary>
        public HashSet<Guid> SearchIdHistory { get; set; }
        /// <summary>
        /// Id of the search whose results are current; Guid.Empty before any search and while
        /// suggestions are shown.
        /// </summary>
        public Guid SearchId2 { get; set; }
        public string SearchText { get; set; }
        public IList<GuidanceService.Result> SearchResults { get; set; }
        /// <summary>
        /// Clicks on the current result set; reset to 0 whenever new suggestions or results are
        /// stored.
        /// </summary>
        public int ResultsOpenedCount { get; set; }

        public GuidanceRequest(GuidedAssistanceEntryPointContext context)
        {
            RequestId = Guid.NewGuid();
            Context = context;

            SuggestionResults = null;

            SearchIdHistory = new HashSet<Guid>();
            SearchId2 = Guid.Empty;
            SearchText = String.Empty;
            SearchResults = null;
            ResultsOpenedCount = 0;
        }
    }

    /// <summary>
    /// Event payload sent when the dialog closes after at least one search; its experiments are
    /// always an empty dictionary.
    /// </summary>
    [Serializable]
    private class ContextSnapshot : ITelemetryParameters
    {
        public ModuleInfo ModuleInEdition { get; set; }

        public Guid GuidanceRequestId { get; set; }

        public Guid[] AllSearchIds { get; set; }

        public Guid SearchId { get; set; }

        /// <summary>
        /// Returns a new empty dictionary on each read.
        /// </summary>
        public IDictionary<string, object> Experiments => TelemetryParameterBag.EmptyExperiments;

        public string EventName { get; } = StringResources.LookupString(255913);
    }

    [Serializable]
    private class ModuleInfo
    {
        public string Kind { get; set; }
        public int NumDependencies { get; set; }
        public bool HasExtDbIntegration { get; set; }
        public int NumActions { get; set; }
        public int NumClientActions { get; set; }
        public int NumScreens { get; set; }
        public int NumClientScreens { get; set; }
        public int NumBlocks { get; set; }
        public int NumClientBlocks { get; set; }
        public int NumScreenActions { get; set; }
        public int NumClientScreenActions { get; set; }
        public int NumEntities { get; set; }
        public int NumClientEntities { get; set; }
        public int NumStaticEntities { get; set; }
        public int NumStructures { get; set; }
        public int Processes { get; set; }
        public int Timers { get; set; }
        public MsgInfo[] Messages { get; set; }
        public IntegrationInfo[] Integrations { get; set; }
    }

    [Serializable]
    private class MsgInfo
    {
        public string Type { get; set; }
        public string MessageId { get; set; }
        public string HelpId { get; set; }
        public bool IsHidden { get; set; }
    }

    [Serializable]
    private class IntegrationInfo
    {
        public string Kind { get; set; }
        public string Name { get; set; }
        public int NumActions { get; set; }
        public int NumEntities { get; set; }
        public int NumStructures { get; set; }
    }

    /// <summary>
    /// Serialized with the short JSON names given by the attributes, so renaming the C# properties
    /// does not change the payload keys.
    /// </summary>
    public class VerifyMessageDto
    {
        [JsonProperty("msgType")]
        public string MessageType { get; set; }

        [JsonProperty("msgId")]
        public string MessageId2 { get; set; }

        [JsonProperty("msgHelpId")]
        public string HelpId2 { get; set; }

        [JsonProperty("msgIsHidden")]
        public bool IsHidden2 { get; set; }
    }

    /// <summary>
    /// Serialized with the JSON names given by the attributes; PresenterContext is the
    /// pending-state properties dictionary, including the entries added in CreatePresenterInfo.
    /// </summary>
    public class PresenterInfoDto
    {
        [JsonProperty("presenterType")]
        public string PresenterType { get; set; }

        [JsonProperty("presenterContext")]
        public Dictionary<string, string> PresenterContext { get; set; }
    }

    public class TelemetryParameterBag : TelemetryParameters
    {
        /// <summary>
        /// Every bag starts with one entry holding an array with a single empty experiments
        /// dictionary, so senders only add their own fields.
        /// </summary>
        public TelemetryParameterBag()
        {
            Add(StringResources.LookupString(255928), new IDictionary<string, object>[] { EmptyExperiments });
        }

        /// <summary>
        /// A new dictionary on each call, so no two bags share one instance.
        /// </summary>
        public static IDictionary<string, object> EmptyExperiments => new Dictionary<string, object>();
    }

    #endregion
}
