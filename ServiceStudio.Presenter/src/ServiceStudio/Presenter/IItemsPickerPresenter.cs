/*
 * Picker presenter exposing the selected IPickerElement items, with events for selection changes
 * and confirmation.
 */
namespace ServiceStudio.Presenter
{
    public interface IItemsPickerPresenter : IBasePresenter
    {
        IEnumerable<IPickerElement> SelectedItems { get; }
        event System.Action SelectionChanged;
        event System.Action SelectionConfirmed;
    }
}
