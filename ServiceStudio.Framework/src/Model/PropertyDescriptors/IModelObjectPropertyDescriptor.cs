using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.PropertyDescriptors
{
    /// <summary>
    /// interface implemented by PropertyDescriptors associated to properties implementing this interface.
    /// </summary>
    public interface IModelObjectPropertyDescriptor
    {
        /// <summary>
        /// property descriptor that implements this interface.
        /// </summary>
        PropertyDescriptor AsPropertyDescriptor { get; }
        /// <summary>
        /// Runs the action typed to the object type this property refers to, so callers can work
        /// generically over that type.
        /// </summary>
        void Execute(ITypedObjectAction action);
        /// <summary>
        /// True when the value should be hidden from the picker of candidate values offered for
        /// this object.
        /// </summary>
        bool ExcludeFromPicker(IObject obj, IObject value);
        /// <summary>
        /// The object under which the candidate values for obj are looked for (by default obj's
        /// module).
        /// </summary>
        AbstractObject GetPredefinedValuesRoot(IObject obj);
    }
}
