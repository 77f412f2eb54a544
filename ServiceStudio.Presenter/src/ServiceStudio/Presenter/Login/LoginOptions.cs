/*
 * Plain value type carrying three login flags: silent mode, untrusted certificates, HTTP
 * downgrade.
 */
namespace ServiceStudio.Presenter.Login
{
    public struct LoginOptions
    {
        public bool Silent { get; set; }
        public bool AllowUntrustedCertificates { get; set; }
        public bool PermissionToDowngradeToHttp { get; set; }
    }
}
