/*
 * Extends IObjectWithWritableName alone; IViewDataSourceWithDependencies builds on this interface.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IViewDataSourceWithDataFetchStatus : IObjectWithWritableName
    {
    }
}
