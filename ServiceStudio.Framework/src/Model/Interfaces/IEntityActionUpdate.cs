/*
 * Standalone interface with no base and no members, used purely as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IEntityActionUpdate
    {
    }
}
