using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Single-item picker whose items are requested on demand.
    /// </summary>
    public interface ISelectItemPresenter : IBasePresenter
    {
        event System.Action ItemsListRequested;
        
        event System.Action<Item> SelectedItemChanged;
        
        /// <summary>
        /// Replaces the list and sets the selected item.
        /// </summary>
        void SetItems(IEnumerable<Item> listEntries, Item item);
        
        Item SelectedItem { get; set; }

        ISelectItemView View { get; }
    }
}
