/*
 * Base descriptor for entity attributes under a parent custom object. It seals both the object
 * type and the tree ordering so that subclasses can change neither.
 */
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    public abstract class CustomEntityAttributeDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomEntityAttributeDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {

        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.EntityAttribute;
        }

        /// <summary>
        /// Sealed so that entity attributes keep the base ordering.
        /// </summary>
        public sealed override int GetTreeOrderIndex(ICustomObject obj)
        {
            return base.GetTreeOrderIndex(obj);
        }
    }
}
