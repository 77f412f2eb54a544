namespace ServiceStudio.Model.Interfaces
{
    public interface IViewDataSourceWithDependencies : IObject
    {
        bool IsFetchOnDemand { get; }
        ISSCollection<ViewDataSourceDependency> ViewDataDependencies { get; }
    }
}
