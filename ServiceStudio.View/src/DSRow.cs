namespace ServiceStudio.View
{
    /// <summary>
    /// A row of a data set preview.
    /// </summary>
    public struct DSRow
    {
        public string key { get; set; }
        public DSCellData[] data { get; set; }
        public DSRowPendingChangeState state { get; set; }
        public bool hasError { get; set; }
        public string errorMessage { get; set; }
        public DSAllowedInteractionGroup[] allowedInteractionGroups { get; set; }
    }
}
