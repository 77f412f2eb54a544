/*
 * Records that an object's verify cache in an eSpace must be invalidated. On replay, the eSpace is
 * looked up again by instance id, and InnerInvalidate is called on its verify cache for the stored
 * key.
 */
#nullable disable
using BridaNia.ObjectKeys;
using ServiceStudio.Model;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class InvalidateVerifyCache : InvalidateCacheOperation
    {
        public static void Create(ESpace eSpace, ObjectKey objKey)
        {
            CreateAndAddCacheFieldOperation(eSpace.InstanceId, () => new InvalidateVerifyCache(eSpace, objKey));
        }

        private InvalidateVerifyCache(ESpace eSpace, ObjectKey objKey)
            : base(eSpace.InstanceId, objKey, Operations.CacheType.Verify)
        { }

        protected override void ChangeValue()
        {
            // The eSpace is resolved by id at replay rather than kept as a reference from creation
            // time.
            var eSpace = ESpaceInstances.GetESpaceByInstanceId(eSpaceInstanceId);
            eSpace.GetVerifyCache(objKey).InnerInvalidate(eSpace);
        }
    }
}
