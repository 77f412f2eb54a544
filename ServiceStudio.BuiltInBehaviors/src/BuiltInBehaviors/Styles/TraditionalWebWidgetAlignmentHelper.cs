/*
 * Applies the alignment rules to the traditional web model. There, a container is any
 * AbstractContainer, a table cell is any IAbstractCell, and the container kind used for both the
 * allowed checks and creation comes from the owning content node's kind, so every new container is
 * of that one kind.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using static ServiceStudio.Model.WebWidgets;
using System.Collections.Generic;
using System.Linq;
using AbstractContentNode = ServiceStudio.Model.Nodes.AbstractContentNode;

namespace ServiceStudio.BuiltInBehaviors.Styles
{
    public class TraditionalWebWidgetAlignmentHelper : AbstractWidgetAlignmentHelper
    {
        protected override bool IsContainer(AbstractWidget widget)
        {
            return widget is AbstractContainer;
        }
        
        protected override bool ContainerIsAllowedIn(AbstractWidget widget, IWidgetOwner owner, bool checkPlaceholder = false)
        {
            // The placeholder flag is ignored here. A null widget falls back to checking the owner
            // itself, which covers a missing parent on the sibling and text paths.
            return GetContainerWidgetKind(owner).AsAbstractObjectKind.IsAllowedIn(widget ?? owner.AsAbstractObject);
        }

        protected override bool IsTableCell(AbstractWidget widget)
        {
            return widget is IAbstractCell;
        }

        protected override AbstractWidget EncloseInContainer(IEnumerable<AbstractWidget> widgetsToAlign, AbstractWidget targetWidget)
        {
            var container = GetContainerWidgetKind(targetWidget.Owner);
            return widgetsToAlign.ToArray().EncloseIn(container).AsAbstractWidget();
        }

        protected override AbstractWidget CreateWidget(AbstractWidget widget)
        {
            return (AbstractWidget) GetContainerWidgetKind(widget.Owner).CreateInstanceInParent(widget);
        }

        private IDraggableKind GetContainerWidgetKind(IWidgetOwner owner)
        {
            // Requires the owner to be an AbstractContentNode; the cast throws
            // InvalidCastException for any other owner.
            return ((AbstractContentNode) owner).AbstractContentNodeKind.ContainerWidgetKind;
        }
    }
}
