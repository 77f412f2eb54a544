#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// None is the default and sits apart from Ready.
    /// </summary>
    public enum BuildStatusType { None, Ready, Finished, Generating, Error, Success /* chosen: the tree holds no value for this */ }
}
