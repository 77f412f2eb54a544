/*
 * Authentication options, with Custom explicitly numbered 3.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum Authentication
    {
        None = 0,
        Basic = 1,
        Custom = 3

    }
}
