/*
 * Declares no members and extends nothing, so it only labels implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithClientVariables
    {
    }
}
