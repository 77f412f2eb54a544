/*
 * Undoable record of an object being added or updated in its eSpace's widgets toolbar cache.
 * Create registers it through CreateAndAdd keyed by the eSpace instance id. Both Undo and Redo
 * call AddOrUpdateObjectToToolbar with the held object and then re-sort the toolbar, so running
 * either one leaves the object present in the cache.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using C5;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class UpdateObjectInToolbarOperation : Operation
    {
        private readonly ValueHolder<AbstractObject> obj;
        public static void Create(AbstractObject obj)
        {
            CreateAndAdd(obj.OwnerESpace.InstanceId, () => new UpdateObjectInToolbarOperation(obj));
        }

        private readonly Guid eSpaceInstanceId;


        private UpdateObjectInToolbarOperation(AbstractObject obj)
        {
            // The eSpace is stored by instance id and looked up again through ESpaceInstances on
            // each undo and redo.
            this.eSpaceInstanceId = obj.OwnerESpace.InstanceId;
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
        }

        public override void Undo()
        {
            ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            eSpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(obj.GetValue());
            // The sort follows every add or update so the toolbar order is rebuilt after the
            // change.
            eSpace.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Redo()
        {
            ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            eSpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(obj.GetValue());
            eSpace.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Dispose() { }

        public override string ToString()
        {
            return "Remove from Toolbar Cache " + obj?.ToString();
        }
    }
}
