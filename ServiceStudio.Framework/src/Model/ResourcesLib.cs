namespace ServiceStudio.Model
{
    /// <summary>
    /// Display texts of object kinds that the kinds read by name (Nodes.WaitForMessage.Kind, WaitForMessage.Kind.cs).
    /// </summary>
    internal static class ResourcesLib
    {
        // The kind name in words, as the sibling kinds give theirs ("Send Message", "Go To Destination").
        // chosen: the tree holds no value for this
        internal const string WaitForMessageObjectName = "Wait For Message";
    }
}
