using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// An input argument is also an intermediate object, so it can contribute properties of its
    /// own.
    /// </summary>
    public interface IInputArgument : IArgumentWithoutParameter, IIntermediateObject
    {
        PropertyDescriptor ParameterPropertyDescriptor { get; }
        /// <summary>
        /// The input parameter this argument gives a value to.
        /// </summary>
        IInputParameter Parameter { get; }
    }
}
