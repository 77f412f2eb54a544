/*
 * Turns a CompoundKey back into an object or an ObjectKey relative to an anchor object, using
 * visitors that dispatch on the kind of key. A child key resolves its parent first, using the
 * anchor when Parent is null, then finds the collection by index and the object by key. A parent
 * key moves to the anchor's parent and resolves any inner key from there. Root and system keys go
 * through the anchor's ESpace. GetObject throws with a collected reason when nothing is found.
 * TryGetObject and TryGetObjectIfLoaded return null, and the latter only looks at loaded
 * collections.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml.Referers;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.WeakReferences
{
    public static partial class CompoundKeyResolver
    {
        private sealed partial class GetObjectResolver : ICompoundKeyVisitor
        {
            /// <summary>
            /// Each Visit overwrites result, and the caller reads it after Accept returns.
            /// </summary>
            private AbstractObject result;
            internal AbstractObject relativeTo;
            /// <summary>
            /// Nested resolutions overwrite this field through their out parameter, so after a
            /// failure it holds the reason from the deepest level that set one.
            /// </summary>
            private string objNotFoundReason;
            /// <summary>
            /// Passed on to every nested resolution, so one mode applies to the whole chain of
            /// keys.
            /// </summary>
            private readonly bool skipUnloadedObjects;
            private readonly bool collectObjNotFoundReason;

            public AbstractObject Result => result;
            
            public string ObjectNotFoundReason => objNotFoundReason;

            public GetObjectResolver(AbstractObject relativeTo, bool skipUnloadedObjects, bool collectObjNotFoundReason)
            {
                this.relativeTo = relativeTo;
                this.skipUnloadedObjects = skipUnloadedObjects;
                this.collectObjNotFoundReason = collectObjNotFoundReason;
            }

            public void Visit(ChildCompoundKey childCompoundKey)
            {
                var parent = childCompoundKey.Parent;

                // The parent chain is resolved against the same anchor, not against a moving one,
                // so every part of the key is relative to relativeTo.
                AbstractObject parentObj = parent == null
                    ? relativeTo
                    : CompoundKeyResolver.GetObject(parent, relativeTo, skipUnloadedObjects, collectObjNotFoundReason, out objNotFoundReason);

                if (parentObj != null)
                {
                    ISSCollection coll;
                    if (skipUnloadedObjects)
                        coll = parentObj.TryGetChildCollectionIfLoaded(childCompoundKey.ChildPart.CollectionIndex.ToCollectionIndex());
                    else
                        coll = parentObj.TryGetChildCollection(childCompoundKey.ChildPart.CollectionIndex.ToCollectionIndex());
                    if (coll == null)
                    {
                        if (collectObjNotFoundReason)
                            objNotFoundReason = $"Collection {childCompoundKey.ChildPart.CollectionIndex} doesn't exist in {parentObj.GetType().FullName} {parentObj.Key}";
                        result = null;
                        return;
                    }

                    // The key is computed with the same anchor, so a key that needs a parent gets
                    // its parent filled in before the collection lookup.
                    var childKey = childCompoundKey.GetObjectKey(relativeTo);
                    result = coll.GetValueOrDefault(childKey);

                    if (result == null && collectObjNotFoundReason)
                    {
                        objNotFoundReason = $"Object with key {childKey} not found in collection {childCompoundKey.ChildPart.CollectionIndex} in {parentObj.GetType().FullName} {parentObj.Key}";
                    }
                }
                else
                {
                    result = null;
                }    
            }

            public void Visit(CurrentCompoundKey currentCompoundKey)
            {
                result = relativeTo;
            }

            public void Visit(ParentCompoundKey parentCompoundKey)
            {   
                var parent = relativeTo.GetParent();
                var parentKey = parentCompoundKey.ParentKey;

                // An inner key is resolved with the parent as the new anchor, so each nested
                // parent key climbs one more level.
                result = parentKey == null
                    ? parent
                    : CompoundKeyResolver.GetObject(parentKey, parent, skipUnloadedObjects, collectObjNotFoundReason, out objNotFoundReason);
            }

            public void Visit(RootCompoundKey rootCompoundKey)
            {
                result = relativeTo.OwnerESpace;
            }

            public void Visit(SystemCompoundKey systemCompoundKey)
            {
                // A system object is found by its key in the ESpace's SystemObjects, whatever the
                // anchor is inside that ESpace.
                result = relativeTo.OwnerESpace.SystemObjects[systemCompoundKey.Key];
            }
        }

        /// <summary>
        /// Used by the Try methods, which never build failure messages.
        /// </summary>
        private static AbstractObject GetObject(CompoundKey key, AbstractObject relativeTo, bool skipUnloadedObjects)
        {
            GetObjectResolver visitor = new GetObjectResolver(relativeTo, skipUnloadedObjects, false);
            key.Accept(visitor);
            return visitor.Result;
        }

        private static AbstractObject GetObject(CompoundKey key, AbstractObject relativeTo, bool skipUnloadedObjects, bool collectObjNotFoundReason, out string objNotFoundReason)
        {
            GetObjectResolver visitor = new GetObjectResolver(relativeTo, skipUnloadedObjects, collectObjNotFoundReason);
            key.Accept(visitor);
            objNotFoundReason = visitor.ObjectNotFoundReason;
            return visitor.Result;
        }

        public static AbstractObject GetObject(this CompoundKey key, AbstractObject relativeTo)
        {
            // Reasons are collected only here because they are used only in the exception message
            // below.
            var result = GetObject(key, relativeTo, false, true, out string objNotFoundReason);

            if (result == null)
            {
                // The feature flag only chooses the exception type. Both exceptions carry the same
                // message.
                if (Common.FeatureManagement.FeaturesProvider.Values.AlwaysOn_RecoverInconsistentReferers)
                {
                    throw new MissingObjectException($"Object not found: {key}. {objNotFoundReason}");
                }
                else
                {
                    // We may throw an argument null exception here instead, but it may cause the
                    // calling code to break in unexpected ways if it's not prepared to catch it.
                    throw new InvalidRefererException($"Object not found: {key}. {objNotFoundReason}", null);
                }
            }

            return result;
        }

        public static AbstractObject TryGetObject(this CompoundKey key, AbstractObject relativeTo)
        {
            return GetObject(key, relativeTo, false);
        }

        public static AbstractObject TryGetObjectIfLoaded(this CompoundKey key, AbstractObject relativeTo)
        {
            return GetObject(key, relativeTo, true);
        }

        private sealed partial class GetObjectKeyResolver : ICompoundKeyVisitor
        {
            internal AbstractObject relativeTo;
            private ObjectKey result;

            public ObjectKey Result => result;

            public GetObjectKeyResolver(AbstractObject relativeTo)
            {
                this.relativeTo = relativeTo;
            }

            public void Visit(ChildCompoundKey childCompoundKey)
            {
                // The stored ObjectKey is returned as is unless it needs a parent.
                result = childCompoundKey.ChildPart.ObjectKey;

                if (result.NeedsParent) 
                {
                    // The stored key must not already have a parent. Parent is set on the result
                    // of Duplicate(), not on the key held inside the compound key.
                    result.Parent.MustNotBeSet();
                    result = result.Duplicate();

                    if (childCompoundKey.Parent != null)
                    {
                        // The parent's key is resolved recursively with the same anchor, matching
                        // the object lookup in GetObjectResolver.
                        result.Parent = childCompoundKey.Parent.GetObjectKey(relativeTo);
                    }
                    else
                    {
                        result.Parent = relativeTo.Key;
                    }
                }
            }

            public void Visit(CurrentCompoundKey currentCompoundKey)
            {
                result = relativeTo.Key;
            }

            public void Visit(ParentCompoundKey parentCompoundKey)
            {
                var parentKey = parentCompoundKey.ParentKey;

                // This mirrors GetObjectResolver: an inner key is evaluated from the anchor's
                // parent.
                result = parentKey == null
                    ? relativeTo.GetParent().Key
                    : parentKey.GetObjectKey(relativeTo.GetParent());
            }

            public void Visit(RootCompoundKey rootCompoundKey)
            {
                result = relativeTo.OwnerESpace.Key;
            }

            public void Visit(SystemCompoundKey systemCompoundKey)
            {
                // A system key carries its own ObjectKey, so the anchor is not used.
                result = systemCompoundKey.Key;
            }
        }

        public static ObjectKey GetObjectKey(this CompoundKey key, AbstractObject relativeTo)
        {
            var visitor = new GetObjectKeyResolver(relativeTo);
            key.Accept(visitor);
            return visitor.Result;
        }
    }
}
