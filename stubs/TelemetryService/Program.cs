// Stand-in for the telemetry service (not the real one): a small local server for what the
// telemetry client of BridaNia.Telemetry calls, so that its tools run on this machine.
//   POST /telemetry/v2             a JSON array of events   -> "OK"
//   POST /telemetry/v2/fileupload  {"eventId","filename"}   -> {"url","downloadUrl"}
//   PUT  /telemetry/v2/files/{id}  the bytes of that file   -> 200
//   GET  /telemetry/v2/files/{id}  the bytes stored         (the downloadUrl)
// A client given one endpoint override sends both kinds of POST to that same URL, so each POST
// path answers by the shape of its body (array: events, object: file upload).
// What it receives is kept in the folder given by --data (default run/telemetry-received):
//   events.jsonl                 one received event per line, as sent
//   files/<eventId>/<filename>   each uploaded file
// Start: dotnet run --project stubs/TelemetryService -- --urls http://127.0.0.1:5080 --data /tmp/received
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var dataDir = Path.GetFullPath(app.Configuration["data"] ?? "run/telemetry-received");
Directory.CreateDirectory(dataDir);
var eventsFile = Path.Combine(dataDir, "events.jsonl");
var gate = new object();
var uploads = new ConcurrentDictionary<Guid, (string EventId, string Filename)>();

app.MapPost("/telemetry/v2", Receive);
app.MapPost("/telemetry/v2/fileupload", Receive);

app.MapPut("/telemetry/v2/files/{id:guid}", async (Guid id, HttpRequest request) => {
    if (!uploads.TryGetValue(id, out var upload))
        return Results.NotFound();
    var folder = Path.Combine(dataDir, "files", upload.EventId);
    Directory.CreateDirectory(folder);
    await using (var file = File.Create(Path.Combine(folder, upload.Filename)))
        await request.Body.CopyToAsync(file);
    return Results.Ok();
});

app.MapGet("/telemetry/v2/files/{id:guid}", (Guid id) => {
    if (!uploads.TryGetValue(id, out var upload))
        return Results.NotFound();
    var path = Path.Combine(dataDir, "files", upload.EventId, upload.Filename);
    return File.Exists(path) ? Results.File(path, "application/octet-stream", upload.Filename) : Results.NotFound();
});

app.Run();

async Task<IResult> Receive(HttpRequest request)
{
    JsonNode? body;
    try {
        body = await JsonNode.ParseAsync(request.Body);
    } catch (JsonException e) {
        return Results.BadRequest(e.Message);
    }

    if (body is JsonArray events) {
        lock (gate) {
            File.AppendAllLines(eventsFile, events.Select(e => e?.ToJsonString() ?? "null"));
        }
        return Results.Text("OK");
    }

    // A file upload request: hand out the address the bytes are to be PUT to.
    var eventId = body?["eventId"]?.GetValue<string>();
    var filename = Path.GetFileName(body?["filename"]?.GetValue<string>() ?? "");
    if (!Guid.TryParse(eventId, out var relatedEventId) || filename.Length == 0 || filename == "..")
        return Results.BadRequest("expected {\"eventId\": <guid>, \"filename\": <name>}");

    var id = Guid.NewGuid();
    uploads[id] = (relatedEventId.ToString(), filename);
    var url = $"{request.Scheme}://{request.Host}/telemetry/v2/files/{id}";
    return Results.Json(new { url, downloadUrl = url });
}
