/*
 * Module-menu toggle that flips the ShowHiddenProperties user setting. The menu label and
 * checkmark are both read from that setting when the item is shown, and running the command
 * refreshes the current property views.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Presenter.Commands.SupportMode {
    [Command(InteractionType.ModuleMenu, IsReadOnly = true)]
    public sealed class ToggleShowHiddenPropertiesCommand : SupportModeCommandEspace<ToggleShowHiddenPropertiesCommand, IAggregatorPresenter> {

        const string Hide = "Hide";
        const string Show = "Show";
        const string HiddenProperties = "hidden properties";

        protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType) {
            interactionItem.IsChecked = Settings.Instance.ShowHiddenProperties;
        }

        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter) {
            // Names the action a click will take: with the setting on it reads "Hide hidden
            // properties", otherwise "Show hidden properties".
            return (Settings.Instance.ShowHiddenProperties ? Hide : Show) + " " + HiddenProperties;
        }

        protected override CommandResult InnerExecute(IAggregatorPresenter target)
        {
            Settings.Instance.ShowHiddenProperties = !Settings.Instance.ShowHiddenProperties;
            // Refreshes each selected object's view so the change shows at once; when there is no
            // properties presenter, the refresh is skipped.
            target.PropertiesPresenter?.SelectedObjects.Apply(pds => pds.ForceViewRefresh());
            return null;
        }
    }
}
