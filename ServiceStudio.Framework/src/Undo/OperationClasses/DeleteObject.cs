/*
 * Undo entry marking that an object was deleted, mirroring CreateObject. Both directions report
 * the identifier to the lookup through OnDeleteObjectFound. Redo first invalidates the object's
 * save caches through the base class, while undo does not.
 */
using ServiceStudio.Undo.ObjectLookups;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation handles the change of an object state to deleted.
    /// </summary>
    internal class DeleteObject : DeleteOrCreateObject
    {
        public DeleteObject(IObjectIdentifier id) : base(id)
        {
        }

        internal override void Undo(IUndoAndRedoObjectLookup objectLookup)
        {
            objectLookup.OnDeleteObjectFound(Id);
        }

        internal override void Redo(IUndoAndRedoObjectLookup objectLookup)
        {
            InvalidateAllSaveCaches();
            objectLookup.OnDeleteObjectFound(Id);
        }

        public override string ToString()
        {
            return "DeleteObject " + Id;
        }
    }
}
