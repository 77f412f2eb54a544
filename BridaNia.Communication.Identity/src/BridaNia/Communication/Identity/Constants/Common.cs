namespace BridaNia.Communication.Identity.Constants
{
    /// <summary>HTTP header pieces shared by the authenticated clients.</summary>
    public static class Common
    {
        public const string AuthorizationHeader = "Authorization";
        public const string BearerPrefix = "Bearer ";
    }
}
