namespace ServiceStudio.Model.Interfaces
{
    public interface ISMSDestination
    {
        ISMSDestination Destination { get; }
    }
}
