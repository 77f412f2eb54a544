using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;

namespace SubmitFeedback;

internal static class SubmitFeedbackAttachedFiles
{
    const Channel TelemetryChannel = Channel.AppDesigner;
    private static Telemetry telemetry;
    private static readonly string ServiceStudioExecutableFileName = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "ServiceStudio.exe" : "ServiceStudio";

    private static async Task SendMetrics(Guid relatedEventId, EventType relatedEventType, byte[] file, string filename, Exception? sendException)
    {
        // The upload returns the id that the follow-up event uses to link the stored file to the
        // feedback event.
        string attachedFileID = await telemetry.UploadFile(relatedEventId, relatedEventType, file, filename, APIEnvironment.Production);

        var telemetryFileEvent = TelemetryFileUpload.CreateFromFileName(attachedFileID, filename, description: "");
        telemetryFileEvent.RelatedEventType = relatedEventType.ToString();
        telemetry.NotifyNow(telemetryFileEvent, APIEnvironment.Production, out Exception? ex, component: Component.ServiceStudio, RelatedEventId: relatedEventId);
    }

    /// <summary>
    /// Returns true only when the file itself was sent; a failed oml cleanup sends an error text
    /// instead and returns false.
    /// </summary>
    internal static bool ProcessAndSend(FileInfo fileInfo, Guid relatedEventId, EventType relatedEventType, Func<Guid, EventType, byte[], string, Exception?, Task> send)
    {
        // oml should be the only file type that requires pre-processing
        if (fileInfo.Extension == ".oml")
        {
            try
            {
                using (var process = new Process())
                {
                    process.StartInfo = new ProcessStartInfo
                    {
                        FileName = GetServiceStudioExecutableFilePath(),
                        // Needs to be enclosed in quotes to correctly handle file paths with spaces
                        Arguments = $"-removeChangeTracking \"{fileInfo.FullName}\"",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                    };

                    process.Start();
                    process.BeginOutputReadLine();
                    // The three-minute wait does not kill the process; if it is still running,
                    // reading ExitCode throws and the catch below reports it.
                    process.WaitForExit((int)TimeSpan.FromMinutes(3).TotalMilliseconds);

                    // Standard output is redirected and drained in the background, and its content
                    // is discarded.
                    string stderr = process.StandardError.ReadToEnd();
                    if (process.ExitCode != 0)
                    {
                        throw new Exception($"Failed to remove change tracking from eSpace: {Environment.NewLine}{stderr}");
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure report is uploaded under the original name with "(FAILED).txt"
                // appended, e.g. "App.oml(FAILED).txt", and the unclean model is never sent.
                send(relatedEventId, relatedEventType, Encoding.UTF8.GetBytes(ex.ToString()), $"{fileInfo.Name}(FAILED).txt", ex).Wait();
                return false;
            }
        }
        // Send any other attached files as they are
        byte[]? fileContent = FileUtils.SafeReadAllBytes(fileInfo);
        // Empty files and files refused by SafeReadAllBytes are skipped without any report.
        if (fileContent != null && fileContent.Length > 0)
        {
            send(relatedEventId, relatedEventType, fileContent, fileInfo.Name, null).Wait();
            return true;
        }
        return false;
    }

    private static void Main(string[] args)
    {
        try
        {
            // The first six arguments are required; telemetryEnabled and relatedEventType are
            // optional and positional, so giving the eighth needs the seventh.
            if (args.Length < 6)
            {
                Console.Error.WriteLine("Insufficient number or arguments");
                Console.Error.WriteLine("Usage: <directory> <relatedEventId> <serviceStudioVersion> <installerid> <activationCode> <sessionId> <?telemetryEnabled> <?relatedEventType>");
                return;
            }

            string directory = args[0];
            // Checked before anything else so a directory outside temp is never read or deleted.
            if (!FileUtils.IsSafeTempDirectory(directory))
            {
                Console.Error.WriteLine("Invalid directory specified");
                return;
            }

            if (!Guid.TryParse(args[1], out var relatedEventId))
            {
                Console.Error.WriteLine($"Expected the 2nd argument (relatedEventId) to be a GUID, but found {args[1]} instead.");
                return;
            }

            string serviceStudioVersion = args[2];
            string installerId = args[3];
            string activationCode = args[4];
            string telemetrySessionId = args[5];
            bool telemetryEnabled = true;
            // TryParse overwrites the default true with false on failure, but the method returns
            // in that case anyway.
            if (args.Length > 6 && !bool.TryParse(args[6], out telemetryEnabled))
            {
                Console.Error.WriteLine($"Expected the 7th argument (telemetryEnabled) to be a boolean, but found {args[6]} instead.");
                return;
            }

            EventType relatedEventType = EventType.ManualUserFeedback;
            if (args.Length > 7 && !Enum.TryParse(args[7], out relatedEventType))
            {
                Console.Error.WriteLine($"Expected the 8th argument (relatedEventType) to be valid BridaNia.Telemetry.EventType, but found {args[7]} instead.");
                return;
            }

            // Must be assigned before any file is processed because SendMetrics uses this static
            // field.
            // BRIDANIA_TELEMETRY_URL, when set, points every telemetry request at that address
            // (e.g. a local stand-in); otherwise the service's own hosts are used.
            telemetry = new Telemetry(BridaNia.Telemetry.Component.ServiceStudio, serviceStudioVersion, telemetryEnabled, installerId, activationCode, sessionId: telemetrySessionId,
                endpointUrlOverride: Environment.GetEnvironmentVariable("BRIDANIA_TELEMETRY_URL"));

            DirectoryInfo? dirInfo = FileUtils.GetDirectoryInfo(directory);  // This should not return null since we just did the check above

            if (!dirInfo.Exists)
            {
                Console.Error.WriteLine($"Directory with attached files does not exist: {directory}");
                return;
            }

            // Process and send the attached files
            var files = dirInfo.GetFiles();
            foreach (FileInfo fileInfo in files)
            {
                try
                {
                    // A failure on one file is swallowed so the rest are still sent and the folder
                    // is still deleted.
                    ProcessAndSend(fileInfo, relatedEventId, relatedEventType, SendMetrics);
                }
                catch
                {
                    // Keep going even if we couldn't read or send one file or the prerocessing failed. Better luck next time!
                }
            }

            // Delete the directory and all its contents
            dirInfo.Delete(recursive: true);
        }
        catch
        {
            // For now we don't care for exceptions in this MVP of a Console application
        }
    }

    /// <summary>
    /// The desktop tool is expected next to this helper's own executable.
    /// </summary>
    private static string GetServiceStudioExecutableFilePath() =>
        Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ServiceStudioExecutableFileName);
}
