namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Presenter ids that also name the size a dialog opens with (passed as the presenterId of
    /// ITopLevelPresenter.CreateDialog).
    /// </summary>
    public static class DialogSizeType
    {
        // chosen: the tree holds no value for this
        public const string Default = "Default";
        public const string Wider = "Wider";
    }
}
