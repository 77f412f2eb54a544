namespace ServiceStudio.Model.Interfaces
{
    public interface ISMSDestinationWithUrl : IObject
    {
    }
}
