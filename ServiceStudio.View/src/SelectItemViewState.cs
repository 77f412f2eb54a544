/*
 * Describes a single-choice item picker: its input size, each item's name and key, how many items
 * show at once and the selected item, plus a dialog description.
 */
namespace ServiceStudio.View
{
    public struct Item
    {
        public string name { get; set; }
        public string key { get; set; }
    }

    public struct SelectItemViewState
    {
        public InputSize inputSize { get; set; }
        public Item[] itemsList { get; set; }
        public double maxVisibleItems { get; set; }
        /// <summary>
        /// Being a struct, an unset selection is an Item with null name and key, never a null
        /// reference.
        /// </summary>
        public Item selectedItem { get; set; }
    }

    public struct SelectItemDialogState
    {
        public string description { get; set; }
    }
}
