namespace ServiceStudio.PluginAPI.Editors
{
    /// <summary>
    /// Editor context.
    /// </summary>
    public class EditorContext
    {
        /// <summary>
        /// Dialog title.
        /// </summary>
        public string DialogTitle { get; protected set; }
    }

    /// <summary>
    /// Typed editor context.
    /// </summary>
    /// <typeparam name="T">The type of the data to handle.</typeparam>
    public class EditorContext<T> : EditorContext
    {
        /// <summary>
        /// Called after the editor dialog closes. T is the selected data.
        /// </summary>
        public System.Action<bool, T> DialogClosedCommandCallback { get; protected set; }
    }
}
