/*
 * Runs the server side of single-instance handling: Start opens a pipe server named after this
 * process's name and id, and each incoming request is resolved under a lock into a serialized
 * response. While IsActive is false, set by Suspend or Stop, every request is answered NotHandled.
 * A Ping checks the sender's version, applies a time-window throttle and asks the open windows; a
 * PerformAction asks each window in turn to handle the arguments. GetOtherProcesses gives the
 * client side the pipe names of the other instances.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;

internal static class SingleInstanceManager
{
    public static readonly TimeSpan CONNECT_TIMEOUT = TimeSpan.FromSeconds(2);
    public static readonly TimeSpan COMMUNICATION_TIMEOUT = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Communication timeout plus one second: 3 s with the 2 s constant.
    /// </summary>
    private static readonly TimeSpan TIMEOUT_MARGIN = TimeSpan.FromSeconds(COMMUNICATION_TIMEOUT.TotalSeconds + 1);
    private static readonly object _syncLock = new();
    private static PipeServer? _pipeServer;
    /// <summary>
    /// Time of the last ping that passed the throttle and reached the windows.
    /// </summary>
    private static DateTime _lastTimeVisualStudioWasFocused = DateTime.MinValue;
    /// <summary>
    /// Set after a ping is turned away by the throttle or not handled by any window; lets an
    /// argument-free ping inside the window through.
    /// </summary>
    private static bool _visualStudioWasFocusedThisCommand;
    public static bool IsActive { get; private set; }

    public static void Start()
    {
        IsActive = true;
        _pipeServer = new PipeServer(Process.GetCurrentProcess().GetUniquePipeName(), COMMUNICATION_TIMEOUT, PipeDirection.InOut, 1);
        _pipeServer.RequestHandler += HandleRequest;
        _pipeServer.ErrorOccurred += e =>
        {
            // Exceptions of these three types whose message contains the looked-up string are
            // dropped; all others are reported as silent crashes.
            if ((e is ObjectDisposedException || e is InvalidOperationException || e is IOException)
                && e.Message.Contains(StringResources.LookupString(199352), StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }
            SSTelemetry.Error.Crash(new Exception("Caught unexpected exception at `CommunicationHandler.WaitForPing()`!", e), false, ExceptionType.ProcessCommunication.ToString(), null, CrashExperience.Silent.ToString(), null);
        };
    }

    public static void Suspend()
    {
        IsActive = false;
    }

    public static void Resume()
    {
        IsActive = true;
    }

    public static void Stop()
    {
        IsActive = false;
        _pipeServer?.Dispose();
    }

    public static IEnumerable<string> GetOtherProcesses()
    {
        Process currentProcess = Process.GetCurrentProcess();
        // GetProcessesByName also returns this process, so it is excluded by Id.
        return from t in Process.GetProcessesByName(CurrentProcessName())
               where t.SessionId == currentProcess.SessionId && t.Id != currentProcess.Id
               select t.GetUniquePipeName();
    }

    private static string CurrentProcessName()
        => Process.GetCurrentProcess().ProcessName;

    private static string GetUniquePipeName(this Process proc)
        => $"{CurrentProcessName()}.{proc.Id}";

    private static string HandleRequest(string input)
    {
        // The lock serializes requests so the throttle fields are read and written by one handler
        // at a time.
        lock (_syncLock)
        {
            return ResolveRequest(input).ToResponse().Serialize();
        }
    }

    private static ResolutionChoice ResolveRequest(string input)
    {
        if (!IsActive)
        {
            return ResolutionChoice.NotHandled;
        }
        PipeMessages.CommandRequest request = PipeMessages.MessageBase.Deserialize<PipeMessages.CommandRequest>(input);
        if (request == null)
        {
            return ResolutionChoice.Unsupported;
        }
        IEnumerable<IAggregatorWindow> aggregatorWindows = RuntimeImplementation.Instance.AggregatorWindows;
        switch (request.Mode)
        {
            case ToggleState.Ping:
                {
                    Version version = request.GetVersion();
                    // A missing, unparsable or different version is Unsupported, so only instances
                    // of the same version take over.
                    if (version == null || version != Versioning.Version)
                    {
                        return ResolutionChoice.Unsupported;
                    }
                    // Example: a ping accepted at t=0, then a ping with arguments at t=2 s: 2 ≤ 3
                    // s, so NotHandled and the flag is set; an argument-free ping at t=2 s passes
                    // only if the flag was already set.
                    if ((!CollectionsExtensions.IsEmpty(request.Arguments) || !_visualStudioWasFocusedThisCommand) && DateTime.Now - _lastTimeVisualStudioWasFocused <= TIMEOUT_MARGIN)
                    {
                        _visualStudioWasFocusedThisCommand = true;
                        return ResolutionChoice.NotHandled;
                    }
                    _lastTimeVisualStudioWasFocused = DateTime.Now;
                    _visualStudioWasFocusedThisCommand = false;
                    // Any stops at the first window that returns true.
                    if (aggregatorWindows.Any(window => CommandLineWindowExtensions.HandleCommandLineInWindow(window, request.Arguments, true)))
                    {
                        return ResolutionChoice.Handled;
                    }
                    _visualStudioWasFocusedThisCommand = true;
                    return ResolutionChoice.NotHandled;
                }
            case ToggleState.PerformAction:
                {
                    // PerformAction does no version or throttle check; the first window that
                    // handles the arguments wins.
                    foreach (IAggregatorWindow item in aggregatorWindows)
                    {
                        if (CommandLineWindowExtensions.HandleCommandLineInWindow(item, request.Arguments, false))
                        {
                            return ResolutionChoice.Handled;
                        }
                    }
                    return ResolutionChoice.NotHandled;
                }
            default:
                return ResolutionChoice.Unsupported;
        }
    }
}
