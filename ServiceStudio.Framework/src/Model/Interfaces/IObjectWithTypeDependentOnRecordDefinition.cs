/*
 * Empty standalone interface; implementing it adds no members to a class.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTypeDependentOnRecordDefinition
    {
    }
}
