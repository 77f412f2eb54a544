/*
 * Empty standalone interface with no base and no members.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferenceCustomObject
    {
    }
}
