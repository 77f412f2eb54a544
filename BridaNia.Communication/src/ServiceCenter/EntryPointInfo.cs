/*
 * A named entry point with a flag marking the default one.
 */
namespace BridaNia.Communication.ServiceCenter;
public struct EntryPointInfo
{
    public string Name;
    public bool IsDefault;
}
