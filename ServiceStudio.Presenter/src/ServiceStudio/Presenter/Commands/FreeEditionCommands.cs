/*
 * Defines the "Invite your teammate" menu command, which opens the free-edition invite-team
 * dialog. The command applies only when both invite feature flags are on and the invite service
 * reports the target as free edition.
 */
using ServiceStudio.Commands;
using ServiceStudio.View;
using static ServiceStudio.Presenter.InteractionType;
using static ServiceStudio.View.FreeEditionScenario;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter.Commands {
    public static class FreeEditionCommands {
        [Command (InteractionType.Menu, "Invite your teammate")]
        public sealed class InviteTeammates : ServerCommand<InviteTeammates, IAggregatorPresenter> {
            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // If either flag is off, the command does not apply and the invite service is
                // never consulted.
                if(FeaturesProvider.Values.J2C_InviteFromServiceStudio && FeaturesProvider.Values.J2C_FreeEditionDialog)
                {
                    return TeamMemberInviteService.Instance.IsFreeEdition(target);
                }

                return false;
            }
            protected override CommandResult InnerExecute(IAggregatorPresenter target) {
                // The dialog call is passed as a delegate, so it runs only when the command result
                // is processed.
                return CommandResult.DisplayDialog(() => FreeEditionDialogProvider.ShowDialog(target, InviteTeam));
            }
        }
    }
}
