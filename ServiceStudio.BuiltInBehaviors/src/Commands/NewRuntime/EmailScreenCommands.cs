/*
 * Adds a command to the eSpace tree context menu of an EmailScreen. It builds a send-email server
 * action from the screen with EmailScreen.CreateSendEmailServerAction and returns it through
 * CommandResult.OpenNew, shown with the server action icon.
 */
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.NewRuntime
{
    public static class EmailScreenCommands
    {
        [Command(InteractionType.ESpaceTreeContextMenu, "Send Email and Fill With Data")]
        public sealed class CreateSendEmailServerAction : AutoRegistryCommand<CreateSendEmailServerAction, EmailScreen>
        {
            protected override CommandResult InnerExecute(EmailScreen target)
            {
                return CommandResult.OpenNew(EmailScreen.CreateSendEmailServerAction(target));
            }

            protected override Icon GetIcon(EmailScreen target, ServiceStudio.Presenter.IPresenter targetPresenter)
            {
                return "ServiceStudio.Framework/Images/ServerActionIcon.ico".ToIcon();
            }
        }
    }
}
