/*
 * These tests start the host with the REST and RESTService plugins and fetch IRestPluginService
 * from the model services. They check that a Swagger definition becomes a REST client with actions
 * and structures, and that an array of inline objects gives an item structure. Malformed input
 * must give a null client and an invalid status. The JSON parser must end on a bad array instead
 * of hanging.
 */
using BridaNia.Model;
using ServiceStudio.Plugin.REST;
using ServiceStudio.Plugin.Tests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;

namespace ServiceStudio.Plugin.REST.Tests;

/// <summary>
/// Consuming a REST API as the IDE's REST editor does it: the plugin, loaded by the host, offers its
/// IRestPluginService, which turns a Swagger definition into a REST client of the module.
/// </summary>
public class ConsumeRestApiTests
{
    /// <summary>
    /// Swagger 2.0 with GET /orders/{id} and POST /orders. Both reference the Order definition, so
    /// one shared Order structure is expected, and the actions are named by operationId.
    /// </summary>
    private const string Swagger = """
        {
          "swagger": "2.0",
          "info": { "title": "Orders", "version": "1.0" },
          "host": "localhost",
          "basePath": "/api",
          "schemes": [ "http" ],
          "paths": {
            "/orders/{id}": {
              "get": {
                "operationId": "GetOrder",
                "parameters": [ { "name": "id", "in": "path", "required": true, "type": "integer" } ],
                "responses": { "200": { "description": "ok", "schema": { "$ref": "#/definitions/Order" } } }
              }
            },
            "/orders": {
              "post": {
                "operationId": "AddOrder",
                "parameters": [ { "name": "body", "in": "body", "required": true, "schema": { "$ref": "#/definitions/Order" } } ],
                "responses": { "200": { "description": "ok" } }
              }
            }
          },
          "definitions": {
            "Order": { "type": "object", "properties": { "Id": { "type": "integer" }, "Total": { "type": "number" } } }
          }
        }
        """;

    /// <summary>The plugins the host loads for this project's tests (the runtime starts once per process).</summary>
    internal static readonly string[] Plugins = { "ServiceStudio.Plugin.REST", "ServiceStudio.Plugin.RESTService" };

    /// <summary>
    /// Runs for each test, but Host.Start returns early after its first call, so the first caller's
    /// plugin list is the one loaded.
    /// </summary>
    public ConsumeRestApiTests() => Host.Start(Plugins);

    /// <summary>
    /// Looked up on each access, after Host.Start has initialized the services.
    /// </summary>
    private static IRestPluginService Service => ModelServices.Instance.GetPluginService<IRestPluginService>();

    [Fact]
    public void SwaggerWithTwoMethodsBecomesAClientWithTheirActionsAndStructure()
    {
        var eSpace = Host.NewModule("Shop");

        var client = Service.CreateRestClientFromSwagger(eSpace, Swagger, key: null);

        Assert.NotNull(client);
        // Sorted because the test checks names, not the order of the actions.
        Assert.Equal(new[] { "AddOrder", "GetOrder" }, client.Actions.Select(a => a.Name).OrderBy(n => n));
        Assert.Contains(client.Structures, s => s.Name == "Order");
    }

    [Fact]
    public void AListDefinitionOfInlineObjectsGivesAnItemStructureWithEachAttributeOnce()
    {
        // An array definition whose items are an inline object with one property, Id.
        const string swagger = """
            {
              "swagger": "2.0",
              "info": { "title": "Orders", "version": "1.0" },
              "host": "localhost",
              "paths": {
                "/orders": {
                  "get": {
                    "operationId": "GetOrders",
                    "responses": { "200": { "description": "ok", "schema": { "$ref": "#/definitions/Orders" } } }
                  }
                }
              },
              "definitions": {
                "Orders": { "type": "array", "items": { "type": "object", "properties": { "Id": { "type": "integer" } } } }
              }
            }
            """;

        var client = (ICustomClient)Service.CreateRestClientFromSwagger(Host.NewModule("Lists"), swagger, key: null);

        // The item structure is named after the definition with "Item" appended.
        var item = Assert.Single(client.Structures, s => s.Name == "OrdersItem");
        // Comparing the whole sequence also proves that Id is not added twice.
        Assert.Equal(new[] { "Id" }, item.Attributes.Select(a => a.Name));
    }

    [Fact]
    public void MalformedDefinitionGivesNoClientAndAnErrorStatus()
    {
        var eSpace = Host.NewModule("Broken");

        // Truncated JSON gives no client, and plain text gives an invalid Swagger status.
        Assert.Null(Service.CreateRestClientFromSwagger(eSpace, "{ \"swagger\": \"2.0\", \"paths\": ", key: null));
        Assert.False(Service.GetSwaggerInfo(eSpace, "not json at all").IsValid);
    }

    [Fact]
    public void AJsonExampleWithAMissingCommaIsRefusedWithoutHanging()
    {
        // The JSON array is missing a comma between 2 and 3. The parse runs on a task, so a hang
        // shows up as a failed Wait instead of a stuck test run.
        var parse = Task.Run(() => Parser.JsonParser.TryParse("[1,2 3]", new HashSet<Parser.JsonParser.DateFormat>(), out _));

        // The 10-second bound is what "without hanging" means here.
        Assert.True(parse.Wait(TimeSpan.FromSeconds(10)));
        Assert.False(parse.Result);
    }
}
