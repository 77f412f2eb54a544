namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum ImageSize
    {
        /// <summary>
        /// Values are pixel sizes, so members are listed in no size order; Default is zero and lets
        /// the consumer choose.
        /// </summary>
        Small = 16,
        Medium = 24,
        Large = 32,
        ExtraLarge = 48,
        ExtraSmall = 12,
        ExtraExtraSmall = 8,
        Default = 0,
        Native = -1, // chosen: the tree holds no value for this
    }
}
