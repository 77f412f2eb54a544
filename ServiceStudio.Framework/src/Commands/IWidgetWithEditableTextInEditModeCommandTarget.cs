/*
 * Recordable text-selection command target for a widget being edited, giving its editable-text
 * widget and the matching widget command target.
 */
namespace ServiceStudio.Commands
{
    using ServiceStudio.Framework.Commands;
    using ServiceStudio.Model.Interfaces;

    public interface IWidgetWithEditableTextInEditModeCommandTarget : IManualTextSelectionCommandTarget, ICommandTarget, ServiceStudio.Framework.Recorder.IRecordable
    {
        IWidgetWithEditableText WidgetWithEditableText { get; }
        IWidgetCommandTarget WidgetCommandTarget { get; }
    }
}
