/*
 * Handles drops onto a block instance. When the instance's source block is displayed as "Menu" and
 * a web screen is dragged onto it, the screen becomes an item in that block's menu container,
 * through the helpers shared with NRWebBlockDropHandler. Any other source block or dragged object,
 * a missing container, or a failed insert falls back to the base block-instance handling. In
 * test-only mode nothing is inserted and only the feedback is built.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop.NewRuntime
{
    public sealed class NRWebBlockInstanceDropHandler : AbstractWebBlockInstanceDropHandler<NRWebBlockInstanceDropHandler, WebBlockInstance>
    {
        
        protected override DropResult Handle(WebBlockInstance block, DropParameters dropParameters)
        {
            // Instances of a "Menu" block redirect a dropped screen into the source block's menu
            // container.
            if (block.SourceWebBlock != null)
            {
                // The pattern match also sends source blocks that are not Model.NRNodes.WebBlock
                // to base handling, even when they are named "Menu".
                if (block.SourceWebBlock is Model.NRNodes.WebBlock webBlock &&
                    webBlock.DisplayName.EqualsIgnoreCase("Menu"))
                {
                    switch (dropParameters.ObjectBeingDragged)
                    {
                        // convert a screen into a menu item
                        case PluginAPI.Model.UI.IWebScreen screen:
                            var menuContainer = NRWebBlockDropHandler.GetMenuContainer(webBlock);
                            if (menuContainer == null)
                            {
                                return base.Handle(block, dropParameters);
                            }

                            // The created menu item is discarded here; the result reports the
                            // block instance widget itself as the updated object.
                            if (!dropParameters.TestOnly &&
                                !NRWebBlockDropHandler.InnerHandlerDropInMenuContainer(menuContainer,
                                    screen.AsAbstractObject(), dropParameters, out _))
                            {
                                return base.Handle(block, dropParameters);
                            }

                            // The feedback icon is the screen's icon with a star overlay, and a
                            // screen with a null name gets an empty label.
                            var screenAsIcon = screen.Icon.ToIcon().WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico");
                            var sepecificWidget = block.AsAbstractWidget();
                            var createdObjects = sepecificWidget.AbstractObjectKind;
                            return new DropResult(
                                new DropFeedback(DropType.Create, screenAsIcon, screen.Name ?? "", block, OverDropTargetRelativeLocation.Instance),
                                createdObjects, sepecificWidget, false);
                    }
                }
            }
            return base.Handle(block, dropParameters);
        }
    }
}
