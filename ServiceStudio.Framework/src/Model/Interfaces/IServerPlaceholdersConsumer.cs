/*
 * Declares no members and extends nothing, acting only as a type label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerPlaceholdersConsumer
    {
    }
}
