namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// An email (a screen sent as mail); widgets check for it before they allow a drop.
    /// </summary>
    public interface IEmailScreen : IContentNode
    {
    }
}
