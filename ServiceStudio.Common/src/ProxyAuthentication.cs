/*
 * Holds a proxy authentication flag plus a user name and password as plain settable properties.
 */
namespace ServiceStudio.Common
{
    public class ProxyAuthentication {
        public bool UseProxyAuthentication { get; set; }

        public string UserName{ get; set; }

        public string Password { get; set; }
    }
}
