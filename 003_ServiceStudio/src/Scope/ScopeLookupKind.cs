namespace ServiceStudio.Scope {
    /// <summary>
    /// Whether a name in scope resolves to a server function, a client function or something else.
    /// </summary>
    public enum ScopeLookupKind {
        NotFunction,
        ServerFunction,
        ClientFunction
    }
}
