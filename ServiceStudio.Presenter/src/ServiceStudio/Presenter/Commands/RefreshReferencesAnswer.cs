namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Continue is the zero value and therefore the default.
    /// </summary>
    public enum RefreshReferencesAnswer
    {
        Continue,
        RefreshReferences,
        Error,
        // chosen: the tree holds no value for this
        Negative
    }
}
