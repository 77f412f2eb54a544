/*
 * Wraps token data with local expiry times fixed at construction, and answers whether the access
 * token or the ID token is within the latency threshold of expiring.
 */
using BridaNia.Communication.Identity.Identity.IdentityService;
using System;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Identity
{
    public class IdentityToken
    {
        [XmlIgnore]
        public IdentityServiceConfiguration ServiceConfiguration { get; set; }
        public IdentityTokenInfo TokenInfo { get; set; }
        public DateTime ExpirationTime { get { return _expirationTime; } }
        public int ExpirationDelta { get { return _expirationDelta; } }
        public DateTime IdTokenExpirationTime { get; set; }

        private readonly DateTime _expirationTime;
        private readonly int _expirationDelta;
        // A second gap/threshold is added between the token time of expiration and the current time to validate the expiry.
        // This will take into consideration possible delays (e.g network delays) between the client and server.
        private readonly int _serverLatencyThresholdInSeconds = TOLERANCE_TO_EXPIRY_FOR_USAGE_SECONDS;

        public const int TOLERANCE_TO_EXPIRY_FOR_USAGE_SECONDS = 30;

        public IdentityToken() { }
        public IdentityToken(IdentityTokenInfo tokenInfo, IdentityServiceConfiguration serviceConfiguration = null, int ttlDelta = 0)
        {
            ServiceConfiguration = serviceConfiguration;
            TokenInfo = tokenInfo;
            // Expiry counts from construction time: a TTL of 3600 with a ttlDelta of 60 gives a
            // time 3540 seconds later.
            _expirationTime = DateTime.Now.AddSeconds(tokenInfo.TTL - ttlDelta);
            _expirationDelta = ttlDelta;
            IdTokenExpirationTime = DateTime.Now.AddSeconds(tokenInfo.IdTokenTTL - ttlDelta);
        }

        public bool HasExpired()
        {
            // True once fewer than 30 seconds remain; the parameterless constructor leaves
            // ExpirationTime at DateTime.MinValue, so such tokens always report expired.
            return (ExpirationTime - DateTime.Now).TotalSeconds < _serverLatencyThresholdInSeconds;
        }

        public bool HasIdTokenExpired()
        {
            return (IdTokenExpirationTime - DateTime.Now).TotalSeconds < _serverLatencyThresholdInSeconds;
        }

        /// <summary>
        /// Cloning through the constructor recomputes both expiry times from the current time and
        /// the TTLs rather than copying them. Without TokenInfo, only the configuration and the ID
        /// token expiry are copied, so the clone's access token reports expired.
        /// </summary>
        public IdentityToken Clone()
        {
            if (TokenInfo == null)
            {
                return new IdentityToken { ServiceConfiguration = ServiceConfiguration, IdTokenExpirationTime = IdTokenExpirationTime };
            }
            return new IdentityToken(TokenInfo.Clone(), ServiceConfiguration, ExpirationDelta);
        }
    }
}
