using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Exposes the descriptor through which the object's type property is read and edited.
    /// </summary>
    public interface IObjectWithTypeProperty : IObject
    {
        ITypePropertyDescriptor TypePropertyDescriptor { get; }
        PropertyMetadata TypePropertyMetadata { get; }
        AbstractType Type { get; set; }

        /// <summary>
        /// The given type if this object accepts it as its type, else null.
        /// </summary>
        AbstractType FilterValidType(AbstractType type);
    }
}
