/*
 * Login information that keeps its secret as a plain string, sends it unchanged with web service
 * requests and resets it to an empty string.
 */
namespace BridaNia.Communication.Identity.Login
{
    public class DefaultLoginInfo : LoginInfoBase
    {
        private string secret;
        public override string Secret
        {
            get { return secret; }
            set { secret = value; }
        }

        public override string GetSecretForWebServiceRequest()
        {
            return Secret;
        }

        public override void ResetSecret()
        {
            Secret = string.Empty;
        }
    }
}
