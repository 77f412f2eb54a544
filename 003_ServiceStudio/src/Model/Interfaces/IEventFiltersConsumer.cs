namespace ServiceStudio.Model.Interfaces
{
    public interface IEventFiltersConsumer : IObject
    {
    }
}
