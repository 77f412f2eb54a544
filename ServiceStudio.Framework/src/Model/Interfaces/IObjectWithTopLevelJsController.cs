/*
 * Empty interface without a base type, used only to tag implementers.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithTopLevelJsController
    {
    }
}
