namespace ServiceStudio.Model.Interfaces
{
    public interface IDestinationWithUrl : IObject
    {
    }
}
