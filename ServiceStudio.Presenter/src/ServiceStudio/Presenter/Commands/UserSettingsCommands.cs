/*
 * Two user-settings commands. Show Grid flips a global setting and shows its current value as the
 * menu item's check mark. It is offered only when a flow editor is the presenter or the
 * aggregator's selected editor. Preferences opens the preferences dialog on Windows only and
 * passes it a sandbox flag taken from the server communications provider.
 */
using System.Runtime.InteropServices;
using ServiceStudio.Commands;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.Commands {

    public static class UserSettingsCommands {

        /// <summary>
        /// Prefers the presenter itself and otherwise falls back to the editor currently selected
        /// in the aggregator's multiple-editor presenter. Returns null when neither is a T.
        /// </summary>
        static T GetTextArtefactEditor<T>(IPresenter targetPresenter) where T : class {
            var editor = targetPresenter as T;

            if (editor != null)
                return editor;

            return targetPresenter.Aggregator().MultipleEditorsPresenter.SelectedEditor as T;
        }

        #region ToggleShowGrid

        [Command(InteractionType.ViewMenu, "Show _Grid", IsReadOnly = true)]
        public class ToggleShowGrid : AutoRegistryCommand<ToggleShowGrid, IAggregatorPresenter> {
            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter) {
                return GetTextArtefactEditor<IFlowEditorPresenter>(targetPresenter)!=null;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target) {
                // The command only flips the setting; the check mark follows it through
                // CustomizeInteractionItem.
                Settings.Instance.ShowGrid = !Settings.Instance.ShowGrid;
                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType) {
                // Sets the check mark from the current setting each time the item is customized.
                interactionItem.IsChecked = Settings.Instance.ShowGrid;
            }
        }
        #endregion

        #region EditPreferences

        [Command(InteractionType.EditMenu, "Preferenc_es...", IsReadOnly = true)]
        public class EditPreferences : AutoRegistryCommand<EditPreferences, ITopLevelPresenter> {
            protected override bool InnerAppliesTo(ITopLevelPresenter target) {
                return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
            }

            protected override CommandResult InnerExecute(ITopLevelPresenter target) {
                var serverCommunicationsProvider = target.ServerCommunicationsProvider;
                // A missing provider counts as not sandboxed.
                var isSandboxMode = serverCommunicationsProvider != null && serverCommunicationsProvider.IsSandboxMode;

                PreferencesDialogProvider.ShowPreferencesDialog(isSandboxMode);
                
                return null;
            }

        }
        #endregion
    }

}
