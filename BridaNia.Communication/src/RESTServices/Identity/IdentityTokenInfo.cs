using System.Xml.Serialization;

namespace BridaNia.Communication.RESTServices.Identity {

    /// <summary>
    /// Class that holds the information of a token
    /// </summary>
    public class IdentityTokenInfo {

        private string _idToken;
        private string _refreshToken;

        /// <summary>
        /// ID Token represented in plain text
        /// </summary>
        [XmlIgnore]
        public string IdToken {
            get {
                return _idToken;
            }
            set {
                // Changing or clearing the plain ID token drops the stored encrypted form so the
                // two never differ; the first set from null keeps a previously loaded encrypted
                // value.
                if(value == null || (_idToken != value && _idToken != null)) {
                    EncryptedIdToken = null;
                }
                _idToken = value;
            }
        }

        /// <summary>
        /// ID Token represented in an encrypted format
        /// </summary>
        public string EncryptedIdToken {
            get {
                return _encryptedIdToken;
            }
            set {
                _encryptedIdToken = value;
            }
        }

        private string _encryptedIdToken;

        /// <summary>
        /// Access Token represented in plain text
        /// </summary>
        public string AccessToken { get; }

        /// <summary>
        /// Time To live of the Access Token
        /// </summary>
        public int TTL { get; }

        /// <summary>
        /// Time To live of the Id Token
        /// </summary>
        public int IdTokenTTL { get; }

        /// <summary>
        /// Type of the tokens received
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Refresh Token represented in plain text
        /// </summary>
        [XmlIgnore]
        public string RefreshToken {
            get {
                return _refreshToken;
            }
            set {
                // Same rule as IdToken: replacing or clearing the refresh token drops its
                // encrypted form, but the first set from null keeps it.
                if(value == null || (_refreshToken != value && _refreshToken != null)) {
                    EncryptedRefreshToken = null;
                }
                _refreshToken = value;
            }
        }

        /// <summary>
        /// Refresh Token represented in an encrypted format
        /// </summary>
        public string EncryptedRefreshToken {
            get {
                return _encryptedRefreshToken;
            }
            set {
                _encryptedRefreshToken = value;
            }
        }

        private string _encryptedRefreshToken;

        /// <summary>
        /// Scopes used when the token was requested 
        /// </summary>
        public string[] Scopes { get; }

        /// <summary>
        /// Parameterless constructor for XML serialization; the get-only values stay at their
        /// defaults.
        /// </summary>
        public IdentityTokenInfo() { }

        public IdentityTokenInfo(string idToken, string accessToken, int ttl, string type, string refreshToken, string[] scopes, int idTokenTTL = 0) {
            // Goes through the setter, so the encrypted ID token starts null.
            IdToken = idToken;
            AccessToken = accessToken;
            TTL = ttl;
            IdTokenTTL = idTokenTTL;
            Type = type;
            RefreshToken = refreshToken;
            Scopes = scopes;
        }

        /// <summary>
        /// Only the ID token is set; TTL and IdTokenTTL are 0, so a wrapping IdentityToken is
        /// expired at once.
        /// </summary>
        public IdentityTokenInfo(string idToken) {
            IdToken = idToken;
        }

        /// <summary>
        /// Creates a copy of tokenInfo
        /// </summary>
        /// <returns>A copy of tokenInfo </returns>
        public IdentityTokenInfo Clone() {
            // Shallow copy; the Scopes array is shared with the original.
            return (IdentityTokenInfo)this.MemberwiseClone();
        }
    }
}
