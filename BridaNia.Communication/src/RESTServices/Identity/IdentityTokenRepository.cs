using Microsoft.IdentityModel.Tokens;
using BridaNia.Communication.Login;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Communication.RESTServices.Identity {
    /// <summary>
    /// Repository class for Identity Tokens
    /// </summary>
    public sealed class IdentityTokenRepository {

        /// <summary>
        /// Keys combine host name, user name and scope list; lookups scan the keys rather than
        /// hashing, so scope order and case rules live in TryGetToken.
        /// </summary>
        private readonly ConcurrentDictionary<Key, IdentityToken> identityTokenDictionary;

        internal IdentityTokenRepository() {
            identityTokenDictionary = new ConcurrentDictionary<Key, IdentityToken>();
        }

        /// <summary>
        /// Inserts a new token in the repository by creating and/or overriding its key
        /// </summary>
        /// <param name="loginInfo">LoginInfo object to be used for the key</param>
        /// <param name="token">IdentityToken to be inserted</param>
        /// <param name="requestMatchingScopes">Boolean Flag indicating if the request should only be checked against tokens with matching scopes</param>
        internal void InsertToken(Login.ILoginInfoBase loginInfo, IdentityToken token, bool requestMatchingScopes = false) {

            #pragma warning disable IDE0039  
            // Reuses the key of an existing entry so host and user names keep their stored casing
            // and no second entry appears.
            bool response = TryGetToken(loginInfo, token.TokenInfo.Scopes, out IdentityToken dictionaryValue, out Key key, requestMatchingScopes);
            #pragma warning restore IDE0039  
            if (response) {
                identityTokenDictionary[key] = token;
                return;
            }

            // insert token by scopes
            string[] sortedResponseScopes = (!token.TokenInfo.Scopes.IsNullOrEmpty()) ?
                new List<string>(token.TokenInfo.Scopes.OrderBy(s => s, StringComparer.OrdinalIgnoreCase)).ToArray() :
                token.TokenInfo.Scopes;
            // Scopes are sorted case-insensitively so later matching lookups can compare them in
            // order; null or empty scopes are stored as they are.
            var newKey = new Key(loginInfo.HostInfo.HostName, loginInfo.UserName, sortedResponseScopes);
            identityTokenDictionary[newKey] = token;
        }

        /// <summary>
        /// Tries to retrieve a token from the dictionary
        /// </summary>
        /// <param name="loginInfo">LoginInfo object used in the key</param>
        /// <param name="requestScopes">Scopes associated with the token</param>
        /// <param name="token">Outbound parameter, containing retrieved token if found</param>
        /// <param name="key">Outbound parameter, containing key in dictionary where token was found</param>
        /// <param name="requestMatchingScopes">Boolean Flag indicating if the request should only be checked against tokens with matching scopes</param>
        /// <returns>Boolean value indicating if the token has been found in the dictionary</returns>
        internal bool TryGetToken(Login.ILoginInfoBase loginInfo, string[] requestScopes, out IdentityToken token, out Key key, bool requestMatchingScopes = false) {
            
            // Set first so every exit leaves token defined.
            token = null;
            
            // Key scopes must always be ordered, however, searched scopes may not be, which is why we need to make a provision
            string[] searchableScopes = (requestMatchingScopes && !requestScopes.IsNullOrEmpty())
                ? new List<string>(requestScopes.OrderBy(s => s, StringComparer.OrdinalIgnoreCase)).ToArray() 
                : requestScopes;

            // try retrieving token with specified loginInfo and scopes
            key = identityTokenDictionary.Keys.Where(k =>
                k.Url.Equals(loginInfo.HostInfo.HostName, StringComparison.InvariantCultureIgnoreCase)
                && k.Username.Equals(loginInfo.UserName, StringComparison.InvariantCultureIgnoreCase)
                && ((k.Scopes == null || searchableScopes == null) ? k.Scopes == searchableScopes : k.Scopes.SequenceEqual(searchableScopes))
            ).FirstOrDefault();

            // No key for this host, user and scope list.
            if(key == null) { return false; }
            
            // The entry can be removed between the key scan and this read, so the result can still
            // be false.
            bool response = identityTokenDictionary.TryGetValue(key, out IdentityToken identityToken);
            token = identityToken;
            return response;
        }

        /// <summary>
        /// Removes tokens found by key properties from the dictionary
        /// </summary>
        /// <param name="loginInfo">LoginInfo object to be used for the key</param>
        internal void RemoveTokens(Login.ILoginInfoBase loginInfo) {

            // Removes every scope variant for this host and user; the live key view makes removal
            // during the loop allowed.
            foreach (Key key in identityTokenDictionary.Keys.Where(k => k.Url.Equals(loginInfo.HostInfo.HostName, StringComparison.InvariantCultureIgnoreCase) && k.Username.Equals(loginInfo.UserName, StringComparison.InvariantCultureIgnoreCase))) {
                identityTokenDictionary.TryRemove(key, out IdentityToken token);
            }
        }

        /// <summary>
        /// Empties the dictionary
        /// </summary>
        internal void ClearDictionary() {
            identityTokenDictionary.Clear();
        }
    }
}
