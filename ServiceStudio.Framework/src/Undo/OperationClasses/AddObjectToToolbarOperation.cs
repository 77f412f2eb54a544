/*
 * Records adding an object to its eSpace's widget toolbar cache so the step can be undone and
 * redone. The object is kept through a value holder and the eSpace by its instance id. Each undo
 * or redo looks the eSpace up again by that id, then removes or re-adds the object and re-sorts
 * the cache.
 */
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using System;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation adds an object to the Toolbar Cache
    /// </summary>
    internal sealed class AddObjectToToolbarOperation : Operation
    {
        private readonly ValueHolder<AbstractObject> obj;
        private readonly Guid eSpaceInstanceId;

        public static void Create(AbstractObject obj)
        {
            // The entry is registered under the owner eSpace's instance id, and the operation
            // itself is built through the factory lambda.
            CreateAndAdd(
                obj.OwnerESpace.InstanceId,
                () => new AddObjectToToolbarOperation(obj)
            );
        }

        private AddObjectToToolbarOperation(AbstractObject obj)
        {
            this.eSpaceInstanceId = obj.OwnerESpace.InstanceId;
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
        }

        public override void Undo()
        {
            ESpace esp = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            esp.WidgetsToolbarCache.RemoveObjectFromToolbar(obj.GetValue());
            // Sorting follows both the remove here and the add in Redo, so the toolbar order is
            // rebuilt after either direction.
            esp.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Redo()
        {
            ESpace esp = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            esp.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(obj.GetValue());
            esp.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Dispose()
        {
            //Nothing to do            
        }

        public override string ToString()
        {
            return "Add to Toolbar Cache " + obj;
        }
    }
}
