/*
 * Base for commands on ICustomService targets whose descriptor derives from
 * CustomServiceDescriptor; such commands are offered only in the eSpace tree context menu.
 */
using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.PluginAPI.Commands
{
    public abstract class CustomServiceCommand<ConcreteType, CustomObjectDescriptorType> : CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomService>
        where ConcreteType : CustomServiceCommand<ConcreteType, CustomObjectDescriptorType>, new()
        where CustomObjectDescriptorType : CustomServiceDescriptor<CustomObjectDescriptorType>, new()
    {
        /// <summary>
        /// Despite its name, openDialog receives the CustomCommandArgs passed to Execute.
        /// </summary>
        protected abstract override CustomCommandResult InnerExecute(ICustomService target, CustomCommandArgs openDialog);

        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get { yield return InteractionType.ESpaceTreeContextMenu; }
        }
    }
}
