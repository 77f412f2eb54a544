/*
 * Marker extending IObject; it declares no further members of its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IClientAction : IObject
    {
    }
}
