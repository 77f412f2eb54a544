/*
 * Callback kinds, where Unknown is 0 and the default.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum CallbackType
    {
        Unknown = 0,
        OnRequest,
        OnResponse,

    }
}
