namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Ids of the custom buttons of dialog footers.
    /// </summary>
    public static class DialogFooterElementConstants
    {
        // chosen: the tree holds no value for this
        public const string CustomActionCancel = "CustomActionCancel";
        public const string CustomActionConfirm = "CustomActionConfirm";
        public const string CustomActionExtraButton = "CustomActionExtraButton";
        public const string CustomActionHelp = "CustomActionHelp";
    }
}
