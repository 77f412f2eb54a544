/*
 * Declares no members and has no base, serving only as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithJsModel
    {
    }
}
