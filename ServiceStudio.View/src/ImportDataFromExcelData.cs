/*
 * Describes the outcome of bootstrapping data from Excel: a message, whether it is an error, more
 * information, and a two-column table with a header row and one row per attribute.
 */
namespace ServiceStudio.View
{
    public struct BootstrapTable
    {
        public BootstrapTableRow headerRow { get; set; }
        public BootstrapTableRow[] attributeRows { get; set; }
    }

    public struct BootstrapTableRow
    {
        public string firstColumn { get; set; }
        public string secondColumn { get; set; }
        public string tooltip { get; set; }
        /// <summary>
        /// Marks a row as a warning case; tooltip carries per-row text.
        /// </summary>
        public bool isWarningCase { get; set; }
    }

    public struct BootstrapDataFromExcelInfo
    {
        public string message { get; set; }
        public bool isErrorMessage { get; set; }
        public string moreInformation { get; set; }
        public BootstrapTable bootstrapTable { get; set; }
    }
}
