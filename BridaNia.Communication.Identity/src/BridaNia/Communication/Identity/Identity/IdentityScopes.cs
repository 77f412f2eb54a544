/*
 * Holds the scope names and the separator used to build space-delimited scope strings, plus the
 * default OpenID Connect scope set.
 */
namespace BridaNia.Communication.Identity.Identity
{
    public static class IdentityScopes
    {
        public const char SeparatorAsChar = ' ';

        public const string SeparatorAsString = " ";

        public const string OfflineAccess = "offline_access";

        public const string AllowSystemUsers = "allow_system_users";

        public const string OpenId = "openid";

        public const string Profile = "profile";

        public const string Email = "email";

        /// <summary>
        /// A new array is returned on each read, so callers may modify it freely.
        /// </summary>
        public static string[] DefaultScopes => new[] { OpenId, Profile, Email };
    }
}
