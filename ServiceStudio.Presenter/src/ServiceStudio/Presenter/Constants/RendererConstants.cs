namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Sources the help topics are opened from.
    /// </summary>
    public static class RendererConstants
    {
        // chosen: the tree holds no value for this
        public const string LastLinkFollowed = "LastLinkFollowed";
    }
}
