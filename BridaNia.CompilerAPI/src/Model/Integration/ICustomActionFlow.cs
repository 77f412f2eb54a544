using System.Collections.Generic;

namespace BridaNia.CompilerAPI.Model.Integration
{
    public interface ICustomActionFlow : ICustomObjectWithProperties, ICustomObjectWithExtendedProperties
    {
        /// <summary>
        /// Uses the same input and output types as ICustomAction, so one input or output descriptor
        /// serves both.
        /// </summary>
        IEnumerable<ICustomActionInput> GetInputs();
        IEnumerable<ICustomActionOutput> GetOutputs();

        /// <summary>
        /// This method is responsible for dumping the calling block that belongs to the action flow itself - e.g. during the action method execution.
        /// </summary>
        string DumpFlowCall(string contextVarName, IEnumerable<string> inputParameters, IEnumerable<string> outputParameters);
        string DumpParentContextStart(string requestName);
        string DumpParentContextEnd();
    }


}
