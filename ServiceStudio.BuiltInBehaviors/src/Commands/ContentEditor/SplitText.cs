/*
 * Context-menu command that splits a text widget being edited at its selected text. It applies
 * only when the widget is an ITextWidget and the selection is non-empty and differs from the
 * widget's whole text. The split itself is delegated to the target, and afterwards the edited
 * widget is selected.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Presenter;

namespace ServiceStudio.Commands.ContentEditor
{
    [Command(InteractionType.ContextMenu, "Split", "ServiceStudio.Framework/Images/Text.ico")]
    public sealed class SplitText : AutoRegistryCommand<SplitText, IWidgetWithEditableTextInEditModeCommandTarget>
    {
        protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
        {
            return target.WidgetWithEditableText is ServiceStudio.Model.Interfaces.ITextWidget &&
                   !StringUtils.IsEmpty(target.SelectedText) &&
                   target.SelectedText != target.WidgetWithEditableText.Text;
        }

        protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
        {
            target.Split();
            return CommandResult.Select(target.WidgetWithEditableText.AsAbstractObject);
        }
    }
}
