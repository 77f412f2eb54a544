namespace ServiceStudio.Model.Interfaces
{
    public interface IDataSourceAttribute : IObject
    {
        AbstractType Type { get; }
    }
}
