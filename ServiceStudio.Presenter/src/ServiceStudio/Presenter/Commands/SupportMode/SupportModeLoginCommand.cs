/*
 * Support-menu command, offered only while the user is not logged in, that turns off the
 * authorization-code feature toggle for the time being when it is on, so the next login asks for
 * username and password.
 */
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Presenter.Login;

namespace ServiceStudio.Presenter.Commands.SupportMode
{
    [Command(InteractionType.SupportMenu, DisplayName = "Login With Username", IsReadOnly = true)]
    public sealed class SupportModeLoginCommand : SupportModeCommand<SupportModeLoginCommand, ITopLevelPresenter>
    {
        protected override CommandResult InnerExecute(ITopLevelPresenter target)
        {
            var loginTokenEnabledInAdvancedSettings = FeaturesProvider.GetValue<bool>(FeatureToggleConstants.EnableAuthorizationCode);

            if (loginTokenEnabledInAdvancedSettings)
                // login token was enabled in advanced settings - assume the user wants to use email+pwd login for support purposes
                FeaturesProvider.TemporarilyChangeValue(FeatureToggleConstants.EnableAuthorizationCode, false);

            // No result object is built; the temporary toggle change is the command's only effect.
            return null;
        }

        protected override bool InnerAppliesTo(ITopLevelPresenter target, IPresenter targetPresenter)
        {
            // A null target or provider also counts as not logged in, because null is not equal to
            // true.
            return target?.ServerCommunicationsProvider?.IsLoggedIn != true;
        }
    }
}
