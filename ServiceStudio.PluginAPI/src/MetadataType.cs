namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Kind of a metadata value. Keep the order stable, since it sets the numeric values.
    /// </summary>
    public enum MetadataType
    {
        String,
        Binary,
        Boolean,
        Numeric,
        /// <summary>
        /// An image, such as a template's preview, is kept as binary metadata.
        /// </summary>
        Image = Binary
    }
}
