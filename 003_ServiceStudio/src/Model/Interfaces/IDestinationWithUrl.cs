namespace ServiceStudio.Model.Interfaces
{
    public interface IDestinationWithUrl : IObject
    {
        bool IsFrequentDestination { get; }
    }
}
