/*
 * Combines IObject, IReferedByName, IWebDestination and IDestinationWithUrl, with no members of
 * its own.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IWebDestinationWithUrl : IObject, IReferedByName, IWebDestination, IDestinationWithUrl
    {
    }
}
