/*
 * Declares no members and extends nothing, serving only as a type tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReadOnlyObjectWithMutableName
    {
    }
}
