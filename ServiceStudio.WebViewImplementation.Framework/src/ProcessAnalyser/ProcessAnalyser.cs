/*
 * Captures the thread stacks of the running process when it hangs and turns them into a HangInfo.
 * On macOS the dump is taken in-process. On other platforms a separate analyser executable next to
 * this assembly is started with the process id, and its JSON output is deserialized. Both paths go
 * through the same conversion, which drops threads idling in the dispatcher's event loop. Any
 * exception is logged and yields an empty HangInfo instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using ServiceStudio.CrashAPI;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Telemetry.WatchDog;

namespace ServiceStudio.WebViewImplementation.Framework.ProcessAnalyser;

internal static class ProcessAnalyser
{
    /// <summary>
    /// Resolves to ProcessAnalyser.exe on Windows and to ProcessAnalyser, with no extension,
    /// elsewhere.
    /// </summary>
    private static readonly string ProcessAnalyserExecutableFileName = "ProcessAnalyser" + (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows) ? ".exe" : String.Empty);

    public static HangInfo GetHangInfo()
    {
        try
        {
            return System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.OSX) ?
                GetStackTracesFromOwnProcess() :
                GetStackTracesFromExternalProcess();
        }
        catch (System.Exception e)
        {
            Runtime.Instance.Logger.Log(LogLevel.Error, "ProcessAnalyser failed to run." + e.Message);
        }

        // Reached only after an exception was caught, including the one thrown when the external
        // analyser exits with a non-zero code.
        return new HangInfo();
    }

    private static string GetProcessAnalyserExecutableFilePath()
    {
        return Path.Combine(
            Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().Location).LocalPath)!,
            ProcessAnalyserExecutableFileName
        );
    }

    private static HangInfo GetStackTracesFromOwnProcess()
    {
        return ProcessDumpResponseToHangInfo(ProcessDump.ProcessDump.Dump(Process.GetCurrentProcess().Id, false, FeaturesProvider.Values.EnableDeadLockDetectionOnMac));
    }

    private static HangInfo GetStackTracesFromExternalProcess()
    {
        string processAnalyserExecutableFilePath = GetProcessAnalyserExecutableFilePath();
        // A missing executable is logged and yields an empty HangInfo without starting any
        // process.
        if (!File.Exists(processAnalyserExecutableFilePath))
        {
            Runtime.Instance.Logger.Log(LogLevel.Error, "ProcessAnalyser file not found: " + processAnalyserExecutableFilePath);
            return new HangInfo();
        }

        ProcessStartInfo gcProcessAnalyser = new ProcessStartInfo
        {
            FileName = processAnalyserExecutableFilePath,
            Arguments = Process.GetCurrentProcess().Id + (FeaturesProvider.Values.EnableDeadLockDetectionOnWindows ? " /d" : ""),
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true
        };

        using (Process process = Process.Start(gcProcessAnalyser))
        {
            // Standard error is drained asynchronously while standard output is read
            // synchronously, so neither pipe can fill up and stall the child before WaitForExit.
            var errorTask = process.StandardError.ReadToEndAsync();
            string result = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            if (process.ExitCode != 0)
            {
                // Standard error becomes the message and standard output the inner exception.
                // GetHangInfo catches and logs it.
                throw new System.Exception(errorTask.Result, new System.Exception(result));
            }

            // The analyser's output is deserialized as the JSON form of ProcessDumpResponse.
            return ProcessDumpResponseToHangInfo(JsonConvert.DeserializeObject<ProcessDump.ProcessDumpResponse>(result)!);
        }
    }

    private static HangInfo ProcessDumpResponseToHangInfo(ProcessDump.ProcessDumpResponse processDumpResponse)
    {
        // Only Id, WaitingFor and Stack of each remaining thread are copied into the ThreadInfo
        // type returned to callers.
        ThreadInfo[] threadInfos = FilterStacks(processDumpResponse.Info.Threads)
            .Select(t => new ThreadInfo { Id = t.Id, WaitingFor = t.WaitingFor, Stack = t.Stack })
            .ToArray();
        HangInfo hangInfo = new HangInfo
        {
            Success = processDumpResponse.Success,
            ErrorMessage = processDumpResponse.ErrorMessage,
            Info = new ProcessInfo { IsDeadlocked = processDumpResponse.Info.IsDeadlocked, WaitingFor = processDumpResponse.Info.WaitingFor, Threads = threadInfos }
        };
        return hangInfo;
    }

    private static IEnumerable<ProcessDump.ThreadInfo> FilterStacks(IEnumerable<ProcessDump.ThreadInfo> threads)
    {
        // These are the top frames of a dispatcher thread blocked while waiting for queued work.
        // Such threads are left out of the report.
        string[] dispatcherWaitingForActions = [
            "System.Threading.SemaphoreSlim.WaitUntilCountOrTimeout(Int32, UInt32, System.Threading.CancellationToken)",
            "System.Threading.SemaphoreSlim.Wait(Int32, System.Threading.CancellationToken)",
            "System.Collections.Concurrent.BlockingCollection`1[[System.__Canon, System.Private.CoreLib]].TryTakeWithNoTimeValidation(System.__Canon ByRef, Int32, System.Threading.CancellationToken, System.Threading.CancellationTokenSource)",
            "ServiceStudio.WebViewImplementation.Framework.ContextualDispatcher.RunEventLoop()"
        ];

        return threads.Where(x => !StackStartWithPattern(x.Stack, dispatcherWaitingForActions)).ToArray();
    }

    private static bool StackStartWithPattern(string[] stack, string[] pattern)
    {
        // A stack matches only when its first frames equal the pattern in order. For example, a
        // stack of three frames can never match this four-entry pattern.
        return stack.Length >= pattern.Length && stack.Take(pattern.Length).SequenceEqual(pattern);
    }
}
