/*
 * Typed structure field that reports whether it is mandatory and dumps its default.
 */
using BridaNia.RuntimeCommon;

namespace BridaNia.CompilerAPI.Model
{
    public interface IStructureField : IModelObjectWithType
    {
        bool IsMandatory { get; }

        [STAttribute(Throws = "java.lang.Exception")]
        string DumpDefaultValue();
    }
}
