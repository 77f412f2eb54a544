/*
 * Typed custom action output with properties that can dump its default value.
 */
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model.Integration
{
    public interface ICustomActionOutput : ICustomObjectWithType, ICustomObjectWithProperties
    {
        [STAttribute(Throws = "java.lang.Exception")]
        string DumpDefaultValue();
    }

}
