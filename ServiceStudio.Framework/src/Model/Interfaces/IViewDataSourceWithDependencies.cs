namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A data source of a screen that depends on other data sources: it is itself a data source
    /// with a fetch status, and the parent of its dependencies.
    /// </summary>
    public interface IViewDataSourceWithDependencies : IObject, IViewDataSourceWithDataFetchStatus, IParent<ViewDataSourceDependency>
    {
        bool IsFetchOnDemand { get; }
        ISSCollection<ViewDataSourceDependency> ViewDataDependencies { get; }
    }
}
