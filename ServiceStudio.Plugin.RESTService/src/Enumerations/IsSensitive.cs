/*
 * Sensitivity flag, where the implicit 0 is Sensitive.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum IsSensitive
    {
        Sensitive,
        NotSensitive



    }
}
