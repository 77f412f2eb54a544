/*
 * Carries a data set table's columns, preview rows, sources, filters, sorts and joins as settable
 * properties; in this struct an unset array property is null rather than empty, and an unset count
 * or flag is zero or false.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// The table of a data set: its attributes, rows, sources, filters, sorts and joins.
    /// </summary>
    public struct DSDataTable
    {
        public string key { get; set; }
        public long generation { get; set; }
        public DSDataTableAttribute[] attributes { get; set; }
        public DSDataTableAttribute[] groupedAttributes { get; set; }
        public bool hasGroupedAttributes { get; set; }
        public DSGroupRow[] rows { get; set; }
        public DSGroupRow[] addedRows { get; set; }
        /// <summary>
        /// Each DSGroupRow has its own property of this name, so the table-level value and the
        /// per-group values are set independently.
        /// </summary>
        public bool hasMoreRowsThanPreview { get; set; }
        public DSPreviewMessage previewMessage { get; set; }
        public DSDataSource[] dataSources { get; set; }
        public DSFilter[] filters { get; set; }
        public DSSort[] sorts { get; set; }
        public DSJoin[] joins { get; set; }
        public bool isViewEntityData { get; set; }
        public int trailingHiddenAttributeCount { get; set; }
        public string error { get; set; }
        public ViewErrorState errorState { get; set; }
        public bool expanded { get; set; }
    }
}
