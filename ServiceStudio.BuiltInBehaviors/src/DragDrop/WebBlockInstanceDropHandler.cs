/*
 * Lets an entity dropped on a web block instance replace the data source of the block's widget,
 * and passes every other drop to the base handler. The generic abstract handler holds the logic,
 * and the sealed class binds it to WebBlockInstance. The test-only flag is passed on to the
 * replace call.
 */
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Model;

namespace ServiceStudio.DragDrop {

    public abstract class AbstractWebBlockInstanceDropHandler<ConcreteCommandType, TargetType> : OverDropTargetAbstractDropHandler<ConcreteCommandType, TargetType>
        where ConcreteCommandType : AbstractWebBlockInstanceDropHandler<ConcreteCommandType, TargetType>, new()
        where TargetType : IWebBlockInstance {

        #region Private methods

        /// <summary>
        /// Dropping an entity on a block replaces the block's data source when the block supports
        /// that. Otherwise the base handler takes the drop.
        /// </summary>
        protected override DropResult Handle(TargetType block, DropParameters dropParameters) {
            ServiceStudio.Model.AbstractEntity entity = dropParameters.ObjectBeingDragged as ServiceStudio.Model.AbstractEntity;
            if (entity != null) {
                // The replace is tried only when the block's widget has a replaceable data
                // descriptor. The nearest parent content node is passed in as context.
                if (block.AsAbstractWidget() is IWidgetWithReplaceableDataDescriptor dataWidget
                    && PluginAPI.Model.UI.UIProviders.DataSourceOperations.TryReplaceOnDataSource(dataWidget, block.AsAbstractObject().FindParent<ServiceStudio.Model.Interfaces.IContentNode>() as IContentNode, dataWidget.DataSource, entity, dropParameters.TestOnly, true)) {
                    // The feedback shows the entity icon with a star overlay. The widget is
                    // reported as the updated object, with reordering off.
                    return new DropResult(new DropFeedback(DropType.Replace, entity.DefaultIcon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), $"Replace data with {entity.Name}", block.AsAbstractWidget(), null), block.AsAbstractWidget().AbstractWidgetKind, block.AsAbstractWidget(), false, null, null);
                }
            }

            // Reached when the dragged object is not an entity, or when the replace declines.
            return BaseHandle(block, dropParameters);
        }

        #endregion
    }

    /// <summary>
    /// Adds no behavior of its own and only fixes the target type.
    /// </summary>
    public sealed class WebBlockInstanceDropHandler : AbstractWebBlockInstanceDropHandler<WebBlockInstanceDropHandler, Model.WebWidgets.WebBlockInstance> {
    }
}
