namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Kind of a debugger variable value. Unknown is the first member, so it is the default value.
    /// </summary>
    public enum VariableType
    {
        Unknown,
        Scalar,
        Structure,
        Entity,
        Record,
        RecordList,
        Node,
        Widget,
        AdvancedTypes,
        Action,
        Other
    }
}
