/*
 * Settable holder for a code challenge pair, an authorization code and a redirect URL.
 */
namespace BridaNia.Communication.RESTServices.Identity
{
    public class AuthorizationRequestInfo
    {
        public (string, string) CodeChallenge { get; set; }
        public string Code { get; set; }
        public string RedirectUrl { get; set; }
    }
}
