/*
 * HTTP verbs numbered 0 to 4, where GET is the default.
 */
using ServiceStudio.Plugin.RESTService;
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    public enum HTTPMethod
    {
        GET = 0,
        PUT = 1,
        POST = 2,
        DELETE = 3,
        PATCH = 4
    }
}
