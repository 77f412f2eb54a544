namespace ServiceStudio.PluginAPI.Model.UI
{
    /// <summary>
    /// Text widget
    /// </summary>
    public interface IText : IBuiltinWidget
    {
        /// <summary>
        /// Text shown by the widget
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Style attribute
        /// </summary>
        string Style { get; set; }
    }
}
