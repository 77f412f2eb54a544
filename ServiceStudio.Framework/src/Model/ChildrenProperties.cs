namespace ServiceStudio.Model {
    /// <summary>
    /// Child collections that generated code names per class and casts to CollectionIndex
    /// (AbstractFlow_Model.Generated.cs). Each value is the number of that collection's
    /// CollectionIndex member, so the cast lands on it.
    /// </summary>
    internal enum ChildrenProperties : ushort {
        AbstractFlow_Metadata = (ushort)BridaNia.Model.Implementation.CollectionIndex.Metadata,
    }
}
