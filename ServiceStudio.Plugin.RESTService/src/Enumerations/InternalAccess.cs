/*
 * Internal access flag, where the default 0 is No.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum InternalAccess
    {
        Yes = 1,
        No = 0

    }
}
