/*
 * Builds the CompoundKey that locates obj relative to relatedTo. System objects get a
 * SystemCompoundKey, an ESpace gets the root key and obj itself gets the current key. Relative to
 * an ESpace, an object gets a child key built on its parent's stored identifier key. Otherwise the
 * code climbs from obj until it meets relatedTo, its parent, its grandparent, or an object with no
 * parent. That last case marks the key absolute.
 */
using System;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.WeakReferences
{
    public static class CompoundKeyCreator
    {
        static CompoundKey RecursiveCreateCompoundKey(AbstractObject obj, AbstractObject relatedTo, AbstractObject relatedToParent, AbstractObject relatedToParentParent, ref bool absolute, bool topLevel)
        {
            // A null parent key means that a ChildCompoundKey starts at relatedTo. The resolver
            // treats a null Parent as its anchor.
            if (obj == relatedTo)
                return null;

            if (relatedToParent != null)
                if(obj == relatedToParent)
                    return ParentCompoundKey.FinalParentCompoundKey;

            if (relatedToParentParent != null)
                if (obj == relatedToParentParent)
                    return ParentCompoundKey.ParentParentCompoundKey;

            AbstractObject parent = obj.GetParent();
            if (parent == null)
            {
                absolute = true;
                return RootCompoundKey.Instance;
            }

            CompoundKey parentKey = RecursiveCreateCompoundKey(parent, relatedTo, relatedToParent, relatedToParentParent, ref absolute, false);
            // For example, if climbing from obj reaches the top without meeting relatedTo,
            // absolute is set. At the outermost call, the parent part is then replaced by the
            // parent's own stored absolute key. Inner levels pass false, so only the top step is
            // rebased.
            if (topLevel && absolute)
            {
                parentKey = parent.Id.CompoundKey;
            }
            return new ChildCompoundKey(parentKey, obj.CollectionMetadata.Index.ToLocalKeyValue(), obj.Key);
        }

        public static CompoundKey Create(AbstractObject obj, AbstractObject relatedTo)
        {
            obj.MustBeSet();
            if (obj.AbstractObjectKind.IsSystemObject || obj.FromSystemStructure)
                return new SystemCompoundKey(obj.Key);

            if (obj is ESpace)
                return RootCompoundKey.Instance;

            if (obj == relatedTo)
                return CurrentCompoundKey.Instance;

            if (relatedTo is ESpace)
            {
                AbstractObject parent = obj.GetParent();
                if (parent != null)
                    return new ChildCompoundKey(parent.Id.CompoundKey, obj.CollectionMetadata.Index.ToLocalKeyValue(), obj.Key);
                return RootCompoundKey.Instance;
            }

            bool absolute = false;
            var relatedToParent = relatedTo.GetParent();
            var relatedToParentParent = relatedToParent?.GetParent();
            // An ESpace parent or grandparent is passed as null, so reaching the ESpace continues
            // the climb instead of producing a parent step.
            return RecursiveCreateCompoundKey(obj, relatedTo, relatedToParent is ESpace ? null : relatedToParent, relatedToParentParent is ESpace ? null : relatedToParentParent, ref absolute, true);
        }
    }
}
