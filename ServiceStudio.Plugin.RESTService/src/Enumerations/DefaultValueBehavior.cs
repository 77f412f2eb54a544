/*
 * Default value behavior, where the implicit 0 is Send.
 */
namespace ServiceStudio.Plugin.RESTService.Enumerations
{
    using ServiceStudio.Plugin.RESTService;
    
    public enum DefaultValueBehavior
    {
        Send,
        DontSend

    }
}
