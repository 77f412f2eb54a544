/*
 * Declares an abstract base for providers that check and handle drops onto a target of type T,
 * leaving both steps to subclasses. Constructing the registering type registers a web-flow
 * provider as the drop service for web flows.
 */
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.ProcessWatcher;

namespace ServiceStudio.Commands.IntelliWarp
{
    internal abstract class IntelliWarpProvider<T> : IIntelliWarp<T>
    {
        /// <summary>
        /// Both members take the drop target and its parameters and return a DropResult.
        /// </summary>
        public abstract DropResult CanHandleDrop(T target, DropParameters dropParameters);

        public abstract DropResult HandleDrop(T target, DropParameters dropParameters);
    }

    internal class RegisterIntelliWarpProvider : AutoRegistryType<RegisterIntelliWarpProvider>
    {
        public RegisterIntelliWarpProvider()
        {
            ServicesRegistry.RegisterService<IIntelliWarp<ServiceStudio.Model.NRFlows.WebFlow>>(new IntelliWarpProviderWebFlow());
        }
    }
}
