/*
 * Declares the value types that carry REST request, response, authentication, client and action
 * details between the plugin and its views. Because these are structs, a default instance holds
 * null strings, null arrays and false flags, which is what the Properties callbacks return when no
 * handler answers.
 */
namespace ServiceStudio.Plugin.REST.UI
{
    public struct UrlParam
    {
		public string name { get; set; }
		public string value { get; set; }
	}

	public struct Header
    {
		public string name { get; set; }
		public string value { get; set; }
	}

	public struct BasicAuth
	{
		public string username { get; set; }
		public string password { get; set; }
	}

    public struct OAuth2
    {
        public string clientId { get; set; }
        public string clientSecret { get; set; }
        public string tokenUrl { get; set; }
        public string clientAuthentication { get; set; }
        public string scopes { get; set; }

        public string access_token { get; set; }
    }

	/// <summary>
	/// Holds both credential kinds side by side; RestActionEditor fills authenticationType with a
	/// display value, not the stored property value.
	/// </summary>
	public struct Authentication
	{
		public BasicAuth basicAuth { get; set; }
        public OAuth2 oAuth2 { get; set; }
        public string authenticationType { get; set; }
	}

	public struct Request
	{
		public string url { get; set; }
		public string method { get; set; }
		public UrlParam[] urlParams { get; set; }
		public Header[] headers { get; set; }
        public string body { get; set; }
		public Authentication authentication { get; set; }
        public string message { get; set; }
    }

    public struct Response
    {
        public string code { get; set; }
        public string message { get; set; }
        public Header[] headers { get; set; }
        public string body { get; set; }
		public bool error { get; set; }
    }

    public struct UrlParameterVariable
    {
        public string name { get; set; }
        public string value { get; set; }
        public string error { get; set; }
    }

    /// <summary>
    /// The test callback returns this with the response and with the request updated from that
    /// response; bodyTestValue is left unset there.
    /// </summary>
    public struct SingleRestActionViewData
    {
        public Request request { get; set; }
        public Response response { get; set; }
		public string bodyTestValue { get; set; }
    }

	/// <summary>
	/// In RestActionEditor, url is baseUrl with a trailing slash added, while baseUrl itself is
	/// emptied when it cannot be parsed as a URI.
	/// </summary>
	public struct RestClientInfo
	{
		public string baseUrl { get; set; }
		public string url { get; set; }
		public Authentication authentication { get; set; }
        public bool isOAuth2FeatureEnabled { get; set; }
	}

	public struct RestActionInfo
	{
		public string method { get; set; }
		public string baseUrl { get; set; }
		public string url { get; set; }
        /// <summary>
        /// Built from the stored test values together with the action's query parameters and URL.
        /// </summary>
        public UrlParameterVariable[] urlParamVariables { get; set; }
        public string request { get; set; }
        public Header[] requestHeaders { get; set; }
		public string response { get; set; }
        public Header[] responseHeaders { get; set; }
		public Authentication authentication { get; set; }
		public string testValue { get; set; }
        public bool isOAuth2FeatureEnabled { get; set; }
    }
}
