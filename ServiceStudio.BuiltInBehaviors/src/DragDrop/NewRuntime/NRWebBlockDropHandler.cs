/*
 * Handles drops onto a WebBlock. Dropping a screen on a block named Menu (any letter case) adds a
 * menu item to the block's menu container. On a real drop, the screen is dispatched into the
 * container's first child placeholder and the new item is moved to the end of the container.
 * Test-only drops skip creation but still return Create feedback with the screen's icon. All other
 * drops, and menu drops that cannot be carried out, go to the base handler.
 */
using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public sealed class NRWebBlockDropHandler : OverDropTargetAbstractDropHandler<NRWebBlockDropHandler, WebBlock>
    {
        private static readonly UIDropDispatcher UIDropDispatcher;

        static NRWebBlockDropHandler()
        {
            UIDropDispatcher = new UIDropDispatcher();

            UIDropDispatcher.RegisterDropHandlerForType<IContentNode>();
        }

        protected override DropResult Handle(WebBlock webBlock, DropParameters dropParameters)
        {
            // The block is matched by display name; a block that has another name, or that is
            // dragged something other than a screen, goes straight to base handling.
            if (webBlock.DisplayName.EqualsIgnoreCase("Menu"))
            {
                switch (dropParameters.ObjectBeingDragged)
                {
                    // convert a screen into a menu item
                    case IWebScreen screen:
                        var menuContainer = GetMenuContainer(webBlock);
                        if (menuContainer == null)
                        {
                            return BaseHandle(webBlock, dropParameters);
                        }

                        AbstractObject newMenuItem = null;
                        // In test mode the dispatcher is never called, so the feedback returned
                        // below carries no created object or kind.
                        if (!dropParameters.TestOnly &&
                            !InnerHandlerDropInMenuContainer(menuContainer, screen.AsAbstractObject(), dropParameters, out newMenuItem))
                        {
                            return BaseHandle(webBlock, dropParameters);
                        }

                        // The screen's icon gets a stars overlay to show that a menu item will be
                        // created.
                        var screenAsIcon = screen.Icon.ToIcon().WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                        var createdObjects = newMenuItem?.AbstractObjectKind;
                        // Empty text replaces a null screen name, and the feedback points at the
                        // whole block rather than a position inside it.
                        return new DropResult(
                            new DropFeedback(DropType.Create, screenAsIcon, screen.Name ?? "", webBlock, OverDropTargetRelativeLocation.Instance),
                            createdObjects, newMenuItem, false);
                }
            }

            return base.BaseHandle(webBlock, dropParameters);
        }

        public static CustomWidget GetMenuContainer(WebBlock webBlock)
        {
            // A container qualifies only when its widget descriptor is a container descriptor and
            // its style is a text literal containing menu-links; a null or non-literal style is
            // excluded by the == true test. The first match in child order is used, or null if
            // none.
            var menuContainers = webBlock.GetAllChildrenOfType<CustomWidget>().Where(w => w.CustomWidgetDescriptor is PluginAPI.Descriptors.Builtin.IContainerWidgetDescriptor 
                                                                                          && w.Style?.AsTextLiteral()?.Contains("menu-links") == true);
            return (CustomWidget) menuContainers.FirstOrDefault();
        }

        public static bool InnerHandlerDropInMenuContainer(CustomWidget dropTarget, AbstractObject draggedObject,
            DropParameters dropParameters, out AbstractObject newObj)
        {
            // With no child placeholders nothing is dispatched and the method returns false.
            // Otherwise the first placeholder is the anchor, and no parent content node is passed.
            var drop = dropTarget.ChildPlaceholders.IsNullOrEmpty() 
                ? null 
                : UIDropDispatcher.Handle(PluginAPI.Model.UI.UIProviders.UIAutomationProvider, draggedObject.GetDropParametersWithReferenceObject(dropParameters), null, null, dropTarget.ChildPlaceholders.First());
            
            // Only the first new or updated object is taken as the menu item.
            newObj = drop?.NewOrUpdatedObjects?.FirstOrDefault();
            
            if (newObj == null)
            {
                return false;
            }

            // move object to the end of the container
            newObj.MoveToEnd();
            return true;
        }
    }
}
