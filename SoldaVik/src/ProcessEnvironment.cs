/*
 * Starts external programs, waits on or counts running processes by name and executable path, and
 * sends a one-byte named-pipe notification. Every launch goes through SetupAndRunProcess, whose
 * factory argument decides whether the file must exist first (TryCreateProcess) or is handed
 * straight to the system (CreateProcess). Waiting re-runs a process query on each pass, so
 * instances that appear during the wait are also awaited. Process lookups treat inaccessible or
 * already-exited processes as non-matching instead of failing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using Process = System.Diagnostics.Process;
using SoldaVik.Logging;

namespace SoldaVik
{
    internal class ProcessEnvironment : IProcessEnvironment
    {
        /// <summary>
        /// Caps the outer passes of the private WaitForProcessesExit; each pass re-queries and
        /// waits on every match.
        /// </summary>
        private const int MaxCheckProcessRunningRetries = 2;

        private static readonly TimeSpan PipeTimeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// 10 minutes, passed to WaitForExit as 600000 ms.
        /// </summary>
        private static readonly TimeSpan ProcessTimeout = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Returns false for exited processes and on any exception, so processes that vanish or
        /// deny access mid-scan are skipped; a main module that cannot be read gives the filter an
        /// empty path.
        /// </summary>
        private static bool AnyProcessMatches(Process process, Func<string, bool> filterProcesses)
        {
            static string GetProcessMainModuleFileName(Process p)
            {
                try
                {
                    return p.MainModule?.FileName ?? string.Empty;
                }
                catch
                {
                    return string.Empty;
                }
            }

            try
            {
                if (process.HasExited)
                {
                    return false;
                }
                var processPath = GetProcessMainModuleFileName(process);
                return filterProcesses(processPath);
            }
            catch
            {
                return false;
            }
        }

        private static IEnumerable<Process> GetProcessesByPath(string path)
        {
            // Exact, case-sensitive match on the main module path; the public callers pass a path
            // already made absolute by Path.GetFullPath.
            return Process.GetProcesses().ToArray().Where(p => AnyProcessMatches(p, (fileName) => fileName == path));
        }

        private static IEnumerable<Process> GetProcessesByNameAndPath(string processName, IEnumerable<string> pathsToLook)
        {
            var pathSet = pathsToLook.ToHashSet();
            // Prefix match, ignoring case, against any listed path, e.g. "c:\app\bin\x.exe"
            // matches "C:\App"; Where is lazy, so the matching runs again on each enumeration of
            // the result.
            return Process.GetProcessesByName(processName).ToArray()
                .Where((process) => AnyProcessMatches(
                    process, 
                    (fileName) => pathSet.Any(path => fileName.StartsWith(path, StringComparison.OrdinalIgnoreCase)
                )
            ));
        }

        /// <summary>
        /// Arguments are joined with single spaces and no quoting, so callers must quote any
        /// argument that contains spaces.
        /// </summary>
        private static Process CreateProcess(string fileName, string[] args)
        {
            return new Process
            {
                StartInfo =
                {
                    FileName = fileName,
                    Arguments = string.Join(" ", args),
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };
        }

        /// <summary>
        /// A null result makes SetupAndRunProcess return false without starting anything.
        /// </summary>
        private static Process? TryCreateProcess(string fileName, string[] args)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            return CreateProcess(fileName, args);
        }

        private static bool WaitForProcessExitWithTimeoutOrKill(Process process)
        {
            // If >0 is given to WaitForExit, even if the process does not exit we continue anyway, so we better
            // terminate the process to be sure that everything worked.
            if (process.WaitForExit((int) ProcessTimeout.TotalMilliseconds))
            {
                return true;
            }
            // After the kill, false tells callers that the process did not finish on its own.
            process.Kill();
            return false;
        }

        private static bool SetupAndRunProcess(
            Func<string, string[], Process?> createProcess, string fileName, string[] arguments,
            bool waitForProcessExit = false, bool readOutput = false)
        {
            return SetupAndRunProcess(createProcess, fileName, arguments, out _, waitForProcessExit, readOutput);
        }

        /// <summary>
        /// Returns false only when no process was created or an awaited process timed out;
        /// exceptions from Start propagate. Output is read only when both waiting and reading are
        /// requested, and only after exit or kill.
        /// </summary>
        private static bool SetupAndRunProcess(
            Func<string, string[], Process?> createProcess, string fileName, string[] arguments, out string output,
            bool waitForProcessExit = false, bool readOutput = false)
        {
            output = string.Empty;
            var process = createProcess(fileName, arguments);
            if (process != null)
            {
                process.StartInfo.RedirectStandardOutput = readOutput;
                process.Start();
                if (waitForProcessExit)
                {
                    var success = WaitForProcessExitWithTimeoutOrKill(process);
                    if (readOutput)
                    {
                        output = process.StandardOutput.ReadToEnd();
                    }
                    return success;
                }
                return true;
            }

            return false;
        }

        public bool LaunchProcess(string fileName, params string[] args)
        {
            return SetupAndRunProcess(TryCreateProcess, fileName, args);
        }

        public bool LaunchProcessAndAwait(string fileName, params string[] args)
        {
            return SetupAndRunProcess(TryCreateProcess, fileName, args, true);
        }

        public bool LaunchProcessAndAwait(string fileName, out string output, params string[] args)
        {
            return SetupAndRunProcess(TryCreateProcess, fileName, args, out output, true, true);
        }

        /// <summary>
        /// Unlike LaunchProcess, no existence check is made, so a bare command name is left for the
        /// system to resolve.
        /// </summary>
        public bool ExecuteShellCommand(string commandName, params string[] args)
        {
            return SetupAndRunProcess(CreateProcess, commandName, args);
        }

        public bool ExecuteShellCommandAndAwait(string commandName, params string[] args)
        {
            return SetupAndRunProcess(CreateProcess, commandName, args, true);
        }

        public void NotifyProcess(string serverPipeToNotify)
        {
            try
            {
                // "." addresses the local machine.
                using var pipeClient = new NamedPipeClientStream(".", serverPipeToNotify, PipeDirection.Out);
                if (pipeClient.CanWrite)
                {
                    pipeClient.Connect((int) PipeTimeout.TotalMilliseconds);
                    pipeClient.WriteByte(1); // Notify Launcher that the update has finished
                }
            }
            catch (TimeoutException)
            {
                // Ignore timeouts as there is no one waiting for the notification
            }
            catch (Exception exception)
            {
                Logger.Instance.LogException(exception);
            }
        }

        private static bool WaitForProcessesExit(Func<IEnumerable<Process>> getProcesses)
        {
            var retries = MaxCheckProcessRunningRetries;
            // Example: if a matched process restarts itself once, pass one waits for the first
            // instance, pass two for its replacement, and the final query decides the result; a
            // second restart leaves it false.
            while (retries > 0 && getProcesses().Any())
            {
                foreach (var process in getProcesses())
                {
                    // Loops until exit, waiting in 10-minute slices for as long as the process
                    // runs.
                    while (!process.HasExited)
                    {
                        process.WaitForExit((int) ProcessTimeout.TotalMilliseconds);
                    }
                }
                retries--;
            }
            return !getProcesses().Any();
        }

        public bool WaitForProcessesExit(string processName, params string[] paths)
        {
            var currentProcessId = System.Environment.ProcessId;
            // Excludes the current process so a caller matching its own name and folder does not
            // wait on itself; the paths are normalized again on every query.
            return WaitForProcessesExit(() =>
            {
                var fullPaths = paths.Select(Path.GetFullPath);
                return GetProcessesByNameAndPath(processName, fullPaths)
                             .Where(p => p.Id != currentProcessId).ToArray();
            });
        }

        public bool WaitForProcessesExit(string processExecPath)
        {
            var processExecFullPath = Path.GetFullPath(processExecPath);
            return WaitForProcessesExit(() => GetProcessesByPath(processExecFullPath).ToArray());
        }

        public int GetNumberOfProcessesRunningInLocation(string processName, params string[] pathsToLook)
        {
            // Unlike WaitForProcessesExit, paths are used as given and the current process is
            // counted if it matches.
            var processes = GetProcessesByNameAndPath(processName, pathsToLook);
            return processes.Count();
        }

        public int GetCurrentProcessId()
        {
            return System.Environment.ProcessId;
        }

        public string GetCurrentProcessLocation()
        {
            // Yields the executable's full file path, not its folder, and null when the main
            // module is unavailable.
            return Process.GetCurrentProcess().MainModule?.FileName;
        }

        public string GetCurrentProcessName()
        {
            return Process.GetCurrentProcess().ProcessName;
        }

        public string GetEntryAssemblyLocation()
        {
            return new Uri(Assembly.GetEntryAssembly().Location).LocalPath;
        }
    }
}
