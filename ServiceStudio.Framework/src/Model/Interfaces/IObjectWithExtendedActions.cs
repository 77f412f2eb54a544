/*
 * Empty standalone interface that declares no members for its implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithExtendedActions
    {
    }
}
