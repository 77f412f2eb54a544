namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of an input parameter of a plugin action or flow.
    /// </summary>
    public abstract class CustomActionInputDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomActionInputDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomActionInput;
        }
    }
}
