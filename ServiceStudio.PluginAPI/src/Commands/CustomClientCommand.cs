using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.PluginAPI.Commands
{
    /// <summary>
    ///  This "interface" should not be used by most plugins (it's meant for plugins that want multiple features in a single plugin)
    ///  Plugins that wish to provide a command to the clients context menus should use CustomClientCommand instead
    /// </summary>
    /// <typeparam name="ConcreteType">The plugin's Type that wants to provide a command</typeparam>
    /// <typeparam name="CustomObjectDescriptorType">The first parameter passed to CustomCommand it's the concrete target descriptor type</typeparam>
    public abstract class CustomClientCommand<ConcreteType, CustomObjectDescriptorType> : CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomClient>
        where ConcreteType : CustomClientCommand<ConcreteType, CustomObjectDescriptorType>, new()
        where CustomObjectDescriptorType : CustomClientDescriptor<CustomObjectDescriptorType>, new()
    {
        /// <summary>
        /// Called from the sealed Execute with the target cast to ICustomClient.
        /// </summary>
        protected abstract override CustomCommandResult InnerExecute(ICustomClient target, CustomCommandArgs args);

        /// <summary>
        /// Client commands appear only in the eSpace tree context menu.
        /// </summary>
        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get { yield return InteractionType.ESpaceTreeContextMenu; }
        }
    }
}
