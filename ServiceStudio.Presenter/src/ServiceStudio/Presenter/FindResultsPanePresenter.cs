/*
 * Shows the results of a find or find-usages run as a sortable, multi-select data grid in a bottom
 * pane. Results arrive one at a time through AddItem, and the run ends with NotifyFindCompleted or
 * NotifyFindStopped. After that the footer shows a status message, a Close button and, when a
 * replacer was given, a Replace All button that passes every root entry to the replacer and
 * reports the counts. When the NewFindResults feature is on and the pane is for usages, rows
 * expand lazily into nested usages found by searching inside each row's location object, and those
 * results are cached per entry. Invalid rows and the caches are cleared only while the pane is
 * selected, after the find has finished and once the eSpace view generation has changed.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public class FindResultsPanePresenter : AbstractDataGridEditorPresenter<FindResultsPaneEntry>, IFindResultsPanePresenter
    {
        /// <summary>
        /// Number of root rows at which ShowWarningIfLimitHit refreshes the grid once while results
        /// are still streaming in; after that, AddItem causes no further live refresh.
        /// </summary>
        private const int BatchSize = 20;
        /// <summary>
        /// Exposed as MaxVisibleRows, and once the find finishes, OnGetNotice compares the root
        /// item count against it.
        /// </summary>
        private const int MaxDisplayResults = 1000;

        private const string NameColId = "Name";
        private const string PropertyColId = "Property";
        private const string LocationColId = "Location";
        private const string ElementColId = "Element";

        private const string CloseButtonId = "CloseFindResults";
        private const string ReplaceButtonId = "ReplaceFindResults";

        private readonly ESpace eSpace;
        /// <summary>
        /// Receives the result entries and returns the replaced count first and the skipped
        /// read-only count second. When it is null, NotifyFindFinished never shows the Replace
        /// button.
        /// </summary>
        private readonly Func<IEnumerable<FindResultsPaneEntry>, Pair<int, int>> replacer;
        private readonly IBottomPanePresenter parentPresenter;
        private readonly string telemetryLabel;

        /// <summary>
        /// eSpace view generation at the last cache clear in InnerRefreshView. NotifyFindFinished
        /// resets it to -1, so the next selected refresh clears again unless the generation itself
        /// equals -1.
        /// </summary>
        private long lastClearCacheGeneration = -1;
        /// <summary>
        /// Text shown by OnGetFooter; RefreshFooterWithNew replaces it with either the find status
        /// or the replace summary.
        /// </summary>
        private string footerFindMessage = string.Empty;
        /// <summary>
        /// Once set, ItemIsValid keeps only entries marked Replaced, and RefreshResultsFooter stops
        /// overwriting the replace summary.
        /// </summary>
        private bool usagesHaveBeenReplaced;
        private bool findFinished;
        private bool stopped;
        private DataGridFooterButton replaceButton;
        private DataGridFooterButton closeButton;

        // Lazy cached indices of the usage tree
        private readonly IDictionary<FindResultsPaneEntry, IReadOnlyList<FindResultsPaneEntry>> cachedChildrenByEntry = new Dictionary<FindResultsPaneEntry, IReadOnlyList<FindResultsPaneEntry>>();
        private readonly IDictionary<FindResultsPaneEntry, bool> cachedHasResultsByEntry = new Dictionary<FindResultsPaneEntry, bool>(); // Each entry has a has results operation associated
        /// <summary>
        /// One-way latch, so ShowWarningIfLimitHit refreshes the rows at most once per presenter.
        /// </summary>
        private bool liveUpdateLimitHit;
        private readonly bool forFindUsages;

        public FindResultsPanePresenter(string id, IBottomPanePresenter parentPresenter, IDataGridView view, ESpace eSpace, Func<IEnumerable<FindResultsPaneEntry>, Pair<int, int>> replacer, bool forFindUsages, string telemetryLabel) 
            : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            this.eSpace = eSpace;
            this.replacer = replacer;
            this.parentPresenter = parentPresenter;
            this.telemetryLabel = telemetryLabel;
            this.forFindUsages = forFindUsages;
            // Needed because InnerRefreshView ignores refreshes while another pane is selected;
            // OnSelectedPaneChanged catches up when this pane is selected again. Dispose removes
            // the handler.
            this.parentPresenter.SelectedPaneChanged += OnSelectedPaneChanged;
            SetupView();
        }

        public event Action Closed;

        public bool SupportsCancel => true;

        public bool HasResults => RootItems.Any();

        public bool CanSelectNext
        {
            get
            {
                // With results but no selection, Next is allowed so the first row can be picked.
                // Otherwise it is allowed unless the selected item is the last in sorted order,
                // e.g. with three rows and the third selected it returns false.
                if (RootItems.Any() && SelectedItems.IsEmpty()) { return true; }
                if (!RootItems.Any()) { return false; }
                return !(SelectedItems.SingleOrDefault() == SortedItems.Last()); 
            }
        }

        public bool CanSelectPrevious
        {
            get
            {
                // Mirrors CanSelectNext: with nothing selected Previous is refused, and with a
                // selection it is refused only when the selected item is first in sorted order.
                if (RootItems.Any() && SelectedItems.IsEmpty()) { return false; }
                if (!RootItems.Any()) { return false; }
                return !(SelectedItems.SingleOrDefault() == SortedItems.First());
            }
        }
         public bool CanReplace { get; private set; }  

        public bool ForFindUsages => forFindUsages;
        public bool StartOfListReached { get; set; }
        public bool EndOfListReached { get; set; }

        public void AddItem(FindResult result)
        {
            // Appends the result as a root row; the grid is refreshed only by the one-time check
            // that follows.
            AddRootItem(result);
            ShowWarningIfLimitHit();
        }

        public void NotifyFindCompleted()
        {
            NotifyFindFinished();
        }

        public void NotifyFindStopped()
        {
            // Set before NotifyFindFinished so that RefreshResultsFooter prefixes the status with
            // the cancellation message.
            stopped = true;
            NotifyFindFinished();
        }

        public void Close()
        {
            Dispose();
        }

        public override void Dispose()
        {
            // Handlers are detached first, Closed is raised only once the view implementation has
            // started, and listeners are told processing finished before the base class disposes.
            UnsubscribeViewEventHandlers();
            parentPresenter.SelectedPaneChanged -= OnSelectedPaneChanged;
            if (ViewImplementationProvider.HasStarted)
            {
                Closed?.Invoke();
            }
            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ProcessingFinished);

            base.Dispose();
        }

        public void ReplaceWith()
        {
            // Lazily enumerated, so the replacer sees the root items as they are at the moment it
            // enumerates.
            var results = RootItems.Select(i => i.Object);
            // Cleared before the call, so Replace stays unavailable afterwards even when the
            // replacer returns null and no message is built.
            CanReplace = false;
            if (replacer.Invoke(results) is Pair<int, int> pair)
            {
                usagesHaveBeenReplaced = true;

                int replaced = pair.First;
                int skippedReadOnly = pair.Second;

                string message;
                // Example: 5 replaced and 2 read-only skipped gives the plural format filled with
                // 5, then " - " and the plural skipped format filled with 2. With 1 replaced and 0
                // skipped, only the singular message appears.
                if (replaced == 0)
                {
                    message = ForFindUsages ? Resources.TableRenameUsagesRefactorFooterNoneMessage : Resources.TableRenameOccurrencesRefactorFooterNoneMessage;
                }
                else if (replaced == 1)
                {
                    message = ForFindUsages ? Resources.TableRenameUsagesRefactorFooterOneMessage : Resources.TableRenameOccurrencesRefactorFooterOneMessage;
                }
                else
                {
                    message = string.Format(ForFindUsages ? Resources.TableRenameUsagesRefactorFooterFormatMessage : Resources.TableRenameOccurrencesRefactorFooterFormatMessage, replaced);
                }

                if (skippedReadOnly != 0)
                {
                    if (skippedReadOnly == 1)
                    {
                        message += string.Concat(" - ", ForFindUsages ? Resources.TableRenameUsagesRefactorFooterOneSkippedMessage : Resources.TableRenameOccurrencesRefactorFooterOneSkippedMessage);
                    }
                    else
                    {
                        message += string.Concat(" - ", string.Format(ForFindUsages ? Resources.TableRenameUsagesRefactorFooterFormatSkippedMessage : Resources.TableRenameOccurrencesRefactorFooterFormatSkippedMessage, skippedReadOnly));
                    }
                }

                // Disabled so the footer cannot trigger a second replace on the same results.
                replaceButton.isEnabled = false;

                RefreshFooterWithNew(message);
            }

            Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ProcessingFinished);
        }

        public void NavigateToResult(FindResultsPaneEntry entry)
        {
            // Stale standalone editors for the target property are closed before selecting, so
            // navigation lands on a fresh editor state.
            AggregatorPresenterExtensions.CloseStaleStandaloneEditors(Aggregator, entry.PropertyOwner, entry.Property);

            // The result is inside a disabled node. We select that node and its default property
            if (entry.Object.IsChildOfDisabledNode())
            {
                var node = entry.Object.FindParentOrSelf<AbstractNode>();
                NavigationCommands.Select(Aggregator, node, node.DefaultProperty);
            }
            // No text selection, or it's of a disabled node - select the property for that object
            else if (entry.TextSelection == null || entry.Object.IsDisabledNode())
            {
                NavigationCommands.Select(Aggregator, entry.PropertyOwner, entry.Property);
            }
            // It's a normal property
            else
            {
                NavigationCommands.SelectText(Aggregator, entry.PropertyOwner, entry.Property, entry.TextSelection);
            }
        }
        public void SetUsagesHaveBeenReplaced() => usagesHaveBeenReplaced = true;

        #region Lazy Tree

        /// <summary>
        /// Always false unless the feature is on and the pane is for usages. A cached child list
        /// answers directly. Otherwise the entry must be displayable and pass a stop-at-first probe
        /// that is cached separately, so checking whether a row can expand never builds the full
        /// child list.
        /// </summary>
        protected override bool HasChildren(FindResultsPaneEntry entry) => FeaturesProvider.Values.NewFindResults && forFindUsages && (cachedChildrenByEntry.TryGetValue(entry, out var cachedResult) ? cachedResult.Count > 0 : IsDisplayableUsage(entry) && HasUsages(entry));
        /// <summary>
        /// On the first request the full child list is computed and stored; the assignment
        /// expression returns the stored list. Later calls reuse it until InnerRefreshView clears
        /// the cache.
        /// </summary>
        protected override IEnumerable<FindResultsPaneEntry> GetChildren(FindResultsPaneEntry entry) => FeaturesProvider.Values.NewFindResults && forFindUsages ? cachedChildrenByEntry.TryGetValue(entry, out var cachedResult) ? cachedResult : cachedChildrenByEntry[entry] = FindUsagesChildren(entry) : Array.Empty<FindResultsPaneEntry>();
        private static AbstractObject GetObject(FindResultsPaneEntry entry) => entry?.LocationObject;

        private static bool IsDisplayableUsage(FindResultsPaneEntry entry)
        {
            var source = GetObject(entry);
            // Null entries, null or unloaded location objects, and objects under a disabled node
            // are not displayable.
            return source is { IsLoaded: true } && !source.IsChildOfDisabledNode();
        }

        /// <summary>
        /// Returns an empty list for a null, unloaded or disabled-node location; otherwise it
        /// searches inside that object. With stopAtFirst true the search may stop after the first
        /// hit, which is enough for HasUsages.
        /// </summary>
        private IReadOnlyList<FindResultsPaneEntry> FindUsagesChildren(FindResultsPaneEntry forEntry, bool stopAtFirst = false)
        {
            var source = GetObject(forEntry);
            if (source is not { IsLoaded: true } || source.IsChildOfDisabledNode())
            {
                return Array.Empty<FindResultsPaneEntry>();
            }

            var collector = new ResultCollector();
            // Runs synchronously with a default token, so it cannot be cancelled, and results go
            // to a private collector rather than this pane.
            FindCommands.FindInObject(Aggregator, source, collector, stopAtFirst, false, default(CancellationToken));

            return collector.Results.Cast<FindResultsPaneEntry>().ToList();
        }

        private bool HasUsages(FindResultsPaneEntry entry)
        {
            // Each entry is probed at most once between cache clears; both true and false answers
            // are stored.
            if (!cachedHasResultsByEntry.TryGetValue(entry, out var actualHasResults))
            {
                actualHasResults = FindUsagesChildren(entry, stopAtFirst: true).Count > 0;
                cachedHasResultsByEntry[entry] = actualHasResults;
            }
            return actualHasResults;
        }

        #endregion

        #region Internal Presentation (Derived from AbstractDataGridEditorPresenter)

        protected override SelectionType SelectionType => SelectionType.MultipleSelection;
        protected override bool IsColumnsSortEnabled => true;

        protected override string NoDataMessage => !ForFindUsages ? Resources.TableFindResultsPanelEmptyMessage : Resources.TableFindUsagesPanelEmptyMessage;
        protected override int? MaxVisibleRows => MaxDisplayResults;

        protected override DataGridNotice OnGetNotice()
        {
            // No notice while results are still arriving. After the find finishes, e.g. 1200 root
            // items against the 1000 cap gives a warning whose message is filled with 1000.
            if (!findFinished)
            {
                return null;
            }

            if (RootItemsCount > MaxVisibleRows.Value)
            {
                return new DataGridNotice
                {
                    icon = new Icon(ModelFrameworkConstants.Icons.VerifyWarning).URL,
                    message = string.Format(ForFindUsages ? Resources.TableFindUsagesPanelTooManyMessage : Resources.TableFindResultsPanelTooManyMessage, MaxVisibleRows.Value)
                };
            }

            return null;
        }

        protected override void InnerRefreshView()
        {
            // Refreshes for a pane that is not selected are dropped; OnSelectedPaneChanged
            // triggers a fresh refresh when this pane is selected.
            var paneSelected = parentPresenter.SelectedPane;
            if (paneSelected != this)
            {
                return;
            }

            if (findFinished)
            {
                var currentGeneration = eSpace.ViewGeneration;
                // The work happens only on a generation change, so repeated refreshes of an
                // unchanged model keep the lazy caches. On a change, rows are cleared, both caches
                // are emptied because nested usages may be stale, and the footer count is
                // recomputed.
                if (currentGeneration != lastClearCacheGeneration)
                {
                    lastClearCacheGeneration = eSpace.ViewGeneration;
                    ClearInvalidItems();

                    cachedChildrenByEntry.Clear();
                    cachedHasResultsByEntry.Clear();

                    RefreshResultsFooter();
                }
            }
        }

        protected override bool ItemIsValid(IEnumerable<FindResultsPaneEntry> newObjects, FindResultsPaneEntry entry)
        {
            // An entry stays only while its own IsValid holds and, after a replace, only if it was
            // itself replaced; e.g. after Replace All, an entry whose replacement was skipped is
            // dropped.
            var isValid = (!usagesHaveBeenReplaced || ((FindResult)entry).Replaced) && entry.IsValid;
            if (!isValid)
            {
                // Listeners are told processing finished each time an entry is found invalid.
                Aggregator.OnEnvironmentChanged(EnvironmentChangeType.ProcessingFinished);
            }
            return isValid;
        }

        protected override bool EnterKeyToMoveToSiblingNode => true;
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            // Any selection change clears both end-of-list flags, which are set from outside
            // through their public setters.
            EndOfListReached = false;
            StartOfListReached = false;
        }


        protected override void OnItemDoubleClick(DataGridItem<FindResultsPaneEntry> item, string columnId)
        {
            EndOfListReached = false;
            StartOfListReached = false;
            // Null-safe chain; rows whose object is not loaded do nothing on double-click apart
            // from clearing the flags.
            if (item?.Object?.Object?.IsLoaded == true)
            {
                NavigateToResult(item.Object);
            }
        }

        protected override Icon GetCellIcon(DataGridItem<FindResultsPaneEntry> row, DataGridColumn column)
        {
            // The Name column shows the result object's icon, the Location column shows the
            // location icon, and the other columns show none.
            if (column.Id == NameColId)
            {
                return row.Object.Object.Icon;
            }

            if (column.Id == LocationColId)
            {
                return row.Object.LocationIcon;
            }

            return Icon.Empty;
        }

        protected override object GetCellObject(DataGridItem<FindResultsPaneEntry> row, DataGridColumn column)
        {
            if (column.Id == NameColId)
            {
                return row.Object.Object;
            }

            if (column.Id == LocationColId)
            {
                return row.Object.LocationObject;
            }

            return null;
        }

        protected override bool IsDisabledNode(DataGridItem<FindResultsPaneEntry> row, DataGridColumn column)
        {
            // Only the Property cell is rendered as disabled, and only when the result object is
            // itself a disabled node.
            if (column.Id == PropertyColId)
            {
                return row.Object.Object.IsDisabledNode();
            }

            return false;
        }

        protected override DataGridFooter OnGetFooter()
        {
            // Built fresh on every call from the stored message and the same two button instances,
            // so field changes made to the buttons appear on the next RefreshFooter.
            return new DataGridFooter
            {
                message = new DataGridFooterMessage
                {
                    previousText = footerFindMessage
                },
                buttons = new DataGridFooterButton[] { replaceButton, closeButton }
            };
        }

        protected override void OnFooterButtonClicked(string id, string option)
        {
            // Matched by button id; clicks with any other id are ignored.
            if (id == closeButton.id)
            {
                Close();
            }
            else if (id == replaceButton.id)
            {
                ReplaceWith();
            }
        }

        protected override void SetupDataGridColumns()
        {
            // Each column comes with a string comparer used when sorting by that column. The
            // Element column uses its id as its title.
            AddColumn(new DataGridColumn(
                NameColId,
                NameColId,
                Resources.TableFindResultsPanelNameColumnTitle,
                false, false,
                new GridDimension(200),
                null, true, false),
                (x, y) => x.Object.DisplayName.CompareTo(y.Object.DisplayName));

            AddColumn(new DataGridColumn(
                PropertyColId,
                PropertyColId,
                Resources.TableFindResultsPanelPropertyColumnTitle,
                false,
                false,
                new GridDimension(0.1, true),
                null, true, false),
                (x, y) => x.PropertyDisplayName.CompareTo(y.PropertyDisplayName));

            AddColumn(new DataGridColumn(
                LocationColId,
                LocationColId,
                Resources.TableFindResultsPanelLocationColumnTitle,
                false,
                false,
                new GridDimension(0.2, true),
                null, true, false),
                (x, y) => x.LocationName.CompareTo(y.LocationName));

            AddColumn(new DataGridColumn(
                ElementColId,
                ElementColId,
                ElementColId,
                false,
                false,
                new GridDimension(0.1, true),
                null, true, false),
                (x, y) => x.Element.CompareTo(y.Element));
        }

        protected override void SetupViewFooter()
        {
            base.SetupViewFooter();

            // Both buttons start hidden. The fields are null until this runs, and
            // NotifyFindFinished, ReplaceWith and OnFooterButtonClicked all dereference them.
            closeButton = new DataGridFooterButton()
            {
                id = CloseButtonId,
                isEnabled = true,
                isVisible = false,
                label = Resources.TableRenameUsagesRefactorFooterCloseMessage
            };

            // The label stays empty until NotifyFindFinished sets the Replace All text for the
            // current mode.
            replaceButton = new DataGridFooterButton()
            {
                id = ReplaceButtonId,
                isEnabled = true,
                isVisible = false,
                label = string.Empty
            };
        }

        protected override DataGridTelemetry GetTelemetryData() => new()
        {
            area = Resources.TableFindResultsPanelTelemetryString_arg0,
            label = telemetryLabel,
            type = Resources.TableFindResultsPanelTelemetryString_arg1
        };

        #endregion

        #region Private Methods

        private void OnSelectedPaneChanged(BottomPaneType paneType)
        {
            // Refreshes only when the find results pane type is chosen and this instance is the
            // selected pane.
            if (paneType == BottomPaneType.FindResultsPane && parentPresenter.SelectedPane == this)
            {
                RefreshView();
            }
        }

        private void NotifyFindFinished()
        {
            if (replacer != null)
            {
                // Replace is enabled when at least one result supports replacing; results without
                // replace support are still passed to the replacer.
                CanReplace = RootItems.
                    Select(i => i.Object). // Can't use DataGridItem as its wrapper on FindResultsPaneEntry is done elsewhere
                    Cast<FindResult>().
                    Any(r => r.SupportsReplace);

                replaceButton.label = ForFindUsages ? Resources.TableRenameUsagesRefactorFooterReplaceAllMessage : Resources.TableRenameOccurrencesRefactorFooterReplaceAllMessage;
                replaceButton.isVisible = true;
                replaceButton.isEnabled = CanReplace;
            }

            closeButton.isVisible = true;
            findFinished = true;
            // Resetting the generation makes the next refresh on the selected pane clear invalid
            // rows and caches.
            lastClearCacheGeneration = -1;

            RefreshResultsFooter();
            RefreshView();

            // Null-conditional here, unlike the other notification sites.
            Aggregator?.OnEnvironmentChanged(EnvironmentChangeType.ProcessingFinished);
        }

        private void RefreshResultsFooter()
        {
            // Skipped after a replace, so the replace summary is not overwritten. Example: a
            // stopped find with 3 rows gives the cancellation text, then " - ", then the plural
            // found format filled with 3.
            if (findFinished && !usagesHaveBeenReplaced)
            {
                string findStatus;
                var count = RootItems.Count();

                if (count == 0)
                {
                    findStatus = ForFindUsages ? Resources.TableFindUsagesPanelEmptyMessage : Resources.TableFindResultsPanelEmptyMessage;
                }
                else if (count == 1)
                {
                    findStatus = ForFindUsages ? Resources.TableFindUsagesPanelOneFoundMessage : Resources.TableFindResultsPanelOneFoundMessage;
                }
                else
                {
                    findStatus = string.Format(ForFindUsages ? Resources.TableFindUsagesPanelFoundMessage : Resources.TableFindResultsPanelFoundMessage, count);
                }

                if (stopped)
                {
                    findStatus = Resources.TableFindOperationCancelled + " - " + findStatus;
                }

                RefreshFooterWithNew(findStatus);
            }
        }

        private void RefreshFooterWithNew(string footer)
        {
            footerFindMessage = footer;
            // Mirrors the text into the parent pane status with the find icon before redrawing
            // this grid's footer.
            parentPresenter.SetPaneStatus(View, new Icon("ServiceStudio.Presenter/Images/Find.ico"), footer, null);
            RefreshFooter();
        }

        private void ShowWarningIfLimitHit()
        {
            if (liveUpdateLimitHit)
            {
                return;
            }

            if (parentPresenter.SelectedPane != this)
            {
                return;
            }

            // Tested for equality, so the refresh fires only when the row count is exactly 20 at
            // the moment a result arrives while this pane is selected.
            if (RootItemsCount == BatchSize)
            {
                RefreshRows();
                liveUpdateLimitHit = true;
            }
        }

        #endregion

        /// <summary>
        /// In-memory holder for the nested searches done by FindUsagesChildren. It cannot be
        /// cancelled, and its completion and stop notifications do nothing.
        /// </summary>
        private sealed class ResultCollector : IFindResultsHolder
        {
            public List<FindResult> Results { get; } = new List<FindResult>();

            public bool SupportsCancel => false;

            public bool HasResults => Results.Count != 0;

            public void AddItem(FindResult result)
            {
                Results.Add(result);
            }

            public void NotifyFindCompleted()
            {
            }

            public void NotifyFindStopped()
            {
            }
        }
    }
}
