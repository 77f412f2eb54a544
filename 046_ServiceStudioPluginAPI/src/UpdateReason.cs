namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Why an object is being updated. Keep the order stable, since it sets the numeric values.
    /// </summary>
    public enum UpdateReason
    {
        ChangingProperty,
        ImportingObject,
        MergingObject,
        // Used by ServiceStudio.Framework (003) and missing here; numbers past those in use.
        Merge = 3,
        Import = 4,
        ModelHandling = 5,
    }
}
