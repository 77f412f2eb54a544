/*
 * Custom action with properties and extended properties that lists its inputs and outputs; both
 * listings are marked as able to throw.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model.Integration
{
    public interface ICustomAction : ICustomObjectWithProperties, ICustomObjectWithExtendedProperties
    {
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomActionInput> GetInputs();
        [STAttribute(Throws = "java.lang.Exception")]
        IEnumerable<ICustomActionOutput> GetOutputs();
    }
}
