namespace BridaNia.Communication.RESTServices;
using BridaNia.Communication.Identity.Login;

/// <summary>
/// Licensing feature checks of the platform's Service Studio services.
/// </summary>
public interface IActivationAPI
{
    bool CanFeatureBeUsed(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string featureId);
}
