/*
 * Holds a data set's preview, with the same row, attribute, grouped-attribute and preview-message
 * properties that DSDataTable carries, plus a cell-error flag and the pending-change and tenant
 * fields DSDataset also has.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// The preview of a data set's rows.
    /// </summary>
    public struct DSPreviewData
    {
        public bool hasCellErrors { get; set; }
        public bool hasGroupedAttributes { get; set; }
        public bool hasMoreRowsThanPreview { get; set; }
        public bool hasPendingChanges { get; set; }
        public string tenantWithNoRecordsToShow { get; set; }
        public DSDataTableAttribute[] attributes { get; set; }
        public DSDataTableAttribute[] groupedAttributes { get; set; }
        public DSGroupRow[] rows { get; set; }
        public DSGroupRow[] addedRows { get; set; }
        public DSPreviewMessage previewMessage { get; set; }
    }
}
