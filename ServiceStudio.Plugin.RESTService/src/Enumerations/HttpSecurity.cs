/*
 * Transport security choice, where the default 0 is None.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum HttpSecurity
    {
        None = 0,
        SSL = 1

    }
}
