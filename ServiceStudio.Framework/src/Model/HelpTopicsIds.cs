namespace ServiceStudio.Model {
    /// <summary>
    /// Help topic ids that object kinds give as their HelpId (AbstractExceptionKind, AbstractEntityActionKind,
    /// AbstractEntityAttributeKind). 0 stands for no help topic, so the ids start at 1.
    /// </summary>
    public enum HelpTopicsIds {
        ExceptionsAndExceptionHandlers = 1, // chosen: the tree holds no value for this
        BuiltInActions = 2, // chosen: the tree holds no value for this
        EntityAttributes = 3, // chosen: the tree holds no value for this
        SyncDocsReadOnly = 4, // chosen: the tree holds no value for this
        SyncDocsReadWrite = 5, // chosen: the tree holds no value for this
    }
}
