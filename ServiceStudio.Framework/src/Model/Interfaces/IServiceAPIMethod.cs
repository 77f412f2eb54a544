/*
 * Empty interface without a base type, used purely as a tag.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IServiceAPIMethod
    {
    }
}
