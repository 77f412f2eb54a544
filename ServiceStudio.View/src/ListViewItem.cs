/*
 * Carries one row of a list view: the text and icon it shows, its decoration and group, and the
 * interactions offered on it.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// An item of a list view.
    /// </summary>
    public struct ListViewItem
    {
        public string id { get; set; }
        public string name { get; set; }
        public string detail { get; set; }
        public ViewIcon icon { get; set; }
        public ListItemDecoration decoration { get; set; }
        public string group { get; set; }
        public ViewInteractionItem[] interactionItems { get; set; }
        /// <summary>
        /// Each flag stands alone; a default-constructed row has all of them false.
        /// </summary>
        public bool isDraggable { get; set; }
        public bool isEmphasized { get; set; }
        public bool isReadOnly { get; set; }
        public string tooltip { get; set; }
    }
}
