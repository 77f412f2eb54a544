namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// The button the user clicked on a message
    /// </summary>
    public enum MessageButtonResult
    {
        /// <summary>
        /// The order of these values sets their numeric values, so append new members only.
        /// </summary>
        Yes,
        No,
        OK,
        Cancel,
        Ok = OK
    }
}
