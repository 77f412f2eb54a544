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
        Other,
        // Used by ServiceStudio.View (text values, shown in an external editor when multi-line, and binary values)
        // and missing here; appended.
        Text,
        Blob,
        // chosen: the tree holds no value for this
        BASIC,
        Basic,
        Exception,
        LIST,
        ScalarValue,
        StructureFullValue
    }
}
