/*
 * Records the deletion of an object's verify cache so it can be reversed. Undo initialises the
 * cache again with false and redo deletes it. The object is held through a value holder, and the
 * entry is registered under the owner eSpace's instance id.
 */
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation store the deletion of a verify cache.
    /// </summary>
    internal sealed class DeleteVerifyCache : Operation
    {
        private readonly ValueHolder<AbstractObject> obj;
        public static void Create(AbstractObject obj)
        {
            CreateAndAdd(
                obj.OwnerESpace.InstanceId,
                () => new DeleteVerifyCache(obj)
            );
        }

        private DeleteVerifyCache(AbstractObject obj)
        {
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
        }

        public override void Undo()
        {
            // Same call, with the same false argument, that CreateVerifyCache uses on redo.
            obj.GetValue().InitVerifyCache(false);
        }

        public override void Redo()
        {
            obj.GetValue().DeleteVerifyCache();
        }

        public override void Dispose()
        {
        }

        public override string ToString()
        {
            return "Delete Verify Cache " + obj;
        }
    }
}
