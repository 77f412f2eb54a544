using System.Collections.Generic;
using System.Threading.Tasks;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using ServiceStudio.Mcp.Common;

namespace ServiceStudio.Mcp.Host
{
    /// <summary>
    /// The SDK's stock argument validation answers a bad call with the schema JSON Schema-stamped
    /// with its own meta-schema, which is noise to a model. This filter rejects the call with a
    /// compact message built from the server's own schema copy.
    /// </summary>
    internal static class ToolArgumentValidationFilter
    {
        /// <summary>
        /// Upper bound on schema characters echoed back in a rejection message.
        /// </summary>
        private const int ToolSchemaMaxLengthError = 2048;

        public static McpRequestFilter<CallToolRequestParams, CallToolResult> Create(
            IReadOnlyDictionary<string, string> toolSchemas)
        {
            return next => async (request, cancellationToken) =>
            {
                // A call with no params or no name is rejected before the schema lookup, since
                // nothing can be matched.
                if (request.Params?.Name is not { } toolName)
                {
                    return CallToolResult.FromError(
                        ValidateNameFilter.Message,
                        structuredContent: StructuredErrorResult.Build(
                            ValidateNameFilter.MissingName,
                            toolName: null,
                            ValidateNameFilter.Message));
                }

                // Tools without a captured schema are not validated here and pass straight to
                // next.
                if (toolSchemas.TryGetValue(toolName, out var schema))
                {
                    var arguments = request.Params!.Arguments;
                    var rejectionError = ListenedSchema.EvaluateArguments(schema, arguments);
                    if (rejectionError is not null)
                    {
                        var message = BuildMessage(toolName, schema);
                        var details = new[]
                        {
                            new { error = rejectionError, offending_field = InputValidationErrorDetail.TryGetOffendingField(arguments) },
                        };

                        return CallToolResult.FromError(
                            message,
                            structuredContent: StructuredErrorResult.Build(
                                StructuredErrorResult.InvalidInput,
                                toolName,
                                message,
                                details));
                    }
                }

                // Only reached when the arguments match, or no schema is known;
                // ConfigureAwait(false) avoids resuming on a captured context.
                return await next(request, cancellationToken).ConfigureAwait(false);
            };
        }

        // The schema is truncated defensively: exact schemas can be verbose enough to blow a
        // small model's context on a single rejection.
        private static string BuildMessage(string toolName, string schema)
        {
            return $"Invalid arguments for tool '{toolName}'. The request did not match the tool's schema. Expected schema: {schema.Truncate(ToolSchemaMaxLengthError)}";
        }
    }
}
