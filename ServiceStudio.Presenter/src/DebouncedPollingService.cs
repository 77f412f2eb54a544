/*
 * Runs a function repeatedly on a background task and passes each result to ResultUpdated, pausing
 * a fixed interval between calls. Start and Stop share one lock and one CancellationTokenSource.
 * Start launches a loop only when no live token source exists, and Stop cancels it. An error
 * reported through the Safe wrapper cancels the token source and raises ExceptionOccured, so
 * polling stays stopped until Start is called again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.PollingService;

internal class DebouncedPollingService<T> : IPollingService<T>
{
    private readonly string CALLER_INFO;
    private readonly int _pollingIntervalInMs;
    private readonly Func<T> _pollingFunction;
    private readonly bool _shouldBeSilent;

    private readonly object _lock = new();
    private CancellationTokenSource? _pollingCts;

    public event Action<T>? ResultUpdated;
    public event Action<Exception>? ExceptionOccured;

    /// <summary>
    /// True only while a token source exists and has not been cancelled, so after Stop or an error
    /// the next Start creates a fresh token source and a new loop.
    /// </summary>
    private bool HasBeenStarted => _pollingCts?.IsCancellationRequested == false;

    public DebouncedPollingService(
        Func<T> pollingFunction,
        string callerInfo,
        int pollingIntervalInMs = 2000,
        bool shouldBeSilent = false)
    {
        _pollingFunction = pollingFunction;
        _pollingIntervalInMs = pollingIntervalInMs;
        CALLER_INFO = callerInfo + " - Polling Service";
        _shouldBeSilent = shouldBeSilent;
    }

    public void Start()
    {
        lock(_lock)
        {
            if (HasBeenStarted)
            {
                return;
            }

            _pollingCts = new CancellationTokenSource();

            TaskRunnerProvider.Instance.Run(() => StartAsync(_pollingCts), _pollingCts.Token);
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            if (HasBeenStarted)
            {
                _pollingCts!.Cancel();
            }
        }
    }

    private async Task StartAsync(CancellationTokenSource cts)
    {
        var safeAction = Safe.Action(Continue).OnError(HandleError);
        Action errorHandlingDelegate = _shouldBeSilent
            ? () => safeAction.ExecuteWithSilentErrorHandling(CALLER_INFO)
            : () => safeAction.ExecuteWithFullyVisibleErrorHandling(CALLER_INFO);

        // Cancellation is checked only here and the delay is given no token. After Stop, the
        // pending delay of up to the interval (2000 ms by default) still runs out before the loop
        // exits.
        while (!cts.IsCancellationRequested)
        {
            errorHandlingDelegate.Invoke();
            await Task.Delay(_pollingIntervalInMs);
        }

        void Continue()
        {
            ResultUpdated?.Invoke(_pollingFunction());
        }

        void HandleError(Exception exception)
        {
            _pollingCts!.Cancel();
            ExceptionOccured?.Invoke(exception);
        }
    }

}
