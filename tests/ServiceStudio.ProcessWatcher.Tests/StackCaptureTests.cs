/*
 * Checks that ProcessAnalyser returns stack traces for the process's threads without raising
 * ErrorOccurred, and that the current thread's stack includes this test method.
 */
namespace ServiceStudio.ProcessWatcher.Tests;

public class StackCaptureTests
{
    [Fact]
    public void The_stacks_of_a_hang_come_from_the_ProcessAnalyser_beside_the_watchdog()
    {
        string error = null;
        ProcessAnalyser.ProcessAnalyser.ErrorOccurred += (message, _) => error = message;

        var threads = ProcessAnalyser.ProcessAnalyser.GetStackTraces().ToList();

        Assert.Null(error);
        var current = Assert.Single(threads, t => t.Id == Environment.CurrentManagedThreadId);
        Assert.Contains(current.Stack, frame => frame.Contains(nameof(The_stacks_of_a_hang_come_from_the_ProcessAnalyser_beside_the_watchdog)));
    }
}
