/*
 * Runs the blocking license-agreement dialog and reports whether the current EULA version has been
 * accepted. Agree records acceptance and closes the dialog. Disagree, or any attempt to close
 * while the EULA is still unaccepted, asks whether to quit and exits the application on Ok.
 * Disagree is enabled only once the presenter reports the license as read, and the footer is
 * refreshed on each change.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using System.ComponentModel;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.Presenter.Eula {
    public class EulaProvider {
        private const string AgreeId = "AgreeId";
        private const string DisagreeId = "DisagreeId";
        private const string AgreeCaption = "I agree";
        private const string DisagreeCaption = "I disagree";
        private const string EULA = "End User License Agreement";
        public static bool ShowEula(ITopLevelPresenter topLevelPresenter) {
            (IDialogPresenter eulaDialog, IDialogView eulaDialogView, IEulaView view) = topLevelPresenter.CreateDialog<IEulaView>(EULA, EULA);
            IEulaPresenter eulaPresenter = PresenterFactory.Current.CreateEulaPresenter(view);
            eulaPresenter.IsEulaReadChanged += () => eulaDialogView.RefreshFooter();
            eulaDialogView.GetFooterActions += () => GetFooterActions(eulaPresenter.IsEulaRead);
            eulaDialogView.FooterActionTriggered += (footerActionID) => OnFooterActionTriggered(topLevelPresenter, eulaDialog, footerActionID);
            // Setting Cancel blocks the close while acceptance is still pending and the user did
            // not confirm the exit.
            eulaDialog.Closing += (ClosingEventArgs eventArgs) => eventArgs.Cancel = CheckDisagreeOnSave(topLevelPresenter);
            _ = eulaDialog.DisplayModal(true, null);
            // Read after the dialog ends, so this is true only if acceptance of the current
            // version was recorded, now or before.
            return !EulaVersionManager.Instance.IsEulaNew;
        }

        private static bool CheckDisagreeOnSave(ITopLevelPresenter topLevelPresenter) {
            return EulaVersionManager.Instance.IsEulaNew && !Disagree(topLevelPresenter);
        }

        private static bool Disagree(ITopLevelPresenter topLevelPresenter) {
            var result = Runtime.Instance.ShowMessage(topLevelPresenter, (MessageId)PresenterMessageId.Eula_CloseServiceStudio);
            if (result == ShowMessageResult.Ok) {
                RuntimeImplementation.Instance.Exit(true, true);
                return true;
            }
            return false;
        }


        private static void OnFooterActionTriggered(ITopLevelPresenter topLevelPresenter, IDialogPresenter eulaDialog, string footerActionID) {
            switch (footerActionID) {
                case DisagreeId:
                    // Returns without closing, so declining the exit prompt leaves the dialog
                    // open.
                    Disagree(topLevelPresenter);
                    return;
                case AgreeId:
                    // Acceptance must be stored before Close, because the Closing handler checks
                    // IsEulaNew and would otherwise prompt to quit.
                    EulaVersionManager.Instance.Accept();
                    break;
                default:
                    // Only the two footer IDs built in GetFooterActions are expected.
                    throw new InvalidOperationException();
            }
            eulaDialog.Close();
        }

        private static DialogFooterAction[] GetFooterActions(bool isEulaRead) {
            return [new DialogFooterAction()
            {
                id = DisagreeId,
                label = DisagreeCaption,
                actionType = DialogFooterActionType.Alternative,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = isEulaRead,
            },
            new DialogFooterAction()
            {
                id = AgreeId,
                label = AgreeCaption,
                actionType = DialogFooterActionType.Primary,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true,
            }];
        }
    }
}
