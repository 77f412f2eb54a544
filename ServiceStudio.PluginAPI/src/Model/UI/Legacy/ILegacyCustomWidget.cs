namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// A custom widget of a traditional web screen.
    /// </summary>
    public interface ILegacyCustomWidget : ICustomWidget
    {
    }
}
