// Stand-in for the outside AI prediction services of the smart-assistant plugins (ServiceStudio.Plugin.FlowsSmartAssistant next node,
// ServiceStudio.Plugin.PropertiesSmartAssistant property values, ServiceStudio.Plugin.DataManipulationSmartAssistant natural language to aggregate). It is no model: it answers
// v1/liveness and v1/status with 200, and v1/predict by reading the flow or data model that the
// plugin sends and deriving its answer from it with plain rules. Run:
//   dotnet run --project stubs/AIServices -- 5071
// and point a plugin's AI.Debug.CustomEndpoint setting at http://127.0.0.1:5071/.
// LivenessStatus, PredictStatus, PredictBody and PredictDelay make it answer as the real service also may:
// not live, failing or retired (an error status), with a body of its own (malformed, empty, or a model's
// answer that names what the module lacks), or slowly.
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace AIServices;

public sealed class AIServicesHost : IDisposable
{
    private readonly HttpListener listener = new();

    public string BaseAddress { get; }

    public HttpStatusCode LivenessStatus { get; set; } = HttpStatusCode.OK;
    public HttpStatusCode PredictStatus { get; set; } = HttpStatusCode.OK;
    public string? PredictBody { get; set; }
    public TimeSpan PredictDelay { get; set; }

    public AIServicesHost(int port)
    {
        BaseAddress = $"http://127.0.0.1:{port}/";
        listener.Prefixes.Add(BaseAddress);
        listener.Start();
        _ = Task.Run(Serve);
    }

    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static void Main(string[] args)
    {
        using var host = new AIServicesHost(args.Length > 0 ? int.Parse(args[0]) : FreePort());
        Console.WriteLine($"AI services stand-in listening on {host.BaseAddress}");
        Thread.Sleep(Timeout.Infinite);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(context));
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url!.AbsolutePath;
        string body = "{}";
        int status = 200;
        if (path.EndsWith("/v1/predict") && context.Request.HttpMethod == "POST")
        {
            var request = JsonNode.Parse(ReadBody(context.Request))!.AsObject();
            JsonNode? reply = request.ContainsKey("object_in_edition") ? PropertyValues(request)
                : request.ContainsKey("target_node") ? NextNode(request)
                : request.ContainsKey("question") ? Aggregate(request)
                : null;
            if (reply == null) status = 400; else body = reply.ToJsonString();
            if (status == 200) { status = (int)PredictStatus; body = PredictBody ?? body; }
            Thread.Sleep(PredictDelay);
        }
        else if (path.EndsWith("/v1/liveness") || path.EndsWith("/v1/status"))
        {
            status = (int)LivenessStatus;
        }
        else
        {
            status = 404;
        }
        var bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    // The plugins gzip their request bodies; plain JSON is accepted too.
    private static string ReadBody(HttpListenerRequest request)
    {
        using var raw = new MemoryStream();
        request.InputStream.CopyTo(raw);
        raw.Position = 0;
        Stream stream = raw.Length > 2 && raw.GetBuffer()[0] == 0x1f && raw.GetBuffer()[1] == 0x8b ? new GZipStream(raw, CompressionMode.Decompress) : raw;
        using var reader = new StreamReader(stream, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    // The flow's variables that no assignment of the flow sets yet, in the order the flow lists them.
    private static IEnumerable<JsonNode> UnassignedVariables(JsonObject flow)
    {
        var assigned = flow["graph"]!.AsObject()
            .SelectMany(node => node.Value!["assignments"]?.AsArray() ?? new JsonArray())
            .Select(a => (string?)a!["variableKey"]).Where(k => k != null).ToHashSet();
        return flow["variables"]!.AsArray().Where(v => !assigned.Contains((string?)v!["key"]))!;
    }

    // ServiceStudio.Plugin.PropertiesSmartAssistant: the variables left to assign, each with a literal of its type as the value.
    private static JsonNode PropertyValues(JsonObject request)
    {
        var predictions = new JsonArray();
        int rank = 0;
        foreach (var variable in UnassignedVariables(request["flow_data"]!.AsObject()))
        {
            var (value, category) = (string?)variable["dataType"] switch
            {
                "Boolean" => ("True", "SimpleBoolean"),
                "Integer" or "LongInteger" or "Decimal" or "Currency" => ("0", "SimpleNumber"),
                "Text" => ("\"\"", "SimpleString"),
                _ => ((string?)null, (string?)null),
            };
            var values = new JsonArray();
            if (value != null)
                values.Add(new JsonObject { ["value"] = value, ["valueConfidence"] = 0.9, ["valueCategory"] = category });
            predictions.Add(new JsonObject
            {
                ["varKey"] = (string?)variable["key"],
                ["varConfidence"] = 0.9 / ++rank,
                ["valuePredictions"] = values,
                ["valueIsVariableCategoryConfidence"] = 0,
            });
        }
        return new JsonObject { ["modelVersion"] = "stand-in", ["predictions"] = predictions };
    }

    // ServiceStudio.Plugin.FlowsSmartAssistant: an Assign while some variable of the flow is still unassigned, then the end of the flow.
    private static JsonNode NextNode(JsonObject request)
    {
        var unassigned = UnassignedVariables(request["flow_data"]!.AsObject()).ToArray();
        var suggestions = new JsonArray();
        if (unassigned.Length > 0)
        {
            suggestions.Add(new JsonObject
            {
                ["nodet"] = new JsonObject { ["name"] = "Nodes.Assign", ["confidence"] = 0.9 },
                ["var"] = new JsonArray(unassigned.Select((v, i) => (JsonNode)new JsonObject
                {
                    ["varKey"] = (string?)v["key"], ["varConfidence"] = 0.9 / (i + 1),
                }).ToArray()),
            });
        }
        suggestions.Add(new JsonObject { ["nodet"] = new JsonObject { ["name"] = "Nodes.End", ["confidence"] = 0.5 } });
        return new JsonObject { ["modelVersion"] = "stand-in", ["suggestions"] = suggestions };
    }

    // ServiceStudio.Plugin.DataManipulationSmartAssistant: a single-source aggregate over each entity that the question names (singular or plural).
    private static JsonNode Aggregate(JsonObject request)
    {
        string question = ((string?)request["question"] ?? "").ToLowerInvariant();
        var words = question.Split(' ', '.', ',', '?', '!').Where(w => w.Length > 0).ToHashSet();
        var suggestions = new JsonArray();
        foreach (var entity in request["data_model"]?["entities"]?.AsArray() ?? new JsonArray())
        {
            string name = (string?)entity!["name"] ?? "";
            string lower = name.ToLowerInvariant();
            if (!words.Contains(lower) && !words.Contains(lower + "s")) continue;
            suggestions.Add(new JsonObject
            {
                ["confidence"] = 0.8,
                ["nodes"] = new JsonArray(new JsonObject
                {
                    ["sources"] = new JsonArray(new JsonObject { ["source"] = name, ["alias"] = name }),
                }),
            });
        }
        return new JsonObject { ["version"] = "stand-in", ["suggestions"] = suggestions };
    }

    public void Dispose() => listener.Close();
}
