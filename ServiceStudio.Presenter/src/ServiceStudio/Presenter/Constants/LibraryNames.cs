namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the libraries ResourceLoader reads strings from.
    /// </summary>
    public static class LibraryNames
    {
        // chosen: the tree holds no value for this
        public const string Presenter = "Presenter";
    }
}
