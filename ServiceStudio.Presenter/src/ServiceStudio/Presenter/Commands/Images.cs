namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Icon resource paths of the presenter's commands, in the "Assembly/Images/Name.ico" form that
    /// the Command attributes and ToIcon take.
    /// </summary>
    internal static class Images
    {
        public const string DeleteIco = "ServiceStudio.Common/Images/Delete.ico";
        public const string LocaleIco = "ServiceStudio.Framework/Images/Locale.ico";
        // chosen: the tree holds no value for this
        public const string UploadIco = "ServiceStudio.Presenter/Images/Upload.ico";
        // chosen: the tree holds no value for this
        public const string NewAnonymousAttributeIco = "ServiceStudio.Presenter/Images/NewAnonymousAttribute.ico";
    }
}
