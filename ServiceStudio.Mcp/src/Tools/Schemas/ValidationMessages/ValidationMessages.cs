/*
 * Defines the request and reply for reading validation messages, along with the message shape that
 * the code-execution output also uses. ValidationMessage extends the abstract base with an owner
 * path and an owner type, so each serialized message carries seven required string fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace ServiceStudio.Mcp.Tools.Schemas.ValidationMessages;

[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record GetValidationMessagesInput : BaseInput
{
    [JsonPropertyName("filter")]
    [Description("List of message types to retrieve. Valid values: 'info', 'warning', 'error'. If empty or null, all message types will be returned.")]
    public List<string>? Filter { get; init; }
}

public record GetValidationMessagesOutput
{
    /// <summary>
    /// The property is declared as IEnumerable, so System.Text.Json enumerates the sequence only
    /// when the reply is written, and a deferred query would run at that point.
    /// </summary>
    [JsonPropertyName("validationMessages")]
    [Description("List of validation messages")]
    public required IEnumerable<ValidationMessage> ValidationMessages { get; init; }
}

public abstract class AbstractValidationMessage
{
    [JsonPropertyName("id")]
    public required string Id { get; init; }

    [JsonPropertyName("type")]
    public required string Type { get; init; }

    [JsonPropertyName("message")]
    public required string Message { get; init; }

    [JsonPropertyName("detail")]
    public required string Detail { get; init; }

    [JsonPropertyName("ownerKey")]
    public required string OwnerKey { get; init; }
}

public class ValidationMessage : AbstractValidationMessage
{
    [JsonPropertyName("ownerPath")]
    public required string OwnerPath { get; init; }

    [JsonPropertyName("ownerType")]
    public required string OwnerType { get; init; }
}
