namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of model folders the presenters create.
    /// </summary>
    public static class NameConstants
    {
        // chosen: the tree holds no value for this
        public const string TranslationsFolder = "Translations";
    }
}
