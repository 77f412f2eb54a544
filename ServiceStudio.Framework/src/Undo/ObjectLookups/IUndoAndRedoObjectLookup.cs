/*
 * Internal lookup that is told about created and deleted object identifiers and embedded objects,
 * and hands out the next index for each identifier.
 */
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.ObjectLookups {
    internal interface IUndoAndRedoObjectLookup {
        void OnCreateObjectFound(IObjectIdentifier id);
        void OnDeleteObjectFound(IObjectIdentifier id);
        void RegisterEmbeddedObject(IObjectWithIdentifier obj);

        int GetNextIndexForIdentifier(IObjectIdentifier id);
    }
}
