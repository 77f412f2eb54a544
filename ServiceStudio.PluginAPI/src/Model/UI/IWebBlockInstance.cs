namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A block placed in a screen or in another block.
    /// </summary>
    public interface IWebBlockInstance : IWidget
    {
    }
}
