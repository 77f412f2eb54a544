/*
 * Extends IObject and adds nothing, so implementing it serves only as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithCustomLocalsScopeFolder : IObject
    {
    }
}
