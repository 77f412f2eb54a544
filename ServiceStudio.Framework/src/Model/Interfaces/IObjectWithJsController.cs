/*
 * Empty standalone interface; implementing it adds no members to a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithJsController
    {
    }
}
