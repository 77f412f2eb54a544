namespace BridaNia.Communication.RESTServices;

/// <summary>
/// Base of the platform REST API clients that derive from it (EditData); each client keeps its own
/// HTTP client, timeout and endpoint.
/// </summary>
public abstract class AbstractAPIRestClient
{
}
