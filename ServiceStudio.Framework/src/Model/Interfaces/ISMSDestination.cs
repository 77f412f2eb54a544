namespace ServiceStudio.Model.Interfaces
{
    public interface ISMSDestination : IDestination
    {
        // A destination leads to itself; a go-to node hands on the destination it points at.
        ISMSDestination Destination => this;
    }
}
