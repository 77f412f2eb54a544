#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// None is the default value, meaning no beacon is shown.
    /// </summary>
    public enum BeaconType { None, Normal, PlusSign, AutoSuggestion /* chosen: the tree holds no value for this */ }
}
