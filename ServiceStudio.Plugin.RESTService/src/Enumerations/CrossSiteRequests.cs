/*
 * Cross-site request choice, where the default 0 is Allow.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum CrossSiteRequests
    {
        Restrict = 1,
        Allow = 0

    }
}
