/*
 * Context-menu command that merges the text of several selected objects: it is offered only when
 * the selection reports that it can merge text, and on execution it selects the single object that
 * MergeText returns.
 */
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    [Command(InteractionType.ContextMenu, "Merge", "ServiceStudio.Framework/Images/Text.ico")]
    public sealed class MergeText : AutoRegistryCommand<MergeText, MultipleSelectionCommandTarget>
    {
        protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
        {
            return target.Objects.CanMergeText(true);
        }

        protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
        {
            return CommandResult.Select(target.Objects.MergeText().AsAbstractObject);
        }
    }
}
