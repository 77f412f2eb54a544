using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp
{
    /// <summary>
    /// Runs one OML sidecar process per call: the request <c>{"op":verb,"args":{...},"enableCodeExec":bool}</c> goes to
    /// its standard input as one JSON document, and the JSON document it writes to standard output is the result.
    /// A sidecar that cannot be started, that exits with a non-zero code, that outlives the timeout or that writes no
    /// JSON is a process-level failure and throws a <see cref="ToolException"/>; a reply such as
    /// <c>{"op":verb,"success":false,"phase":"oml",...}</c> is an answer and is returned as it is.
    /// </summary>
    public sealed class ProcessWrapper : IProcessWrapper
    {
        /// <summary>Names the sidecar program (an executable, or a .dll run by dotnet); by default it stands beside the app.</summary>
        public const string SidecarPathVariable = "SERVICESTUDIO_MCP_SIDECAR";
        // chosen: the tree holds no value for this
        private const string DefaultSidecarName = "OmlSidecar";
        private const int MaxErrorPreviewLength = 512;

        private readonly ILogger logger;

        public ProcessWrapper(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public static string SidecarPath
        {
            get
            {
                string configured = Environment.GetEnvironmentVariable(SidecarPathVariable);
                if (!string.IsNullOrWhiteSpace(configured))
                {
                    return configured;
                }
                string fileName = OperatingSystem.IsWindows() ? DefaultSidecarName + ".exe" : DefaultSidecarName;
                return Path.Combine(AppContext.BaseDirectory, DefaultSidecarName, fileName);
            }
        }

        public async Task<JsonElement> InvokeAsync(string verb, IReadOnlyDictionary<string, object> args, TimeSpan timeout, CancellationToken cancellationToken = default, bool enableCodeExec = false)
        {
            string sidecar = SidecarPath;
            if (!File.Exists(sidecar))
            {
                throw new ToolException(ToolErrorCodes.OmlToolUnavailable, $"The OML tool host was not found at '{sidecar}'.");
            }

            var startInfo = new ProcessStartInfo
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            if (sidecar.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                startInfo.FileName = "dotnet";
                startInfo.ArgumentList.Add(sidecar);
            }
            else
            {
                startInfo.FileName = sidecar;
            }

            string request = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["op"] = verb,
                ["args"] = args ?? new Dictionary<string, object>(),
                ["enableCodeExec"] = enableCodeExec,
            });

            using var process = new Process { StartInfo = startInfo };
            try
            {
                process.Start();
            }
            catch (Exception ex) when (ex is System.ComponentModel.Win32Exception or InvalidOperationException)
            {
                throw new ToolException(ToolErrorCodes.OmlToolUnavailable, $"The OML tool host could not be started: {ex.Message}");
            }
            logger.Log(LogLevel.Debug, $"OML tool host started for {verb}");

            using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeoutSource.CancelAfter(timeout);
            Task<string> output = process.StandardOutput.ReadToEndAsync(timeoutSource.Token);
            Task<string> errors = process.StandardError.ReadToEndAsync(timeoutSource.Token);
            try
            {
                await process.StandardInput.WriteAsync(request.AsMemory(), timeoutSource.Token);
                process.StandardInput.Close();
                await process.WaitForExitAsync(timeoutSource.Token);
                await Task.WhenAll(output, errors);
            }
            catch (OperationCanceledException)
            {
                Kill(process);
                if (cancellationToken.IsCancellationRequested)
                {
                    throw;
                }
                throw new ToolException(ToolErrorCodes.OmlToolTimeout, $"{verb} did not finish within {timeout.TotalSeconds:0} seconds.");
            }
            catch (IOException ex)
            {
                // The host closed its input before reading the request: it crashed or refused to start.
                Kill(process);
                throw new ToolException(ToolErrorCodes.OmlToolHostFailure, $"The OML tool host failed while running {verb}: {ex.Message}");
            }

            if (process.ExitCode != 0)
            {
                throw new ToolException(ToolErrorCodes.OmlToolHostFailure,
                    $"The OML tool host exited with code {process.ExitCode} while running {verb}: {errors.Result.Truncate(MaxErrorPreviewLength)}");
            }

            try
            {
                using JsonDocument document = JsonDocument.Parse(output.Result);
                return document.RootElement.Clone();
            }
            catch (JsonException)
            {
                throw new ToolException(ToolErrorCodes.OmlToolProtocolError,
                    $"{verb} returned no parseable response: {output.Result.Truncate(MaxErrorPreviewLength)}");
            }
        }

        private static void Kill(Process process)
        {
            try
            {
                if (!process.HasExited)
                {
                    process.Kill(entireProcessTree: true);
                }
            }
            catch (InvalidOperationException)
            {
                // Already gone.
            }
        }
    }
}
