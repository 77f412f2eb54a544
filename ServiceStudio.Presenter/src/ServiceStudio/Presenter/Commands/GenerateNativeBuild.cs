/*
 * Defines the "Generate Mobile App" menu command. It switches the owner window to its server tab
 * and opens the owning application there with the native tab. It applies only to mobile eSpaces
 * whose publish info supplies an owner application name.
 */
using ServiceStudio.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;
using static ServiceStudio.Presenter.InteractionType;

namespace ServiceStudio.Presenter.Commands {
    [Command (InteractionType.Menu, "_Generate Mobile App...", "ServiceStudio.Presenter/Images/GenerateMobileApp.ico")]
    public sealed class GenerateNativeBuild : AutoRegistryCommand<GenerateNativeBuild, IAggregatorPresenter> {
        protected override bool InnerAppliesTo(IAggregatorPresenter target) {
            // A null OwnerESpace makes the command inapplicable before the base check runs.
            if (target.OwnerESpace != null) {
                return base.InnerAppliesTo(target)
                       && target.OwnerESpace.IsMobileEspace
                       && ((IBaseTopLevelPresenterWithPublishSupport) target).PublishInfoProvider.OwnerApplicationName != null;
            }
            return false;
        }

        protected override CommandResult InnerExecute(IAggregatorPresenter target) {
            var ownerAggregatorWindow = target.GetOwnerAggregatorWindow();
            var serverPagePresenter = ownerAggregatorWindow.ServerPagePresenter;
            // The server tab is shown first, then its presenter is pointed at the application by
            // name.
            ownerAggregatorWindow.ShowServerTab();
            var appName =((IBaseTopLevelPresenterWithPublishSupport)target).PublishInfoProvider.OwnerApplicationName;
            serverPagePresenter.ShowMobileApplicationWithNativeTab(null, appName);
            // Returns null, so no selection or dialog result follows.
            return null;
        }
    }
}
