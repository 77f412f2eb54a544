/*
 * Holds the token strings, lifetimes and scopes from one token response, and keeps an encrypted
 * form of the ID and refresh tokens. XML serialization carries only the two encrypted strings,
 * since the plain tokens are XmlIgnore and the other properties are get-only.
 */
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Identity
{
    public class IdentityTokenInfo
    {
        [XmlIgnore]
        public string IdToken
        {
            get { return _idToken; }
            set
            {
                // The encrypted copy is dropped when the token is cleared or replaced by a
                // different value; going from null to a value keeps it, as does setting the same
                // value again. Example: changing "a" to "b" clears it, while setting "a" over null
                // does not.
                if (value == null || (_idToken != value && _idToken != null))
                    EncryptedIdToken = null;
                _idToken = value;
            }
        }

        public string EncryptedIdToken
        {
            get { return _encryptedIdToken; }
            set { _encryptedIdToken = value; }
        }

        public string AccessToken => _accessToken;

        public int TTL => _ttl;

        public int IdTokenTTL => _idTokenTTL;

        public string Type => _type;

        [XmlIgnore]
        public string RefreshToken
        {
            get { return _refreshToken; }
            set
            {
                // Follows the same rule as IdToken, applied to the refresh token's encrypted copy.
                if (value == null || (_refreshToken != value && _refreshToken != null))
                    EncryptedRefreshToken = null;
                _refreshToken = value;
            }
        }

        public string EncryptedRefreshToken
        {
            get { return _encryptedRefreshToken; }
            set { _encryptedRefreshToken = value; }
        }

        public string[] Scopes => _scopes;

        private string _idToken;
        private string _encryptedIdToken;

        private readonly string _accessToken;

        private readonly int _ttl;

        private readonly int _idTokenTTL;

        private readonly string _type;

        private string _refreshToken;
        private string _encryptedRefreshToken;

        private readonly string[] _scopes;
       
        public IdentityTokenInfo() { }

        public IdentityTokenInfo(string idToken, string accessToken, int ttl, string type, string refreshToken, string[] scopes, int idTokenTTL = 0)
        {
            IdToken = idToken;
            _accessToken = accessToken;
            _ttl = ttl;
            _idTokenTTL = idTokenTTL;
            _type = type;
            RefreshToken = refreshToken;
            _scopes = scopes;
        }

        public IdentityTokenInfo(string idToken)
        {
            IdToken = idToken;
        }

        /// <summary>
        /// Shallow copy: the clone shares the same Scopes array as the original.
        /// </summary>
        public IdentityTokenInfo Clone() => (IdentityTokenInfo) MemberwiseClone();
    }
}
