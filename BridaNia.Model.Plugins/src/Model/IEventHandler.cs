/*
 * Produces an event's client-side code and reports its model dependencies through an out
 * parameter.
 */
using BridaNia.CodeGeneration;
using BridaNia.Model.Plugins.UI;
using System.Collections.Generic;

namespace BridaNia.Model.Plugins.Model
{
    public interface IEventHandler
    {
        Expression GetClientSideCodeFragmentForView(out IEnumerable<IModelDependency> modelDependencies);
    }
}
