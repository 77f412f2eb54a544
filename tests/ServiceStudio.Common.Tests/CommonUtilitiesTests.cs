/*
 * Covers several shared utilities, each with objects it builds itself: an upgradeable lock taken
 * from two threads, indentation with brace-bearing text, an object-key converter round trip with a
 * null key, storage name allocation and a tracer event.
 */
using BridaNia.ObjectKeys;
using Newtonsoft.Json;
using ServiceStudio.Common;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Common.JsonConverters;
using ServiceStudio.Common.Observability;

namespace ServiceStudio.Common.Tests;

public class CommonUtilitiesTests
{
    [Fact]
    public void Trying_the_upgradeable_lock_another_thread_holds_returns_false_at_once()
    {
        var modelLock = new ReaderWriterLockManager().GetLock();
        // The test thread holds the upgradeable lock for the whole attempt, so the second thread's
        // try must fail rather than wait.
        modelLock.EnterUpgradeableReadLock();
        bool? entered = null;
        // A background thread, so an attempt stuck waiting cannot keep the test process alive.
        var attempt = new Thread(() => entered = modelLock.TryEnterUpgradeableReadLock()) { IsBackground = true };
        attempt.Start();
        // The five-second join separates an immediate false from a blocking wait; entered stays
        // null if the thread never finishes.
        Assert.True(attempt.Join(TimeSpan.FromSeconds(5)), "The attempt is still waiting for the lock.");
        Assert.False(entered);
        // Released so the lock is not left held by the test thread.
        modelLock.ExitUpgradeableReadLock();
    }

    [Fact]
    public void An_indented_writer_writes_text_with_braces_as_it_is()
    {
        var text = new StringWriter();
        var writer = new IndentedWriter(text);
        writer.IncrIndent();
        // The object cast picks the object overload. The text must come out verbatim, not read as
        // a format string with placeholders.
        writer.WriteLine((object)"{Order}.[Total]");
        writer.WriteLine("[Node:{x}]");
        // In the interpolated string, doubled braces are literal braces; the two leading spaces
        // are the single indent level from IncrIndent.
        Assert.Equal($"  {{Order}}.[Total]{Environment.NewLine}  [Node:{{x}}]{Environment.NewLine}", text.ToString());
    }

    private sealed record Reference(ObjectKey Key, ObjectKey Module);

    [Fact]
    public void An_object_with_a_null_key_reads_back_as_the_key_converter_wrote_it()
    {
        var converter = new ObjectKeyConverter();
        // Module is null; records compare by value, so equality holds only if the converter writes
        // null and reads it back as null.
        var reference = new Reference(ObjectKey.NewKey(), null);
        Assert.Equal(reference, JsonConvert.DeserializeObject<Reference>(JsonConvert.SerializeObject(reference, converter), converter));
    }

    [Fact]
    public void Two_storages_asked_for_the_same_name_before_writing_get_two_files()
    {
        using var first = Storage.NewStorageWithFilename("report.txt");
        using var second = Storage.NewStorageWithFilename("report.txt");
        // Both names are requested before either file is written, so the storage itself must keep
        // them apart.
        Assert.NotEqual(first.Path, second.Path);
    }

    [Fact]
    public void A_tracer_logs_an_event_before_any_activity_started()
    {
        var entries = new Entries();
        using var tracer = new Tracer(new Logger("tests", null, new[] { entries }), "tests.tracer");
        // No activity has been started, so the event must be logged without a current activity.
        tracer.AddEvent(LogLevel.Information, "opened", new() { { "file", "report.txt" } });
        // Assert.Single also fails if the tracer logged zero entries or more than one.
        Assert.Equal("report.txt", Assert.Single(entries)["file"]);
    }

    /// <summary>Keeps the entries a logger writes.</summary>
    private sealed class Entries : List<Dictionary<string, string>>, ILoggerSource
    {
        /// <summary>
        /// Only the data dictionary is kept; the title is dropped.
        /// </summary>
        public void Log(string title, Dictionary<string, string> data) => Add(data);
    }
}
