namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the possible types of a link.
    /// </summary>
    public enum LinkType
    {
        /// <summary>
        /// Identifier variants pair with Protect, Delete and Ignore as separate members.
        /// </summary>
        ActionFlow,
        Comment,
        Linked,
        Unlinked,
        ActionLinked,
        PreEventListener,
        Protect,
        IdentifierProtect,
        Delete,
        IdentifierDelete,
        Ignore,
        IdentifierIgnore
    }
}
