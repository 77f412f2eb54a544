namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of a structure that an integration client or service defines.
    /// </summary>
    public abstract class CustomStructureDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomStructureDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomStructure;
        }
    }
}
