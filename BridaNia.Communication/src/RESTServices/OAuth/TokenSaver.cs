/*
 * Keeps OAuth tokens in memory, keyed by the login's host name and a scope, so a lookup with the
 * same host and scope returns the saved token until Invalidate clears every entry at once.
 */
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.OAuth;
using System.Collections.Generic;

namespace BridaNia.Communication.RESTServices.OAuth
{
    sealed class TokenSaver
    {
        readonly IDictionary<(string hostName, string tokenScope), Token> tokenBank;

        public TokenSaver()
        {
            this.tokenBank = new Dictionary<(string hostName, string tokenScope), Token>();
        }

        public void Save(ILoginInfoBase loginInfo, Token token)
        {
            // The scope part of the key comes from the token itself, not the login, and saving
            // again for the same host and scope replaces the earlier token.
            this.tokenBank[(loginInfo.HostInfo.HostName, token.TokenInfo.Scope)] = token;
        }

        public bool TryGet(ILoginInfoBase loginInfo, string scope, out Token token)
        {
            return this.tokenBank.TryGetValue((loginInfo.HostInfo.HostName, scope), out token);
        }

        public void Invalidate()
        {
            this.tokenBank.Clear();
        }
    }
}
