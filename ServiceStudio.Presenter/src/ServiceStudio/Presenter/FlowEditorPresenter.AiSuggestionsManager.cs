/*
 * Drives the flow editor's AI suggestion popup from view events. A prepare event starts background
 * preparation; a request event fetches suggestions asynchronously and then opens a popup menu next
 * to the link, unless the request was cancelled meanwhile; confirming an entry executes it through
 * FlowSuggestions. The shared state is two cancellation sources, one for preparation and one for
 * requests, plus the open popup: each new prepare or request cancels the previous one, and a
 * cancel or close event clears them. After a confirmation a link key can be parked for the view,
 * which collects it once through a callback, and a provider state change triggers a presenter
 * refresh that re-reads SuggestionsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.View;

#pragma warning disable OS1002

namespace ServiceStudio.Presenter
{
    public sealed partial class FlowEditorPresenter
    {
        /// <summary>
        /// Manages the AI suggestions menu of the flow editor: preparing, requesting,
        /// confirming and dismissing suggestions, plus the auto-suggestion link handling.
        /// </summary>
        private class AiSuggestionsManager : IDisposable
        {
            /// <summary>
            /// Popup offset from the request point in view units: right by 25 and up by 45, applied
            /// in GetPopupPosition.
            /// </summary>
            private const int PopupOffsetX = 25;
            private const int PopupOffsetY = 45;

            /// <summary>
            /// Source of the token given to the current background preparation; replaced on each
            /// prepare event and cancelled when a newer one starts, on a cancel event or on
            /// Dispose.
            /// </summary>
            private      CancellationTokenSource?        _prepareSuggestionsCancellationTokenSource;
            /// <summary>
            /// Source belonging to the latest suggestion request; a request whose own source was
            /// cancelled, because a newer request replaced it or the user cancelled, dismisses its
            /// loading state instead of opening a menu.
            /// </summary>
            private      CancellationTokenSource?        _requestSuggestionsCancellationTokenSource;
            /// <summary>
            /// The one open suggestions popup, if any; closed before a new one opens, on
            /// confirmation, on a cancel or close event and on Dispose.
            /// </summary>
            private      IPopup?                         _currentSuggestionsPopup;
            private readonly IFlowView                     _view;
            private readonly FlowEditorPresenter            _presenter;

            /// <summary>
            /// Link key parked by ConfirmSuggestion for the view; read once and cleared by
            /// OnAiSuggestionGetAutoSuggestionLink.
            /// </summary>
            private string? _autoSuggestion;

            public AiSuggestionsManager(FlowEditorPresenter presenter, IFlowView view)
            {
                _view = view;
                _presenter = presenter;
                // Bind view events
                view.AiPrepareSuggestions             += OnAiPrepareSuggestions;
                view.AiRequestSuggestions             += OnAiRequestSuggestions;
                view.AiCancelPrepareSuggestions       += OnAiCancelPrepareSuggestions;
                view.AiCancelRequestOrCloseSuggestions += OnAiCancelRequestOrCloseSuggestions;
                view.AiSuggestionGetAutoSuggestionLink += OnAiSuggestionGetAutoSuggestionLink;

                // Subscribe to the central state-changed event
                if (!FlowSuggestions.TryGetSuggestionsProvider(presenter, out var actionSuggestionProvider)) return;
                // Reached only when a suggestions provider exists; without one SuggestionsEnabled
                // stays false and no state-change handler is attached, while the view events above
                // stay bound.
                SuggestionsEnabled = ShouldEnableAutoSuggestionsReminder();
                actionSuggestionProvider.StateChanged += HandleSuggestionsProviderStateChanged;
            }

            /// <summary>
            /// Cached result of ShouldEnableAutoSuggestionsReminder, refreshed by
            /// RefreshSuggestionsState and forced false by Dispose; also reported in the
            /// presenter's pending-state diagnostics.
            /// </summary>
            public bool SuggestionsEnabled { get; private set; }

            #region Decoration

            /// <summary>
            /// When the flow holds a single start-to-end link, returns it marked as an
            /// auto-suggestion beacon; otherwise returns the given links unchanged.
            /// </summary>
            public IEnumerable<FlowLink> FilterLinksForSuggestions(IEnumerable<FlowLink> viewLinks)
            {
                // Both checks come from the presenter: CanCreateComment returning true keeps the
                // links undecorated, and CanStartFlow requires the single link to run from a start
                // node to an end node.
                if (_presenter.CanCreateComment() || !viewLinks.IsSingle() || !_presenter.CanStartFlow(viewLinks.Single()))
                {
                    return viewLinks;
                }

                var viewFlowLink = viewLinks.Single();
                // The FlowLink is modified in place, so the returned list holds the same instance
                // the caller passed in.
                viewFlowLink.beaconType         = BeaconType.AutoSuggestion;
                viewFlowLink.forceBeaconVisibility = true;

                return new List<FlowLink>() { viewFlowLink };
            }

            /// <summary>
            /// Recomputes whether suggestions are enabled and returns true if that changed.
            /// </summary>
            public bool RefreshSuggestionsState()
            {
                var wasEnabled = SuggestionsEnabled;
                SuggestionsEnabled = ShouldEnableAutoSuggestionsReminder();
                // Example: false before and true after returns true, which makes InnerRefreshView
                // invalidate the cached flow view.
                return wasEnabled != SuggestionsEnabled;
            }

            #endregion

            #region View event handlers

            private void OnAiCancelPrepareSuggestions()
            {
                // Only the preparation is cancelled; an open popup and a pending request are left
                // alone.
                _prepareSuggestionsCancellationTokenSource?.Cancel();
                _prepareSuggestionsCancellationTokenSource = null;
            }

            private void OnAiCancelRequestOrCloseSuggestions()
            {
                _requestSuggestionsCancellationTokenSource?.Cancel();
                _requestSuggestionsCancellationTokenSource = null;
                _currentSuggestionsPopup?.Close();
                _currentSuggestionsPopup = null;
            }

            private void HandleSuggestionsProviderStateChanged()
            {
                // RefreshView reaches InnerRefreshView, which calls RefreshSuggestionsState and
                // rebuilds the view when the enabled state changed.
                _presenter.RefreshView();
            }

            private void OnAiRequestSuggestions(string parentNodeKey, string linkKey, double viewX, double viewY, double clientX, double clientY)
            {
                // linkKey is resolved as a target node key; when it does not name a node, viewLink
                // is null and suggestions are requested for the node alone.
                var (viewNode, viewLink) = ResolveNodeAndLink(parentNodeKey, linkKey);

                if (viewNode == null)
                {
                    // Unknown node key: nothing is fetched and no popup opens.
                    return;
                }

                // The old source is cancelled before the new one is stored, and the continuation
                // captures this local, so a stale continuation checks its own cancelled source
                // rather than the newest one.
                var requestCancellationTokenSource = new CancellationTokenSource();
                _requestSuggestionsCancellationTokenSource?.Cancel();
                _requestSuggestionsCancellationTokenSource = requestCancellationTokenSource;

                // The token is not passed to the fetch; cancellation only takes effect when
                // ShowSuggestionsMenu checks it after results arrive. GetSuggestionsAsync returns
                // null instead of faulting on fetch errors, so task.Result yields the suggestions
                // or null.
                GetSuggestionsAsync(viewNode, viewLink)
                    .ContinueWith(task =>
                        {
                            var suggestionsResult = task.Result;
                            try
                            {
                                ShowSuggestionsMenu(parentNodeKey, linkKey, viewX, viewY, clientX, clientY, viewNode, viewLink,
                                    requestCancellationTokenSource, suggestionsResult);
                            }
                            catch
                            {
                                // Ensure the loading spinner is cleared before rethrowing.
                                _view.AiDismissSuggestionsForLink(parentNodeKey, linkKey);
                                throw;
                            }
                        },
                        // Ensure that the task is processed synchronously, if possible.
                        TaskContinuationOptions.ExecuteSynchronously);
            }

            private void OnAiPrepareSuggestions(string nodeKey, string linkKey)
            {
                var (abstractNode, abstractLink) = ResolveNodeAndLink(nodeKey, linkKey);

                if (abstractNode == null)
                {
                    return;
                }

                // Cancelling first means at most one preparation holds a live token; the earlier
                // one is told to stop through its token.
                _prepareSuggestionsCancellationTokenSource?.Cancel();
                _prepareSuggestionsCancellationTokenSource = new CancellationTokenSource();
                FlowSuggestions.PrepareSuggestionsInBackground(_presenter, abstractNode, abstractLink, _prepareSuggestionsCancellationTokenSource.Token);
            }

            #endregion

            #region Auto-suggestions

            private string? OnAiSuggestionGetAutoSuggestionLink()
            {
                // One-shot read: a second call without a new confirmation returns null.
                var autoSuggestionToReturn = _autoSuggestion;
                _autoSuggestion = null;

                return autoSuggestionToReturn;
            }

            #endregion

            #region Suggestion presentation

            /// <summary>
            /// Opens the suggestion popup (or dismisses it if the request was cancelled) and
            /// wires up the confirm and search events.
            /// </summary>
            private void ShowSuggestionsMenu(string parentNodeKey, string linkKey, double viewX, double viewY, double clientX, double clientY,
                                             AbstractNode abstractNode, AbstractLink? abstractLink,
                                             CancellationTokenSource cancellationTokenSource, IEnumerable<SuggestionItem<AbstractNode>>? suggestions)
            {
                // Close the popup if open
                _currentSuggestionsPopup?.Close();
                // A menu left open from an earlier request is closed even when this request turns
                // out to be cancelled.
                _currentSuggestionsPopup = null;

                if (cancellationTokenSource.Token.IsCancellationRequested)
                {
                    // Clears the loading state in the view for this node and link instead of
                    // opening a menu.
                    _view.AiDismissSuggestionsForLink(parentNodeKey, linkKey);
                    return;
                }

                var aiContextSuggestionsMenuView = ViewImplementationProvider.Instance.CreateView<IAIContextSuggestionsMenuView>();

                // Unique identifier for the telemetry of this suggestions session
                var telemetryUuid = Guid.NewGuid();

                // Indicates the total number of requests made in this session
                int numberOfRequest = 0;

                var presenter = PresenterFactory.Current.CreateAIContextSuggestionsPresenter<AbstractNode>(aiContextSuggestionsMenuView, suggestions);
                // Client coordinates are truncated to int and passed on as the placement point for
                // the executed suggestion.
                presenter.SuggestionConfirmed += selectedSuggestion => OnAnySuggestionConfirmed(parentNodeKey, linkKey, (int)clientX, (int)clientY, selectedSuggestion);
                // numberOfRequest is captured by the lambda and post-incremented, so searches in
                // one popup get attempts 0, 1, 2 and so on, all sharing one telemetryUuid.
                presenter.SearchRequested     += (suggestionsResult, search) =>
                    SearchSuggestions(suggestionsResult, search, abstractNode, abstractLink, telemetryUuid, numberOfRequest++);

                // Example: a request at (100, 200) opens the popup at (125, 155).
                var (horizontalOffset, verticalOffset) = GetPopupPosition(viewX, viewY);

                // Closing the popup runs HandleOnClose, which clears the view's loading state for
                // the link and disposes the menu view.
                _currentSuggestionsPopup = ViewImplementationProvider.Instance.OpenPopup(aiContextSuggestionsMenuView, _view, (int)horizontalOffset, (int)verticalOffset,
                    () => HandleOnClose(parentNodeKey, linkKey, aiContextSuggestionsMenuView), 
                    _view.TelemetryInteractionArea, "AIContextSuggestionsMenuView");
            }

            private void HandleOnClose(string parentNodeKey, string linkKey, IAIContextSuggestionsMenuView aiContextSuggestionsMenuView)
            {
                _view.AiDismissSuggestionsForLink(parentNodeKey, linkKey);
                aiContextSuggestionsMenuView.Dispose();
            }

            #endregion

            #region Suggestion eligibility / queries

            private (double horizontalOffset, double verticalOffset) GetPopupPosition(double x, double y)
            {
                return (x + PopupOffsetX, y - PopupOffsetY);
            }

            private bool ShouldEnableAutoSuggestionsReminder()
            {
                // True only when FlowSuggestions allows suggestions for this presenter and a
                // provider is available.
                return FlowSuggestions.CanShowSuggestions(_presenter)
                       && FlowSuggestions.TryGetSuggestionsProvider(_presenter, out _);
            }

            /// <summary>
            /// Fetches suggestions for an already-resolved node + link pair. Returns null when
            /// fetching fails, signalling the caller to dismiss the loading state.
            /// </summary>
            private async Task<IReadOnlyCollection<SuggestionItem<AbstractNode>>?> GetSuggestionsAsync(AbstractNode abstractNode, AbstractLink? abstractLink)
            {
                try
                {
                    var suggestions = await FlowSuggestions.GetNodeSuggestionsAsync(_presenter, abstractNode, abstractLink);
                    // ToArray materialises the sequence once so the menu and later searches work
                    // on a fixed collection; a null result stays null.
                    return suggestions?.ToArray();
                }
                catch (Exception e)
                {
                    // The caught exception is rethrown inside Safe.Action so the silent error
                    // handler records it under an external-dependency type without it reaching the
                    // caller.
                    Safe.Action(() => throw e).ExecuteWithSilentErrorHandling(StringResources.LookupString(64362), ExceptionType.ExternalDependency,
                        _presenter.Aggregator.GetPresenterContext(), null);
                    return null;
                }
            }
            #endregion

            #region Search

            private IEnumerable<SuggestionItem<AbstractNode>>? SearchSuggestions(IEnumerable<SuggestionItem<AbstractNode>> suggestions, string searchText, AbstractNode nodeToRequestSuggestion, AbstractLink? linkToRequestSuggestion, Guid id, int searchAttempt)
            {
                ISearchService? searchService;
                try
                {
                    // A NotImplementedException from this property is treated the same as a
                    // missing search service.
                    searchService = _presenter.Aggregator.SearchService2;
                }
                catch (NotImplementedException)
                {
                    searchService = null;
                }

                if (searchService == null)
                {
                    // Without a search service the search yields null and no merge happens.
                    return null;
                }
                // The session id and attempt number from ShowSuggestionsMenu travel with the
                // search text and the current suggestions.
                return FlowSuggestions.MergeSuggestions(_presenter, searchService, nodeToRequestSuggestion, linkToRequestSuggestion, id, searchAttempt, suggestions, searchText);
            }

            #endregion

            #region Suggestion confirmation

            /// <summary>
            /// Handles confirmation of any suggestion run from the suggestion menu.
            /// </summary>
            private void OnAnySuggestionConfirmed(string srcNodeKey, string linkKey, int x, int y, SuggestionItem<AbstractNode> selectedSuggestion)
            {
                // The popup is closed and forgotten before the suggestion executes.
                _currentSuggestionsPopup?.Close();
                _currentSuggestionsPopup = null;
                // Keys are resolved again at confirmation time; only the link is used, and it may
                // be null.
                var (_, sourceLink) = ResolveNodeAndLink(srcNodeKey, linkKey);

                // Any exception from executing the suggestion is reported through the silent error
                // handler instead of propagating to the menu's event.
                Safe.Action(() => ConfirmSuggestion(x, y, sourceLink, selectedSuggestion))
                    .ExecuteWithSilentErrorHandling(StringResources.LookupString(64284), ExceptionType.ExternalDependency, null, null);
            }

            private void ConfirmSuggestion(int x, int y, AbstractLink? sourceLink, SuggestionItem<AbstractNode> selectedSuggestion)
            {
                // The first returned object is taken as the new node; when it is not a node,
                // targetNode and targetLink are null.
                var objsToSelect = FlowSuggestions.ExecuteSuggestion(_presenter, x, y, sourceLink, selectedSuggestion).Objects;

                var selectedObject = objsToSelect?.First();
                var targetNode = selectedObject as AbstractNode;
                var targetLink = targetNode?.Links?.FirstOrDefault();

                if (!FlowSuggestions.NeedsAssignmentSuggestions(_presenter.Aggregator, selectedSuggestion.FollowingInteraction, targetNode, targetLink))
                    return;
                // The view is told a link is available and later collects the key through
                // OnAiSuggestionGetAutoSuggestionLink.
                _autoSuggestion = targetLink.Key.ToString();
                this._view.AvailableAiAutoSuggestionsForLink();
            }

            #endregion

            #region Link resolution (shared)

            /// <returns>
            /// The node for the given key and, when a target node key is given, the node's link
            /// that leads to that target node. Either may be null when not found.
            /// </returns>
            private (AbstractNode? node, AbstractLink? link) ResolveNodeAndLink(string parentNodeKey, string? targetNodeKey)
            {
                // A missing key leaves obj null, so node is null rather than an exception being
                // thrown.
                _presenter.NodesAndLinks.TryGetValue(parentNodeKey, out var obj);
                var node = obj as AbstractNode;
                AbstractLink? link = null;
                if (targetNodeKey == null)
                {
                    return (node, link);
                }

                _presenter.NodesAndLinks.TryGetValue(targetNodeKey, out var targetObj);
                var targetNode = targetObj as AbstractNode;
                // A key that resolves to a link, or to nothing, leaves link null; a null node also
                // gives a null link.
                if (targetNode != null)
                {
                    // If the node has more than one link to the same target, the first is used.
                    link = node?.Links.FirstOrDefault(l => l.TargetNode == targetNode);
                }
                return (node, link);
            }

            #endregion

            public void Dispose()
            {
                // From here on the manager reports suggestions as disabled.
                SuggestionsEnabled = false;

                // Unbind view events
                _view.AiPrepareSuggestions             -= OnAiPrepareSuggestions;
                _view.AiRequestSuggestions             -= OnAiRequestSuggestions;
                _view.AiCancelPrepareSuggestions       -= OnAiCancelPrepareSuggestions;
                _view.AiCancelRequestOrCloseSuggestions -= OnAiCancelRequestOrCloseSuggestions;
                _view.AiSuggestionGetAutoSuggestionLink -= OnAiSuggestionGetAutoSuggestionLink;

                if (FlowSuggestions.TryGetSuggestionsProvider(_presenter, out var sugestionProvider))
                    sugestionProvider.StateChanged -= HandleSuggestionsProviderStateChanged;

                // Cancellation tokens
                _prepareSuggestionsCancellationTokenSource?.Cancel();
                _prepareSuggestionsCancellationTokenSource = null;
                // Both pending operations are cancelled so late continuations dismiss instead of
                // opening a popup.
                _requestSuggestionsCancellationTokenSource?.Cancel();
                _requestSuggestionsCancellationTokenSource = null;

                // Popup
                _currentSuggestionsPopup?.Close();
                _currentSuggestionsPopup = null;
            }
        }
    }
}
