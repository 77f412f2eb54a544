using System;

namespace BridaNia.Communication.Identity.Identity
{
    /// <summary>
    /// Class that holds the information that represents an Authorization Request to an OIDC Provider.
    /// 
    /// More information about Authorization Requests can be found 
    /// on the following spec: https://openid.net/specs/openid-connect-core-1_0.html#AuthRequest
    /// </summary>
    public class AuthorizationRequestInfo
    {
        /// <summary>
        /// The code challenge and method we pass as a parameter on Authorization Requests.
        /// </summary>
        public ValueTuple<string, string> CodeChallenge { get; set; }
        /// <summary>
        /// The code that is contained by the response of the Authorization Request.
        /// This will be passed later to the OIDC provider to retrieve the actual token.
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// The URL we passed as a parameter on the Authorization Request.
        /// It is a parameter required on the Authorization Request part of the Authorization Code Flow,
        /// so we use it afterwards in order to request the token.
        /// </summary>
        public string RedirectUrl { get; set; }
    }
}
