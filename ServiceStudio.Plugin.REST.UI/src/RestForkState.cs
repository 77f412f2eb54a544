namespace ServiceStudio.Plugin.REST.UI
{
    /// <summary>
    /// UI state for the REST Fork view.
    /// </summary>
    public struct RestForkState
    {
        /// <summary>
        /// The selected option in the UI.
        /// </summary>
        public ConsumeOption selectedOption { get; set; }
    }
}
