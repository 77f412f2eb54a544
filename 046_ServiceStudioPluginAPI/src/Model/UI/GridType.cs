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
        Datagrid
    }
}
