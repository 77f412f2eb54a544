/*
 * Base for commands on ICustomWidget targets whose descriptor derives from
 * AbstractCustomWidgetDescriptor. The command is offered in the UI editor context menu and
 * toolbar, but not in the eSpace tree.
 */
using ServiceStudio.Presenter;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Commands
{
    public abstract class CustomWidgetCommand<ConcreteType, CustomObjectDescriptorType> : CustomCommand<ConcreteType, CustomObjectDescriptorType, ICustomWidget>
        where ConcreteType : CustomWidgetCommand<ConcreteType, CustomObjectDescriptorType>, new()
        where CustomObjectDescriptorType : AbstractCustomWidgetDescriptor<CustomObjectDescriptorType>, new()
    {
        protected abstract override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args);

        public override IEnumerable<InteractionType> AllowedInteractionTypes
        {
            get
            {
                yield return InteractionType.UIEditorContextMenu;
                yield return InteractionType.UIEditorToolBar;
            }
        }
    }
}
