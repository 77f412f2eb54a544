/*
 * Context-menu fix, bound to the delete shortcuts, for query records flagged by the
 * required-property-with-previous-value message. It deletes the record and then moves the
 * selection to the record's parent and collection.
 */
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Verify;

namespace ServiceStudio.Commands.VerifyMessages
{
    [Command(InteractionType.ContextMenu, Icon = "ServiceStudio.Common/Images/Delete.ico")]
    public sealed class DeleteQueryRecordWithoutRecord : VerifyMessageCommand<DeleteQueryRecordWithoutRecord, AbstractQueryRecord>
    {
        public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
        {
            return mappings.DeleteShortcutKey;
        }

        public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetAlternativeShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKeysMappings mappings)
        {
            return mappings.DeleteAlternativeShortcutKey;
        }

        protected override VerifyMessageId VerifyMessageId
        {
            get
            {
                return VerifyMessageId.RequiredPropertyValue_PropertyIn_WithPrevious;
            }
        }

        protected override CommandResult InnerExecute(AbstractQueryRecord queryRecord)
        {
            queryRecord.Delete();
            // The selection targets the parent and the collection metadata under the 'Entities /
            // Structures' heading, since the record itself is gone.
            return CommandResult.Select(queryRecord.GetParent(), queryRecord.CollectionMetadata, "Entities / Structures");
        }

        protected override string GetDisplayName(AbstractQueryRecord obj)
        {
            // The label is 'Delete ' followed by the display name the record's kind gives it.
            return "Delete " + obj.AbstractObjectKind.GetDisplayName(obj);
        }
    }
}
