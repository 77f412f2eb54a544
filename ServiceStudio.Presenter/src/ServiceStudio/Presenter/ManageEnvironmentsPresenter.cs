/*
 * Lists the saved environment logins from user settings in an editable, sortable and filterable
 * data grid, and lets the user remove, rename, import and export them. The constructor builds a
 * grid presenter with this object as its behaviors and fills it from Settings.Instance.MruServers.
 * The grid then calls back into the explicit IDataGridBehaviors members for columns, cell values
 * and the trash icon. A trash-icon click runs RemoveItem, then AddLoginItem, then a confirmed
 * removal. A Name-cell edit runs SetNewName, then EditCustomName. ShowDialog imports and
 * CloseDialog exports an XML file holding a pair of password-based and token-based login lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.UserSettings;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using ServiceStudio.Telemetry.Data;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Most grid behavior is implemented explicitly, so those members are reachable only through
    /// the interfaces. The grid presenter created in the constructor is the caller of
    /// IDataGridBehaviors.
    /// </summary>
    public class ManageEnvironmentsPresenter : ILoginListPresenter, IDisposable, IBasePresenter, IDataGridBehaviors<IExtendedLoginInfo>
    {
        /// <summary>
        /// Names of the telemetry parameters this list sends.
        /// </summary>
        private static class Parameter
        {
            // chosen: the tree holds no value for this
            public const string Environment = "Environment";
        }

        /// <summary>
        /// These ids are used both as column ids and as DataValuePath values. GetCellValue, the
        /// sort comparers and SearchableColumnsIds switch on them, so renaming one here changes all
        /// of those together.
        /// </summary>
        private const string HOST_NAME_COLUMN_ID = "HostName";
        private const string ENVIRONMENT_COLUMN_ID = "Name";
        private const string USER_NAME_COLUMN_ID = "UserName";
        private const string LAST_LOGIN_COLUMN_ID = "Last opened";
        private const string REMOVE_COLUMN_ID = "Delete";

        /// <summary>
        /// Header texts shown to the user. Only the id constants are compared in code, so these can
        /// change without affecting lookups.
        /// </summary>
        private const string HOST_NAME_COLUMN_NAME = "Environment URL";
        private const string ENVIRONMENT_COLUMN_NAME = "Name";
        private const string USER_NAME_COLUMN_NAME = "Username";
        private const string LAST_LOGIN_COLUMN_NAME = "Last opened";

        private const string FILTER_PLACEHOLDER = "Search by environment or name";

        private const string NO_RESULTS_MESSAGE = "No results found.";
        private const string PRESENTER_DISPLAY_NAME = "Manage Environments";
        private const string PRESENTER_DISPLAY_DESCRIPTION = "Manage Environments";
        /// <summary>
        /// Set as the icon source in GetCellExtraInfo and compared against in RemoveItem. Both
        /// sides must keep using this constant, or clicks stop removing rows.
        /// </summary>
        private const string TRASH_BIN_ICON_PATH = "TrashBin";
        private const string LABEL_LOG_IN = "Import";
        private const string LABEL_LOG_OUT = "Export";
        /// <summary>
        /// Backing field for CompletedCallback. It is invoked after a removal or an import has been
        /// saved, so the owner can react to the changed list. It may be null, hence the ?.Invoke
        /// calls.
        /// </summary>
        private Action m_OnSettingsUpdated;

        Action ILoginListPresenter.CompletedCallback
        {
            get { return m_OnSettingsUpdated; }
            set { m_OnSettingsUpdated = value; }
        }

        public string Id { get; }

        /// <summary>
        /// Returns this object typed as the interface, so the explicitly implemented AddLoginItem
        /// and CompletedCallback can be called from inside the class.
        /// </summary>
        private ILoginListPresenter LoginListPresenter
        {
            get { return this; }
        }

        private readonly IDataGridPresenter<IExtendedLoginInfo> m_DataGridPresenter;

        private readonly ITopLevelPresenter topLevelPresenter;

        /// <summary>
        /// The order matters: the grid presenter must exist before SetupView, RefreshFooter and the
        /// event subscription use it. PopulateItems runs last so rows go into a view that is
        /// already set up.
        /// </summary>
        public ManageEnvironmentsPresenter(string id, ITopLevelPresenter topLevelPresenter, IDataGridView view)
        {
            this.Id = id;
            this.topLevelPresenter = topLevelPresenter;
            this.m_DataGridPresenter = PresenterFactory.Current.CreateDataGridPresenter<IExtendedLoginInfo>(
                id + "_DataGrid",
                this,
                view,
                topLevelPresenter,
                CSATSource.ManageEnvironments);

            m_DataGridPresenter.SetupView();
            m_DataGridPresenter.RefreshFooter();
            // Every cell-icon click reaches RemoveItem, which filters by icon source before
            // anything is removed.
            m_DataGridPresenter.CellIconClicked += RemoveItem;
            PopulateItems();
        }

        /// <summary>
        /// Despite its name, this runs the removal flow. Errors thrown by
        /// RemoveEnvironmentFromSettings are handled by the Safe wrapper with fully visible error
        /// handling instead of reaching the grid event.
        /// </summary>
        void ILoginListPresenter.AddLoginItem(DataGridItem<IExtendedLoginInfo> data)
        {
            Safe.Action(() => RemoveEnvironmentFromSettings(data))
                .ExecuteWithFullyVisibleErrorHandling(StringResources.LookupString(56318), ExceptionType.ManageEnvironments, null);
        }

        /// <summary>
        /// Runs the import: it asks for an XML file and passes it to ReadImportFile.
        /// </summary>
        void ILoginListPresenter.ShowDialog(IDialogPresenter dialog)
        {
            string filePath = Runtime.Instance.ShowOpenFileDialog(topLevelPresenter, StringResources.LookupString(55852), Runtime.LastUsedFolder.ImportEnvironments, null, Runtime.FileDialogFilter.Xml);
            // Reactivates the calling dialog after the file picker closes, whether or not a file
            // was chosen.
            dialog.Activate();
            // An empty path leaves the list untouched. A failure anywhere in reading or importing
            // goes to ShowImportError.
            if (!StringUtils.IsEmpty(filePath))
            {
                Safe.Action(() => ReadImportFile(filePath))
                    .OnError(ShowImportError)
                    .ExecuteWithSilentErrorHandling(StringResources.LookupString(55898), ExceptionType.ManageEnvironments, null, null);
            }
        }

        /// <summary>
        /// Runs the export, the mirror of ShowDialog. It asks for a target path and passes it to
        /// WriteExportFile, and failures go to ShowExportError.
        /// </summary>
        void ILoginListPresenter.CloseDialog(IDialogPresenter dialog)
        {
            // The suggested file name is a resource prefix followed by the current local time,
            // formatted with a resource format string.
            string defaultFileName = StringResources.LookupString(55906) + DateTime.Now.ToString(StringResources.LookupString(55951));
            string filePath = Runtime.Instance.ShowSaveFileDialog(topLevelPresenter, StringResources.LookupString(55955), Runtime.LastUsedFolder.ExportEnvironments, defaultFileName, Runtime.FileDialogFilter.Xml);
            dialog.Activate();
            if (!StringUtils.IsEmpty(filePath))
            {
                Safe.Action(() => WriteExportFile(filePath))
                    .OnError(ShowExportError)
                    .ExecuteWithSilentErrorHandling(StringResources.LookupString(55975), ExceptionType.ManageEnvironments, null, null);
            }
        }

        /// <summary>
        /// Nothing changes unless the user answers Yes. Settings are saved before the grid row is
        /// removed, so the stored list is updated even if a later grid step throws.
        /// </summary>
        private void RemoveEnvironmentFromSettings(DataGridItem<IExtendedLoginInfo> data)
        {
            ShowMessageResult result = Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_RemoveEnv, Array.Empty<string>());
            // A null row yields a null host name through the ?. chain, which the guard below
            // treats like a refusal.
            string hostName = data?.Object.HostInfo.HostName;
            if (result != ShowMessageResult.Yes || hostName == null)
            {
                return;
            }

            UserSettings.Settings.Instance.MruServers.Remove(data.Object);
            // Per-environment module data is keyed by host name, so it is dropped together with
            // the login.
            UserSettings.Settings.Instance.ModulesPerEnvironment.Remove(hostName);
            UserSettings.Settings.Instance.Save(true);

            LoginListPresenter.CompletedCallback?.Invoke();
            m_DataGridPresenter.RemoveRootItem(data);

            m_DataGridPresenter.RefreshRows();
            // The environment is sent as a hash of its HostInfo, not as the host name text.
            TelemetryParameters telemetryParameters = new TelemetryParameters
                {
                    { Parameter.Environment, GetTelemetryEnvironment(data.Object) }
                };

            TrackMetadataEvent(ManageEnvironmentsProvider.ManageEnvironmentsTelemetryEventType.RemoveEnvironment, telemetryParameters);
        }

        /// <summary>
        /// Reads a file written by WriteExportFile, keeps only logins whose host is not yet saved,
        /// adds them to settings and to the grid, then reports how many were imported.
        /// </summary>
        private void ReadImportFile(string filePath)
        {
            // The serialized type must match the one in WriteExportFile exactly, or files from one
            // cannot be read by the other.
            XmlSerializer serializer = new XmlSerializer(typeof(Pair<List<ExtendedLoginInfoWithPassword>, List<ExtendedLoginInfoWithTokens>>));
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs are rejected and no external resource is resolved while the file is parsed.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;

            Pair<List<ExtendedLoginInfoWithPassword>, List<ExtendedLoginInfoWithTokens>> environments;
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            using (XmlReader reader = XmlReader.Create(stream, readerSettings))
            {
                // XmlSerializer reports content that does not fit the expected type as
                // InvalidOperationException. That case shows the import error and returns before
                // any setting changes. Other exceptions, such as a missing file, propagate to the
                // OnError handler in ShowDialog.
                try
                {
                    environments = (Pair<List<ExtendedLoginInfoWithPassword>, List<ExtendedLoginInfoWithTokens>>)serializer.Deserialize(reader);
                }
                catch (InvalidOperationException)
                {
                    Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_ErrorImportingEnv, Array.Empty<string>());
                    return;
                }
            }

            // Both filters compare against the settings as they are before this import. ToList
            // fixes each result before the loops below add anything.
            List<ExtendedLoginInfoWithPassword> passwordLogins = environments.First.Where(IsNewPasswordLogin).ToList();
            List<ExtendedLoginInfoWithTokens> tokenLogins = environments.Second.Where(IsNewTokenLogin).ToList();
            int count = passwordLogins.Count + tokenLogins.Count;
            // A file with no new hosts, for example one whose every host is already saved, ends
            // here with its own message and no save.
            if (count == 0)
            {
                Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_NoNewEnvsToImport, Array.Empty<string>());
                return;
            }

            // Each accepted login goes to the front of its MRU list and becomes a grid row.
            // Settings are saved once, after both loops.
            foreach (ExtendedLoginInfoWithPassword login in passwordLogins)
            {
                ((MRUList<ExtendedLoginInfoWithPassword>)UserSettings.Settings.Instance.MruServers.PasswordBasedServersList).AddFirst(login);
                m_DataGridPresenter.AddRootItem(login);
            }

            foreach (ExtendedLoginInfoWithTokens login in tokenLogins)
            {
                ((MRUList<ExtendedLoginInfoWithTokens>)UserSettings.Settings.Instance.MruServers.TokenBasedServersList).AddFirst(login);
                m_DataGridPresenter.AddRootItem(login);
            }

            UserSettings.Settings.Instance.Save(true);
            LoginListPresenter.CompletedCallback?.Invoke();
            m_DataGridPresenter.RefreshRows();

            // The count is prefixed to a resource string, and a second resource string is appended
            // only when more than one login was imported. For 1 only the first follows the number;
            // for 3 both do.
            string message = $"{count}{StringResources.LookupString(54756)}";
            if (count > 1)
            {
                message += StringResources.LookupString(54775);
            }

            Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_SuccessImportingExportingEnv,
                new string[] { StringResources.LookupString(54773), StringResources.LookupString(54773).ToLower(), message });
        }

        /// <summary>
        /// The exception is not inspected; every import failure shows the same message.
        /// </summary>
        private void ShowImportError(Exception exception)
        {
            Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_ErrorImportingEnv, Array.Empty<string>());
        }

        /// <summary>
        /// Writes every saved login, password-based and token-based, to an indented XML file. It
        /// then shows a success message with the count, built the same way as in ReadImportFile.
        /// </summary>
        private void WriteExportFile(string filePath)
        {
            // The lists are exported as copies built by CopyPasswordLogin and CopyTokenLogin, so
            // only CustomName and HostInfo reach the file.
            List<ExtendedLoginInfoWithPassword> passwordLogins = UserSettings.Settings.Instance.MruServers.PasswordBasedServersList.Select(CopyPasswordLogin).ToList();
            List<ExtendedLoginInfoWithTokens> tokenLogins = UserSettings.Settings.Instance.MruServers.TokenBasedServersList.Select(CopyTokenLogin).ToList();
            Pair<List<ExtendedLoginInfoWithPassword>, List<ExtendedLoginInfoWithTokens>> environments = Pair.Create(passwordLogins, tokenLogins);
            // For example, 2 password logins and 1 token login give a count of 3, which adds the
            // second resource string to the message.
            int count = passwordLogins.Count + tokenLogins.Count;

            XmlSerializer serializer = new XmlSerializer(typeof(Pair<List<ExtendedLoginInfoWithPassword>, List<ExtendedLoginInfoWithTokens>>));
            XmlWriterSettings writerSettings = new XmlWriterSettings { Indent = true };
            // XmlWriter.Create creates or overwrites the chosen file.
            using (XmlWriter writer = XmlWriter.Create(filePath, writerSettings))
            {
                serializer.Serialize(writer, environments);
                string message = $"{count}{StringResources.LookupString(54286)}";
                if (count > 1)
                {
                    message += StringResources.LookupString(54297);
                }

                Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_SuccessImportingExportingEnv,
                    new string[] { StringResources.LookupString(54303), StringResources.LookupString(54303).ToLower(), message });
            }
        }

        /// <summary>
        /// As with import, the exception is not used; any export failure shows one fixed message.
        /// </summary>
        private void ShowExportError(Exception exception)
        {
            Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ManageEnvironment_ErrorExportingEnv, Array.Empty<string>());
        }

        /// <summary>
        /// A login counts as new only if it has a non-empty host name that no saved login already
        /// uses. The comparison is string inequality, which is ordinal and case-sensitive.
        /// </summary>
        private static bool IsNewPasswordLogin(ExtendedLoginInfoWithPassword login)
        {
            if (string.IsNullOrEmpty(login.HostInfo.HostName))
            {
                return false;
            }
            return UserSettings.Settings.Instance.MruServers.All(server => server.HostInfo.HostName != login.HostInfo.HostName);
        }

        /// <summary>
        /// Same rule as IsNewPasswordLogin, and it is checked against all saved logins of both
        /// kinds, not only token-based ones.
        /// </summary>
        private static bool IsNewTokenLogin(ExtendedLoginInfoWithTokens login)
        {
            if (string.IsNullOrEmpty(login.HostInfo.HostName))
            {
                return false;
            }
            return UserSettings.Settings.Instance.MruServers.All(server => server.HostInfo.HostName != login.HostInfo.HostName);
        }

        /// <summary>
        /// Builds a new login holding only CustomName and HostInfo. Every other member keeps the
        /// value the parameterless constructor gives it, so that data stays out of exported files.
        /// </summary>
        private static ExtendedLoginInfoWithPassword CopyPasswordLogin(ExtendedLoginInfoWithPassword login)
        {
            ExtendedLoginInfoWithPassword copy = new ExtendedLoginInfoWithPassword { CustomName = login.CustomName };
            copy.HostInfo = login.HostInfo;
            return copy;
        }

        private static ExtendedLoginInfoWithTokens CopyTokenLogin(ExtendedLoginInfoWithTokens login)
        {
            ExtendedLoginInfoWithTokens copy = new ExtendedLoginInfoWithTokens { CustomName = login.CustomName };
            copy.HostInfo = login.HostInfo;
            return copy;
        }

        public void Dispose()
        {
            m_DataGridPresenter.Dispose();
        }

        /// <summary>
        /// Adds each saved login of either kind as a top-level row, then refreshes once instead of
        /// after every row.
        /// </summary>
        private void PopulateItems()
        {
            foreach (IExtendedLoginInfo info in UserSettings.Settings.Instance.MruServers)
            {
                m_DataGridPresenter.AddRootItem(info);
            }

            m_DataGridPresenter.RefreshRows();
        }

        /// <summary>
        /// Handler for every cell-icon click. Only the trash icon starts a removal; the position
        /// and size arguments are not used.
        /// </summary>
        private void RemoveItem(string action, DataGridItem<IExtendedLoginInfo> row, string iconSource, double xPosition, double yPosition, double width)
        {
            if (iconSource == TRASH_BIN_ICON_PATH)
            {
                LoginListPresenter.AddLoginItem(row);
            }
        }

        /// <summary>
        /// Sets CustomName on the row's object directly and refreshes the rows. Unlike removal and
        /// import, it does not call Settings.Save or CompletedCallback.
        /// </summary>
        private void EditCustomName(DataGridItem<IExtendedLoginInfo> row, string newName)
        {
            IExtendedLoginInfo loginInfo = row.Object;
            string customName = newName;
            loginInfo.CustomName = customName;
            m_DataGridPresenter.RefreshRows();
            ManageEnvironmentsProvider.ManageEnvironmentsTelemetryEventType telemetryType = ManageEnvironmentsProvider.ManageEnvironmentsTelemetryEventType.RenameEnvironment;
            TelemetryParameters telemetryParameters = new TelemetryParameters
                {
                    { Parameter.Environment, GetTelemetryEnvironment(row.Object) }
                };

            TrackMetadataEvent(telemetryType, telemetryParameters);
        }

        /// <summary>
        /// Passes the event to the provider together with the top-level presenter. The parameters
        /// may be omitted and default to null.
        /// </summary>
        private void TrackMetadataEvent(ManageEnvironmentsProvider.ManageEnvironmentsTelemetryEventType telemetryType, TelemetryParameters telemetryParameters = null)
        {
            ManageEnvironmentsProvider.SendManageEnvironmentsTelemetry(topLevelPresenter, telemetryType, telemetryParameters);
        }

        /// <summary>
        /// Returns the HostInfo hash code as a string, used as the environment value in removal and
        /// rename telemetry.
        /// </summary>
        private string GetTelemetryEnvironment(IExtendedLoginInfo instance)
        {
            return global::BridaNia.RuntimeCommon.ObjectUtils.SafeGetHashCode(instance.HostInfo).ToString();
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsTableLayoutFixed
        {
            get { return true; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsColumnsSortEnabled
        {
            get { return true; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsColumnsResizeEnabled
        {
            get { return true; }
        }

        SelectionType IDataGridBehaviors<IExtendedLoginInfo>.SelectionType
        {
            get { return SelectionType.SingleRowSelection; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.ShowGridHeader
        {
            get { return true; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.ShowGridHeaderTooltip
        {
            get { return false; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.ShouldScrollToLastRow
        {
            get { return false; }
        }

        string IDataGridBehaviors<IExtendedLoginInfo>.NoDataMessage
        {
            get { return NO_RESULTS_MESSAGE; }
        }

        string IDataGridBehaviors<IExtendedLoginInfo>.NoColumnsMessage
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Editing is allowed grid-wide, but only edits in the Name column are applied, by
        /// SetNewName.
        /// </summary>
        bool IDataGridBehaviors<IExtendedLoginInfo>.IsEditionEnabled
        {
            get { return true; }
        }

        string IDataGridBehaviors<IExtendedLoginInfo>.Title
        {
            get { return string.Empty; }
        }

        HeaderTitleType IDataGridBehaviors<IExtendedLoginInfo>.TitleType
        {
            get { return HeaderTitleType.Default; }
        }

        ServiceStudio.Model.Icon IDataGridBehaviors<IExtendedLoginInfo>.HeaderIcon
        {
            get { return Icon.Empty; }
        }

        /// <summary>
        /// The filter box searches the columns listed in SearchableColumnsIds and gets focus when
        /// the grid opens.
        /// </summary>
        bool IDataGridBehaviors<IExtendedLoginInfo>.ShowFilter
        {
            get { return true; }
        }

        string IDataGridBehaviors<IExtendedLoginInfo>.FilterPlaceholder
        {
            get { return FILTER_PLACEHOLDER; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.AutoFocusFilterOnStart
        {
            get { return true; }
        }

        /// <summary>
        /// Combined with the Sort call in SetupDataGridColumns, rows start ordered by Last opened,
        /// newest first.
        /// </summary>
        bool IDataGridBehaviors<IExtendedLoginInfo>.AutoSortItems
        {
            get { return true; }
        }

        RowsDisplayType IDataGridBehaviors<IExtendedLoginInfo>.RowsDisplayType
        {
            get { return RowsDisplayType.Default; }
        }

        DisplayMode IDataGridBehaviors<IExtendedLoginInfo>.DisplayMode
        {
            get { return DisplayMode.Shell; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.EnterKeyToMoveToSiblingNode
        {
            get { return false; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.UseVirtualization
        {
            get { return false; }
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.UseCustomFiltering
        {
            get { return false; }
        }

        int? IDataGridBehaviors<IExtendedLoginInfo>.MaxVisibleRows
        {
            get { return null; }
        }
        
        bool IDataGridBehaviors<IExtendedLoginInfo>.HasGiveUsFeedback
        {
            get
            {
                return true;
            }
        }

        CellDecoration IDataGridBehaviors<IExtendedLoginInfo>.GetCellDecoration(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return CellDecoration.None;
        }

        DataGridCellEditionInfo IDataGridBehaviors<IExtendedLoginInfo>.GetCellEditionInfo(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return new DataGridCellEditionInfo();
        }

        ServiceStudio.View.PredefinedValue[] IDataGridBehaviors<IExtendedLoginInfo>.GetCellEditionPredefinedValues(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return Array.Empty<ServiceStudio.View.PredefinedValue>();
        }

        string[] IDataGridBehaviors<IExtendedLoginInfo>.GetFilteredRowKeys(IEnumerable<(string rowkey, DataGridItem<IExtendedLoginInfo> obj)> rowsToFilter)
        {
            return Array.Empty<string>();
        }

        /// <summary>
        /// Returns null when the column has no DataValuePath or the row has no object, and an empty
        /// string for columns it does not know, such as Delete.
        /// </summary>
        object IDataGridBehaviors<IExtendedLoginInfo>.GetCellValue(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            if (StringUtils.IsEmpty(column.DataValuePath)) return null;
            IExtendedLoginInfo instance = row.Object;
            if (instance is null) return null;
            switch (column.DataValuePath)
            {
                case HOST_NAME_COLUMN_ID:
                    return row.Object.HostInfo.HostName;

                case ENVIRONMENT_COLUMN_ID:
                    return row.Object.CustomName;

                case USER_NAME_COLUMN_ID:
                    return row.Object.UserName;

                case LAST_LOGIN_COLUMN_ID:
                    // An unset LastLogin, equal to its default value, is shown as an empty cell
                    // instead of a formatted date. Set values use a format string read from
                    // resources.
                    return row.Object.LastLogin == default ? string.Empty : row.Object.LastLogin.ToString(StringResources.LookupString(54560));
            }
            return string.Empty;
        }

        IEnumerable<IExtendedLoginInfo> IDataGridBehaviors<IExtendedLoginInfo>.GetChildren(IExtendedLoginInfo obj)
        {
            return Enumerable.Empty<IExtendedLoginInfo>();
        }

        (string url, string coordinates, DataGridViewCellLinkPosition position) IDataGridBehaviors<IExtendedLoginInfo>.GetCellLink(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return (null, null, default);
        }

        /// <summary>
        /// Only the Delete column gets extra info, a single centered trash icon. The row of the
        /// environment the top-level presenter is currently logged into gets none, so it cannot be
        /// removed from here.
        /// </summary>
        DataGridCellExtraInfo IDataGridBehaviors<IExtendedLoginInfo>.GetCellExtraInfo(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            DataGridCellExtraInfo result = default;
            if(column.Id != REMOVE_COLUMN_ID) { return result; }

            // The check needs a provider that exists and is logged in, and its LoginInfo must
            // compare equal to this row's object under ==.
            if (topLevelPresenter.ServerCommunicationsProvider != null && topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn && topLevelPresenter.ServerCommunicationsProvider.LoginInfo == row.Object)
            {
                return result;
            }
            List<DataGridIcon> icons = new List<DataGridIcon>();
            icons.Add(new DataGridIcon
            {
                id = REMOVE_COLUMN_ID,
                tooltip = string.Empty,
                source = TRASH_BIN_ICON_PATH,
                supportsHighContrast = true,
                telemetry = new DataGridTelemetry() { label = StringResources.LookupString(54628) }
            });
            // Rows that reach this point get an icon whose source is TRASH_BIN_ICON_PATH, the
            // value RemoveItem matches on.
            result.icons = icons.ToArray();

            result.isCentered = true;
            return result;
        }

        ServiceStudio.Model.Icon IDataGridBehaviors<IExtendedLoginInfo>.GetCellIcon(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return Icon.Empty;
        }

        object IDataGridBehaviors<IExtendedLoginInfo>.GetCellObject(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return null;
        }

        /// <summary>
        /// Area and label both use the same resource string, and cell values are not used as
        /// telemetry labels.
        /// </summary>
        DataGridTelemetry IDataGridBehaviors<IExtendedLoginInfo>.GetTelemetryData()
        {
            DataGridTelemetry result = default;
            result.area = StringResources.LookupString(54643);
            result.label = StringResources.LookupString(54643);
            result.useCellValueAsLabel = false;
            return result;
        }

        string IDataGridBehaviors<IExtendedLoginInfo>.GetTooltip(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return string.Empty;
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.HasChildren(IExtendedLoginInfo obj)
        {
            return false;
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsDisabledNode(DataGridItem<IExtendedLoginInfo> row, DataGridColumn column)
        {
            return false;
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsMarkedAsHidden(DataGridItem<IExtendedLoginInfo> row)
        {
            return false;
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.IsSummary(DataGridItem<IExtendedLoginInfo> row)
        {
            return false;
        }

        bool IDataGridBehaviors<IExtendedLoginInfo>.ItemIsValid(IEnumerable<IExtendedLoginInfo> newObjects, IExtendedLoginInfo obj)
        {
            return true;
        }
        ServiceStudio.View.DataGridFooter IDataGridBehaviors<IExtendedLoginInfo>.GetFooter()
        {
            return default;
        }
        DataGridNotice IDataGridBehaviors<IExtendedLoginInfo>.GetNotice()
        {
            return null;
        }
        /// <summary>
        /// Only the Name and Environment URL columns take part in filtering; username and
        /// last-opened text are not searched.
        /// </summary>
        string[] IDataGridBehaviors<IExtendedLoginInfo>.SearchableColumnsIds()
        {
            return new string[] { ENVIRONMENT_COLUMN_ID, HOST_NAME_COLUMN_ID };
        }

        /// <summary>
        /// Host name, name, username and last-opened columns are 200 wide, and the unlabeled Delete
        /// column is 50.
        /// </summary>
        void IDataGridBehaviors<IExtendedLoginInfo>.SetupDataGridColumns()
        {
            const int DEFAULT_WIDTH = 200;
            const int REMOVE_COLUMN_WIDTH = 50;
            DataGridColumn hostNameColumn = new DataGridColumn(HOST_NAME_COLUMN_ID, HOST_NAME_COLUMN_NAME, HOST_NAME_COLUMN_ID, false, true, new GridDimension(DEFAULT_WIDTH), null);
            DataGridColumn environmentColumn = new DataGridColumn(ENVIRONMENT_COLUMN_ID, ENVIRONMENT_COLUMN_NAME, ENVIRONMENT_COLUMN_ID, false, true, new GridDimension(DEFAULT_WIDTH), null);
            DataGridColumn userNameColumn = new DataGridColumn(USER_NAME_COLUMN_ID, USER_NAME_COLUMN_NAME, USER_NAME_COLUMN_ID, false, true, new GridDimension(DEFAULT_WIDTH), null);
            DataGridColumn lastLoginColumn = new DataGridColumn(LAST_LOGIN_COLUMN_ID, LAST_LOGIN_COLUMN_NAME, LAST_LOGIN_COLUMN_ID, false, true, new GridDimension(DEFAULT_WIDTH), null);
            DataGridColumn removeColumn = new DataGridColumn(REMOVE_COLUMN_ID, string.Empty, REMOVE_COLUMN_ID, false, true, new GridDimension(REMOVE_COLUMN_WIDTH), null);

            // The comparers call CompareTo on the values themselves, so they sort by host name,
            // custom name and LastLogin.
            m_DataGridPresenter.AddColumn(hostNameColumn, (x, y) => x.HostInfo.HostName.CompareTo(y.HostInfo.HostName));
            m_DataGridPresenter.AddColumn(environmentColumn, (x, y) => x.CustomName.CompareTo(y.CustomName));
            // Username and Delete are added without a comparer.
            m_DataGridPresenter.AddColumn(userNameColumn, null);
            m_DataGridPresenter.AddColumn(lastLoginColumn, (x, y) => x.LastLogin.CompareTo(y.LastLogin));
            m_DataGridPresenter.AddColumn(removeColumn, null);
            
            // The initial order is by Last opened, descending.
            m_DataGridPresenter.Sort(
                lastLoginColumn.Id,
                ListSortDirection.Descending
            );

            // The edit handler is attached here, once per setup of the columns. SetNewName filters
            // the edits by column.
            m_DataGridPresenter.CellEditionEnded += SetNewName;
        }

        void IDataGridBehaviors<IExtendedLoginInfo>.SetupViewFooter()
        {
        }

        /// <summary>
        /// Edits in any column other than Name are ignored.
        /// </summary>
        private void SetNewName(DataGridItem<IExtendedLoginInfo> dataGridItem, DataGridColumn column, string newName)
        {
            if (column.Id == ENVIRONMENT_COLUMN_ID)
            {
                EditCustomName(dataGridItem, newName);
            }
        }
    }
}
