using BridaNia.Communication.RESTServices.Identity.IdentityService;
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.RESTServices.Identity {

    /// <summary>
    /// Class Containing All Possible Information for Identity Tokens
    /// </summary>
    public class IdentityToken {

        /// <summary>
        /// Configuration of The Identity Authentication Service
        /// </summary>
        [XmlIgnore]
        public Identity.IdentityService.IdentityServiceConfiguration ServiceConfiguration { get; set; }

        /// <summary>
        /// Tokens' Information
        /// </summary>
        public IdentityTokenInfo TokenInfo { get; set; }

        /// <summary>
        /// DateTime value that specifies when the token expires
        /// </summary>
        public DateTime ExpirationTime { get; }

        /// <summary>
        /// Represents the buffered time, in Seconds, between the response of the token and the moment in which it actually expires
        /// </summary>
        public int ExpirationDelta { get; }

        /// <summary>
        /// DateTime value that specifies when the id token expires
        /// </summary>
        public DateTime IdTokenExpirationTime { get; set; }

        /// <summary>
        /// Extra margin on top of ttlDelta; a token counts as expired once fewer than 30 seconds
        /// remain.
        /// </summary>
        private readonly int ExpiringDelta = 30;

        public IdentityToken() { }

        /// <summary>
        /// ttlDelta is taken off both lifetimes up front, so a token with TTL 3600 and ttlDelta 60
        /// expires 3540 seconds after construction.
        /// </summary>
        public IdentityToken(IdentityTokenInfo tokenInfo, IdentityServiceConfiguration serviceConfiguration = null, int ttlDelta = 0) {
            this.ServiceConfiguration = serviceConfiguration;
            this.TokenInfo = tokenInfo;
            ExpirationTime = DateTime.Now.AddSeconds(tokenInfo.TTL - ttlDelta);
            ExpirationDelta = ttlDelta;
            IdTokenExpirationTime = DateTime.Now.AddSeconds(tokenInfo.IdTokenTTL - ttlDelta);
        }

        /// <summary>
        /// Verifies if the token has expired
        /// </summary>
        /// <returns>boolean value representing if the token has or hasn't expired</returns>
        public bool HasExpired() {
            // Local clock time is used both here and in the constructor, so the two stay
            // consistent with each other.
            return (ExpirationTime - DateTime.Now).TotalSeconds < ExpiringDelta;
        }

        /// <summary>
        /// Verifies if the id token has expired
        /// </summary>
        /// <returns>boolean value representing if the id token has or hasn't expired</returns>
        public bool HasIdTokenExpired() {
            // With IdTokenTTL left at 0, this is true right from construction.
            return (IdTokenExpirationTime - DateTime.Now).TotalSeconds < ExpiringDelta;

        }

        /// <summary>
        /// Creates a copy of IdentityToken
        /// </summary>
        /// <returns>a copy of IdentityToken </returns>
        public IdentityToken Clone() {
            // Expiry times are recomputed from now rather than copied, so the copy lives a full
            // TTL from the moment it is cloned.
            if (TokenInfo == null) {
                return new IdentityToken { ServiceConfiguration = ServiceConfiguration, IdTokenExpirationTime = IdTokenExpirationTime };
            }
            return new IdentityToken(TokenInfo.Clone(), ServiceConfiguration, ExpirationDelta);
        }
    }
}
