/*
 * Undoable operation recording that an object was removed from its eSpace's widgets toolbar cache.
 * Create registers it through CreateAndAdd keyed by the eSpace instance id. Redo removes the
 * object again and Undo adds or updates it back, and each re-sorts the toolbar afterwards.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using C5;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class RemoveObjectFromToolbarOperation : Operation
    {
        /// <summary>
        /// The object is held through a value holder and resolved on each undo or redo rather than
        /// kept as a plain field.
        /// </summary>
        private readonly ValueHolder<AbstractObject> obj;
        public static void Create(AbstractObject obj)
        {
            CreateAndAdd(obj.OwnerESpace.InstanceId, () => new RemoveObjectFromToolbarOperation(obj));
        }

        private readonly Guid eSpaceInstanceId;


        private RemoveObjectFromToolbarOperation(AbstractObject obj)
        {
            // Only the instance id is stored; the eSpace is looked up again on every undo and redo
            // through ESpaceInstances.
            this.eSpaceInstanceId = obj.OwnerESpace.InstanceId;
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
        }

        public override void Undo()
        {
            ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            eSpace.WidgetsToolbarCache.AddOrUpdateObjectToToolbar(obj.GetValue());
            // Sorting after the change restores the toolbar order that adding alone would not
            // guarantee.
            eSpace.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Redo()
        {
            ESpace eSpace = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            eSpace.WidgetsToolbarCache.RemoveObjectFromToolbar(obj.GetValue());
            eSpace.WidgetsToolbarCache.SortObjectsInToolbar();
        }

        public override void Dispose() { }

        public override string ToString()
        {
            return "Remove from Toolbar Cache " + obj?.ToString();
        }
    }
}
