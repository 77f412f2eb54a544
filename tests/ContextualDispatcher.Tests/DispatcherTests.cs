/*
 * Exercises a dispatcher from Factory.CreateDispatcher: work posted to a frame runs on the
 * dispatcher's own thread in posting order, and its result or exception comes back through the
 * task Post returns. Nested frames are started from inside posted work, found through the static
 * Events.ContextualDispatcherFramePush event and then given work by id. Every wait is bounded by
 * Timeout, so a dispatcher that stops processing fails the test instead of hanging the run.
 */
using System.Collections.Concurrent;
using ContextualDispatcher;

namespace ContextualDispatcher.Tests;

public class DispatcherTests
{
    private sealed class Props : IDispatcherProps
    {
        /// <summary>
        /// Runs the action directly on the calling thread; these tests need nothing done around a
        /// frame push.
        /// </summary>
        public void DoWhilePushingFrame(Action action) => action();
    }

    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [Fact]
    public async Task PostedWorkRunsInOrderOnTheDispatcherLoop()
    {
        using var dispatcher = Factory.CreateDispatcher("test", new Props());
        var log = new ConcurrentQueue<string>();
        // Each Select lambda captures its own i and the posts are made in index order, so the log
        // shows whether the loop kept that order; CheckAccess is true there because the work runs
        // on the dispatcher thread.
        var tasks = Enumerable.Range(0, 5)
            .Select(i => dispatcher.Post(() => log.Enqueue($"{i}:{dispatcher.CheckAccess()}"), dispatcher.RootFrameId))
            .ToArray();
        var result = dispatcher.Post(() => 42, dispatcher.RootFrameId);

        Assert.True(await result.WaitAsync(Timeout) == 42);
        await Task.WhenAll(tasks);
        Assert.Equal(new[] { "0:True", "1:True", "2:True", "3:True", "4:True" }, log);
        Assert.False(dispatcher.CheckAccess());
    }

    [Fact]
    public async Task PostedWorkThatThrowsFaultsItsTaskInsteadOfHanging()
    {
        using var dispatcher = Factory.CreateDispatcher("throws", new Props());

        await Assert.ThrowsAsync<InvalidOperationException>(() =>
            dispatcher.Post<int>(() => throw new InvalidOperationException(), dispatcher.RootFrameId).WaitAsync(Timeout));
    }

    // A nested frame started from the loop runs work aimed at it; work aimed at the parent runs
    // inside the frame unless the frame pauses the parent, in which case it waits for the pop.
    [Theory]
    [InlineData(true, "frame-work,stop,frame-ended,parent-work")]
    [InlineData(false, "parent-work,frame-work,stop,frame-ended")]
    public async Task NestedFrameHonoursPauseOfParentFrame(bool pausesParent, string expected)
    {
        using var dispatcher = Factory.CreateDispatcher("frames", new Props());
        var log = new ConcurrentQueue<string>();
        // RunContinuationsAsynchronously keeps the awaiting test code from resuming inline on the
        // dispatcher thread inside the event handler, where it would block the loop it is waiting
        // on.
        var pushed = new TaskCompletionSource<Guid>(TaskCreationOptions.RunContinuationsAsynchronously);
        IFrame frame = null;
        // The event is static and shared by every dispatcher, so the handler filters by instance;
        // it relies on the push being raised after CreateFrame has returned and frame is set.
        Action<IContextualDispatcher> onPush = d => { if (d == dispatcher) pushed.TrySetResult(frame.Id); };
        Events.ContextualDispatcherFramePush += onPush;
        try
        {
            var root = dispatcher.RootFrameId;
            var modal = dispatcher.Post(() =>
            {
                frame = dispatcher.CreateFrame(new FrameProps(pausesParent, flushPendingOperations: false));
                frame.Start(); // nested loop until Stop
                log.Enqueue("frame-ended");
            }, root);

            var frameId = await pushed.Task.WaitAsync(Timeout);
            // Not awaited yet: when the frame pauses its parent, this work cannot run until the
            // frame ends, so awaiting it here would block.
            var parentWork = dispatcher.Post(() => log.Enqueue("parent-work"), root);
            await dispatcher.Post(() => log.Enqueue("frame-work"), frameId).WaitAsync(Timeout);
            await dispatcher.Post(() => { log.Enqueue("stop"); frame.Stop(); }, frameId).WaitAsync(Timeout);
            await Task.WhenAll(modal, parentWork).WaitAsync(Timeout);

            Assert.Equal(expected, string.Join(",", log));
            Assert.Equal(root, dispatcher.CurrentFrameId);
        }
        finally
        {
            Events.ContextualDispatcherFramePush -= onPush;
        }
    }

    // Starting a frame drains the parent's flushable work at once; a frame asking for a forced
    // flush also drains ordinary work, but never work forced into the parent frame.
    [Theory]
    [InlineData(false, "flushable,frame,after-frame,ordinary,forced")]
    [InlineData(true, "flushable,ordinary,frame,after-frame,forced")]
    public async Task StartingFrameFlushesPendingParentWork(bool forceFlush, string expected)
    {
        using var dispatcher = Factory.CreateDispatcher("flush", new Props());
        var log = new ConcurrentQueue<string>();
        // Blocks the first posted work on the dispatcher thread so that all three posts below are
        // queued before the frame is created.
        var release = new ManualResetEventSlim();
        var root = dispatcher.RootFrameId;
        IFrame frame = null;
        Action<IContextualDispatcher> onPush = d =>
        {
            // Work posted to the new frame as soon as it is pushed logs and stops it at once, so
            // Start returns after that one item.
            if (d == dispatcher) dispatcher.Post(() => { log.Enqueue("frame"); frame.Stop(); }, frame.Id);
        };
        Events.ContextualDispatcherFramePush += onPush;
        var modal = dispatcher.Post(() =>
        {
            release.Wait();
            frame = dispatcher.CreateFrame(new FrameProps(pausesPreviousFrameExecution: true, flushPendingOperations: forceFlush));
            frame.Start();
            log.Enqueue("after-frame");
        }, root);
        var pending = new[]
        {
            dispatcher.Post(() => log.Enqueue("flushable"), root, isFlushable: true),
            dispatcher.Post(() => log.Enqueue("ordinary"), root),
            dispatcher.Post(() => log.Enqueue("forced"), root, forceRunInSpecifiedFrame: true),
        };
        release.Set();

        try
        {
            await Task.WhenAll(pending.Append(modal)).WaitAsync(Timeout);
            // With forceFlush false, only the flushable item runs before the frame; with true, the
            // ordinary one runs too, and in both cases the forced item runs after after-frame.
            Assert.Equal(expected, string.Join(",", log));
        }
        finally
        {
            Events.ContextualDispatcherFramePush -= onPush;
        }
    }

    [Fact]
    public async Task DisposeCompletesPendingWorkWithDefault()
    {
        var dispatcher = Factory.CreateDispatcher("dispose", new Props());
        var release = new ManualResetEventSlim();
        // blocker holds the loop, so pending is still queued when Dispose runs and completes with
        // default(int), 0, instead of 7.
        var blocker = dispatcher.Post(() => release.Wait(), dispatcher.RootFrameId);
        var pending = dispatcher.Post(() => 7, dispatcher.RootFrameId);

        dispatcher.Dispose();

        Assert.Equal(0, await pending.WaitAsync(Timeout));
        release.Set();
        await blocker.WaitAsync(Timeout);
    }
}
