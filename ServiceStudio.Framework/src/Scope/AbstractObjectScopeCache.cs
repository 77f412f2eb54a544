/*
 * Provides a scope cache tied to a model object. Its module comes from that object's OwnerESpace.
 * Its parent cache is found by moving to the object's parent and asking that parent for its
 * top-level scope entries cache.
 */
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public abstract class AbstractObjectScopeCache : ScopeCache
    {
        protected readonly AbstractObject owner;

        public AbstractObjectScopeCache(AbstractObject owner)
            : base(owner)
        {
            this.owner = owner;
        }

        protected sealed override ESpace OwnerESpace
        {
            get
            {
                return this.owner.OwnerESpace;
            }
        }

        public override ScopeCache GetParent(AbstractObject context, PropertyDescriptor property)
        {
            AbstractObject parentObj = this.owner.GetParent();
            // An object with no parent ends the chain of scope caches.
            if (parentObj == null)
                return null;

            return parentObj.GetTopLevelScopeEntriesCache(context, property);
        }
    }
}
