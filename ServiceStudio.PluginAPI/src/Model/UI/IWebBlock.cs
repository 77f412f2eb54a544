namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A block: a reusable content node placed inside screens.
    /// </summary>
    public interface IWebBlock : IContentNode
    {
    }
}
