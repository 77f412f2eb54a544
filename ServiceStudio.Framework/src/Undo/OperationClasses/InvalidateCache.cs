/*
 * A recorded cache invalidation for a model object that replays by calling setValueFunc on the
 * object held in a ValueHolder. The cache kind passes to the base with the eSpace instance id and
 * object key. Verify and Hash kinds have their own operation classes, and the Signature and
 * NeedsSignature kinds are excluded as well. Equality adds the dependency, so invalidations of one
 * cache for different dependencies are kept apart.
 */
#nullable disable
using System;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed partial class InvalidateCache<ObjectType> : InvalidateCacheOperation
        where ObjectType : AbstractObject
    {
        private readonly ValueHolder<ObjectType> obj;
        private Action<ObjectType> setValueFunc;
        private object dependency;
        /// <summary>
        /// SaveCache invalidations must name a dependency, which becomes part of the operation's
        /// identity.
        /// </summary>
        private InvalidateCache(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc, object dependency)
            :base(obj.OwnerESpace.InstanceId, obj.Key, cacheType)
        {
            cacheType.MustNotBeEqualTo(Operations.CacheType.Verify);
            cacheType.MustNotBeEqualTo(Operations.CacheType.Hash);
            cacheType.MustNotBeEqualTo(Operations.CacheType.Signature);
            cacheType.MustNotBeEqualTo(Operations.CacheType.NeedsSignature);
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(cacheType != Operations.CacheType.SaveCache || dependency != null);

            this.obj = ValueHolderFactory<ObjectType>.Create(obj);
            this.setValueFunc = setValueFunc;
            this.dependency = dependency;
        }

        protected override void ChangeValue()
        {
            // Resolves the held object at replay time and lets the supplied delegate do the actual
            // reset.
            setValueFunc(obj.GetValue());
        }

        public override bool Equals(object obj)
        {
            InvalidateCache<ObjectType> e = obj as InvalidateCache<ObjectType>;

            // Two operations match only if the base comparison matches and their dependencies are
            // equal; two null dependencies count as equal.
            return e != null && base.Equals(obj) && object.Equals(dependency, e.dependency);
        }

        public override int GetHashCode()
        {
            // The dependency is mixed in with a null-safe hash so that equal operations keep equal
            // hash codes.
            return base.GetHashCode() ^ ObjectUtils.SafeGetHashCode(dependency);
        }

        public override string ToString()
        {
            return base.ToString() + (dependency != null ? " For " + dependency : "");
        }

        public static void Create(ObjectType obj, Operations.CacheType cacheType, Action<ObjectType> setValueFunc, object dependency)
        {
            CreateAndAddCacheFieldOperation(obj, () => new InvalidateCache<ObjectType>(obj, cacheType, setValueFunc, dependency));
        }
    }
}
