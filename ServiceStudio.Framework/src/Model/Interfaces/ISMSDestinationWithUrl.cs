/*
 * Combines ISMSDestination and IDestinationWithUrl; the inherited Destination default returns the
 * object itself.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ISMSDestinationWithUrl : ISMSDestination, IDestinationWithUrl
    {
    }
}
