namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of an output parameter of a plugin action or flow.
    /// </summary>
    public abstract class CustomActionOutputDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomActionOutputDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomActionOutput;
        }
    }
}
