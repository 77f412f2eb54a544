/*
 * Base descriptor for entities under a parent custom object. The object type and the tree order
 * are sealed, so subclasses cannot change them.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public abstract class CustomEntityDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomEntityDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.Entity;
        }

        /// <summary>
        /// Sealed so that entities always keep the base tree ordering.
        /// </summary>
        public sealed override int GetTreeOrderIndex(ICustomObject obj)
        {
            return base.GetTreeOrderIndex(obj);
        }
    }
}
