using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Descriptors
{
    /// <summary>
    /// Descriptor of an integration service that the module exposes (a REST API). It sits at the top of the module tree, in the folder that GetParentFolder names.
    /// </summary>
    public abstract class CustomServiceDescriptor<ConcreteType> : CustomObjectDescriptor<ConcreteType>, ITopLevelIntegrationDescriptor
        where ConcreteType : CustomServiceDescriptor<ConcreteType>, new()
    {
        public sealed override CustomObjectType GetObjectType()
        {
            return CustomObjectType.CustomService;
        }

        /// <summary>
        /// The module-tree folder that groups the objects of this kind; null puts them in the
        /// default folder of their collection.
        /// </summary>
        public virtual string GetParentFolder() => null;

        public virtual string GetParentFolderIcon() => null;

        public virtual void OnBeforeEspaceNameChanged(ICustomObject obj, string oldName, string newName) { }
    }
}
