namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum ImageFileType
    {
        /// <summary>
        /// Chooses the format asked for in RequestScreenshot.
        /// </summary>
        Jpeg,
        Png,
        Svg, // chosen: the tree holds no value for this
    }
}
