/*
 * Reads and sets one boolean PWA flag per application, by application key.
 */
namespace BridaNia.Communication.RESTServices.PWA;
using BridaNia.Communication.Identity.Login;

public interface IPWAAPI
{
    bool GetIsPWAByApplicationKey(ILoginInfoBase loginInfo, string applicationKey);
    bool SetIsPWAByApplicationKey(ILoginInfoBase loginInfo, string applicationKey, bool value);
}
