/*
 * Collects stack traces of the current process's threads for hang reports. On macOS it dumps its
 * own process in-process through ProcessDump and leaves out the thread doing the capture. On other
 * platforms it starts a ProcessAnalyser executable stored next to this assembly, passes the
 * current process id, and deserializes the JSON the executable prints. Exceptions are reported
 * through ErrorOccurred and yield an empty sequence instead of reaching the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using ServiceStudio.ProcessWatcher.Types;

namespace ServiceStudio.ProcessWatcher.ProcessAnalyser {
    public static class ProcessAnalyser {
        private class ProcessDumpResponse {
            public bool Success {
                get; set;
            }
            public string ErrorMessage {
                get; set;
            }
            public ProcessInfo Info {
                get; set;
            }
        }

        private class ProcessInfo {
            public ThreadInfo[] Threads {
                get; set;
            }
            public bool IsDeadlocked {
                get; set;
            }
        }

        /// <summary>
        /// On Windows the name gets ".exe"; on other platforms it has no extension.
        /// </summary>
        private static readonly string ProcessAnalyserExecutableFileName = $"ProcessAnalyser{(RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? ".exe" : string.Empty)}";

        public static event Action<string, Exception> ErrorOccurred;

        public static IEnumerable<ThreadInfo> GetStackTraces() {
            try {
                return RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? GetStackTracesFromOwnProcess() : GetStackTracesFromExternalProcess();
            }
            catch (Exception e) {
                // Also catches the nonzero-exit exception thrown by the external path, so every
                // failure ends in the empty sequence below.
                ErrorOccurred?.Invoke($"ProcessAnalyser failed to run {e.GetType()} {e.Message}", e);
            }
            return Enumerable.Empty<ThreadInfo>();
        }

        private static string GetProcessAnalyserExecutableFilePath() {
            // Converting the assembly location through Uri.LocalPath gives a plain file path to
            // take the directory from.
            return Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().Location).LocalPath), ProcessAnalyserExecutableFileName);
        }

        private static IEnumerable<ThreadInfo> GetStackTracesFromOwnProcess() {
            // Read before the dump so the capturing thread can be filtered out of its own results.
            var capturingThreadId = Environment.CurrentManagedThreadId;
            var response = ProcessDump.ProcessDump.Dump(Process.GetCurrentProcess().Id, false, false);

            if (!response.Success) {
                ErrorOccurred?.Invoke($"ProcessAnalyser failed to dump its own process: " + response.ErrorMessage, null);
                return Enumerable.Empty<ThreadInfo>();
            }

            // Copies each dumped thread into the public ThreadInfo type; the result is enumerated
            // lazily by the caller.
            return response.Info.Threads.Where(t => t.Id != capturingThreadId).Select(t => new ThreadInfo {
                Id = t.Id,
                WaitingFor = t.WaitingFor,
                Stack = t.Stack
            });
        }

        private static IEnumerable<ThreadInfo> GetStackTracesFromExternalProcess() {
            var processAnalyserExecutableFilePath = GetProcessAnalyserExecutableFilePath();

            if (!File.Exists(processAnalyserExecutableFilePath)) {
                ErrorOccurred?.Invoke($"ProcessAnalyser file not found: {processAnalyserExecutableFilePath}", null);
                return Enumerable.Empty<ThreadInfo>();
            }

            using var p = Process.Start(new ProcessStartInfo {
                FileName = processAnalyserExecutableFilePath,
                Arguments = Process.GetCurrentProcess().Id.ToString(),
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            });

            // Reading stderr asynchronously while stdout is read to the end keeps either pipe from
            // filling and blocking the child process.
            var errorTask = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();

            if (p.ExitCode != 0) {
                // The message carries stderr and the inner exception carries stdout, so both reach
                // ErrorOccurred.
                throw new Exception(errorTask.Result, new Exception(output));
            }

            var response = JsonConvert.DeserializeObject<ProcessDumpResponse>(output);
            return response.Info.Threads;
        }
    }
}
