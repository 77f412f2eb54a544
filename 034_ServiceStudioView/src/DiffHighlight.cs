#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// None is the default value, meaning no difference is highlighted.
    /// </summary>
    public enum DiffHighlight { None, Added, Deleted, Modified, Conflict }
}
