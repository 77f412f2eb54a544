namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Names of the HTTP request headers the presenters set themselves.
    /// </summary>
    public static class HttpHeaderParameters
    {
        public const string USER_AGENT = "User-Agent";
    }
}
