using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Undo.ObjectLookups;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation is just a base class for Create and Delete operations
    /// </summary>
    internal abstract class DeleteOrCreateObject : Operation
    {
        /// <summary>
        /// The id is held in a value holder that Dispose never releases.
        /// </summary>
        private readonly ValueHolder<IObjectIdentifier> id; //undo operations are never disposed
        protected IObjectIdentifier Id { get { return id.GetValue(); } }

        public override void Dispose()
        {
            //nothing to dispose
        }

        /// <summary>
        /// The parameterless forms do nothing; the work is in the overloads that take an object
        /// lookup.
        /// </summary>
        public override void Undo()
        {
            //nothing to do
        }

        public override void Redo()
        {
            //nothing to do
        }

        public DeleteOrCreateObject(IObjectIdentifier id)
        {
            this.id = ValueHolderFactory<IObjectIdentifier>.Create(id);
        }

        protected void InvalidateAllSaveCaches()
        {
            // Only AbstractObject ids have save caches; an object not found is skipped.
            if (Id is AbstractObjectIdentifier)
            {
                var obj = ObjectLookup.GetObject<AbstractObject>(Id);
                if (obj != null)
                {
                    obj.InvalidateAllSaveCaches();
                }
            }
        }
    }
}
