/*
 * Shows a grid of modules from the connected server so the user can pick one or more entries. With
 * no module given, the grid lists every normal module; with a module given, it lists that module's
 * versions. The constructor builds a grid presenter that calls back into this class for columns,
 * title and cell values, then loads rows through a slow server call. Each selection change is
 * copied into SelectedESpacesInfo before SelectionChanged fires, and a double-click raises
 * SelectionConfirmed. The scenario chooses the column layout, initial sort, filter visibility,
 * selection mode and title.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Acts as both the popup's presenter and the behavior object for its own grid presenter, so
    /// the grid's questions about layout and cells are answered by the explicit interface members
    /// below.
    /// </summary>
    public class DownloadPresenter : IDownloadPresenter, IDataGridBehaviors<DownloadEntry>
    {
        /// <summary>
        /// When non-null, version lookups for a given module go through GetModuleVersionsInPTA
        /// instead of the application management service.
        /// </summary>
        private readonly string? targetPTA;
        /// <summary>
        /// Null means list all normal modules. When set, its key selects whose versions to list,
        /// and GetTitle reads its name in every scenario except Update.
        /// </summary>
        private readonly ModuleInfo? selectedESpace;

        /// <summary>
        /// Owned by this presenter: created in the constructor and disposed in Dispose.
        /// </summary>
        private readonly IDataGridPresenter<DownloadEntry> downloadModulesPresenter;
        private readonly Scenario scenario;
        private ITopLevelPresenter topLevelPresenter;

        private Action? selectionChanged;
        private Action? selectionConfirmed;
        private Action? errorOccurredWhileLoading;

        private readonly string id;

        /// <summary>
        /// Column ids must stay in step with SearchableColumnsIds and GetTooltip. PublishedColumnId
        /// and PublishedId hold the same text, which is why the tooltip check matches the column
        /// built with PublishedId.
        /// </summary>
        const string ApplicationColumnId = "Application";
        const string AuthorColumnId = "By";
        const string MessageColumnId = "Message";
        const string ChangedColumnId = "Changed";
        const string PublishedColumnId = "Published";
        const string ModuleColumnId = "Module";
        const string VersionColumnId = "Version";
        const string UploadDateAsStringColumnId = "UploadDateAsString";
        const string PublishedId = "Published";
        const string GettingModulesInformationText = "Getting modules information...";
        const string ModuleSearchPlaceholder = "Search for Module Name, Application Name or Author";
        const string AvailableAtTitleFormat = "{0} available at '{1}'";
        const string VersionsAvailableAtTitleFormat = "Versions of '{0}' available at '{1}'";
        const string OpenFromEnvironmentTitle = "Open from Environment";
        const string DownloadEntryTitle = "Download Entry";
        /// <summary>
        /// Used as column DataValuePath values and resolved by reflection in GetCellValue, so each
        /// must name a public property of DownloadEntry.
        /// </summary>
        internal const string ApplicationNamePropertyName = "ApplicationName";
        internal const string UploaderNamePropertyName = "UploaderName";
        internal const string NamePropertyName = "Name";
        internal const string VersionPropertyName = "Version";
        internal const string CommitMessagePropertyName = "CommitMessage";
        internal const string VersionOrAuthorPlaceholder = "Search for Version or Author";
        internal const string VersionAuthorOrMessagePlaceholder = "Search for Version, Author or Message";

        public event Action ErrorOccurredWhileLoading
        {
            add
            {
                errorOccurredWhileLoading += value;
            }
            remove
            {
                errorOccurredWhileLoading -= value;
            }
        }

        public event Action SelectionChanged
        {
            add
            {
                selectionChanged += value;
            }
            remove
            {
                selectionChanged -= value;
            }
        }

        public event Action SelectionConfirmed
        {
            add
            {
                selectionConfirmed += value;
            }
            remove
            {
                selectionConfirmed -= value;
            }
        }

        public string Id => id;

        /// <summary>
        /// Starts as an empty array and is replaced as a whole on every grid selection change,
        /// never edited in place.
        /// </summary>
        private ModuleInfo[] selectedESpacesInfo;

        public ModuleInfo[] SelectedESpacesInfo
        {
            get => selectedESpacesInfo;
            private set => selectedESpacesInfo = value;
        }

        /// <summary>
        /// scenario and selectedESpace are assigned before the grid presenter is created and set
        /// up, because the behavior members it may query (title, columns, selection type) read
        /// them. Rows load synchronously here, so construction waits on the server call.
        /// </summary>
        public DownloadPresenter(string id, ITopLevelPresenter topLevelPresenter, IDataGridView view, ModuleInfo? eSpaceInfo, string? targetPTA, Scenario scenario)
        {
            this.id = id;
            this.topLevelPresenter = topLevelPresenter;
            this.selectedESpace = eSpaceInfo;
            this.targetPTA = targetPTA;

            SelectedESpacesInfo = Array.Empty<ModuleInfo>();
            this.scenario = scenario;

            // The child presenter's id is derived from this one's by appending a suffix, so two
            // popups with different ids get distinct grid ids.
            downloadModulesPresenter = PresenterFactory.Current.CreateDataGridPresenter<DownloadEntry>(id + "_DownloadModulesPresenter", this, view, topLevelPresenter, CSATSource.Generic);
            // Handlers are attached before rows are added, so selection events raised while
            // loading are not missed.
            downloadModulesPresenter.ItemDoubleClicked += DownloadModules_ItemDoubleClicked;
            downloadModulesPresenter.SelectionChanged += DownloadModulesPresenter_SelectionChanged;
            downloadModulesPresenter.SetupView();
            downloadModulesPresenter.RefreshFooter();

            // Runs after SetupView so the columns exist when rows are added.
            UpdateDataGridWithVisibleESpaces();

            // Key presses on the view are forwarded to the grid, which reports whether it handled
            // them.
            view.KeyPressed += HandleShortcutKey;
        }
        #region Methods

        public void Dispose()
        {
            downloadModulesPresenter.Dispose();
        }

        /// <summary>
        /// Every entry is added as a root item, giving a flat list (HasChildren is always false),
        /// and the rows are refreshed once after all are added.
        /// </summary>
        private void UpdateDataGridWithVisibleESpaces()
        {
            IEnumerable<DownloadEntry> entries = GetVisibleESpacesAndExtensions();
            foreach (DownloadEntry entry in entries)
            {
                downloadModulesPresenter.AddRootItem(entry);
            }

            downloadModulesPresenter.RefreshRows();
        }

        /// <summary>
        /// Maps each selected row back to its ModuleInfo before raising the event, so handlers see
        /// the current selection; an empty selection yields an empty array.
        /// </summary>
        private void DownloadModulesPresenter_SelectionChanged()
        {
            SelectedESpacesInfo = downloadModulesPresenter.SelectedItems.Select(i => i.Object.ESpaceInfo).ToArray();
            selectionChanged?.Invoke();
        }

        /// <summary>
        /// Ignores which row and column were clicked; listeners read SelectedESpacesInfo, which the
        /// preceding single-click selection has already set.
        /// </summary>
        private void DownloadModules_ItemDoubleClicked(DataGridItem<DownloadEntry> arg1, string arg2)
        {
            selectionConfirmed?.Invoke();
        }

        private bool HandleShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey shortcutKey)
        {
            return downloadModulesPresenter.KeyPressed(shortcutKey);
        }

        /// <summary>
        /// Picks one of three server queries, keeps only modules the user may open, and wraps each
        /// in a DownloadEntry. Only communication failures are caught: they raise
        /// ErrorOccurredWhileLoading, show the server's message and yield no rows, while other
        /// exceptions reach the constructor.
        /// </summary>
        private IEnumerable<DownloadEntry> GetVisibleESpacesAndExtensions()
        {
            // The key is captured once so the delegate decides on the module chosen at
            // construction.
            var currentModuleKey = selectedESpace?.Key;

            try
            {
                IEnumerable<DownloadEntry> moduleEntries = Enumerable.Empty<DownloadEntry>();
                // moduleEntries is assigned inside the delegate and read after this call returns,
                // so the code relies on the delegate having run by then.
                Runtime.Instance.DoVerySlowOperation(topLevelPresenter, GetOperationExplanationText(), delegate
                {
                    IEnumerable <ModuleInfo> allModules;
                    // No module given: list all modules of kind NormalModule.
                    if (currentModuleKey == null)
                    {
                        allModules = topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.GetModules()
                                                      .Where(m => m.Kind == BridaNia.MetaModel.Enumerations.ModuleKind.NormalModule);
                    }
                    else
                    {
                    
                        if (targetPTA != null)
                        {
                            allModules = topLevelPresenter.ServerCommunicationsProvider.GetModuleVersionsInPTA(currentModuleKey);
                        }
                        else
                        {
                            allModules = topLevelPresenter.ServerCommunicationsProvider.ApplicationManagementService.GetModuleVersions(currentModuleKey, default(DateTime));
                        }
                    }

                    // A module is kept if settings allow protected content for its application key
                    // or its own key, or if it belongs to no system application and is not a
                    // protected module. For example, a module of a system application is dropped
                    // unless one of those two settings allows it.
                    moduleEntries = allModules.Where(m => Settings.Instance.AllowProtectedESpacesAndExtensions(m.ApplicationKey) ||
                                                                        Settings.Instance.AllowProtectedESpacesAndExtensions(m.Key) ||
                                                                        (!Constants.IsSystemApplication(m.ApplicationKey) && !Constants.IsProtectedESpace(m.Key)))
                                                                   .Select(m => new DownloadEntry(m));
                }, VerySlowOperationId.RefreshESpaces);

                // ToArray yields a fixed array, so the grid is filled from a snapshot rather than
                // by re-running the query.
                return moduleEntries.ToArray();
            }
            catch (BridaNia.Communication.Identity.Exceptions.CommunicationException e)
            {
                // Listeners are told about the failure before the blocking server message is
                // shown.
                errorOccurredWhileLoading?.Invoke();
                Runtime.Instance.ShowPlatformServerMessage(topLevelPresenter, e.ToMessageDefinition(topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo), null, null, null);
                return Array.Empty<DownloadEntry>();
            }
        }

        private string GetOperationExplanationText()
        {
            return Resources.RetrievingMetadataOperationExplanationText;
        }

        public bool HasGiveUsFeedback => false;

        /// <summary>
        /// In Update the title is AvailableAtTitleFormat filled with the environment title resource
        /// and the host name, as "&lt;title&gt; available at '&lt;host&gt;'". In every other
        /// scenario it uses selectedESpace.Value.Name, so those scenarios need a module passed in;
        /// otherwise Nullable.Value throws InvalidOperationException.
        /// </summary>
        private string GetTitle()
        {
            string hostName = topLevelPresenter!.ServerCommunicationsProvider.LoginInfo.HostInfo.GetCompleteHostName();

            if (scenario == Scenario.Update)
            {
                return string.Format(AvailableAtTitleFormat, Resources.OpenFromEnvironmentTitle, hostName);
            }
            return string.Format(VersionsAvailableAtTitleFormat, selectedESpace.Value.Name, hostName);
        }
        #endregion

        #region IDataGridBehaviors

        bool IDataGridBehaviors<DownloadEntry>.IsTableLayoutFixed => true;

        bool IDataGridBehaviors<DownloadEntry>.IsColumnsSortEnabled => true;

        bool IDataGridBehaviors<DownloadEntry>.IsColumnsResizeEnabled => true;

        /// <summary>
        /// OtherVersion allows one row at a time; every other scenario, including Update, allows
        /// several.
        /// </summary>
        SelectionType IDataGridBehaviors<DownloadEntry>.SelectionType => scenario == Scenario.OtherVersion ? SelectionType.SingleRowSelection : SelectionType.MultipleSelection;

        bool IDataGridBehaviors<DownloadEntry>.ShowGridHeader => true;

        bool IDataGridBehaviors<DownloadEntry>.ShowGridHeaderTooltip => false;

        bool IDataGridBehaviors<DownloadEntry>.ShouldScrollToLastRow => false;

        string IDataGridBehaviors<DownloadEntry>.NoDataMessage => string.Empty;

        string IDataGridBehaviors<DownloadEntry>.NoColumnsMessage => string.Empty;

        bool IDataGridBehaviors<DownloadEntry>.IsEditionEnabled => false;

        string IDataGridBehaviors<DownloadEntry>.Title => GetTitle();
       
        HeaderTitleType IDataGridBehaviors<DownloadEntry>.TitleType => HeaderTitleType.Default;

        Icon IDataGridBehaviors<DownloadEntry>.HeaderIcon => Icon.Empty;

        /// <summary>
        /// The search box is shown only for Update and RestoreToVersion.
        /// </summary>
        bool IDataGridBehaviors<DownloadEntry>.ShowFilter => scenario switch
        {
            Scenario.Update or Scenario.RestoreToVersion => true,
            _ => false
        };
   
        /// <summary>
        /// Update gets its own placeholder; every other scenario shares the generic search text.
        /// </summary>
        string IDataGridBehaviors<DownloadEntry>.FilterPlaceholder => scenario switch
        {
            Scenario.Update => Resources.DownloadFromEnvironmentFilterPlaceholder,
            _ => Resources.SearchDownloadsFilterPlaceholder
        };
        bool IDataGridBehaviors<DownloadEntry>.AutoFocusFilterOnStart => true;
    
        bool IDataGridBehaviors<DownloadEntry>.AutoSortItems => true;

        RowsDisplayType IDataGridBehaviors<DownloadEntry>.RowsDisplayType => RowsDisplayType.Large;

        DisplayMode IDataGridBehaviors<DownloadEntry>.DisplayMode => DisplayMode.Shell;

        bool IDataGridBehaviors<DownloadEntry>.EnterKeyToMoveToSiblingNode => false;

        bool IDataGridBehaviors<DownloadEntry>.UseVirtualization => true;

        bool IDataGridBehaviors<DownloadEntry>.UseCustomFiltering => false;

        int? IDataGridBehaviors<DownloadEntry>.MaxVisibleRows => null!;

        CellDecoration IDataGridBehaviors<DownloadEntry>.GetCellDecoration(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return default;
        }

        DataGridCellEditionInfo IDataGridBehaviors<DownloadEntry>.GetCellEditionInfo(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return default;
        }

        PredefinedValue[] IDataGridBehaviors<DownloadEntry>.GetCellEditionPredefinedValues(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return Array.Empty<PredefinedValue>();
        }

        string[] IDataGridBehaviors<DownloadEntry>.GetFilteredRowKeys(IEnumerable<(string rowkey, DataGridItem<DownloadEntry> obj)> rowsToFilter)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Walks the column's DataValuePath one property at a time from the row object. For
        /// "ApplicationName" it reads one property; for a path "A.B" it reads A, then B on that
        /// value. Because Select is lazy, each GetType call sees the value from the previous step.
        /// An empty path returns null. An unknown property name makes GetProperty return null and
        /// GetValue then throws, as does a null value met partway along the path.
        /// </summary>
        object IDataGridBehaviors<DownloadEntry>.GetCellValue(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {

            if (StringUtils.IsEmpty(column.DataValuePath))
            {
                return null;
            }
            string[] propertyToSearch = column.DataValuePath.Split('.');


            object result = row.Object;

            foreach (PropertyInfo prop in propertyToSearch.Select(s => result.GetType().GetProperty(s)))
            {
                result = prop.GetValue(result, null);
            }
            return result;
        }

        IEnumerable<DownloadEntry> IDataGridBehaviors<DownloadEntry>.GetChildren(DownloadEntry obj)
        {
            return Enumerable.Empty<DownloadEntry>();
        }

        (string url, string coordinates, DataGridViewCellLinkPosition position) IDataGridBehaviors<DownloadEntry>.GetCellLink(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return (null, null, DataGridViewCellLinkPosition.BeforeText);
        }

        DataGridCellExtraInfo IDataGridBehaviors<DownloadEntry>.GetCellExtraInfo(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return default;
        }

        Icon IDataGridBehaviors<DownloadEntry>.GetCellIcon(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return Icon.Empty;
        }

        object IDataGridBehaviors<DownloadEntry>.GetCellObject(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return null;
        }

        /// <summary>
        /// Identifies this grid's events for telemetry with a fixed area and label; the cell value
        /// is not used as the label.
        /// </summary>
        DataGridTelemetry IDataGridBehaviors<DownloadEntry>.GetTelemetryData()
        {
            return new DataGridTelemetry()
            {
                area = "SearchScreen/ESpacesListView",
                label = "SelectedESpace",
                useCellValueAsLabel = false
            };
        }

        /// <summary>
        /// Only the Published column has a tooltip, showing the commit message or an empty string
        /// when it is null.
        /// </summary>
        string IDataGridBehaviors<DownloadEntry>.GetTooltip(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            if (column.Id == PublishedColumnId)
            {
                return row.Object.CommitMessage ?? string.Empty;
            }
            return string.Empty;
        }

        bool IDataGridBehaviors<DownloadEntry>.HasChildren(DownloadEntry obj)
        {
            return false;
        }

        bool IDataGridBehaviors<DownloadEntry>.IsDisabledNode(DataGridItem<DownloadEntry> row, DataGridColumn column)
        {
            return false;
        }

        bool IDataGridBehaviors<DownloadEntry>.IsMarkedAsHidden(DataGridItem<DownloadEntry> row)
        {
            return false;
        }

        bool IDataGridBehaviors<DownloadEntry>.IsSummary(DataGridItem<DownloadEntry> row)
        {
            return false;
        }

        bool IDataGridBehaviors<DownloadEntry>.ItemIsValid(IEnumerable<DownloadEntry> newObjects, DownloadEntry obj)
        {
            return true;
        }

        DataGridFooter IDataGridBehaviors<DownloadEntry>.GetFooter()
        {
            return default;
        }

        DataGridNotice IDataGridBehaviors<DownloadEntry>.GetNotice()
        {
            return null;
        }

        /// <summary>
        /// Lists the ids of both layouts. Module and Application exist only in Update, Version and
        /// Message only in the other scenarios, so only the ids present in the current layout can
        /// match.
        /// </summary>
        string[] IDataGridBehaviors<DownloadEntry>.SearchableColumnsIds()
        {
            return new string[] { ModuleColumnId, ApplicationColumnId, VersionColumnId, MessageColumnId, AuthorColumnId, UploadDateAsStringColumnId };
        }

        /// <summary>
        /// Builds one of two layouts. Both share the upload-date column, which compares UploadDate
        /// values rather than the displayed string. Update shows module, application, upload date
        /// and author, sorted by module name ascending. Every other scenario shows version,
        /// message, upload date, author and published, sorted by version descending, so the highest
        /// version comes first.
        /// </summary>
        void IDataGridBehaviors<DownloadEntry>.SetupDataGridColumns()
        {
            const double UploadDateWidth = 160;
            const double VersionWidth = 80;
            const double AuthorDefaultWidth = 200;


            DataGridColumn uploadDate = new DataGridColumn(UploadDateAsStringColumnId, Resources.EnvironmentDownloadUploadDateColumnHeader,
                UploadDateAsStringColumnId, false, false, new GridDimension(UploadDateWidth), null, true, false);

            Func<DownloadEntry, DownloadEntry, int> uploadDateComparison = (a, b) => a.UploadDate.CompareTo(b.UploadDate);

            switch (scenario)
            {
                case Scenario.Update:

                    DataGridColumn app = new DataGridColumn(ApplicationColumnId, Resources.OpenDownloadPopup_ApplicationColumnTitle, ApplicationNamePropertyName, false, false, new GridDimension(0.5, true), null, true, false);

                    DataGridColumn author = new DataGridColumn(AuthorColumnId, Resources.OpenDownloadPopup_AuthorColumnTitle, UploaderNamePropertyName, false, false, new GridDimension(AuthorDefaultWidth), null, true, false);

                    DataGridColumn name = new DataGridColumn(ModuleColumnId, Resources.OpenDownloadPopup_ModuleColumnTitle, NamePropertyName, false, false, new GridDimension(0.5, true), null, true, false);

                    downloadModulesPresenter.AddColumn(name, (a, b) => a.Name.CompareTo(b.Name));

                    string sortColumnName = name.Id;
                    downloadModulesPresenter.AddColumn(app, (a, b) => a.ApplicationName.CompareTo(b.ApplicationName));
                    downloadModulesPresenter.AddColumn(uploadDate, uploadDateComparison);
                    downloadModulesPresenter.AddColumn(author, (a, b) => a.UploaderName.CompareTo(b.UploaderName));

                    downloadModulesPresenter.Sort(sortColumnName, ListSortDirection.Ascending);
                    break;
                default:

                    DataGridColumn versionAuthor = new DataGridColumn(AuthorColumnId, Resources.OpenDownloadPopup_AuthorColumnTitle, UploaderNamePropertyName, false, false, new GridDimension(0.5, true), null, true, false);

                    DataGridColumn published = new DataGridColumn(PublishedId, PublishedId, PublishedId, false, false, new GridDimension(VersionWidth), null, true, false);

                    DataGridColumn version = new DataGridColumn(VersionColumnId, VersionColumnId, VersionColumnId, false, false, new GridDimension(VersionWidth), null, true, false);

                    downloadModulesPresenter.AddColumn(version, (a, b) => a.Version.CompareTo(b.Version));

                    DataGridColumn message = new DataGridColumn(MessageColumnId, Resources.OpenDownloadPopup_MessageTitle, CommitMessagePropertyName, false, false, new GridDimension(1, true), null, true, false);

                    // The static string.Compare accepts null commit messages and orders them
                    // before any text.
                    downloadModulesPresenter.AddColumn(message, (a, b) => string.Compare(a.CommitMessage, b.CommitMessage));
                    downloadModulesPresenter.AddColumn(uploadDate, uploadDateComparison);
                    downloadModulesPresenter.AddColumn(versionAuthor, (a, b) => a.UploaderName.CompareTo(b.UploaderName));
                    downloadModulesPresenter.AddColumn(published, (a, b) => a.Published.CompareTo(b.Published));

                    downloadModulesPresenter.Sort(version.Id, ListSortDirection.Descending);
                    break;
            }
        }

        /// <summary>
        /// Left empty: GetFooter returns default, so there is nothing to configure.
        /// </summary>
        void IDataGridBehaviors<DownloadEntry>.SetupViewFooter()
        {
        }

        #endregion
    }
}
