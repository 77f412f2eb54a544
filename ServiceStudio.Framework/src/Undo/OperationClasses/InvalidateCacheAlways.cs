/*
 * Records an operation that resets an object's NeedsSignature cache by running a caller-supplied
 * action on it. The object is kept in a value holder and looked up again only when ChangeValue
 * runs. Create wraps construction in a lambda and passes it to the shared cache-field
 * registration.
 */
#nullable disable
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed partial class InvalidateCacheAlways<ObjectType> : InvalidateCacheOperation
        where ObjectType : AbstractObject
    {
        /// <summary>
        /// The object is reached through this holder rather than a direct reference, so GetValue
        /// supplies it at the moment the action runs.
        /// </summary>
        private readonly ValueHolder<ObjectType> obj;
        private Action<ObjectType> setValueFunc;
        /// <summary>
        /// Only NeedsSignature is accepted here.
        /// </summary>
        private InvalidateCacheAlways(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc)
            : base(obj.OwnerESpace.InstanceId, obj.Key, cacheType)
        {
            cacheType.MustBeEqualTo(Operations.CacheType.NeedsSignature);

            this.obj = ValueHolderFactory<ObjectType>.Create(obj);
            this.setValueFunc = setValueFunc;
        }

        protected override void ChangeValue()
        {
            setValueFunc(obj.GetValue());
        }

        /// <summary>
        /// Returning false lets the same invalidation be registered more than once instead of being
        /// collapsed into one entry.
        /// </summary>
        public override bool OnlyRegisterOnce => false;

        /// <summary>
        /// The constructor runs inside the lambda, so the NeedsSignature check happens only when
        /// CreateAndAddCacheFieldOperation invokes the lambda.
        /// </summary>
        public static void Create(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc)
        {
            CreateAndAddCacheFieldOperation(obj, () => new InvalidateCacheAlways<ObjectType>(obj, cacheType, setValueFunc));
        }
    }
}
