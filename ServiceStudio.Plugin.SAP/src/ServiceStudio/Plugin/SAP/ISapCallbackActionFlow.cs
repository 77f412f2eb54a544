/*
 * Action that is also a plugin callback, tagged with a CallbackType: before connection, before
 * call, after call, or unknown. It has the same input, callback-input and output factory methods
 * as ISapAction, but no function name or group.
 */
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model;

namespace ServiceStudio.Plugin.SAP;

public interface ISapCallbackActionFlow : IPluginCallback, IAction
{
    global::ServiceStudio.Plugin.SAP.Enumerations.CallbackType CallbackType
    {
        get;
        set;
    }
    ISapActionInput CreateSapActionInput(string name = null, IKey key = null);
    ISapCallbackActionFlowInput CreateSapCallbackActionFlowInput(string name = null, IKey key = null);
    System.Collections.Generic.IEnumerable<ISapActionOutput> OutputParameters
    {
        get;
    }
    ISapActionOutput CreateOutputParameter(string name = null, IKey key = null);
}
