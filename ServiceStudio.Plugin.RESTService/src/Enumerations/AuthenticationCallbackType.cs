/*
 * Authentication options for callbacks, numbered 0 to 3.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum AuthenticationCallbackType
    {
        None = 0,
        Custom = 1,
        Basic = 2,
        OAuth2 = 3

    }
}
