/*
 * Records that some hash kinds of a model object must be invalidated, and replays that by calling
 * InvalidateHashes with the accumulated HashType. Repeated requests are merged through Combine,
 * which ORs the flags together.
 */
#nullable disable
using ServiceStudio.Hashes;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed partial class InvalidateHashes : InvalidateCacheOperation
    {
        private readonly ValueHolder<AbstractObject> obj;
        /// <summary>
        /// Accumulated set of hash kinds; it grows through Combine.
        /// </summary>
        internal HashType hashesToInvalidate;
        private InvalidateHashes(AbstractObject obj, HashType hashesToInvalidate)
            : base(obj.OwnerESpace.InstanceId, obj.Key, Operations.CacheType.Hash)
        {
            this.obj = ValueHolderFactory<AbstractObject>.Create(obj);
            this.hashesToInvalidate = hashesToInvalidate;
        }

        protected override void ChangeValue()
        {
            obj.GetValue().InvalidateHashes(hashesToInvalidate);
        }

        public static void Create(AbstractObject obj, HashType hashesToInvalidate)
        {
            CreateAndAddCacheFieldOperation(obj, () => new InvalidateHashes(obj, hashesToInvalidate));
        }

        /// <summary>
        /// Other is cast directly, so only another InvalidateHashes may be passed. For example,
        /// flags A combined with B become A|B and the call returns true. Combining A|B with B
        /// leaves the flags as they are and returns false.
        /// </summary>
        public override bool Combine(InvalidateCacheOperation other)
        {
            InvalidateHashes h = (InvalidateHashes)other;

            HashType newHashes = this.hashesToInvalidate | h.hashesToInvalidate;

            if (this.hashesToInvalidate != newHashes)
            {
                this.hashesToInvalidate = newHashes;
                return true;
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
        {
            return base.ToString() + " [" + hashesToInvalidate + "]";
        }
    }
}
