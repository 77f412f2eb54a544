namespace ServiceStudio.PluginAPI.Model.UI.Legacy
{
    /// <summary>
    /// The link widget of a traditional web screen; it holds the widgets it shows.
    /// </summary>
    public interface ILink : IWidget, IObjectWithWidgets
    {
    }
}
