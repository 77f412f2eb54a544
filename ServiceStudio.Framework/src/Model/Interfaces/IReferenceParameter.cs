/*
 * Extends IInputOrReferenceParameter unchanged; IReferenceParametersConsumer is closed over this
 * type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceParameter : IInputOrReferenceParameter
    {
    }
}
