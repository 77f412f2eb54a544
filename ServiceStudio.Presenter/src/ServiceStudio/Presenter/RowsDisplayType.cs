namespace ServiceStudio.Presenter
{
    /// <summary>
    /// distinct display types for an element inside a list
    /// </summary>
    public enum RowsDisplayType
    {
        /// <summary>
        /// Zero value, so an unset display type uses the normal row style.
        /// </summary>
        Default,
        /// <summary>
        /// uses the large style to display an element inside a row
        /// </summary>
        Large
    }
}
