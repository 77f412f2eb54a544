/*
 * Exercises the hang detector. Each subscribed probe returns a task, and Run polls the probes
 * until its token is cancelled. The service raises Hanged for a probe whose task stays incomplete
 * and Resurrected once that task completes. SkipHangDetection runs work for a task id, and a
 * stalled probe with that id is not reported while the work runs.
 */
using System.Collections.Concurrent;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.ProcessWatcher.HangsDetection;
using ServiceStudio.ProcessWatcher.Types;

namespace ServiceStudio.ProcessWatcher.Tests;

public class HangsDetectionTests
{
    private sealed class Element : ISynchronizableElement
    {
        public string Id { get; init; }
        public int TaskId { get; init; }
    }

    private static IHangsDetectionService CreateService() =>
        new ServicesFactoryImplementation().CreateHangsDetectionService(20, 100, 60000, WatchDog.UIThreadId);

    [Fact]
    public async Task A_probe_that_does_not_answer_is_reported_as_hanged_and_then_as_resurrected()
    {
        var service = CreateService();
        var blocked = new TaskCompletionSource();
        // Events are added from the service's side and taken here with a timeout, so their order
        // is checked without a race.
        var events = new BlockingCollection<string>();
        service.Hanged += (id, probes, isSnapshot) => events.Add("hanged:" + string.Join(",", probes) + ":" + isSnapshot);
        service.Resurrected += id => events.Add("resurrected");
        service.SubscribeHangProbe(new Element { Id = "dispatcher", TaskId = 1 }, () => blocked.Task);
        service.SubscribeHangProbe(new Element { Id = "healthy", TaskId = 2 }, () => Task.CompletedTask);

        using var cts = new CancellationTokenSource();
        var run = service.Run(cts.Token);

        Assert.True(events.TryTake(out var first, TimeSpan.FromSeconds(10)));
        // Only the blocked probe is named, because the healthy one completes at once; isSnapshot
        // is false.
        Assert.Equal("hanged:dispatcher:False", first);

        blocked.SetResult();
        Assert.True(events.TryTake(out var second, TimeSpan.FromSeconds(10)));
        Assert.Equal("resurrected", second);

        cts.Cancel();
        // Cancelling the token ends Run, and the bounded wait fails the test if it does not end.
        await run.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Work_run_under_SkipHangDetection_is_not_reported()
    {
        var service = CreateService();
        var hangs = 0;
        service.Hanged += (id, probes, isSnapshot) => Interlocked.Increment(ref hangs);
        var busy = new TaskCompletionSource();
        service.SubscribeHangProbe(new Element { Id = "dispatcher", TaskId = 7 }, () => busy.Task);

        using var cts = new CancellationTokenSource();
        var run = service.Run(cts.Token);
        // The probe of task 7 stays unanswered while the skipped work runs, well past the hang timeout.
        var result = service.SkipHangDetection(7, () => { Thread.Sleep(400); return 42; });
        // The probe is released only after the 400 ms of skipped work has returned 42 to result.
        busy.SetResult();
        // Gives the service time to poll after the probe completes, before hangs is read.
        Thread.Sleep(200);

        Assert.Equal(42, result);
        Assert.Equal(0, Volatile.Read(ref hangs));
        cts.Cancel();
        await run.WaitAsync(TimeSpan.FromSeconds(10));
    }
}
