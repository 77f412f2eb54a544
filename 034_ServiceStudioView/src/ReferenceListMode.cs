namespace ServiceStudio.View
{
    /// <summary>
    /// Reference List modes
    /// </summary>
    public enum ReferenceListMode
    {
        /// <summary>
        /// ShowAll lists every reference, ShowOnlyUsed only those in use.
        /// </summary>
        ShowAll,
        ShowOnlyUsed
    }
}
