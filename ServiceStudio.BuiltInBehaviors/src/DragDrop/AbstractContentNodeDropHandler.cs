/*
 * Handles a drop onto an abstract content node. A web screen dropped on the block that serves as
 * its theme's menu, while another node is open in the editor, becomes a menu or submenu entry in
 * that block's top menu container. Every other drop goes to the generic widget-parent handling,
 * then to the base handler if that returns null.
 */
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop {
    public class AbstractContentNodeDropHandler : OverDropTargetAbstractDropHandler<AbstractContentNodeDropHandler, AbstractContentNode> {
        protected override DropResult Handle(AbstractContentNode dropTarget, DropParameters dropParameters) {
            // Dropping onto the node already open in this editor skips the menu shortcut.
            if (dropParameters.DropTargetPresenter is IEditorPresenter editorPresenter && editorPresenter.ObjectInEdition != dropTarget) {
                if (dropTarget is WebBlock dropTargetBlock && dropParameters.ObjectBeingDragged is WebScreen webScreen) {
                    var theme = ((IWidgetOwner)dropTargetBlock).GetThemeBeingUsed();
                    if (theme != null) {
                        if (Menu.TryGetMenuOrProxyWhenThereIsNoMenu(theme) is Menu themeMenu && themeMenu.MenuBlock == dropTargetBlock) {
                            // Without a top menu container, control falls through to the generic
                            // drop below.
                            var webBlockTopContainer = dropTargetBlock.GetAllChildrenOfType<Container>().FirstOrDefault(cnt => Menu.IsTopMenuContainer(cnt));
                            if (webBlockTopContainer != null) {
                                return LegacyWidgetDropHandler.InnerTryCreateMenuOrSubMenu(webBlockTopContainer, webScreen, themeMenu, dropParameters.DropTargetPresenter, dropParameters.TestOnly);
                            }
                        }
                    }
                }
            }
            // BaseHandle runs only when this call returns null; the error message is passed by ref
            // so the call can write it back into the parameters.
            return LegacyWidgetDropHandler.TryDropOnWidgetParent(dropTarget.GetThemeBeingUsed(),
                                                              dropTarget.AbstractContentNodeKind,
                                                              dropTarget,
                                                              dropParameters.ObjectBeingDragged,
                                                              dropParameters.AllowedDropTypes,
                                                              dropParameters.TestOnly,
                                                              dropParameters.DropTargetPresenter,
                                                              dropParameters.ExtraInfo,
                                                              ref dropParameters.IntelliWarpErrorMessage) ??
                                                              BaseHandle(dropTarget, dropParameters);
        }
    }
}
