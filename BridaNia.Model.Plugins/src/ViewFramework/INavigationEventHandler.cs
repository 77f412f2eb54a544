/*
 * An event handler that navigates. It gives the navigation type, whether to use the transition
 * from history, a transition object, the client-side code with its model dependencies, and the
 * absolute URL with its binding.
 */
using BridaNia.CodeGeneration;
using BridaNia.Model.Plugins.Model;
using BridaNia.Model.Plugins.UI;
using System.Collections.Generic;

namespace BridaNia.Model.Plugins.ViewFramework
{
    public interface INavigationEventHandler : IEventHandler
    {
        NavigationType NavigationType { get; }
        
        bool UseTransitionFromHistory { get; }
        
        Expression TransitionObject { get; }

        Expression GetNavigationClientSideCode(out IEnumerable<IModelDependency> modelDependencies);
        
        Expression GetAbsoluteUrl(out Expression bindingExpression);
    }
}
