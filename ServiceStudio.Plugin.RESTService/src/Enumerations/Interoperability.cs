/*
 * Interoperability flag, where the default 0 is No.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum Interoperability
    {
        No = 0,
        Yes = 1
    }
}
