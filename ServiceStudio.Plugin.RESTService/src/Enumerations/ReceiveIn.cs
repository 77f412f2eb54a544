/*
 * Places a value is received, where URL is 0.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum ReceiveIn
    {
        URL,
        Header,
        Body

    }
}
