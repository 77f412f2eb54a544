/*
 * Documentation flag, where the default 0 is No.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum ShowDocumentation
    {
        Yes = 1,
        No = 0
    }
}
