/*
 * Login information whose secret is the ID token inside an IdentityToken; reading yields "" when
 * the token, its info or the ID token is missing.
 */
using System;
using BridaNia.Communication.Identity.Identity;
using System.Xml.Serialization;

namespace BridaNia.Communication.Identity.Login
{
    public class LoginInfoWithTokens : LoginInfoBase
    {
        private IdentityToken token;

        [XmlIgnore]
        public override string Secret
        {
            get { return Token?.TokenInfo?.IdToken ?? string.Empty; }
            set { SetToken(value); }
        }

        public override string GetSecretForWebServiceRequest()
        {
            return Token?.TokenInfo?.IdToken ?? string.Empty;
        }

        public IdentityToken Token
        {
            get { return token; }
            set { token = value; }
        }

        public override void ResetSecret()
        {
            Token = null;
        }

        private void SetToken(string idToken)
        {
            // Rebuilds the token with the new ID token but keeps the current access token, type,
            // refresh token and scopes; with no current token those are null and the TTL is 0.
            var identityTokenInfo = new IdentityTokenInfo(
                idToken, 
                Token?.TokenInfo?.AccessToken, 
                Token?.TokenInfo?.TTL ?? 0, 
                Token?.TokenInfo?.Type, 
                Token?.TokenInfo?.RefreshToken, 
                Token?.TokenInfo?.Scopes);

            Token = new IdentityToken(identityTokenInfo);
        }
    }
}
