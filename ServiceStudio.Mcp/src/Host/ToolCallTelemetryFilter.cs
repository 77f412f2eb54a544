/*
 * Wraps each MCP tool call in a request filter that times it with a stopwatch and logs its start
 * and then its finish, cancellation or failure, tagged with a short call id, the tool name, the
 * client name, a masked session token and an eSpace name taken from the arguments. Finished and
 * failed calls also emit an Mcp.ToolInvoked system telemetry event, chained after the log inside
 * the same guarded action; cancelled calls emit none. The next handler's result is returned and
 * its exceptions are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Mcp.Host
{
    internal static class ToolCallTelemetryFilter
    {
        private const string ToolInvokedLabel = "Mcp.ToolInvoked";

        private const string StartedMessage = "Tool call started";
        private const string FinishedMessage = "Tool call finished";
        private const string CancelledMessage = "Tool call cancelled";
        private const string FailedMessage = "Tool call failed";

        private const string CallIdKey = "callId";
        private const string ToolNameKey = "toolName";
        private const string DurationMsKey = "durationMs";
        private const string SuccessKey = "success";
        private const string UnknownToolName = "unknown";
        private const string SessionTokenKey = "sessionToken";
        private const string ESpaceNameKey = "eSpaceName";

        public static McpRequestFilter<CallToolRequestParams, CallToolResult> Create(ILogger logger)
        {
            return next => async (request, cancellationToken) =>
            {
                // A missing Params or a null Name both become "unknown", so every log entry and
                // event carries a tool name.
                string toolName = request.Params?.Name ?? UnknownToolName;
                string clientName = request.Server.ClientInfo?.Name ?? "Unknown agent";
                // The token is masked once, here, so only the masked form reaches logs and events;
                // when the argument is absent or not a JSON string it stays null, because Mask is
                // called through ?.
                string sessionToken = ExtractSessionToken(request.Params?.Arguments)?.Mask();
                string eSpaceName = ExtractESpaceName(request.Params?.Arguments);
                // The "N" format gives 32 hex digits with no hyphens; the first 8 correlate the
                // start and end log entries of one call. The Mcp.ToolInvoked event does not carry
                // it.
                string callId = Guid.NewGuid().ToString("N").Substring(0, 8);
                Stopwatch stopwatch = Stopwatch.StartNew();

                // Duration and success are added only when supplied: the start entry has neither,
                // cancelled and failed entries carry only a duration, and only finished entries
                // carry both.
                TelemetryParameters BuildParameters(long? durationMs = null, bool? success = null)
                {
                    TelemetryParameters parameters = new()
                    {
                        { CallIdKey, callId },
                        { ToolNameKey, toolName },
                        { SessionTokenKey, sessionToken },
                        { "clientName", clientName },
                        { ESpaceNameKey, eSpaceName },
                    };

                    if (durationMs.HasValue)
                    {
                        parameters[DurationMsKey] = durationMs;
                    }

                    if (success.HasValue)
                    {
                        parameters[SuccessKey] = success;
                    }

                    return parameters;
                }

                // Parameters are passed as a factory, so the dictionary is built inside SafeLog's
                // guarded action.
                SafeLog(logger, LogLevel.Information, StartedMessage, () => BuildParameters());

                try
                {
                    CallToolResult result = await next(request, cancellationToken).ConfigureAwait(false);
                    stopwatch.Stop();

                    // True only for a non-null result whose IsError is false or null. A null
                    // result counts as unsuccessful and is logged at Warning.
                    bool succeeded = result is { IsError: not true };
                    SafeLog(
                        logger,
                        succeeded ? LogLevel.Information : LogLevel.Warning,
                        FinishedMessage,
                        () => BuildParameters(durationMs: stopwatch.ElapsedMilliseconds, success: succeeded),
                        afterLog: () => EmitToolInvoked(toolName, clientName, sessionToken, eSpaceName, stopwatch.ElapsedMilliseconds, succeeded));

                    return result;
                }
                catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                {
                    // Only cancellation requested through this call's own token lands here. Any
                    // other OperationCanceledException falls through to the general catch and is
                    // logged as a failure with an event.
                    stopwatch.Stop();
                    SafeLog(logger, LogLevel.Information, CancelledMessage, () => BuildParameters(durationMs: stopwatch.ElapsedMilliseconds));
                    throw;
                }
                catch (Exception ex)
                {
                    stopwatch.Stop();
                    SafeLog(
                        logger,
                        LogLevel.Error,
                        FailedMessage,
                        () => BuildParameters(durationMs: stopwatch.ElapsedMilliseconds),
                        ex,
                        afterLog: () => EmitToolInvoked(toolName, clientName, sessionToken, eSpaceName, stopwatch.ElapsedMilliseconds, success: false));
                    // A bare throw rethrows the original exception with its stack trace.
                    throw;
                }
            };
        }

        /// <summary>
        /// The log call and afterLog run in one Safe.Action, so if logger.Log throws, afterLog is
        /// not reached and no event is emitted for that call.
        /// </summary>
        private static void SafeLog(ILogger logger, LogLevel level, string message, Func<TelemetryParameters> parameters, Exception exception = null, Action afterLog = null)
        {
            Safe.Action(() =>
            {
                if (exception == null)
                {
                    logger.Log(level, message, parameters);
                }
                else
                {
                    logger.Log(level, message, exception, parameters);
                }

                afterLog?.Invoke();
            })
                .ExecuteWithSilentErrorHandling(exceptionType: ExceptionType.All, context: $"ToolCallTelemetryFilter - {message}");
        }

        /// <summary>
        /// The nested input.eSpaceName wins over a top-level eSpaceName. For example,
        /// {"input":{"eSpaceName":"A"},"eSpaceName":"B"} yields "A". If input exists but lacks a
        /// string eSpaceName, the top-level value is used, and null is returned when neither is a
        /// string.
        /// </summary>
        private static string ExtractESpaceName(IDictionary<string, JsonElement> arguments)
        {
            if (arguments == null)
            {
                return null;
            }

            if (arguments.TryGetValue("input", out JsonElement root) &&
                root.ValueKind == JsonValueKind.Object &&
                root.TryGetProperty(ESpaceNameKey, out JsonElement nested) &&
                nested.ValueKind == JsonValueKind.String)
            {
                return nested.GetString();
            }

            if (arguments.TryGetValue(ESpaceNameKey, out JsonElement flat) &&
                flat.ValueKind == JsonValueKind.String)
            {
                return flat.GetString();
            }

            return null;
        }

        /// <summary>
        /// Only a top-level sessionToken that is a JSON string is returned; any other value kind
        /// yields null.
        /// </summary>
        private static string ExtractSessionToken(IDictionary<string, JsonElement> arguments)
        {
            if (arguments == null)
            {
                return null;
            }

            if (!arguments.TryGetValue(SessionTokenKey, out JsonElement value) || value.ValueKind != JsonValueKind.String)
            {
                return null;
            }

            return value.GetString();
        }

        /// <summary>
        /// Unlike the log entries, the event always carries both duration and success and has no
        /// call id.
        /// </summary>
        private static void EmitToolInvoked(string toolName, string clientName, string sessionToken, string eSpaceName, long durationMs, bool success)
        {
            SSTelemetry.SystemEvent.Generic(
                label: ToolInvokedLabel,
                parameters: new TelemetryParameters
                {
                    { ToolNameKey, toolName },
                    { "clientName", clientName },
                    { SessionTokenKey, sessionToken },
                    { ESpaceNameKey, eSpaceName },
                    { DurationMsKey, durationMs },
                    { SuccessKey, success },
                });
        }
    }
}
