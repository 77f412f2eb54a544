namespace ServiceStudio.Model
{
    /// <summary>
    /// Documentation names of object kinds that the kinds read by name (ReferenceStyleSheetImage.Kind.DocName).
    /// </summary>
    internal static class SR
    {
        // The form of the sibling reference kinds' doc names ("ImageReference", "ThemeReference").
        // chosen: the tree holds no value for this
        internal const string DocNameReferenceStyleSheetImage = "StyleSheetImageReference";
    }
}
