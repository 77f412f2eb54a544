/*
 * Adds a module menu entry that runs the module in the personal area. It reuses the availability
 * check from the context menu Run command, then also requires versioning or sharing on the target.
 * When sharing is enabled and the user is logged in, the label names the actual area. Otherwise it
 * keeps a fixed label, and it always shows the play icon.
 */
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter.Commands
{
    [Command(InteractionType.ModuleMenu)]
    public sealed class RunFromModuleMenu : Run<RunFromModuleMenu>
    {
        protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            // All three conditions must hold, and they are evaluated left to right. A failing base
            // test or space check returns false before the versioning and sharing test runs.
            if (base.InnerAppliesTo(target, targetPresenter)
                && Run.IsRunAvailableInSpace(target.OwnerESpace, target))
            {
                return target.Concrete().IsPTAVersioningOrSharingEnabled();
            }

            return false;
        }

        protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            var astroCoreService = targetPresenter.Aggregator();

            if (astroCoreService.IsPTASharingEnabled() && astroCoreService.ServerCommunicationsProvider.IsLoggedIn)
            {
                // The configured personal area name is preferred. When it is null, the login user
                // name is formatted as the area name instead, so the label still names the user's
                // own area.
                return "Run in " + PublishCommand<Publish, IAggregatorPresenter>.GetPublishAreaDisplayName(
                           astroCoreService.PublishInfoProvider.PersonalArea ??
                           astroCoreService.ServerCommunicationsProvider.LoginInfo.UserName);
            }

            return "Run in Personal Area";
        }

        protected override Icon GetIcon(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            return AstroIcons.Play.ToIcon();
        }
    }
}
