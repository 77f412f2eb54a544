using ServiceStudio.Plugin.RESTService;
using ServiceStudio.Plugin.Tests;

namespace ServiceStudio.Plugin.REST.Tests;

/// <summary>
/// Exposing a REST API as the "Expose REST API" command does: the RESTService plugin, loaded by the host, creates the
/// API in the module, and each method it gets takes its URL path from its name.
/// </summary>
public class ExposeRestApiTests
{
    public ExposeRestApiTests() => Host.Start(ConsumeRestApiTests.Plugins);

    [Fact]
    public void ExposedApiGetsItsMethodsWithTheirUrlPaths()
    {
        var api = Host.NewModule("Orders").CreateIntegration<IRestService>("OrdersAPI", null);

        api.CreateAction("GetOrders");
        api.CreateAction("AddOrder");

        Assert.Equal(new[] { "/AddOrder", "/GetOrders" }, api.Actions.Select(a => a.URLPath).OrderBy(p => p));
    }
}
