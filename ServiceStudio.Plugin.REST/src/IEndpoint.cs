/*
 * Read-only contract for an endpoint, exposing its URL and description.
 */
namespace ServiceStudio.Plugin.REST
{
    public interface IEndpoint
    {
        string Url { get; }
        string Description { get; }
    }
}
