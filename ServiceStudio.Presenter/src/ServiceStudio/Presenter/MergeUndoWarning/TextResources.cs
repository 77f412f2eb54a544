/*
 * English text constants for the merge-undo confirmation dialog's title and its buttons.
 */
namespace ServiceStudio.Presenter.MergeUndoWarning
{
    public class TextResources
    {
        public const string ConfirmUndoMerge = "Confirm undo merge";
        public const string UndoMerge = "Undo merge";
        public const string Cancel = "Cancel";
    }
}
