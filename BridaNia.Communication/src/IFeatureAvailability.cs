/*
 * Asks whether a feature, given by id, may be used for the given login.
 */
namespace BridaNia.Communication;
using BridaNia.Communication.Identity.Login;

internal interface IFeatureAvailability
{
    bool CanFeatureBeUsed(ILoginInfoBase loginInfo, bool useUntrustedCertificate, string featureId);
}
