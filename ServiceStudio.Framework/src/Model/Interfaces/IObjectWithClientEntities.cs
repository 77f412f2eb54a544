/*
 * Empty interface with no base type; implementing it only tags the class.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithClientEntities
    {
    }
}
