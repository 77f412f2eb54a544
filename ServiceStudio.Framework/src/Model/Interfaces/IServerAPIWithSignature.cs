/*
 * Standalone interface with no members and no base type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServerAPIWithSignature
    {
    }
}
