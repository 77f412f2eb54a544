/*
 * Places a value is sent, where Body is 0 and Header is 1.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum SendIn
    {
        Body = 0,
        Header

    }
}
