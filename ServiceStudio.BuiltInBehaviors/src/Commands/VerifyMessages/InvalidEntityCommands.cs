/*
 * Fix for the InvalidEntity_OnlyAuto message. It creates a new EntityAttribute on the entity the
 * message points to, passing null as the second constructor argument, and returns it through
 * CommandResult.SelectNew.
 */
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    public static class InvalidEntityCommands
    {
        [Command(InteractionType.VerifyMessageContextMenu, DisplayName = "Create new Entity Attribute")]
        public sealed class AddAnotherEntityAttribute : VerifyMessageCommand<AddAnotherEntityAttribute, Entity>
        {
            protected override VerifyMessageId VerifyMessageId { get { return VerifyMessageId.InvalidEntity_OnlyAuto; } }

            protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
            {
                return CommandResult.SelectNew(new EntityAttribute(GetObject(target), null));
            }
        }
    }
}
