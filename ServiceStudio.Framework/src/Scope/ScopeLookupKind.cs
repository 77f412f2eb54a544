namespace ServiceStudio.Scope {
    /// <summary>
    /// Whether a name in scope resolves to a server function, a client function or something else.
    /// </summary>
    public enum ScopeLookupKind {
        NotFunction,
        ServerFunction,
        ClientFunction,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Function = 3,
        FunctionAndNoPropertyFallback = 4,
        NotFunctionClient = 5,
        Invokable = 6,
        FunctionWithReference = 7,
        NonGlobalFunction = 8,
        NewRuntime = 9,
        Traditional = 10,
        // chosen: the tree holds no value for this
        LocalVariable = 11
    }
}
