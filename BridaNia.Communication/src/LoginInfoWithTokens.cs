/*
 * Keeps a login's secret as the ID token inside an IdentityToken; reading Secret or building a
 * request returns that ID token, or an empty string when any link is null.
 */
using System.Xml.Serialization;
using BridaNia.Communication.Login;
using BridaNia.Communication.RESTServices.Identity;

namespace BridaNia.Communication
{
    public class LoginInfoWithTokens : LoginInfoBase
    {
        [XmlIgnore]
        public override string Secret
        {
            get { return Token?.TokenInfo?.IdToken ?? string.Empty; }
            set
            {
                // The token is rebuilt rather than edited: only the ID token changes, other fields
                // are copied, and a missing token gives TTL 0 and nulls.
                IdentityTokenInfo tokenInfo = new IdentityTokenInfo(value, Token?.TokenInfo?.AccessToken,
                    Token?.TokenInfo?.TTL ?? 0, Token?.TokenInfo?.Type, Token?.TokenInfo?.RefreshToken, Token?.TokenInfo?.Scopes);
                Token = new IdentityToken(tokenInfo);
            }
        }

        public override string GetSecretForWebServiceRequest()
        {
            return Token?.TokenInfo?.IdToken ?? string.Empty;
        }

        public IdentityToken Token { get; set; }

        /// <inheritdoc />
        public override void ResetSecret()
        {
            Token = null;
        }
    }
}
