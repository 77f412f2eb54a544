/*
 * Two module kinds; eSpace is 0 and so the default value.
 */
namespace BridaNia.Communication.ServiceCenter;

public enum ModuleKind
{
    eSpace,
    Extension
}
