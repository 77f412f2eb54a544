/*
 * Base for commands on ICustomObject targets described by a CustomObjectDescriptor. It narrows
 * InnerExecute to ICustomObject and offers the command in the UI editor context menu and toolbar
 * and in the eSpace tree context menu.
 */
using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Commands
{
    public abstract class CustomObjectCommand<ConcreteType, CustomObjectDescriptorType> : CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomObject>
        where ConcreteType : CustomObjectCommand<ConcreteType, CustomObjectDescriptorType>, new()
        where CustomObjectDescriptorType : CustomObjectDescriptor<CustomObjectDescriptorType>, new()
    {
        protected abstract override CustomCommandResult InnerExecute(ICustomObject target, CustomCommandArgs args);

        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get
            {
                yield return InteractionType.UIEditorContextMenu;
                yield return InteractionType.UIEditorToolBar;
                yield return InteractionType.ESpaceTreeContextMenu;
            }
        }
    }
}
