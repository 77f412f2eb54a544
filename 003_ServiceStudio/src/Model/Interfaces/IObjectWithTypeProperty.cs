using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Exposes the descriptor through which the object's type property is read and edited.
    /// </summary>
    public interface IObjectWithTypeProperty : IObject
    {
        ITypePropertyDescriptor TypePropertyDescriptor { get; }
    }
}
