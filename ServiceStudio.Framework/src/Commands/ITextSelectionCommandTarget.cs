/*
 * An object command target that supports copying, pasting and cutting its text.
 */
namespace ServiceStudio.Commands {
    using ServiceStudio.Framework.Commands;

    public interface ITextSelectionCommandTarget : IObjectCommandTarget
    {
        void CopyText();
        void PasteText();
        void CutText();
    }
}
