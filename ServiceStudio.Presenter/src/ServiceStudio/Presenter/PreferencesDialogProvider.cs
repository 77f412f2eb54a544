/*
 * Opens the preferences dialog, or brings an already open one forward, and rolls back unconfirmed
 * edits when it closes.
 */
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public static class PreferencesDialogProvider
    {
        private const string PreferencesDialogTitle = "Preferences";
        private const string DialogId = "PreferencesDialogId";

        public static void ShowPreferencesDialog(bool isPersonalEdition)
        {
            // A dialog already open under this id is brought forward instead of opening a second
            // one.
            if (ViewImplementationProvider.Instance.TryActivateDialog(DialogId))
            {
                return;
            }

            var (preferencesDialogPresenter, preferencesDialogView, preferencesView) = StandaloneDialogProvider.CreateDialog<IPreferencesView>(DialogId, PreferencesDialogTitle);

            preferencesDialogView.Type = DialogType.Preferences;
            
            var preferencesPresenter = new PreferencesPresenter(PreferencesDialogTitle, preferencesView, isPersonalEdition);

            // Shared by both handlers, it stays false unless Confirmed reports true before the
            // close.
            bool isChangesConfirmed = false;
            // A false confirmation still closes the dialog, so the Closed handler then rolls the
            // changes back.
            preferencesPresenter.Confirmed += isConfirmed =>
            {
                isChangesConfirmed = isConfirmed;
                preferencesDialogPresenter.Close();
            };
            preferencesDialogPresenter.Closed += () =>
            {
                if (!isChangesConfirmed)
                {
                    preferencesPresenter.RollbackChanges();
                }
            };

            // The handlers are attached before the view loads and the dialog is displayed.
            preferencesView.Load();
            preferencesDialogPresenter.Display();
        }
    }
}
