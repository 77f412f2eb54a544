namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// The kind of a built-in (non-plugin) widget, as descriptors see it when deciding which
    /// children they allow.
    /// </summary>
    public interface IBuiltinWidgetKind
    {
    }
}
