/*
 * Empty standalone interface that contributes no members to implementing types.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithOnAfterFetch
    {
    }
}
