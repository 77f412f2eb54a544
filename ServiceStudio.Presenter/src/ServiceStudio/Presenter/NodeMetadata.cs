namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the attribute columns the data set editor treats specially.
    /// </summary>
    internal static class NodeMetadata
    {
        internal static class AttributeNames
        {
            // chosen: the tree holds no value for this
            public const string Deleted = "Deleted";
        }
    }
}
