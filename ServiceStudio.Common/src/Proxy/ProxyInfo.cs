using System.Net;

namespace ServiceStudio.Common.Proxy {
    /// <summary>
    /// The credentials of the user's authenticated proxy (built by Settings.GetCurrentProxyInfo).
    /// </summary>
    public class ProxyInfo {
        public string Username { get; set; }

        public string Password { get; set; }

        public ICredentials ToCredentials() {
            return new NetworkCredential(Username, Password);
        }
    }
}
