/*
 * Base class for plugin descriptors of structure attributes; the ParentType parameter ties each
 * attribute descriptor to the descriptor of the object that holds it.
 */
namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of an attribute of a plugin structure.
    /// </summary>
    public abstract class CustomStructureAttributeDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomStructureAttributeDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        /// <summary>
        /// Sealed, so every subclass reports the structure-attribute kind.
        /// </summary>
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomStructureAttribute;
        }
    }
}
