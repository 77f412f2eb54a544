/*
 * Base class for token managers, giving each instance its own token repository. It merges a
 * subclass's default scopes with the caller's scopes and passes server-call token requests on to
 * the subclass's Authenticate. Tokens can be dropped for one login, and disposing clears them all.
 */
using BridaNia.Communication.Login;
using BridaNia.Communication.RESTServices.Identity.IdentityService;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Communication.RESTServices.Identity
{
    public abstract class TokenManager : ITokenManager, IDisposable
    {
        protected const int NumberOfCharsForSensibleInfo = 40;
        protected const int TokenTimeToLiveDelta = 30; // seconds to consider before it expires


        public static readonly OperationFailType[] OperationFailTypesThatExpireSession = {
            OperationFailType.RefreshTokenExpired,
            OperationFailType.RenewAccessTokenPreValidationFailed,
            OperationFailType.FailedToRenewAccessToken
        };

        internal readonly IdentityTokenRepository identityTokenRepository;

        protected abstract string[] ServerCallScopes { get; }

        public TokenManager()
        {
            identityTokenRepository = new IdentityTokenRepository();
        }

        protected abstract IdentityToken Authenticate(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs = default);

        public virtual IdentityToken GetTokenForServerCall(ILoginInfoBase loginInfo, string[]? extraScopes = default, List<string>? extraLogs = default)
        {
            string[] requestedScopes = MergeScopes(ServerCallScopes, extraScopes);
            return Authenticate(loginInfo, requestedScopes, extraLogs);
        }

        public abstract IdentityToken GetTokenForDebuggingSession(ILoginInfoBase loginInfo, string[] requestedScopes, List<string> extraLogs, bool strictScopeMatch = false);

        /// <summary>
        /// Union keeps the defaults first and drops duplicates, e.g. {a,b} with {b,c} gives
        /// {a,b,c}; when the extras are null or empty, the defaults array itself is returned, not a
        /// copy.
        /// </summary>
        protected string[] MergeScopes(string[] defaultScopes, string[]? extraScopes)
        {
            if (extraScopes.IsNullOrEmpty())
            {
                return defaultScopes;
            }
            return defaultScopes.Union(extraScopes!).ToArray();
        }

        public void TryRemoveTokensByLoginInfo(ILoginInfoBase loginInfo) => identityTokenRepository.TryRemoveTokensByLoginInfo(loginInfo);

        /// <summary>
        /// Clears only this instance's cached tokens.
        /// </summary>
        public virtual void Dispose() => identityTokenRepository.Clear();
    }
}
