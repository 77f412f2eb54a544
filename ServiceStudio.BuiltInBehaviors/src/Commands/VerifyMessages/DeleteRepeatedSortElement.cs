/*
 * Context-menu fix for invalid-aggregate messages that deletes the sort element the message points
 * to. It is offered under the delete shortcut keys.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Common/Images/Delete.ico")]
    public sealed class DeleteRepeatedSortElement : VerifyMessageCommand<DeleteRepeatedSortElement, AttributeSort>
    {
        public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.DeleteShortcutKey;
        }

        public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
        {
            return mappings.DeleteAlternativeShortcutKey;
        }

        protected override VerifyMessageId VerifyMessageId { get { return VerifyMessageId.InvalidAggregateError; } }

        protected override string GetDisplayName(AttributeSort obj)
        {
            return "Delete " + obj.AbstractObjectKind.GetDisplayName(obj);
        }

        /// <summary>
        /// Works from the message itself: GetObject resolves the flagged sort element, which is
        /// deleted. Null is returned, so no selection is requested.
        /// </summary>
        protected override CommandResult InnerExecute(VerifyMessage target, IPresenter targetPresenter)
        {
            GetObject(target).Delete();
            return null;
        }
    }
}
