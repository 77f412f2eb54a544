namespace ServiceStudio.Model.Interfaces
{
    public interface IDataSourceAttribute
    {
        AbstractType Type { get; }
    }
}
