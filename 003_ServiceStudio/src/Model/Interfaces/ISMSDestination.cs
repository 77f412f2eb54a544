namespace ServiceStudio.Model.Interfaces
{
    public interface ISMSDestination : IObject
    {
        ISMSDestination Destination { get; }
    }
}
