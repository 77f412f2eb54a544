/*
 * Text-selection target that also reports read-only mode and selection start, and has a settable
 * selected text.
 */
namespace ServiceStudio.Framework.Commands {
    using ServiceStudio.Commands;

    public interface IManualTextSelectionCommandTarget : ITextSelectionCommandTarget
    {
        bool ReadOnlyMode { get; }
        int SelectionStart { get; }
        string SelectedText { get; set; } 
    }
}
