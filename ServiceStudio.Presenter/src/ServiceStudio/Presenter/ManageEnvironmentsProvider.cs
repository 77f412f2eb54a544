/*
 * Opens the Manage Environments window: a modal tool dialog holding a data grid in Environments
 * mode, with Export, Import and Close footer buttons. Display sends an open telemetry event,
 * builds and sizes the dialog, creates the grid presenter, and wires the footer and close handlers
 * before showing the dialog. When the dialog closes, the login dialog is refreshed. The stored
 * server list in Settings.Instance.MruServers decides whether Import is enabled and is also
 * counted in every telemetry event.
 */
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public static class ManageEnvironmentsProvider
    {
        /// <summary>
        /// These button ids must match the ids yielded by GetStandardFooterButtons, because
        /// FooterActionTriggered switches on them.
        /// </summary>
        const string DialogCloseButtonId = "Close";
        const string DialogImportButtonId = "Import";
        const string DialogExportButtonId = "Export";

        const string GridSecondLevelViewName = "Manage_Environments";
        /// <summary>
        /// Passed with DialogHeight as the width and height to ConfigureLayout.
        /// </summary>
        const int DialogWidth = 683;
        const int DialogHeight = 406;

        /// <summary>
        /// Id of the dialog opened from the login dialog to add an environment.
        /// </summary>
        // chosen: the tree holds no value for this
        internal const string AddEnvironmentView = "Add_Environment";
        internal const string DialogTitle = "Manage Environments";        

        internal const string CloseAction = "close";
        internal const string ImportAction = "import_environments";
        internal const string ExportUIFunctionality = "export_environments";

        /// <summary>
        /// The grid presenter is created with a using declaration, so it is disposed when Display
        /// returns.
        /// </summary>
        public static void Display(ITopLevelPresenter topLevelPresenter, string id)
        {
            IDialogPresenter dialogPresenter;
            IDialogView dialogView;
            IDataGridView gridView;

            SendManageEnvironmentsTelemetry(topLevelPresenter, ManageEnvironmentsTelemetryEventType.OpenDialog);

            #region Build Dialog window contents
            (dialogPresenter, dialogView, gridView) = topLevelPresenter.CreateDialog<IDataGridView>(id, DialogTitle);

            dialogView.Type = DialogType.Tool;
            gridView.DesignMode = DataGridDesignMode.Environments;

            dialogView.ConfigureLayout(DialogWidth, DialogHeight, null, null, false);
            #endregion

            #region Initialize Grid presenter
            using ILoginListPresenter gridPresenter = PresenterFactory.Current.CreateTopLevelDataGridPresenter(id, topLevelPresenter, gridView);
            #endregion

            #region Dialog window event handlers
            // When the grid finishes its work, the footer is refreshed so the button states are
            // rebuilt from current settings.
            gridPresenter.CompletedCallback += dialogView.RefreshFooter;

            // The button list is rebuilt on each request, so Import's enabled state reads
            // MruServers again at every footer refresh.
            dialogView.GetFooterActions += () => GetStandardFooterButtons().ToArray();

            // Ids that match none of the three button constants are ignored.
            dialogView.FooterActionTriggered += (string actionId) =>
            {
                switch (actionId)
                {
                    case DialogCloseButtonId:
                        dialogPresenter.Close();
                        break;
                    case DialogImportButtonId:
                        gridPresenter.ShowDialog(dialogPresenter);
                        break;
                    case DialogExportButtonId:
                        gridPresenter.CloseDialog(dialogPresenter);
                        break;
                }
            };

            // When dialog window closes, refresh the login dialog
            dialogPresenter.Closed += () => ManageEnvironmentsProvider.ManageEnvironments_OnClosed(topLevelPresenter);
            #endregion

            // display modal dialog
            dialogView.RefreshFooter();
            // The footer and all handlers are in place before the dialog is shown.
            dialogPresenter.DisplayModal(false);
        }

        /// <summary>
        /// Refreshes the login dialog so changes made in this window show up there.
        /// </summary>
        private static void ManageEnvironments_OnClosed(ITopLevelPresenter topLevelPresenter)
        {
            topLevelPresenter.LoginService.LoginProvider.RefreshLoginDialog();
        }

        #region Footer Buttons
        /// <summary>
        /// A lazy iterator; each enumeration creates new action objects and rereads settings.
        /// </summary>
        private static IEnumerable<DialogFooterAction> GetStandardFooterButtons()
        {
            /// footer button order reflects reverse correct display order
            yield return new DialogFooterAction
            {
                id = DialogExportButtonId,
                label = "Export",
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };

            // Import is enabled only when at least one stored server exists in MruServers.
            yield return new DialogFooterAction
            {
                id = DialogImportButtonId,
                label = "Import",
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = !Settings.Instance.MruServers.IsNullOrEmpty()
            };

            yield return new DialogFooterAction
            {
                id = DialogCloseButtonId,
                label = "Close",
                actionType = DialogFooterActionType.Default,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };
        }
        #endregion

        #region Telemetry

        /// <summary>
        /// Sent to telemetry by name through ToString, so renaming a value changes the reported
        /// event.
        /// </summary>
        internal enum ManageEnvironmentsTelemetryEventType
        {
            OpenDialog,
            RemoveEnvironment,
            ChangeCustomName,
            // chosen: the tree holds no value for this
            RenameEnvironment
        }

        /// <summary>
        /// Builds three parameters: the event name, the login state (false when there is no
        /// communications provider) and the number of stored servers. For OpenDialog while logged
        /// out with 3 stored servers, it sends ManageEnvironmentsEvent=OpenDialog,
        /// IsLoggedIn=false, StoredServers=3.
        /// </summary>
        internal static void SendManageEnvironmentsTelemetry(ITopLevelPresenter topLevelPresenter, ManageEnvironmentsTelemetryEventType eventType, TelemetryParameters optionalParameters = null)
        {
            TelemetryParameters parameters = new TelemetryParameters
            {
                { "ManageEnvironmentsEvent", eventType.ToString() },
                { "IsLoggedIn", topLevelPresenter.ServerCommunicationsProvider?.IsLoggedIn ?? false },
                { "StoredServers", Settings.Instance.MruServers.Count() }
            };

            if (optionalParameters != null)
            {
                // Extra parameters from the caller are added to the three standard ones before
                // sending.
                parameters += optionalParameters;
            }

            Telemetry.SSTelemetry.Statistics.Generic(TelemetryCategory.Grids, parameters);
        }

        #endregion
    }
}
