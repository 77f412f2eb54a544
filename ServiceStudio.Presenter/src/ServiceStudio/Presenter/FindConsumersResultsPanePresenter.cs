/*
 * Shows the progress and outcome of a search for usages of one object across all consumer modules,
 * as a grid with one row per module. The constructor creates a row for each given module, ordered
 * by name. The search then reports back through AddItem, HandleFindEnd and HandleFindError, which
 * update the matching row under a lock on the presenter, push the row set to the grid and
 * recompute the footer status. NotifyFindCompleted and NotifyFindStopped mark the search finished
 * and send summary telemetry, while the Cancel footer button marks unfinished rows as cancelled
 * and runs the cancel callback. Dispose reports telemetry and closes the pane; afterwards the
 * isClosed flag suppresses grid refreshes and StatusChanged.
 */
using ServiceStudio.AI;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using static ServiceStudio.Presenter.Commands.AcrossTabCommands;
using static ServiceStudio.Presenter.Commands.FindCommands;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class FindConsumersResultsPanePresenter: AbstractDataGridEditorPresenter<FindConsumersResultsPaneEntry>, IFindConsumersResultsPanePresenter
    {
        #region Constants

        private const string Id_ModuleNameColumn = "ModuleName";
        private const string Id_OccurrencesColumn = "Occurrences";
        private const string Label_ModuleNameColumn = "Module Name";
        private const string Label_OccurrencesColumn = "Usages";
        private const string Label_Close = "Close";
        private const string Label_Cancel = "Cancel";
        private const string CommunicationError = "Communication error.";
        private const string Searching = "Searching...";
        private const string Cancelled = "Canceled";
        private const string OpeningModuleMessage = "Error. Open module to find usages.";
        private const string FinishedTotalUsagesMessage = "'{0}' usages in all modules";
        private const string CancelledMessage = "Cancelled";
        private const string SingleUsageInModuleMessage = "{0} usages found in {1} consumer module";
        private const string MultipleUsageInModuleMessage = "{0} usages found in {1} consumer modules";
        private const string SearchingMessage = "Searching '{0}' in all modules";
        private const string TotalSearchTimeMessage = "Searching ({0}%)...";

        #endregion

        #region Attributes

        /// <summary>
        /// One entry per module, created up front in the constructor; later updates never add
        /// entries, they find the existing one by eSpace key with Single, which throws if no entry
        /// or more than one entry matches.
        /// </summary>
        private readonly HashSet<FindConsumersResultsPaneEntry> foundResults = new HashSet<FindConsumersResultsPaneEntry>();
        private readonly Action callOnCancelProcess;
        private readonly ESpace ownerESpace;
        private readonly AbstractObject searchObject;
        /// <summary>
        /// Set by Dispose so that RefreshData and the StatusChanged event stop firing once the pane
        /// is gone.
        /// </summary>
        private bool isClosed;
        /// <summary>
        /// Set when the search is cancelled or stopped; RefreshState then shows the cancelled
        /// message regardless of findCompleted.
        /// </summary>
        private bool isCompleted;
        private bool findCompleted;
        private string footerPreviousMessage;
        /// <summary>
        /// Counts double-clicked rows and is reported as the opened-modules count in the close
        /// telemetry.
        /// </summary>
        private int openedModules;

        /// <summary>
        /// Both buttons are assigned only in SetupViewFooter, so footer clicks, OnGetFooter and
        /// NotifyFindCompleted rely on it having run first.
        /// </summary>
        private DataGridFooterButton cancelButton;
        private DataGridFooterButton closeButton;

        public event Action Closed;
        public event StatusChangedEventHandler StatusChanged;

        #endregion

        #region Presenter Members

        public FindConsumersResultsPanePresenter(string id, IPresenter parentPresenter, IDataGridView view, ESpace ownerESpace,
            AbstractObject searchObject, Action cancel, IEnumerable<Pair<ObjectKey, string>> modules) : base(id, parentPresenter, MergeContext.None, view)
        {

            this.callOnCancelProcess = cancel;
            this.ownerESpace = ownerESpace;
            this.searchObject = searchObject;

            // Rows are added in ascending module-name order, which is the grid's initial order
            // before any column sort.
            foreach (Pair<ObjectKey, string> module in modules.OrderBy(m => m.Second))
            {
                FindConsumersResultsPaneEntry fEntry = new FindConsumersResultsPaneEntry(searchObject, module.First, module.Second, ownerESpace);
                foundResults.Add(fEntry);

                AddRootItem(fEntry);
            }

            SetupView();
        }

        public bool HasResults
        {
            get
            { 
                return true;
            }
        }

        public bool SupportsCancel
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Single-row selection means this is the only selected row's object, or null when nothing
        /// is selected.
        /// </summary>
        public override ICommandTarget CommandTarget => SelectedItems.FirstOrDefault()?.Object;

        public override InteractionType ContextMenuInteractionType => InteractionType.FindUsagesInAllESpacesContextMenu;

        public void Close()
        {
            Dispose();
        }

        #endregion

        #region Events

        /// <summary>
        /// Unsubscribing and setting isClosed come before the notifications so that callbacks
        /// arriving during shutdown no longer refresh the grid or raise StatusChanged.
        /// </summary>
        public override void Dispose()
        {
            UnsubscribeViewEventHandlers();

            this.isClosed = true;

            // The close telemetry receives the number of opened modules and the total module
            // count, not a usage count.
            int numOccurrences = openedModules;
            int foundResultsCount = foundResults.Count;

            ReportFindConsumersClosed(numOccurrences, foundResultsCount);

            // The cancel callback and the Closed event run only once the view implementation has
            // started.
            if (ViewImplementationProvider.HasStarted)
            {
                this.callOnCancelProcess();
                Closed?.Invoke();
            }

            Aggregator.NotifyEnvironmentChanged(EnvironmentChangeType.FindResultsChanged);

            base.Dispose();
        }
        #endregion


        public void IncreaseOpenedModulesCounter()
        {
            this.openedModules++;
        }

        /// <summary>
        /// The lock and the isClosed check make a refresh that races with Dispose a no-op instead
        /// of touching a disposed grid.
        /// </summary>
        public override void RefreshData(IEnumerable<FindConsumersResultsPaneEntry> newObjects)
        {
            lock (this)
            {
                if (isClosed) return;

                base.RefreshData(newObjects);
            }
        }

        /// <summary>
        /// Each reported result adds one to the occurrence count of the row whose eSpace key equals
        /// the result object's owner eSpace; the grid and footer are then refreshed outside the
        /// lock.
        /// </summary>
        public void AddItem(FindResult result)
        {
            var findResultsEntry = result;
            lock (this)
            {
                foundResults.Single(occurrence => occurrence.eSpaceKey == findResultsEntry.Object.OwnerESpace.Key).Occurrences++;
            }
            this.RefreshData(foundResults);

            this.RefreshState();
        }

        /// <summary>
        /// Marks the module's row as Done, which makes the usages column show its count and counts
        /// it towards the progress percentage.
        /// </summary>
        public void HandleFindEnd(ObjectKey eSpaceKey)
        {
            lock (this)
            {
                var module = foundResults.Single(m => m.eSpaceKey == eSpaceKey);
                module.SetState(FindConsumersState.Done);
            }
            this.RefreshData(foundResults);

            this.RefreshState();
        }

        /// <summary>
        /// A row already marked Cancelled keeps that state; otherwise it becomes Error and, when
        /// requested, is flagged as a communication error, which the usages column shows first.
        /// </summary>
        public void HandleFindError(ObjectKey eSpaceKey, bool isCommunicationError = false)
        {
            lock (this)
            {
                var module = foundResults.Single(m => m.eSpaceKey == eSpaceKey);
                if (module.State != FindConsumersState.Cancelled)
                {
                    module.SetState(FindConsumersState.Error);
                    if (isCommunicationError)
                    {
                        module.SetCommunicationError();
                    }

                }
            }
            this.RefreshData(foundResults);

            this.RefreshState();
        }

        /// <summary>
        /// The cancel button is hidden here, unlike in CancelFind, and the footer is refreshed a
        /// second time after RefreshState.
        /// </summary>
        public void NotifyFindCompleted()
        {
            findCompleted = true;

            // hide cancel button
            this.cancelButton.isVisible = false;

            ReportFindStatistics();

            RefreshState();

            this.RefreshFooter();
        }

        /// <summary>
        /// Setting isCompleted as well as findCompleted makes RefreshState show the cancelled
        /// message instead of the usage summary.
        /// </summary>
        public void NotifyFindStopped()
        {
            findCompleted = true;
            isCompleted = true;
            ReportFindStatistics();
            RefreshState();
        }

        public void Refresh()
        {
            // Remove the items in invalid state
            this.ClearInvalidItems();

            this.RefreshState();
        }

        #region DataGridEditor Members

        protected override bool IsColumnsSortEnabled
        {
            get { return true; }
        }

        protected override SelectionType SelectionType
        {
            get { return SelectionType.SingleRowSelection; }
        }

        /// <summary>
        /// Opening a row counts towards the close telemetry; the owner module is searched locally
        /// with FindUsages, any other module through FindInModule with that module's name and key.
        /// </summary>
        protected override void OnItemDoubleClick(DataGridItem<FindConsumersResultsPaneEntry> item, string columnId)
        {
            base.OnItemDoubleClick(item, columnId);

            IncreaseOpenedModulesCounter();

            if (item.Object.eSpaceKey == ownerESpace.Key)
            {
                AutoRegistryType<FindUsages>.Instance.Execute(searchObject, Aggregator);
            }
            else
            {
                AutoRegistryType<FindUsagesInAllESpaces>.Instance.FindInModule(searchObject, item.Object.eSpaceName, item.Object.eSpaceKey, Aggregator);
            }

        }

        protected override DataGridTelemetry GetTelemetryData()
        {
            return new DataGridTelemetry { area = "Consumers", label = "Consumers", type = StringResources.LookupString(1000), useCellValueAsLabel = false };
        }

        /// <summary>
        /// Only the usages column is overridden: the communication-error flag wins over the state,
        /// Done shows the entry's Usages, and any other state falls back to the base value bound to
        /// the Occurrences path.
        /// </summary>
        protected override object GetCellValue(DataGridItem<FindConsumersResultsPaneEntry> row, DataGridColumn column)
        {
            if (column.Id == Id_OccurrencesColumn)
            {
                FindConsumersResultsPaneEntry entry = row.Object;
                if (entry.IsCommunicationError)
                {
                    return CommunicationError;
                }

                switch (entry.State)
                {
                    case FindConsumersState.Cancelled: return Label_Cancel;
                    case FindConsumersState.Error: return CommunicationError;
                    case FindConsumersState.Preparing: return Searching;
                    case FindConsumersState.Done: return entry.Usages;
                    default: break;
                }

            }

            return base.GetCellValue(row, column);
        }

        #endregion

        #region DataGrid Setup Methods


        /// <summary>
        /// Each column gets its own comparer; the usages column sorts by the numeric occurrence
        /// count, not by the text shown in the cell.
        /// </summary>
        protected override void SetupDataGridColumns()
        {
            // Add the columns to the grid
            DataGridColumn moduleColumn = new DataGridColumn(
                                id: Id_ModuleNameColumn,
                                headerName: Label_ModuleNameColumn,
                                dataValuePath: Id_ModuleNameColumn,
                                isEditable: false,
                                isReadOnly: true,
                                width: new GridDimension(200),
                                @object: null
                            );
            AddColumn(moduleColumn, delegate (FindConsumersResultsPaneEntry firstUsage, FindConsumersResultsPaneEntry secondUsage) {
                return firstUsage.eSpaceName.CompareTo(secondUsage.eSpaceName);
            });

            DataGridColumn usagesColumn = new DataGridColumn(
                                id: Id_OccurrencesColumn,
                                headerName: Label_OccurrencesColumn,
                                dataValuePath: Id_OccurrencesColumn,
                                isEditable: false,
                                isReadOnly: true,
                                width: new GridDimension(0.1, true),
                                @object: null
                            );

            AddColumn(usagesColumn, delegate (FindConsumersResultsPaneEntry firstOcc, FindConsumersResultsPaneEntry secondOcc) {
                return firstOcc.Occurrences.CompareTo(secondOcc.Occurrences);
            });
        }
        #endregion

        #region DataGrid Footer Methods

        protected override void SetupViewFooter()
        {
            base.SetupViewFooter();
            closeButton = new DataGridFooterButton()
            {
                id = StringResources.LookupString(624),
                isEnabled = true,
                isVisible = true,
                label = Label_Close
            };
            cancelButton = new DataGridFooterButton()
            {
                id = StringResources.LookupString(652),
                isEnabled = true,
                isVisible = true,
                label = Label_Cancel
            };
        }


        /// <summary>
        /// Builds the status icon, the left message and the footer label, in three cases: cancelled
        /// or stopped, search completed with a usage summary, or still running with a progress
        /// percentage.
        /// </summary>
        private void RefreshState()
        {
            string footerLabel = string.Format(FinishedTotalUsagesMessage, this.searchObject.Name);
            string icon = StringResources.LookupString(64820);

            string previousMessage;
            if (this.isCompleted)
            {
                previousMessage = CancelledMessage;
            }
            else
            {
                if (this.findCompleted)
                {
                    // The singular or plural text is chosen by the number of module rows, not by
                    // how many rows have usages: rows with 3 and 0 occurrences give "3 usages
                    // found in 2 consumer modules".
                    previousMessage = this.foundResults.Count == 0 ? string.Empty : string.Format(((foundResults.Count > 1) ? MultipleUsageInModuleMessage : SingleUsageInModuleMessage), foundResults.Sum(m => m.Occurrences), foundResults.Count);
                }
                else
                {
                    int finishedModules = this.foundResults.Count(m => m.State.IsOneOf(FindConsumersState.Done, FindConsumersState.Error));
                    // The percentage uses integer division before the conversion to double, so 3
                    // finished out of 8 gives 300 / 8 = 37, not 37.5; Done and Error rows both
                    // count as finished.
                    previousMessage = string.Format(TotalSearchTimeMessage, Math.Round(finishedModules * 100 / this.foundResults.Count * 1d));
                    footerLabel = string.Format(SearchingMessage, this.searchObject.Name);
                }
            }
            // Stored so that OnGetFooter can show the same message when the view asks for the
            // footer.
            this.footerPreviousMessage = previousMessage;

            if (!this.isClosed)
            {
                this.StatusChanged?.Invoke(ModelExtensions.ToIcon(icon), previousMessage, footerLabel);
            }

            RefreshFooter();
        }

        /// <summary>
        /// Sends one telemetry event summarizing the search: total modules, Done modules with and
        /// without usages, failed modules, a cancelled figure and the average positive duration.
        /// </summary>
        private void ReportFindStatistics()
        {
            // Only modules with a positive duration enter the average. If no module has one,
            // the average is reported as 0.
            double averageDurationFinished = this.foundResults.Select(p => p.Duration.TotalSeconds).Where(d => d > 0).DefaultIfEmpty(0).Average();
            int numberFoundResults = this.foundResults.Count;
            FindConsumersResultsPaneEntry[] completedModules = this.foundResults.Where(x => x.State == FindConsumersState.Done).ToArray();
            int withoutUsages = completedModules.Count(x => x.Occurrences == 0);
            // Done modules are split by whether they have any occurrences; with 5 Done rows of
            // which 2 have none, 3 are reported with usages.
            int withUsages = completedModules.Count() - withoutUsages;
            int failed = this.foundResults.Count(x => x.State == FindConsumersState.Error);
            int canceled = this.foundResults.Count(x => x.State == FindConsumersState.Cancelled);
            // The cancelled parameter adds the Cancelled count to the number of modules that are
            // neither Done nor Error.
            TelemetryParameters parameters = new TelemetryParameters()
            {
                { StringResources.LookupString(64865), numberFoundResults },
                { StringResources.LookupString(64894), withUsages },
                { StringResources.LookupString(64908), withoutUsages },
                { StringResources.LookupString(64912), failed },
                { StringResources.LookupString(64934), canceled + (numberFoundResults - withUsages - withoutUsages - failed) },
                { StringResources.LookupString(64950), averageDurationFinished }
            };
            SSTelemetry.Command.General(StringResources.LookupString(64977), StringResources.LookupString(65022), "", "", "", null, null, parameters);
        }

        private void ReportFindConsumersClosed(int numOpenedModules, int numFoundResults)
        {
            TelemetryParameters parameters = new TelemetryParameters()
            {
                { StringResources.LookupString(64516), numFoundResults },
                { StringResources.LookupString(64529), numOpenedModules }
            };
            SSTelemetry.Command.General(StringResources.LookupString(64547), StringResources.LookupString(64584), "", "", "", null, null, parameters);
        }

        /// <summary>
        /// Buttons are told apart by the ids assigned in SetupViewFooter; any other id is ignored.
        /// </summary>
        protected override void OnFooterButtonClicked(string id, string option)
        {
            // close button: closes the find pane
            if (id == closeButton.id)
            {
                this.Close();
            }
            // stop button: stops the find search
            else if (id == cancelButton.id)
            {
                CancelFind();
            }
        }

        /// <summary>
        /// The cancel button comes before the close button in the footer.
        /// </summary>
        protected override DataGridFooter OnGetFooter()
        {
            return new DataGridFooter()
            {
                message = new DataGridFooterMessage
                {
                    previousText = this.footerPreviousMessage
                },
                buttons = new DataGridFooterButton[] {
                    cancelButton,
                    closeButton
                }
            };
        }
        #endregion

        /// <summary>
        /// The cancel callback runs first, then every row not yet Done or in Error is marked
        /// Cancelled under the lock, so rows that already finished keep their results.
        /// </summary>
        private void CancelFind()
        {
            if (ViewImplementationProvider.HasStarted)
            {
                this.callOnCancelProcess();
            }

            this.isCompleted = true;

            lock (this)
            {
                foreach (FindConsumersResultsPaneEntry occurr in foundResults)
                {
                    if (!occurr.State.IsOneOf(FindConsumersState.Done, FindConsumersState.Error))
                    {
                        occurr.SetState(FindConsumersState.Cancelled);
                    }
                }
            }

            // The cancel button stays visible after a cancel; only NotifyFindCompleted hides it.
            cancelButton.isVisible = true;

            this.RefreshData(foundResults);

            this.RefreshFooter();

            this.RefreshState();
        }
    }
}
