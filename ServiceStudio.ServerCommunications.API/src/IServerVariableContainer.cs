/*
 * Contract for a tree of debugger variables, each with a tag name, a type, a value, an
 * unavailability test and children fetched or created by name.
 */
using ServiceStudio.PluginAPI.Debugger;
using System;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IServerVariableContainer: IVariableContainer
    {
        string TagName { get; }

        IEnumerable<IServerVariableContainer> VariableChildren { get; }

        VariableType Type { get; set; }

        IServerVariableContainer GetOrCreateChild(string name);

        void SetValue(string value, bool wasTrimmed);

        Func<string, bool> IsUnavailable { get; set; }
    }
}
