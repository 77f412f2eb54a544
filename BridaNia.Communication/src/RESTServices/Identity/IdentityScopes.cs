namespace BridaNia.Communication.RESTServices.Identity {
    /// <summary>
    /// Identity Scopes Used in Service Studio
    /// </summary>
    public static class IdentityScopes {
        /// <summary>
        /// Separator char used between scopes
        /// </summary>
        public const char SeparatorAsChar = ' ';

        /// <summary>
        /// Separator string used between scopes
        /// </summary>
        public const string SeparatorAsString = " ";

        /// <summary>
        /// Value for Offline access scope
        /// </summary>
        public const string OfflineAccess = "offline_access";

        /// <summary>
        /// Value for Allow system users scope
        /// </summary>
        public const string AllowSystemUsers = "allow_system_users";

        /// <summary>
        /// Value for Openid scope
        /// </summary>
        public const string OpenId = "openid";

        /// <summary>
        /// Value for Profile scope
        /// </summary>
        public const string Profile = "profile";

        /// <summary>
        /// Value for Email scope
        /// </summary>
        public const string Email = "email";

        /// <summary>
        /// A new array on each read, so callers may change it without touching the default set.
        /// </summary>
        public static string[] DefaultScopes => new string[] { OfflineAccess, OpenId, Profile };
    }
}
