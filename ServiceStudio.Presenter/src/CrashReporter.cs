/*
 * Gathers crash data and hands it to a separate crash-handler program. Subclasses read the error
 * dump through ReadFullErrorDump, then pass named byte arrays to WriteAndLaunchReporter. That
 * method writes them into a folder for the given id and starts the handler with session and
 * telemetry arguments. Each launched process stays in a shared static set until it exits, so
 * WaitForRunningProcesses can block on those still running. Exceptions are caught here and most
 * are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry;
using BridaNia.RuntimeCommon;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Presenter;
using BridaNia.Telemetry;
using System.Runtime.InteropServices;

abstract class CrashReporter
{
    /// <summary>
    /// Size bounds in bytes for the dump file. Both are exclusive, so a file of exactly 5000000 or
    /// 2 bytes is skipped.
    /// </summary>
    protected const int MaxDumpFileSize = 5000000;
    protected const int MinDumpFileSize = 2;
    protected const string GeneralLogFileName = "general.txt";
    protected const string FullErrorDumpFileName = "fullerrordump.txt";
    private static readonly ConcurrentSet<Process> reportProcesses = new ConcurrentSet<Process>();

    /// <summary>
    /// On Windows the handler carries the .exe suffix; on other platforms the bare name is used.
    /// </summary>
    private static readonly string programName =
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "StudioCrashHandler.exe" : "StudioCrashHandler";

    /// <summary>
    /// Blocks the caller until every process still tracked has exited. Processes that already
    /// finished are skipped.
    /// </summary>
    internal static void WaitForRunningProcesses()
    {
        foreach (var process in reportProcesses.Values)
        {
            if (!process.HasExited) {
                process.WaitForExit();
            }
        }
    } 

    /// <summary>
    /// Returns null when the file is absent, out of range, or reading throws. The bytes come from a
    /// copy at a fresh storage path, not from the original file.
    /// </summary>
    protected static byte[] ReadFullErrorDump(PresenterContext presenterContext)
    {
        try
        {
            FileInfo fileInfo = new FileInfo(FullErrorDumpFileName);
            if (File.Exists(FullErrorDumpFileName))
            {
                long length = fileInfo.Length;
                if (length < MaxDumpFileSize && fileInfo.Length > MinDumpFileSize)
                {
                    string temporaryFullErrorDump = Storage.NewStorageWithExtension("txt").Path;
                    File.Copy(FullErrorDumpFileName, temporaryFullErrorDump);
                    return File.ReadAllBytes(temporaryFullErrorDump);
                }
            }
        }
        catch (OutOfMemoryException)
        {
            //ignored
        }
        catch (Exception exception)
        {
            presenterContext.TargetTopLevelPresenter.GetGeneralLogger().LogException(exception);
        }

        return null;
    }

    /// <summary>
    /// Does nothing without an id. The id names the output folder and is also passed to the
    /// handler.
    /// </summary>
    protected static void WriteAndLaunchReporter(IEnumerable<Pair<string, byte[]>> byteArrayToRemoteFileList, Guid? locationHandlerId = null)
    {
        try
        {
            if (!locationHandlerId.HasValue)
                return;

            var tempFolderPath = FileSystemUtils.GetTemporaryDirectory();
            // The folder name is the temporary directory path followed by the id, so each id gets
            // its own folder.
            var dirInfo = new DirectoryInfo(tempFolderPath + locationHandlerId);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
            foreach (var byteArray in byteArrayToRemoteFileList)
            {
                try
                {
                    // Entry names go through FixFileName before use. A write that fails is logged
                    // and the loop moves on to the next entry.
                    File.WriteAllBytes(Path.Combine(dirInfo.FullName, StringUtils.FixFileName(byteArray.First)),
                        byteArray.Second);
                }
                catch (Exception e)
                {
                    Providers.Instance.GetGeneralLogger(null).LogException(e);
                }
            }

            ServiceStudioContext context = SSTelemetry.Instance.TelemetryProvider.GetServiceStudioContext();
            // The directory path is quoted because it may contain spaces. The last pair uses the
            // ULS event type as key and the telemetry-enabled flag as value.
            var processStartInfo = new ProcessStartInfo
            {
                FileName = GetCrashHandlerAssemblyPath(),
                Arguments = StringUtils.F(
                    @"""directoryPath={0}"" id={1} serviceStudioVersion={2} installationId={3} activationCode={4} sessionId={5} {6}={7}",
                    dirInfo.FullName,
                    locationHandlerId.Value,
                    context.ServiceStudioVersion,
                    context.InstallerId,
                    EnvironmentInfo.LastActivationCode,
                    context.SessionId,
                    SSTelemetry.Instance.TelemetryProvider.IsTelemetryEnabled,
                    EventType.ULS
                ),
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = false,
                RedirectStandardOutput = false
            };

            Process? reportProcess;
            reportProcess = Process.Start(processStartInfo);
            // Registered before the wait task starts, so WaitForRunningProcesses can see the
            // process right away. The background task removes it once it exits.
            reportProcesses.Add(reportProcess);
            
            TaskRunnerProvider.Instance.Run(async () =>
            {
                await reportProcess.WaitForExitAsync();
                reportProcesses.Remove(reportProcess);
            });
        }
        catch (Exception e)
        {
            Providers.Instance.GetGeneralLogger(null).LogException(e);
        }
    }

    private static string GetCrashHandlerAssemblyPath()
    {
        // The handler must sit in the same folder as the executing assembly.
        return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), programName);
    }
}
