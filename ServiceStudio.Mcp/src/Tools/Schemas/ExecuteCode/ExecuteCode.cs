/*
 * Defines the JSON contract for running model code: the input carries the code text and its import
 * list, both required, and the output reports exception details, captured standard output and
 * error, validation messages against the resulting model, and a path to the mutated file. The
 * input rejects unknown JSON properties. Each output field has a set accessor and most start at an
 * empty default, so a result can be filled in field by field after construction.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using ServiceStudio.Mcp.Tools.Schemas.ValidationMessages;

namespace ServiceStudio.Mcp.Tools.Schemas.ExecuteCode;

/// <summary>
/// Disallow makes deserialization throw when the JSON holds a property that no member maps, so a
/// misspelled key such as "import" fails instead of being silently dropped.
/// </summary>
[JsonUnmappedMemberHandling(JsonUnmappedMemberHandling.Disallow)]
public record ExecuteCodeInput : BaseInput
{
    [JsonPropertyName("code")]
    [Description("The ModelAPI code to be executed")]
    public required string Code { get; init; }

    /// <summary>
    /// Because the property is required, a JSON body without "imports" fails to deserialize, while
    /// an empty array still passes.
    /// </summary>
    [JsonPropertyName("imports")]
    [Description("The imports required for the ModelAPI code")]
    public required string[] Imports { get; init; }
}

public record ExecuteCodeOutput
{
    [JsonPropertyName("exceptionMessage")]
    [Description("Exception message (if any) after executing the code. A non-empty value means the code compiled and ran but threw, so the module was not saved. Code that does not compile at all is reported as a tool error instead, carrying the compiler diagnostics.")]
    public string ExceptionMessage { get; set; } = string.Empty;

    /// <summary>
    /// A null value drops the key from the JSON entirely, whereas an empty string would be written
    /// out as "exceptionStackTrace": "".
    /// </summary>
    [JsonPropertyName("exceptionStackTrace")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [Description("Stack trace of the exception (if any), including inner exceptions")]
    public string? ExceptionStackTrace { get; set; }

    [JsonPropertyName("stdoutOutput")]
    [Description("Captured standard output after executing the code")]
    public string Stdout { get; set; } = string.Empty;

    [JsonPropertyName("stderrOutput")]
    [Description("Captured standard error output after executing the code")]
    public string Stderr { get; set; } = string.Empty;

    [JsonPropertyName("validationMessages")]
    [Description("Validation errors and warnings (if any) against the resulting model. A non-empty value here does not mean the save failed - a mutation can compile, run, and save successfully while still leaving the model with real validation errors (e.g. deleting something other elements still reference).")]
    public ValidationMessage[] ValidationMessages { get; set; } = [];

    [JsonPropertyName("mutatedOmlPath")]
    [Description("Filesystem path to the mutated OML produced by this call. Populated only on a clean save (no exception, no compilation errors, and the output file was written); empty otherwise. Pass this value to omlMerge to review the changes in Service Studio.")]
    public string MutatedOmlPath { get; set; } = string.Empty;
}
