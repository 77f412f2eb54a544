/*
 * Mutable license activation data, mostly text fields, plus the LicenseType and a state message;
 * copied on assignment.
 */
namespace BridaNia.Communication.ServiceCenter;

public struct ActivationInfo
{
    public string Schema;
    public string UID;
    public string Creation;
    public string Term;
    public string Warn;
    public string Grace;
    public LicenseType Type;
    public string Edition;
    public string Serial;
    public string Organization;
    public string StateAnswer;
    public IMessage StateMessage;
}
