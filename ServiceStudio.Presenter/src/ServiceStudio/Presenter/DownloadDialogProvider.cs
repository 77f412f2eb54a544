/*
 * Shows a modal search dialog in which the user picks module versions from a data grid, opens a
 * module from a file, or, when comparing, goes on to other versions. The choice comes back in a
 * DownloadDialogDisplayResult. Display derives a scenario from its arguments, and that scenario
 * sets the subtitle, the saved size, the minimum size and the footer buttons. The download
 * presenter fills the grid and raises selection events. Local functions share the captured
 * selection variables that the footer, the keyboard action and the close checks read. The dialog
 * size is saved to settings on close, and the other-versions action calls Display again for a
 * nested dialog.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;

namespace ServiceStudio.Presenter;

public static class DownloadDialogProvider
{
    /// <summary>
    /// Keyed by the top-level presenter's Id. Each entry's counter is created on first use of the
    /// other-versions action and passed by reference to TryRunExclusive. Entries are never removed
    /// here.
    /// </summary>
    private static readonly Dictionary<String, MutableInt> handledRemoteConflicts = new();

    /// <summary>
    /// Used as the label of the other-versions link, not as an action id.
    /// </summary>
    private const string otherVersionsSectionId = "OtherVersions";

    private const string helpActionId = "help";
    private const string okActionId = "ok";
    private const string cancelActionId = "cancel";
    private const string chooseFileActionId = "choose-file";
    private const string otherVersionsActionId = "other-versions";

    private const string openLabel = "Open";
    private const string cancelLabel = "Cancel";
    private const string chooseAFileLabel = "Choose a file";
    private const string openFromEnvironmentLabel = "Open from Environment";

    private const string chooseAVersionToCompareLabel = "Choose a Version to Compare With";
    private const string selectTheModuleToCompareWithLabel = "Select the module to compare with";

    /// <summary>
    /// These minimums are enforced when the size is saved, so a dialog closed at width 600 is
    /// stored as 787.
    /// </summary>
    internal const int dialogMinWidth = 787;
    internal const int DefaultDialogHeight = 504;
    internal const int dialogMinSmallHeight = 424;

    /// <summary>
    /// Returns a non-null result whose Success stays false unless the modal dialog reports true.
    /// Cancellation is checked once, before the dialog is shown.
    /// </summary>
    [NotNull]
    public static DownloadDialogDisplayResult Display(
        [NotNull] ITopLevelPresenter topLevelPresenter,
        String id,
        ModuleInfo? eSpaceInfo,
        string targetPTA,
        bool fromMergeCommand,
        CancellationToken cancellationToken = default,
        int helpId = default)
    {
        // A null module info gives FromEnvironment. Given info with fromMergeCommand true gives
        // CompareAndMerge, and otherwise OtherVersion.
        var scenario = eSpaceInfo == null
            ? Scenario.FromEnvironment
            : fromMergeCommand
                ? Scenario.CompareAndMerge
                : Scenario.OtherVersion;

        var (dialog, dialogView, telerikDataGrid) = topLevelPresenter.CreateDialog<IDataGridView>(id, getSubTitle(scenario));

        dialogView.Type = DialogType.SearchDialog;
        telerikDataGrid.DesignMode = DataGridDesignMode.Normal;
        // The preferred height comes from the settings saved for the scenario, and the minimum
        // height comes from the matching constant.
        dialogView.ConfigureLayout(
            width: Settings.Instance.DownloadDialogWidth,
            height: getDialogPreferredHeight(scenario),
            minWidth: dialogMinWidth,
            minHeight: getDialogPreferredHeight(scenario, true));

        // Starting value only: tryLoadOrOpenESpace and openFromFile may overwrite it. It is copied
        // into the result only after a successful modal close.
        var eSpaceOpenedFromSource = scenario == Scenario.FromEnvironment ? ESpaceOpenedFromSource.FromEnvironment : ESpaceOpenedFromSource.ForComparison;

        var dialogResult = new DownloadDialogDisplayResult();

        // Reads the view's actual size at close time, so a user resize is saved. saveDialogSize
        // clamps it to the minimums.
        void OnDialogClose()
        {
            var height = dialog.View.Height;

            var width = dialog.View.Width;

            saveDialogSize(width, height, scenario);
        }

        using IDownloadPresenter downloadPresenter = PresenterFactory.Current.CreateDownloadPresenter(
            id,
            topLevelPresenter,
            telerikDataGrid,
            eSpaceInfo,
            targetPTA,
            scenario);

        ModuleInfo[] selectedEspaceVersionsInfo = Array.Empty<ModuleInfo>();
        ESpace? selectedEspace = null;
        dialogResult.SelectedESpacesInfo = selectedEspaceVersionsInfo;
        dialogResult.SelectedESpace = selectedEspace;

        // Closes with true only when a file module was loaded or at least one row is selected.
        dialogView.SetupDefaultKeyboardAction(() => { dialog.Close(selectedEspace != null || selectedEspaceVersionsInfo.Any()); }, true);

        // Copies the presenter's selection into the captured variable before the footer is
        // rebuilt, so the Open button's state follows the grid.
        downloadPresenter.SelectionChanged += refreshFooter;
        downloadPresenter.SelectionConfirmed += () => { dialog.Close(selectedEspace != null || selectedEspaceVersionsInfo.Any()); };
        downloadPresenter.ErrorOccurredWhileLoading += dialog.Close;

        dialog.Closed += OnDialogClose;
        dialogView.GetFooterActions += configureFooter;
        dialogView.FooterActionTriggered += footerActionTriggered;

        // All handlers are already attached here, so closing at this point still raises Closed and
        // saves the size.
        if (cancellationToken.IsCancellationRequested)
        {
            dialog.Close(false);
            return dialogResult;
        }

        // Builds the initial footer from the empty selection, so Open starts disabled.
        dialogView.RefreshFooter();

        if (dialog.DisplayModal(scenario == Scenario.FromEnvironment))
        {
            // Copies the final values of the captured variables, which may have changed after
            // initialization.
            dialogResult.Success = true;
            dialogResult.SelectedESpacesInfo = selectedEspaceVersionsInfo;
            dialogResult.SelectedESpace = selectedEspace;
            dialogResult.ESpaceOpenedFromSource = eSpaceOpenedFromSource;
        }

        return dialogResult;

        void confirmSelection()
        {
            dialog.Close(selectedEspace != null || selectedEspaceVersionsInfo.Any());
        }

        // Opens a nested dialog for the first selected row. Because the module info is not null
        // and fromMergeCommand is false, the nested dialog runs in the OtherVersion scenario. The
        // nested dialog gets no help id and no cancellation token.
        void tryLoadOrOpenESpace()
        {
            var selectedVersion = selectedEspaceVersionsInfo.First();

            var result = Display(
                topLevelPresenter,
                StringResources.LookupString(4575),
                selectedVersion,
                targetPTA,
                fromMergeCommand: false);

            // If nothing was picked in the nested dialog, the outer dialog stays open with its
            // selection unchanged.
            if (result.SelectedESpacesInfo == null || !result.SelectedESpacesInfo.Any())
            {
                return;
            }

            eSpaceOpenedFromSource = ESpaceOpenedFromSource.ForComparison;

            // The nested selection replaces the outer one before closing, so the caller receives
            // the versions picked in the nested dialog.
            selectedEspaceVersionsInfo = result.SelectedESpacesInfo;

            confirmSelection();
        }

        // An empty path leaves the dialog open. With an aggregator presenter, the module is loaded
        // here and kept in selectedEspace. Otherwise the load is handed off and selectedEspace is
        // not set.
        void openFromFile()
        {
            string? filePath = Runtime.Instance.ShowOpenFileDialog(topLevelPresenter, StringResources.LookupString(4585), Runtime.LastUsedFolder.Last_Used_ESpace_Folder, null, Runtime.FileDialogFilter.EspacesOnly);
            if (BridaNia.RuntimeCommon.StringUtils.IsEmpty(filePath)) return;

            if (topLevelPresenter is IAggregatorPresenter aggregatorPresenter)
            {
                selectedEspace =
                    aggregatorPresenter.LoadESpace(filePath, filePath, null, false, true, null, null, false, aggregatorPresenter.ActiveESpace, readOnlyMode: false);

                if (selectedEspace != null)
                {
                    selectedEspace.ESpaceOpenedFrom = ESpaceOpenedFromSource.FromFileSystem;
                }
            }
            else
            {
                // The returned task is discarded, not awaited, so the dialog closes while loading
                // continues.
                _ = ESpaceLoader.LoadAndOpenESpaceAsync(topLevelPresenter, filePath, filePath, false, true, null, null, "", false, true, false, null, false);
            }

            // Set even when the load returned null; in that case the close check passes false.
            // The selected rows are dropped, so only the file's module is returned.
            eSpaceOpenedFromSource = ESpaceOpenedFromSource.FromFileSystem;
            selectedEspaceVersionsInfo = Array.Empty<ModuleInfo>();

            confirmSelection();
        }

        void refreshFooter()
        {
            selectedEspaceVersionsInfo = downloadPresenter.SelectedESpacesInfo;
            dialogView.RefreshFooter();
        }

        DialogFooterAction[] configureFooter()
        {
            // The Open button is enabled only while a row is selected; the Choose a file link is
            // always enabled.
            var hasSelection = selectedEspaceVersionsInfo.Any();
            // The Help button is shown only when a non-zero helpId was passed.
            return getFooterActions(scenario, hasSelection, true, helpId != default).ToArray();
        }

        // Ids not listed here are ignored.
        void footerActionTriggered(String actionId)
        {
            switch (actionId)
            {
                case okActionId:
                    confirmSelection();
                    break;

                case cancelActionId:
                    dialog.Close(false);
                    break;

                case helpActionId:
                    PresenterExtensions.ShowHelpTopic(topLevelPresenter, helpId);
                    break;

                case otherVersionsActionId:
                    // Creates one counter per top-level presenter, which is reused on later clicks
                    // and by later dialogs.
                    if (!handledRemoteConflicts.TryGetValue(topLevelPresenter.Id, out var counter))
                    {
                        counter = new MutableInt(0);
                        handledRemoteConflicts[topLevelPresenter.Id] = counter;
                    }

                    // The counter's field is passed by reference, so TryRunExclusive reads and
                    // updates the shared stored value.
                    PresenterExtensions.TryRunExclusive(ref counter.Value, tryLoadOrOpenESpace, StringResources.LookupString(4133));
                    break;

                case chooseFileActionId:
                    openFromFile();
                    break;
            }
        }
    }

    /// <summary>
    /// OtherVersion uses its own smaller saved height with a minimum of 424. Every other scenario
    /// shares one saved height with a minimum of 504.
    /// </summary>
    [Pure]
    static int getDialogPreferredHeight(Scenario scenario, bool getMinHeight = false)
    {
        switch (scenario)
        {
            case Scenario.OtherVersion:
                return getMinHeight ? dialogMinSmallHeight : Settings.Instance.DownloadSmallerDialogHeight;

            case Scenario.CompareAndMerge:
                return getMinHeight ? DefaultDialogHeight : Settings.Instance.DownloadDialogHeight;

            default:
                return getMinHeight ? DefaultDialogHeight : Settings.Instance.DownloadDialogHeight;
        }
    }

    /// <summary>
    /// The width is shared by all scenarios, and the height is stored per scenario group. For
    /// example, closing an OtherVersion dialog at 700 by 400 stores width 787 and small height 424.
    /// </summary>
    static void saveDialogSize(int width, int height, Scenario scenario)
    {
        Settings.Instance.DownloadDialogWidth = Math.Max(width, dialogMinWidth);

        switch (scenario)
        {
            case Scenario.OtherVersion:
                Settings.Instance.DownloadSmallerDialogHeight = Math.Max(height, dialogMinSmallHeight);
                break;

            default:
                Settings.Instance.DownloadDialogHeight = Math.Max(height, DefaultDialogHeight);
                break;
        }
    }

    /// <summary>
    /// FromEnvironment falls to the default case and gets the Choose a file subtitle.
    /// </summary>
    static string getSubTitle(Scenario scenario)
    {
        return scenario switch
        {
            Scenario.OtherVersion => chooseAVersionToCompareLabel,
            Scenario.CompareAndMerge => selectTheModuleToCompareWithLabel,
            _ => chooseAFileLabel,
        };
    }

    /// <summary>
    /// Buttons are yielded in this order: the scenario link, Open, Cancel, then Help. OtherVersion
    /// gets no link. Help is the only start-aligned button.
    /// </summary>
    static IEnumerable<DialogFooterAction> getFooterActions(Scenario scenario, bool hasSelection, bool enableOpenButton, bool showHelp)
    {
        if (scenario == Scenario.CompareAndMerge)
        {
            yield return
                new DialogFooterAction
                {
                    id = otherVersionsActionId,
                    isEnabled = true,
                    label = otherVersionsSectionId,
                    actionType = DialogFooterActionType.LinkButton,
                    alignment = DialogFooterActionAlignment.End
                };
        }
        else if (scenario == Scenario.FromEnvironment)
        {
            // Its enabled state comes from enableOpenButton, not from the selection.
            yield return
                new DialogFooterAction
                {
                    id = chooseFileActionId,
                    isEnabled = enableOpenButton,
                    label = chooseAFileLabel,
                    actionType = DialogFooterActionType.LinkButton,
                    alignment = DialogFooterActionAlignment.End
                };
        }

        yield return
            new DialogFooterAction
            {
                id = okActionId,
                label = openLabel,
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.End,
                isEnabled = hasSelection
            };

        yield return
            new DialogFooterAction
            {
                id = cancelActionId,
                label = cancelLabel,
                actionType = DialogFooterActionType.Secondary,
                alignment = DialogFooterActionAlignment.End,
                isEnabled = true
            };

        if (showHelp)
        {
            // Help has no label set.
            yield return
                new DialogFooterAction
                {
                    id = helpActionId,
                    actionType = DialogFooterActionType.Help,
                    alignment = DialogFooterActionAlignment.Start,
                    isEnabled = true
                };
        }
    }
}
