/*
 * Records the creation of an object's verify cache so it can be reversed. Undo deletes the cache
 * and redo initialises it again with false. The object is held through a value holder, and the
 * entry is registered under the owner eSpace's instance id.
 */
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.OperationClasses
{
    /// <summary>
    /// This operation store the creation of a verify cache.
    /// </summary>
    internal sealed class CreateVerifyCache : Operation
    {
        private readonly ValueHolder<AbstractObject> obj;
        public static void Create(AbstractObject obj)
        {
            CreateAndAdd(
                obj.OwnerESpace.InstanceId,
                () => new CreateVerifyCache(obj)
            );
        }

        private CreateVerifyCache(AbstractObject obj)
        {
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
        }

        public override void Undo()
        {
            obj.GetValue().DeleteVerifyCache();
        }

        public override void Redo()
        {
            // Same call, with the same false argument, that DeleteVerifyCache uses on undo.
            obj.GetValue().InitVerifyCache(false);
        }

        public override void Dispose()
        {
        }

        public override string ToString()
        {
            return "Create Verify Cache " + obj;
        }
    }
}
