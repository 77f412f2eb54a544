namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Why an object is being updated. Keep the order stable, since it sets the numeric values.
    /// </summary>
    public enum UpdateReason
    {
        ChangingProperty,
        ImportingObject,
        MergingObject
    }
}
