/*
 * Opens a modal dialog that edits a schedule-typed property, offered only when the merge context
 * is none. It builds a dialog window with a schedule view and attaches the footer buttons. A
 * factory callback creates the schedule presenter under the dialog presenter, seeded with the
 * property's current string value. Footer clicks are routed by button id: Cancel and Clear close
 * the dialog, Clear first clearing the value, and Apply closes it only when the value presenter
 * reports a pending merge.
 */
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

#nullable enable

sealed class ScheduleEditorProvider : EditorPresenterBase<ScheduleEditorProvider> {

    /// <summary>
    /// These ids link the buttons built in GetFooterActions to the cases of the
    /// FooterActionTriggered switch, so both places must use the same values.
    /// </summary>
    private const string DIALOG_FOOTER_ACTIONS_HELP = "HelpButtonID";
    private const string DIALOG_FOOTER_ACTIONS_CLEAR = "ClearButtonID";
    private const string DIALOG_FOOTER_ACTIONS_APPLY = "ApplyButtonID";
    private const string DIALOG_FOOTER_ACTIONS_CANCEL = "CancelButtonID";
    private const string CLEAR = "Clear";
    private const string APPLY = "Apply";
    private const string DIALOG_TITLE = "Timer Schedule";

    public override EditorType EditorKind => EditorType.StandaloneModal;

    public override bool CanMerge(AbstractObject anObject, PropertyDescriptor? aPropertyDescriptor, MergeContext aContext) {
        if (aPropertyDescriptor != null && aPropertyDescriptor.PropertyType == PropertyType.Schedule) {
            return aContext.IsNone();
        }

        return false;
    }

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string aTitle, AbstractPresenter aPresenter, MergeContext aMergeContext, AbstractObject anObject, PropertyDescriptor aPropertyDescriptor, PresenterContext aPresenterContext, AbstractObject? aOptionalRecord = null) {
        // For an object shown as "Timer1" and a property shown as "Schedule", the title reads
        // "Timer1 ▸ Schedule".
        var aDisplayTitle = anObject.DisplayName + " \u25B8 " + aPropertyDescriptor.GetDisplayName(anObject);
        // A null property value becomes an empty string, so the schedule presenter always receives
        // a string.
        var aCurrentValue = (string)aPropertyDescriptor.GetValue(anObject) ?? string.Empty;
        var aDescription = DIALOG_TITLE;
        var lAggregator = aPresenter.Aggregator;

        var (viewWindow, viewDialog, viewSchedule) = ViewImplementationProvider.Instance.CreateDialogWindowView<IScheduleEditorView>(lAggregator.View, aDisplayTitle);

        viewDialog.Type = DialogType.EDITOR;
        viewDialog.GetFooterActions += GetFooterActions;

        // The callback receives the dialog presenter, so the schedule presenter is created as its
        // child; the pair returned holds the dialog presenter and the value presenter.
        var (lDialogPresenter, lcValuePresenter) = PresenterFactory.Current.CreateDialogEditorWindow<IEditorPresenterExtras>(aDescription, lAggregator, viewWindow, (lPresenter) => PresenterFactory.Current.CreateScheduleEditorPresenter(aDescription, lPresenter, anObject, aPropertyDescriptor, aCurrentValue, aDisplayTitle, viewSchedule));

        viewDialog.FooterActionTriggered += (id) => {
            switch (id) {
                case DIALOG_FOOTER_ACTIONS_CANCEL: lDialogPresenter.Close(); break;
                case DIALOG_FOOTER_ACTIONS_HELP:
                    HelpCommands.ShowHelpTopic(lAggregator, 13002, "TimerScheduleEditor");
                    break;
                case DIALOG_FOOTER_ACTIONS_CLEAR:
                    // Clear resets the value through the presenter before the dialog closes.
                    lcValuePresenter.Clear();
                    lDialogPresenter.Close();
                    break;
                case DIALOG_FOOTER_ACTIONS_APPLY:
                    // If HasPendingMerge is false, Apply leaves the dialog open.
                    if (lcValuePresenter.HasPendingMerge()) {
                        lDialogPresenter.Close();
                    }
                    break;
            }
        };

        // The dialog presenter is exposed as the editor presenter, paired with the schedule view
        // rather than the window.
        return new Pair<AbstractEditorPresenter, IEditorView>(lDialogPresenter.AsEditorPresenter(), (IEditorView)viewSchedule);
    }

    private DialogFooterAction[] GetFooterActions() {

        // Help sits at the front, and Clear, Apply and Cancel sit at the back, all enabled.
        return new[] { new DialogFooterAction()
            { id = DIALOG_FOOTER_ACTIONS_HELP, actionType = DialogFooterActionType.Help, alignment = DialogFooterActionAlignment.FRONT, isEnabled = true },
            new DialogFooterAction() { id = DIALOG_FOOTER_ACTIONS_CLEAR, label = CLEAR, actionType = DialogFooterActionType.Secondary, alignment = DialogFooterActionAlignment.BACK, isEnabled = true },
            new DialogFooterAction() { id = DIALOG_FOOTER_ACTIONS_APPLY, label = APPLY, actionType = DialogFooterActionType.APPLY, alignment = DialogFooterActionAlignment.BACK, isEnabled = true },
            new DialogFooterAction() { id = DIALOG_FOOTER_ACTIONS_CANCEL, label = "Cancel", actionType = DialogFooterActionType.Cancel, alignment = DialogFooterActionAlignment.BACK, isEnabled = true } };
    }

}
