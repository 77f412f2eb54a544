/*
 * Extends IObject and adds no members, so implementing it only tags a type.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IDownloadAndOpenTarget : IObject
    {
    }
}
