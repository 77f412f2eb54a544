/*
 * Empty standalone interface; implementing it contributes no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceParametersProvider
    {
    }
}
