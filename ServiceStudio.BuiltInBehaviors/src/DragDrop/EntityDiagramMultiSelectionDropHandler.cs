/*
 * Adds the entities of a multi-selection dropped on an entity diagram at the drop point, skipping
 * any the diagram already shows and building feedback from each entity's icon and name. In
 * test-only mode it returns that feedback without changing the diagram; any other dragged object
 * goes to BaseHandle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;

namespace ServiceStudio.DragDrop;

public class EntityDiagramMultiSelectionDropHandler : InSpecificPointAbstractDropHandler<EntityDiagramMultiSelectionDropHandler, EntityDiagram>
{
    protected override DropResult Handle(EntityDiagram dropTarget, int x, int y, DropParameters dropParameters)
    {
        if (dropParameters.ObjectBeingDragged is MultipleSelectionDrag multipleSelectionDrag)
        {
            IEnumerable<AbstractEntity> existingEntities = dropTarget.Nodes.OfType<DiagramEntity>().Select(node => node.Entity);
            // Both queries are deferred, so each Contains rescans the diagram nodes and
            // entitiesToAdd is re-evaluated at each later use.
            IEnumerable<AbstractEntity> entitiesToAdd = multipleSelectionDrag.Objects.OfType<AbstractEntity>().Where(entity => !existingEntities.Contains(entity));

            if(entitiesToAdd.IsEmpty())
            {
                // When nothing new is dragged, null is returned and BaseHandle is not consulted.
                return null;
            }

            DropFeedbackElement[] dropFeedbackElements = entitiesToAdd.Select(entity => new DropFeedbackElement(entity.Icon, entity.Name)).ToArray();

            if (dropParameters.TestOnly)
            {
                return new DropResult(new DropFeedback(DropType.Move, dropFeedbackElements), (AbstractObjectKind)null, (AbstractObject)null, false, (TextSelection)null, (PropertyDescriptor)null);
            }

            // On an empty diagram the drop point is ignored and entities are placed at 1000, 1000.
            bool isEmpty = !dropTarget.Nodes.Any();

            IEnumerable<DiagramEntity> createdEntities = EntityCommands.AddEntitiesToEntityDiagram(
                dropTarget,
                entitiesToAdd,
                isEmpty ? 1000 : x,
                isEmpty ? 1000 : y);

            return new DropResult(
                new DropFeedback(DropType.Move, dropFeedbackElements),
                createdEntities.Select(node => node.AbstractObjectKind),
                createdEntities,
                false,
                null,
                null);
        }

        return BaseHandle(dropTarget, x, y, dropParameters);
    }
}
