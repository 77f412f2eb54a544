namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A screen or block: the node whose content holds widgets.
    /// </summary>
    public interface IContentNode : IReferenceableObject, IModelObjectWithName, IObjectWithWidgets
    {
        string StyleSheet { get; set; }

        GridType GridType { get; }

        ITheme ThemeBeingUsed { get; }
    }
}
