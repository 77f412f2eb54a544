/*
 * Holds an endpoint's URL and description, writable only inside this assembly.
 */
namespace ServiceStudio.Plugin.REST
{
    public class Endpoint : IEndpoint
    {
        public string Url { get; internal set; }
        public string Description { get; internal set; }

    }
}
