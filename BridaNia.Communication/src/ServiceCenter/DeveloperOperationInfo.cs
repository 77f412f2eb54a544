/*
 * Pairs a developer username with an eSpace name.
 */
namespace BridaNia.Communication.ServiceCenter;


public struct DeveloperOperationInfo
{
    public string DeveloperUsername;
    public string ESpaceName;
}
