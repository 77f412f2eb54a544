using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.PluginAPI.Commands
{
    /// <summary>
    ///  This "interface" should not be used by most plugins (it's meant for plugins that want multiple features in a single plugin)
    ///  Plugins that wish to provide a command to the actions context menus should use CustomActionCommand instead
    /// </summary>
    /// <typeparam name="ConcreteType">The plugin's Type that wants to provide a command</typeparam>
    /// <typeparam name="CustomObjectDescriptorType">The first parameter passed to CustomCommand it's the concrete target descriptor type</typeparam>
    /// <typeparam name="ParentType">The second parameter passed to CustomCommand it's the concrete target type parent type</typeparam>
    public abstract class CustomActionCommand<ConcreteType, CustomObjectDescriptorType, ParentType> :
        CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomAction>
        where ConcreteType : CustomActionCommand<ConcreteType, CustomObjectDescriptorType, ParentType>, new()
        where CustomObjectDescriptorType : CustomActionDescriptor<CustomObjectDescriptorType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        /// <summary>
        /// Receives the target already cast to ICustomAction by the base Execute.
        /// </summary>
        protected abstract override CustomCommandResult InnerExecute(ICustomAction target, CustomCommandArgs args);

        /// <summary>
        /// Action commands appear only in the eSpace tree context menu.
        /// </summary>
        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            // Yield gives a fresh single-item sequence on each get.
            get { yield return InteractionType.ESpaceTreeContextMenu; }
        }
    }
}
