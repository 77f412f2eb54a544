namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Layout grid of a screen or block.
    /// </summary>
    public enum GridType
    {
        Grid,
        List,
        Sequential,
        Datagrid,
        // Used by the Widgets plugin (ServiceStudio.Plugin.Widgets). // chosen: the tree holds no value for this
        Desktop,
        Phone,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        Panels,
        Fluid,
        FixedWidth
    }
}
