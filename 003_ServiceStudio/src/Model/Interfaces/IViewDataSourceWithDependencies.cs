namespace ServiceStudio.Model.Interfaces
{
    public interface IViewDataSourceWithDependencies
    {
        bool IsFetchOnDemand { get; }
    }
}
