namespace ServiceStudio.Model
{
    /// <summary>
    /// Values the verification messages compare against.
    /// </summary>
    internal static class VerifyConstants
    {
        /// <summary>
        /// The group name a custom object descriptor gives its extended properties unless it names its own
        /// (AbstractCustomWidgetDescriptor.GetCustomExtendedPropertiesGroup).
        /// </summary>
        public const string CustomObjectDefaultExtendedPropertiesLabel = "Extended Properties";
    }
}
