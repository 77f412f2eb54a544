/*
 * Runs the SubmitFeedback program against the test telemetry service and checks what arrives:
 * whole files with one FileUpload event each, a failure report in place of a model that cannot be
 * cleaned, and a refusal for a folder outside the temporary folder.
 */
using System.Text.Json.Nodes;

namespace SubmitFeedback.Tests;

public class SubmitFeedbackTests : IClassFixture<TelemetryServiceFixture>
{
    private readonly TelemetryServiceFixture service;

    public SubmitFeedbackTests(TelemetryServiceFixture service)
    {
        this.service = service;
    }

    /// <summary>
    /// Positional arguments: the folder to send, the event id, then the remaining values the
    /// program expects.
    /// </summary>
    private string[] Arguments(string directory, Guid eventId) =>
        new[] { directory, eventId.ToString(), "11.0.0", "installer-1", "ACT-1", "session-1" };

    /// <summary>
    /// The events file is shared by all tests, so events are filtered by their relEvtId; a missing
    /// file means nothing was received yet.
    /// </summary>
    private List<JsonNode> EventsFor(Guid eventId)
    {
        var eventsFile = Path.Combine(service.ReceivedDir, "events.jsonl");
        if (!File.Exists(eventsFile))
            return new List<JsonNode>();
        return File.ReadAllLines(eventsFile).Select(line => JsonNode.Parse(line)!)
                   .Where(e => (string?)e["relEvtId"] == eventId.ToString()).ToList();
    }

    [Fact]
    public void FilesOfAFolderArriveWholeAndTheFolderIsDeleted()
    {
        var eventId = Guid.NewGuid();
        // The folder sits under the program's temporary folder, which the program requires.
        var folder = Directory.CreateDirectory(Path.Combine(service.TempDir, eventId.ToString())).FullName;
        var text = "The dialog froze after saving."u8.ToArray();
        var binary = new byte[5000];
        // A fixed seed gives the same 5000 bytes on every run.
        new Random(6).NextBytes(binary);
        File.WriteAllBytes(Path.Combine(folder, "notes.txt"), text);
        File.WriteAllBytes(Path.Combine(folder, "screenshot.png"), binary);

        service.RunSubmitFeedback(Arguments(folder, eventId));

        Assert.False(Directory.Exists(folder));
        var received = Path.Combine(service.ReceivedDir, "files", eventId.ToString());
        Assert.Equal(text, File.ReadAllBytes(Path.Combine(received, "notes.txt")));
        Assert.Equal(binary, File.ReadAllBytes(Path.Combine(received, "screenshot.png")));

        var events = EventsFor(eventId);
        // Ordered before comparing, since arrival order is not part of the check.
        Assert.Equal(new[] { "notes.txt", "screenshot.png" }, events.Select(e => (string)e["domain"]!["filename"]!).Order());
        Assert.All(events, e =>
        {
            Assert.Equal("FileUpload", (string?)e["evtType"]);
            Assert.Equal("session-1", (string?)e["sesId"]);
            Assert.Equal("ServiceStudio", (string?)e["comp"]);
            Assert.StartsWith(service.EndpointUrl + "/files/", (string)e["domain"]!["url"]!);
        });
    }

    [Fact]
    public void AModelThatCannotBeCleanedIsReplacedByItsFailureReport()
    {
        var eventId = Guid.NewGuid();
        var folder = Directory.CreateDirectory(Path.Combine(service.TempDir, eventId.ToString())).FullName;
        File.WriteAllText(Path.Combine(folder, "App.oml"), "model with change tracking");

        service.RunSubmitFeedback(Arguments(folder, eventId));

        var received = Path.Combine(service.ReceivedDir, "files", eventId.ToString());
        // Only the failure report arrives; the model file itself is not sent.
        Assert.Equal(new[] { "App.oml(FAILED).txt" }, Directory.GetFiles(received).Select(Path.GetFileName));
        Assert.Contains("Exception", File.ReadAllText(Path.Combine(received, "App.oml(FAILED).txt")));
        // The single event for the report gives its file type as txt.
        Assert.Equal("txt", (string?)Assert.Single(EventsFor(eventId))["domain"]!["fileType"]);
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public void AFolderOutsideTheTemporaryFolderIsRefusedAndKept()
    {
        var eventId = Guid.NewGuid();
        // Under Root but outside TempDir, so the program must refuse it.
        var folder = Directory.CreateDirectory(Path.Combine(service.Root, "outside", eventId.ToString())).FullName;
        File.WriteAllText(Path.Combine(folder, "private.txt"), "keep me");

        var stderr = service.RunSubmitFeedback(Arguments(folder, eventId));

        Assert.Contains("Invalid directory specified", stderr);
        Assert.True(File.Exists(Path.Combine(folder, "private.txt")));
        Assert.False(Directory.Exists(Path.Combine(service.ReceivedDir, "files", eventId.ToString())));
        // Refusal happens before any upload, so no files and no events exist for this id.
        Assert.Empty(EventsFor(eventId));
    }
}
