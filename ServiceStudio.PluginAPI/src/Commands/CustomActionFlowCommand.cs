using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.PluginAPI.Commands
{
    /// <summary>
    ///  This "interface" should not be used by most plugins (it's meant for plugins that want multiple features in a single plugin)
    ///  Plugins that wish to provide a command to the Action Flows context menus should use CustomActionFlowCommand instead
    /// </summary>
    /// <typeparam name="ConcreteType">The plugin's Type that wants to provide a command</typeparam>
    /// <typeparam name="CustomObjectDescriptorType">The first parameter passed to CustomCommand it's the concrete target descriptor type</typeparam>
    /// <typeparam name="ParentType">The second parameter passed to CustomCommand it's the concrete target type parent type</typeparam>
    public abstract class CustomActionFlowCommand<ConcreteType, CustomObjectDescriptorType, ParentType> :
        CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomActionFlow>
        where ConcreteType : CustomActionFlowCommand<ConcreteType, CustomObjectDescriptorType, ParentType>, new()
        where CustomObjectDescriptorType : CustomActionFlowDescriptor<CustomObjectDescriptorType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        /// <summary>
        /// The second parameter carries the workspace args despite its name.
        /// </summary>
        protected abstract override CustomCommandResult InnerExecute(ICustomActionFlow target, CustomCommandArgs openDialog);

        /// <summary>
        /// Action flow commands appear only in the eSpace tree context menu.
        /// </summary>
        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            // Overrides the empty base default, so without it the command would show nowhere.
            get { yield return InteractionType.ESpaceTreeContextMenu; }
        }
    }
}
