#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// HasErrorWithHighlight combines error and highlight in a single value, since this enum is not
    /// a flags enum.
    /// </summary>
    public enum CellDecoration { None, BackgroundHighlighted, IsValid, HasError, HasWarning, HasErrorWithHighlight, Bolded, Normal /* chosen: the tree holds no value for this */ }
}
