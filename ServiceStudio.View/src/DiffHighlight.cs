#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// None is the default value, meaning no difference is highlighted.
    /// </summary>
    public enum DiffHighlight { None, Added, Deleted, Modified, Conflict, AddedCode, ModifiedCode, NoHighlight, RemovedCode /* chosen: the tree holds no value for this */ }
}
