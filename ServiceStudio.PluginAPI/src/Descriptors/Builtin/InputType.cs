namespace ServiceStudio.PluginAPI.Descriptors.Builtin
{
    /// <summary>
    /// Kinds of input a builtin input widget can take.
    /// </summary>
    public enum InputType
    {
        Datetime,
        Phone,
        Password,
        Number,
        Time,
        Date,
        Email,
        Search,
        Text,
        // Used by the NRWidgets plugin (ServiceStudio.Plugin.NRWidgets). // chosen: the tree holds no value for this
        Currency
    }
}
