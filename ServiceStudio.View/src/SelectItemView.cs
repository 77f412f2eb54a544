/*
 * Item selector callbacks: the view pulls the description, input size, items, selected item and a
 * maximum visible item count, signals that the item list is requested, and reports the newly
 * selected item.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate string SelectItemDialogViewGetDescriptionEventHandler();

    public delegate InputSize SelectItemViewGetInputSizeEventHandler();

    public delegate Item[] SelectItemViewGetItemsListEventHandler();

    public delegate double SelectItemViewGetMaxVisibleItemsEventHandler();

    public delegate Item SelectItemViewGetSelectedItemEventHandler();

    public delegate void SelectItemViewItemsListRequestedEventHandler();

    public delegate void SelectItemViewSelectedItemChangedEventHandler(Item selectedItem);
}
