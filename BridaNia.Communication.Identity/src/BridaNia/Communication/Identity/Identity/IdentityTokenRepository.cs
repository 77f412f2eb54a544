/*
 * Caches identity tokens per host, user and scope set in a thread-safe dictionary. Keys are
 * ClientCredentials built from the host name, the user name and the scopes sorted without regard
 * to case. Store and TryFindToken both sort the same way, and Store reuses an existing matching
 * key before adding a new one. Cache and TryGetCachedIdentityToken forward to Store and
 * TryFindToken, and RemoveForLogin drops every scope variant for one host and user.
 */
using System;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;
using System.Linq;
using Microsoft.IdentityModel.Tokens;
using BridaNia.Communication.Identity.Login;

namespace BridaNia.Communication.Identity.Identity
{
    public sealed class IdentityTokenRepository
    {
        private readonly ConcurrentDictionary<ClientCredentials, IdentityToken> _repository;

        internal IdentityTokenRepository()
        {
            _repository = new ConcurrentDictionary<ClientCredentials, IdentityToken>();
        }
   
        internal void Store(ILoginInfoBase loginInfo, IdentityToken token, bool allowSystemUsers = false)
        {
            // Reusing the found key keeps one entry per host, user and scope set, even when the
            // host or user casing differs from the stored key.
            var tryGetValue = TryFindToken(loginInfo, token.TokenInfo.Scopes, out _, out var tokenKey, allowSystemUsers);
            if (tryGetValue)
            {
                _repository[tokenKey] = token;
                return;
            }

            var tokenScopes = token.TokenInfo.Scopes.IsNullOrEmpty()
                ? token.TokenInfo.Scopes
                : token.TokenInfo.Scopes.OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();

            var newTokenKey = new ClientCredentials(loginInfo.HostInfo.HostName, loginInfo.UserName, tokenScopes);
            _repository[newTokenKey] = token;
        }

       internal bool TryFindToken(ILoginInfoBase loginInfo, string[] scopes, out IdentityToken value, out ClientCredentials tokenKey, bool allowSystemUsers = false)
        {
            // Scopes are sorted the same way as when stored so the caller's order does not matter.
            // Host and user match ignore case, but scopes match
            // exactly.
            var sortedScopes = scopes.IsNullOrEmpty() ? scopes : scopes.OrderBy(s => s, StringComparer.OrdinalIgnoreCase).ToArray();

            // Linear scan over all keys. Null scopes match only a null key; empty arrays are not
            // sorted and match an empty key. Sorting ignores case but SequenceEqual does not, so
            // stored ["Email","openid"] and requested ["openid","email"] sort to different
            // sequences and do not match.
            tokenKey = _repository.Keys.Where(key =>
                    key.ClientId.Equals(loginInfo.HostInfo.HostName, System.StringComparison.InvariantCultureIgnoreCase)
                    && key.ClientSecret.Equals(loginInfo.UserName, System.StringComparison.InvariantCultureIgnoreCase)
                    && ((key.Scopes == null || sortedScopes == null) ? key.Scopes == sortedScopes : key.Scopes.SequenceEqual(sortedScopes)))
                .FirstOrDefault();

            if (tokenKey == null)
            {
                value = null;
                return false;
            }

            // Returns false if the key was removed between the scan and this lookup.
            return _repository.TryGetValue(tokenKey, out value);
        }

        internal bool TryGetCachedIdentityToken(ILoginInfoBase loginInfo, string[] scopes, out IdentityToken value, out ClientCredentials tokenKey, bool allowSystemUsers = false)
        {
            return TryFindToken(loginInfo, scopes, out value, out tokenKey, allowSystemUsers);
        }

        internal void Cache(ILoginInfoBase loginInfo, IdentityToken token, bool allowSystemUsers = false)
        {
            Store(loginInfo, token, allowSystemUsers);
        }

        internal void RemoveForLogin(ILoginInfoBase loginInfo)
        {
            // Keys is a snapshot, so removing entries while iterating over it does not disturb the
            // loop.
            foreach (var existingKeys in _repository.Keys.Where(key => key.ClientId.Equals(loginInfo.HostInfo.HostName, System.StringComparison.InvariantCultureIgnoreCase) && key.ClientSecret.Equals(loginInfo.UserName, System.StringComparison.InvariantCultureIgnoreCase)))
            {
                _repository.TryRemove(existingKeys, out _);
            }
        }

        internal void RemoveAll()
        {
            _repository.Clear();
        }
    }
}
