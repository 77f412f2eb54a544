namespace ServiceStudio.Model.Interfaces
{
    public interface IDataSourceAttribute : IReferedByName
    {
        AbstractType Type { get; }
    }
}
