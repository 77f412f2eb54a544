/*
 * Plain value type with no logic describing a grid header; because a struct starts zeroed, unset
 * strings stay null and unset flags stay false.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// The header of a data grid.
    /// </summary>
    public struct DataGridViewHeaderConfiguration
    {
        public string title { get; set; }
        public DataGridHeaderTitleType titleType { get; set; }
        public ViewIcon icon { get; set; }
        public bool isFilterEnabled { get; set; }
        public bool autoFocusOnFilter { get; set; }
        public string filterInputPlaceholder { get; set; }
        public bool hasGiveUsFeedback { get; set; }
    }
}
