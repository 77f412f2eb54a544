namespace ServiceStudio.PluginAPI.Model
{
    /// <summary>
    /// Any object of the module model that a plugin can see.
    /// </summary>
    public interface IModelObject
    {
        /// <summary>
        /// The object's key in the module, as text.
        /// </summary>
        string Key { get; }

        /// <summary>
        /// The object that holds this one; null for the module itself.
        /// </summary>
        IModelObject GetParent();

        IEspace GetOwnerEspace();

        /// <summary>
        /// Asks the host to verify the object again.
        /// </summary>
        void ForceValidate();
        bool IsInside<T>() where T : IModelObject;
        bool IsOrIsInside<T>() where T : IModelObject;
        bool IsOrIsInsideObjectWithDescriptor<T>() where T : Descriptors.ICustomObjectDescriptor;
        bool IsInsideObjectWithDescriptor<T>() where T : Descriptors.ICustomObjectDescriptor;

        /// <summary>
        /// The stored value of a descriptor property, by the property's name; null when unset.
        /// </summary>
        object GetPropertyValue(string propertyName);

        void SetPropertyValue(string propertyName, object value);
    }
}
