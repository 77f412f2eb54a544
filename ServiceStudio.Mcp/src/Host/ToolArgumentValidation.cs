/*
 * Checks the arguments of an MCP tool call against the tool's JSON input schema and shapes the
 * rejection that reports a failure. EvaluateArguments parses the schema, turns the arguments into
 * a JSON element, and walks both together recursively, stopping at the first violation. It stores
 * the path of the offending field in a weak table keyed by the arguments dictionary, which
 * InputValidationErrorDetail reads back later; that lookup finds something only for the same
 * dictionary instance, after a failed check. StructuredErrorResult builds the error JSON, and
 * CallToolResult.FromError wraps the message and that JSON into a failed result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using ModelContextProtocol.Protocol;

namespace ServiceStudio.Mcp.Host
{
    // The pieces ToolArgumentValidationFilter builds its rejections from.

    /// <summary>The rejection of a tools/call request that names no tool.</summary>
    internal static class ValidateNameFilter
    {
        /// <summary>
        /// The error code for a call with no tool name.
        /// </summary>
        public const string MissingName = "MISSING_TOOL_NAME";
        public const string Message = "The tool call names no tool. Pass the tool's name as 'name', as tools/list gives it.";
    }

    /// <summary>
    /// The structured content of a rejected tool call: <c>{"error":{"code","tool","message","details"}}</c>, so an agent
    /// can branch on the code instead of the message text.
    /// </summary>
    internal static class StructuredErrorResult
    {
        /// <summary>
        /// The error code for arguments that fail the schema check.
        /// </summary>
        public const string InvalidInput = "INVALID_INPUT";

        /// <summary>
        /// The "details" key is added only when details is not null, so callers without details get
        /// just code, tool and message.
        /// </summary>
        public static JsonElement Build(string code, string toolName, string message, object details = null)
        {
            var error = new Dictionary<string, object>
            {
                ["code"] = code,
                ["tool"] = toolName,
                ["message"] = message,
            };
            if (details != null)
            {
                error["details"] = details;
            }
            // The fields are nested under a top-level "error" key, as in
            // {"error":{"code":"INVALID_INPUT","tool":"t","message":"m"}}.
            return JsonSerializer.SerializeToElement(new Dictionary<string, object> { ["error"] = error });
        }
    }

    internal static class CallToolResultExtensions
    {
        /// <summary>
        /// An extension block adds FromError as a static member of CallToolResult, so it is called
        /// as CallToolResult.FromError(...).
        /// </summary>
        extension(CallToolResult)
        {
            /// <summary>A failed tool call: the message as its text content, IsError set, and the structured error.</summary>
            public static CallToolResult FromError(string message, JsonElement? structuredContent = null)
            {
                return new CallToolResult
                {
                    IsError = true,
                    Content = [new TextContentBlock { Text = message }],
                    StructuredContent = structuredContent,
                };
            }
        }
    }

    /// <summary>
    /// Checks the arguments of a tool call against the tool's input schema as tools/list serves it (an object schema
    /// with properties, required, type, enum, items and additionalProperties). Returns the first violation as text, or
    /// null when the arguments fit.
    /// </summary>
    internal static class ListenedSchema
    {
        /// <summary>
        /// Keyed by object identity, and it does not keep the arguments dictionary alive: the entry
        /// goes away with the dictionary.
        /// </summary>
        private static readonly ConditionalWeakTable<object, string> OffendingFields = new();

        public static string EvaluateArguments(string schema, IDictionary<string, JsonElement> arguments)
        {
            using JsonDocument schemaDocument = JsonDocument.Parse(schema);
            // Null arguments are checked as an empty object, so required properties still fail;
            // for example, required ["path"] gives "Missing required property 'path'.", but
            // nothing is recorded because there is no dictionary to key on.
            JsonElement argumentsElement = JsonSerializer.SerializeToElement(arguments ?? new Dictionary<string, JsonElement>());
            string field = null;
            string error = Evaluate(schemaDocument.RootElement, argumentsElement, string.Empty, ref field);
            // The field is recorded only on failure; a later passing check of the same dictionary
            // leaves any earlier entry in place.
            if (error != null && arguments != null && field != null)
            {
                OffendingFields.AddOrUpdate(arguments, field);
            }
            return error;
        }

        internal static string OffendingFieldOf(object arguments)
            => arguments != null && OffendingFields.TryGetValue(arguments, out string field) ? field : null;

        private static string Evaluate(JsonElement schema, JsonElement value, string path, ref string field)
        {
            // A schema that is not an object, such as true, accepts any value.
            if (schema.ValueKind != JsonValueKind.Object)
            {
                return null;
            }
            // The message subject: "the arguments" at the root, else the quoted path.
            string at = path.Length == 0 ? "the arguments" : $"'{path}'";
            // The type is checked first; with {"type":"integer"} at path count and the value "5",
            // the message is 'count' must be of type "integer", not string.
            if (schema.TryGetProperty("type", out JsonElement type) && !TypeMatches(type, value))
            {
                field = path;
                return $"{at} must be of type {type.GetRawText()}, not {value.ValueKind.ToString().ToLowerInvariant()}.";
            }
            // Enum members are compared structurally with DeepEquals, so an object option matches
            // an equal object value.
            if (schema.TryGetProperty("enum", out JsonElement allowed) && allowed.ValueKind == JsonValueKind.Array
                && !allowed.EnumerateArray().Any(option => JsonElement.DeepEquals(option, value)))
            {
                field = path;
                return $"{at} must be one of {allowed.GetRawText()}.";
            }
            if (value.ValueKind == JsonValueKind.Object)
            {
                // When "properties" is absent, properties stays undefined and no property gets a
                // sub-schema check.
                schema.TryGetProperty("properties", out JsonElement properties);
                if (schema.TryGetProperty("required", out JsonElement required) && required.ValueKind == JsonValueKind.Array)
                {
                    // Required names are checked in the schema's order, and the first missing one
                    // is reported.
                    foreach (JsonElement name in required.EnumerateArray())
                    {
                        if (!value.TryGetProperty(name.GetString(), out _))
                        {
                            field = Join(path, name.GetString());
                            return $"Missing required property '{field}'.";
                        }
                    }
                }
                // Only additionalProperties: false closes the object; an object-valued
                // additionalProperties does not validate the extra properties.
                bool closed = schema.TryGetProperty("additionalProperties", out JsonElement additional) && additional.ValueKind == JsonValueKind.False;
                // Properties are visited in the order the arguments hold them, and the first
                // failing one stops the walk.
                foreach (JsonProperty property in value.EnumerateObject())
                {
                    if (properties.ValueKind == JsonValueKind.Object && properties.TryGetProperty(property.Name, out JsonElement propertySchema))
                    {
                        string error = Evaluate(propertySchema, property.Value, Join(path, property.Name), ref field);
                        if (error != null)
                        {
                            return error;
                        }
                    }
                    else if (closed)
                    {
                        field = Join(path, property.Name);
                        return $"Unknown property '{field}'.";
                    }
                }
            }
            // Each item is checked against the single items schema, with paths like files[2] and
            // files[2].name.
            if (value.ValueKind == JsonValueKind.Array && schema.TryGetProperty("items", out JsonElement items))
            {
                int index = 0;
                foreach (JsonElement item in value.EnumerateArray())
                {
                    string error = Evaluate(items, item, $"{path}[{index++}]", ref field);
                    if (error != null)
                    {
                        return error;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds dotted paths: Join("", "a") is "a", and Join("a", "b") is "a.b".
        /// </summary>
        private static string Join(string path, string name) => path.Length == 0 ? name : path + "." + name;

        private static bool TypeMatches(JsonElement type, JsonElement value)
        {
            // A type array is a union: the value passes if any listed type matches.
            if (type.ValueKind == JsonValueKind.Array)
            {
                return type.EnumerateArray().Any(option => TypeMatches(option, value));
            }
            switch (type.GetString())
            {
                case "object": return value.ValueKind == JsonValueKind.Object;
                case "array": return value.ValueKind == JsonValueKind.Array;
                case "string": return value.ValueKind == JsonValueKind.String;
                case "boolean": return value.ValueKind is JsonValueKind.True or JsonValueKind.False;
                case "null": return value.ValueKind == JsonValueKind.Null;
                case "number": return value.ValueKind == JsonValueKind.Number;
                // An integer must be a JSON number that fits in a long, so 2.5 fails and so does a
                // number past the Int64 range.
                case "integer": return value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out _);
                // An unrecognized type name accepts any value.
                default: return true;
            }
        }
    }

    /// <summary>The field that made the last schema check of these arguments fail, for the rejection's details.</summary>
    internal static class InputValidationErrorDetail
    {
        /// <summary>
        /// Returns null unless EvaluateArguments failed earlier on this same dictionary instance.
        /// </summary>
        public static string TryGetOffendingField(IDictionary<string, JsonElement> arguments)
            => ListenedSchema.OffendingFieldOf(arguments);
    }
}
