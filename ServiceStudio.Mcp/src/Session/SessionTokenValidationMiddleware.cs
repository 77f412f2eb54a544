using Microsoft.AspNetCore.Http;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Host;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Threading.Tasks;

namespace ServiceStudio.Mcp.Session {
    /// <summary>
    /// Rejects requests to the MCP endpoint that carry no valid session token.
    ///
    /// The token is taken from the <c>Mcp-Param-SessionToken</c> header when
    /// present, otherwise from the JSON-RPC <c>arguments.sessionToken</c> of a
    /// <c>tools/call</c> request. Valid tokens are those registered in
    /// <see cref="ISessionProvider"/>.
    ///
    /// Guarded tool list lives in ServiceStudio.Mcp.Host.McpToolNames.All.
    /// </summary>
    [ExcludeFromCodeCoverage(Justification = "ASPNET Middleware")]
    public sealed class SessionTokenValidationMiddleware
    {
        /// <summary>Endpoint whose JSON-RPC <c>tools/call</c> payloads are inspected.</summary>
        const string McpPath = "/mcp";

        const string ToolCallMethod = "tools/call";
        const string ToolNameProperty = "name";
        const string ArgumentsProperty = "arguments";

        const string MissingTokenLabel = "(missing)";

        /// <summary>
        /// JSON-RPC rejection envelope returned when a guarded tool call
        /// carries no valid session token.
        /// </summary>
        const string InvalidTokenBody =
            "{\"jsonrpc\":\"2.0\",\"id\":null,\"error\":{\"code\":-32002,\"message\":\"This tool requires a valid session token. Call createSessionToken first and pass the returned value as the sessionToken argument.\"}}";

        const string OriginHeader = "Origin";
        const string JsonContentType = "application/json";
        const string RequestRejectedBody =
            "{\"jsonrpc\":\"2.0\",\"id\":null,\"error\":{\"code\":-32003,\"message\":\"This request was rejected by the MCP endpoint.\"}}";

        readonly RequestDelegate next;
        readonly ISessionProvider sessionProvider;
        readonly ILogger logger;

        public SessionTokenValidationMiddleware(RequestDelegate next, ISessionProvider sessionProvider, ILogger logger)
        {
            this.next = next ?? throw new System.ArgumentNullException(nameof(next));
            this.sessionProvider = sessionProvider ?? throw new System.ArgumentNullException(nameof(sessionProvider));
            this.logger = logger ?? throw new System.ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// Gates every <c>/mcp</c> request:
        ///   - any request carrying an <c>Origin</c> header is rejected outright;
        ///   - a POST (MCP JSON-RPC) must carry <c>application/json</c>;
        ///   - the token check applies only to guarded <c>tools/call</c>s, whose
        ///     JSON-RPC body is buffered (parsed) to identify the tool and its
        ///     token.
        /// </summary>
        public async Task InvokeAsync(HttpContext context)
        {
            // StartsWithSegments matches "/mcp" and "/mcp/..." but not "/mcpx". Every other path
            // passes through untouched.
            if (!context.Request.Path.StartsWithSegments(McpPath))
            {
                await next(context);
                return;
            }

            // The Origin check runs before the method check, so GET and other non-POST requests
            // from a browser are also rejected.
            if (IsCorsRequest(context.Request))
            {
                logger.Log(LogLevel.Warning,
                    "MCP request rejected: Origin header present");
                await WriteRejectedAsync(context);
                return;
            }

            // Non-POST requests skip the content-type and token checks entirely.
            if (!HttpMethods.IsPost(context.Request.Method))
            {
                await next(context);
                return;
            }

            // This check runs before the body is parsed, so a form or text POST never reaches the
            // JSON parser.
            if (HasInvalidContentType(context.Request))
            {
                logger.Log(LogLevel.Warning,
                    "MCP request rejected: non-JSON Content-Type");
                await WriteRejectedAsync(context);
                return;
            }

            var (toolName, bodyToken) = await TryReadGuardedToolCallAsync(context.Request);

            // Only guarded tool calls require a valid session token; the
            // header token takes precedence over the one in the body.
            if (toolName != null)
            {
                var headerToken = context.Request.Headers["Mcp-Param-SessionToken"].ToString();
                // An empty header falls back to the body token. A non-empty header wins even when
                // it is invalid and the body token is valid.
                var token = !string.IsNullOrEmpty(headerToken) ? headerToken : bodyToken;

                if (!sessionProvider.ContainsToken(token))
                {
                    logger.Log(LogLevel.Warning,
                        "MCP tool call rejected: unknown session token",
                        () => new()
                        {
                            { "tool", toolName },
                            { "sessionToken", string.IsNullOrEmpty(token) ? MissingTokenLabel : token.Mask() },
                        });
                    await WriteUnauthorizedAsync(context);
                    return;
                }
            }

            await next(context);
        }

        /// <summary>
        /// Tools exempt from token guarding even though they live in McpToolNames.All.
        ///
        ///   createSessionToken blesses a session as a side effect, so it cannot
        ///   itself be the thing that requires a session.
        /// </summary>
        static readonly IReadOnlySet<string> TokenExemptTools =
            new HashSet<string>(StringComparer.Ordinal)
            {
                "createSessionToken",
            };

        /// <summary>
        /// Reads a guarded <c>tools/call</c> (method, tool name, token) from a
        /// JSON-RPC POST body and rewinds the body so the request handler can
        /// read it again. Any failure parses as "not a guarded tool call": the
        /// body is then handled entirely by the request handler's own parser.
        /// </summary>
        async Task<(string ToolName, string Token)> TryReadGuardedToolCallAsync(HttpRequest request)
        {
            // Buffering makes the body seekable. Without it, resetting Position would fail and the
            // downstream MCP handler would see an already-consumed stream.
            request.EnableBuffering();

            try
            {
                using var document = await JsonDocument.ParseAsync(request.Body, cancellationToken: request.HttpContext.RequestAborted);
                var root = document.RootElement;

                if (root.ValueKind != JsonValueKind.Object)
                {
                    return (null, null);
                }

                // Batch arrays and non-tool methods return here as unguarded. Tool names are
                // matched case-sensitively.
                if (!root.TryGetProperty("method", out var methodElement)
                    || methodElement.ValueKind != JsonValueKind.String
                    || !string.Equals(methodElement.GetString(), ToolCallMethod, System.StringComparison.Ordinal)
                    || !root.TryGetProperty("params", out var paramsElement)
                    || paramsElement.ValueKind != JsonValueKind.Object)
                {
                    return (null, null);
                }

                // A tool name that is not a string yields null and is treated as unguarded.
                var toolName = ReadString(paramsElement, ToolNameProperty);
                // Only tools listed in McpToolNames.All and not token-exempt
                // are guarded.
                if (toolName == null
                    || !McpToolNames.All.Contains(toolName)
                    || TokenExemptTools.Contains(toolName))
                {
                    return (null, null);
                }

                return (toolName, ReadSessionToken(paramsElement));
            }
            catch (JsonException e)
            {
                // The request handler still rejects a body that is not valid
                // JSON-RPC; this only logs the parse failure.
                logger.Log(LogLevel.Debug,
                    "MCP request body could not be parsed as JSON",
                    e);
                return (null, null);
            }
            finally
            {
                // The rewind also runs on early returns and parse failures, so the handler always
                // reads from the start of the body.
                request.Body.Position = 0;
            }
        }

        static string ReadSessionToken(JsonElement parameters)
        {
            if (!parameters.TryGetProperty(ArgumentsProperty, out var arguments)
                || arguments.ValueKind != JsonValueKind.Object)
            {
                return null;
            }

            return ReadString(arguments, "sessionToken");
        }

        static string ReadString(JsonElement owner, string propertyName)
        {
            return owner.TryGetProperty(propertyName, out var value)
                   && value.ValueKind == JsonValueKind.String
                ? value.GetString()
                : null;
        }

        static Task WriteUnauthorizedAsync(HttpContext context)
        {
            return WriteForbiddenAsync(context, InvalidTokenBody);
        }

        /// <summary>
        /// True when the request carries an <c>Origin</c> header — browser CORS
        /// semantics. The MCP endpoint this server exposes is meant to be driven
        /// only by a non-browser agent, so any request bearing an Origin is
        /// rejected before it reaches MCP handling.
        /// </summary>
        static bool IsCorsRequest(HttpRequest request)
        {
            return !string.IsNullOrEmpty(request.Headers[OriginHeader]);
        }

        /// <summary>
        /// True when the request body's media type is not JSON. Only the media
        /// type (parameters such as <c>charset</c> are ignored) is compared; an
        /// absent Content-Type also counts as an invalid one for a JSON POST.
        /// </summary>
        static bool HasInvalidContentType(HttpRequest request)
        {
            // This takes the media type before any ';'. For example, "application/json;
            // charset=utf-8" gives "application/json". A null ContentType yields null, which
            // counts as invalid.
            var mediaType = request.ContentType?.Split(';')[0].Trim();
            return !string.Equals(mediaType, JsonContentType, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a 403 with a generic JSON-RPC error envelope; the transport
        /// and any caller stay unauthenticated, so the body discloses nothing
        /// about why the request was rejected.
        /// </summary>
        static Task WriteRejectedAsync(HttpContext context)
        {
            return WriteForbiddenAsync(context, RequestRejectedBody);
        }

        static async Task WriteForbiddenAsync(HttpContext context, string body)
        {
            context.Response.StatusCode = StatusCodes.Status403Forbidden;
            context.Response.ContentType = JsonContentType;
            await context.Response.WriteAsync(body, context.RequestAborted);
        }
    }
}
