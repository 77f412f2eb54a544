/*
 * Consumed-action contract carrying a function name, description and group name. Its factory
 * methods create action inputs, callback-flow inputs and output parameters, each optionally given
 * a name and key. Only the outputs are exposed here as a sequence.
 */
using System.Collections.Generic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model;

namespace ServiceStudio.Plugin.SAP;

public interface ISapAction : IConsumedAction
{
    string FunctionName
    {
        get;
        set;
    }
    string FunctionDescription
    {
        get;
        set;
    }
    string GroupName
    {
        get;
        set;
    }
    ISapActionInput CreateSapActionInput(string name = null, IKey key = null);
    ISapCallbackActionFlowInput CreateSapCallbackActionFlowInput(string name = null, IKey key = null);
    IEnumerable<ISapActionOutput> OutputParameters
    {
        get;
    }
    ISapActionOutput CreateOutputParameter(string name = null, IKey key = null);
}
