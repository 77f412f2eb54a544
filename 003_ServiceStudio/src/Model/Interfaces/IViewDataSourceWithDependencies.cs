namespace ServiceStudio.Model.Interfaces
{
    public interface IViewDataSourceWithDependencies : IObject
    {
        bool IsFetchOnDemand { get; }
    }
}
