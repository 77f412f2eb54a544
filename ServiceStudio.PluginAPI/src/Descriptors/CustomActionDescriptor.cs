namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of a plugin action inside an integration client (a REST method, a SOAP operation).
    /// </summary>
    public abstract class CustomActionDescriptor<ConcreteType, ParentType> : CustomObjectDescriptor<ConcreteType, ParentType>
        where ConcreteType : CustomActionDescriptor<ConcreteType, ParentType>, new()
        where ParentType : CustomObjectDescriptor<ParentType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomAction;
        }
    }
}
