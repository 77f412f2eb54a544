using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.PluginAPI.Tests;

/// <summary>
/// The single task runner that DebuggerAdapterV3 queues its debugger commands through when no runner is given.
/// </summary>
public class DebuggerAdapterTests
{
    /// <summary>Reaches the protected runner as an adapter subclass does.</summary>
    private sealed class Adapter : DebuggerAdapter
    {
        public static ISingleTaskRunner NewRunner() => new SingleTaskRunner();
    }

    [Fact]
    public async Task AJobThatThrowsFaultsItsTaskAndTheNextJobStillRuns()
    {
        ISingleTaskRunner runner = Adapter.NewRunner();
        Action failing = () => throw new InvalidOperationException();

        await Assert.ThrowsAsync<InvalidOperationException>(() => runner.Run(failing).WaitAsync(TimeSpan.FromSeconds(10)));
        Assert.Equal(1, await runner.Run(() => 1).WaitAsync(TimeSpan.FromSeconds(10)));
    }
}
