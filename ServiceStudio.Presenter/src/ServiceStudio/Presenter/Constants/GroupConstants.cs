namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the property groups of the properties pane.
    /// </summary>
    public static class GroupConstants
    {
        // chosen: the tree holds no value for this
        public const string Behavior = "Behavior";
    }
}
