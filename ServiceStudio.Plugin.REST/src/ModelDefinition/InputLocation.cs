/*
 * Lists the places where an operation input can be carried in a request.
 */
namespace ServiceStudio.Plugin.REST.ModelDefinition
{
    public enum InputLocation
    {
        Query,
        Path,
        Header,
        Body,
        FormData,
        Cookie
    }
}
