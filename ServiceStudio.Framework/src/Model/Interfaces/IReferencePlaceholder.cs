/*
 * Declares no members and has no base interface, acting only as a label.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IReferencePlaceholder
    {
    }
}
