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
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Merge = 3,
        Import = 4,
        ModelHandling = 5,
        // Used by the widget plugins (ServiceStudio.Plugin.Widgets, ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        FromDeserialization = 6,
        FromDrop = 7,
        // Used by the REST plugin (ServiceStudio.Plugin.REST). // chosen: the tree holds no value for this
        Undo = 8,
        Copy = 9,
        Initialization = 10,
        // Used by the exposed-REST plugin (ServiceStudio.Plugin.RESTService). // chosen: the tree holds no value for this
        Renamed = 11,
        ObjectCloned = 12,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        BindingUpdate = 13,
        ExpressionEditor = 14,
    }
}
