namespace ServiceStudio.View
{
    /// <summary>
    /// The footer of a data grid: buttons, message, progress and input.
    /// </summary>
    public struct DataGridFooter
    {
        public DataGridFooterButton[] buttons { get; set; }
        public DataGridFooterMessage message { get; set; }
        public DataGridFooterProgressIndicator progress { get; set; }
        public DataGridFooterInput input { get; set; }
    }
}
