/*
 * Undo entry marking that an object came into existence; identifier handling comes from the base
 * shared with DeleteObject. Undo and redo both report the identifier to the lookup through
 * OnCreateObjectFound. Undo first tells a parsed expression it is being deleted and invalidates
 * save caches.
 */
using ServiceStudio.WeakReferences;
using ServiceStudio.Expressions;
using ServiceStudio.Undo.ObjectLookups;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation handles the change of an object state to exists.
    /// </summary>
    internal sealed class CreateObject : DeleteOrCreateObject
    {
        public CreateObject(IObjectIdentifier id) : base(id)
        {
        }

        internal override void Undo(IUndoAndRedoObjectLookup objectLookup)
        {
            if (Id is AbstractObjectIdentifier)
            {
                // Only a ParsedExpression found for this id is notified; for any other object the
                // cast gives null and the step is skipped.
                var parsedExpr = ObjectLookup.GetObject<ServiceStudio.Model.AbstractObject>(Id) as ParsedExpression;
                if (parsedExpr != null)
                    parsedExpr.OnDeletion();
            }

            InvalidateAllSaveCaches();
            objectLookup.OnCreateObjectFound(Id);
        }

        internal override void Redo(IUndoAndRedoObjectLookup objectLookup)
        {
            objectLookup.OnCreateObjectFound(Id);
        }

        public override string ToString()
        {
            return "CreateObject " + Id;
        }
    }
}
