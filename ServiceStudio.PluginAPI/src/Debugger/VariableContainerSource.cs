namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// The type of container where a variable was declared
    /// </summary>
    public enum VariableContainerSource
    {
        /// <summary>
        /// Append new sources only, since the order sets the numeric values.
        /// </summary>
        Local,
        Widget,
        SessionVariable,
        SiteProperty,
        Timer,
        ClientVariable,
        // Used by ServiceStudio.View (input arguments, shown as locals) and missing here; appended.
        Argument,
        // chosen: the tree holds no value for this
        Application,
        Error,
        ScreenVariables
    }
}
