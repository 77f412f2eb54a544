/*
 * Captures the managed threads of a process into a ProcessDumpResponse. Dump calls GetProcessInfo
 * and turns any exception into a failed response that carries the exception's text. GetProcessInfo
 * opens a DataTarget, which attaches to another process or reads a corpse or snapshot of the own
 * one. It builds a ClrRuntime for the first CLR found and collects each thread's managed stack
 * and, when asked, its locks and the threads it waits for. It then runs DeadlockDetectionGraph
 * over the collected threads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Diagnostics.Runtime;

namespace ProcessDump
{
    public static class ProcessDump
    {
        public static ProcessDumpResponse Dump(int targetProcessId, bool suspendProcess = true, bool enableDeadlockDetection = false)
        {
            try
            {
                var processInfo = GetProcessInfo(targetProcessId, suspendProcess, enableDeadlockDetection);
                return new ProcessDumpResponse()
                {
                    Success = true,
                    ErrorMessage = string.Empty,
                    Info = processInfo,
                };
            }
            catch (Exception ex)
            {
                // ex.ToString() keeps the exception type, message and stack trace in ErrorMessage.
                return CreateErrorResponse(ex.ToString());
            }
        }

        private static ProcessDumpResponse CreateErrorResponse(string errorMessage)
        {
            return new ProcessDumpResponse()
            {
                Success = false,
                ErrorMessage = errorMessage,
                Info = null,
            };
        }

        /// <summary>
        /// suspendProcess applies only when attaching to another process.
        /// </summary>
        static DataTarget CreateDataTarget(int processId, bool suspendProcess)
        {
            using (var currentProcess = Process.GetCurrentProcess())
            {
                if (processId != currentProcess.Id)
                {
                    return DataTarget.AttachToProcess(processId, suspendProcess, null);
                }
            }

            // A process cannot attach to itself: on macOS a corpse of the process is read,
            // elsewhere a snapshot is taken.
            DataTarget? target = null;
            CreateMacOSSnapshot(processId, ref target);
            // On macOS the corpse target is returned; elsewhere target stays null, and a snapshot
            // of the process is taken and attached.
            return target ?? DataTarget.CreateSnapshotAndAttach(processId);
        }

        static void CreateMacOSSnapshot(int processId, ref DataTarget? snapshot)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                snapshot = MacOSCorpseDataReader.CreateDataTarget(processId);
            }
        }

        /// <summary>
        /// On Linux the target runtime's version reads as 0.0 and no DAC matches it, so the DAC
        /// beside the target's own runtime is loaded.
        /// </summary>
        static ClrRuntime CreateRuntime(ClrInfo clrInfo)
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
                ? clrInfo.CreateRuntime(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(clrInfo.ModuleInfo.FileName)!, "libmscordaccore.so"), ignoreMismatch: true)
                : clrInfo.CreateRuntime();
        }

        static ProcessInfo GetProcessInfo(int processId, bool suspendProcess, bool enableDeadlockDetection)
        {
            var threads = new List<ThreadInfo>();

            // Only the first runtime in the process is inspected.
            using (var dataTarget = CreateDataTarget(processId, suspendProcess))
            using (var runtime = CreateRuntime(dataTarget.ClrVersions.First()))
            {
                foreach (var thread in runtime.Threads)
                {
                    // Limit the depth of the stack to 250, one more frame is taken to detect truncation
                    var stacktrace = thread.EnumerateStackTrace().Where(s => s.Kind == ClrStackFrameKind.ManagedMethod).Take(251).ToArray();

                    var stack = stacktrace.Select(s => s?.Method?.ToString() ?? s?.FrameName).ToArray();
                    // Example: a stack of 300 managed frames keeps 251 entries, and the first
                    // entry becomes "(...)" to mark that frames were cut.
                    if (stacktrace.Length > 250)
                        stack[0] = "(...)";

                    // Without deadlock detection both lists stay empty, so the flattened
                    // WaitingFor and SyncBlockHeld lines come out empty too.
                    string[] locks = Array.Empty<string>();
                    var waitingFor = Array.Empty<int>();
                    if (enableDeadlockDetection)
                    {
                        locks = thread.GetLocks();
                        waitingFor = thread.GetWaitingFor();
                    }

                    threads.Add(new ThreadInfo()
                    {
                        Id = thread.ManagedThreadId,
                        Stack = stack,
                        WaitingFor = waitingFor,
                        SyncBlockHeld = locks,
                    });
                }

                // Every collected thread goes into the graph, including threads that the Threads
                // filter below leaves out.
                var isdeadlocked = enableDeadlockDetection && new DeadlockDetectionGraph(threads).HasDeadlocks();

                // Example: thread 5 waiting for 7 yields "5 waiting for 7". Threads keeps only
                // threads with more than two managed frames, sorted by id.
                return new ProcessInfo()
                {
                    WaitingFor = threads.SelectMany(t => t.WaitingFor.Select(x => string.Format("{0} waiting for {1}", t.Id, x))).ToArray(),
                    SyncBlockHeld = threads.SelectMany(t => t.SyncBlockHeld.Select(x => string.Format("threadId:{0} {1}", t.Id, x))).ToArray(),
                    Threads = threads.Where(t => t.Stack.Length > 2).OrderBy(x => x.Id).ToArray(),
                    IsDeadlocked = isdeadlocked,
                };
            }
        }
    }
}
