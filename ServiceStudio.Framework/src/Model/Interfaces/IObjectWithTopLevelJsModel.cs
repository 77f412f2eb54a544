/*
 * Declares no members and no base interface; it only labels types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTopLevelJsModel
    {
    }
}
