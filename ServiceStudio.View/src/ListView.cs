/*
 * List view callbacks: the view pulls items and loading information and reports drag end, item
 * double-clicks and item interaction clicks, identifying items by string key.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void ListViewDragEndEventHandler();

    public delegate ListViewItem[] ListViewGetItemsEventHandler();

    public delegate LoadingInformation ListViewGetLoadingInformationEventHandler();

    public delegate void ListViewItemDoubleClickedEventHandler(string itemKey);

    public delegate void ListViewItemInteractionItemClickedEventHandler(string itemKey, double interactionItemId);
}
