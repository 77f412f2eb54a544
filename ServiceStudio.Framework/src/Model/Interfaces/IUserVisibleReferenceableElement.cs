/*
 * Standalone empty interface; implementers gain only this tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IUserVisibleReferenceableElement
    {
    }
}
