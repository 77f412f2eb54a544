namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// The label descriptor of the legacy (Traditional Web) widgets; registered with the widget
    /// factory under its own type so that it does not clash with the reactive label.
    /// </summary>
    public interface ILegacyLabelWidgetDescriptor : ILabelWidgetDescriptor
    {
    }
}
