namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// A widget that holds other widgets.
    /// </summary>
    public interface IWidgetWithChildren : IWidget, IObjectWithWidgets
    {
    }
}
