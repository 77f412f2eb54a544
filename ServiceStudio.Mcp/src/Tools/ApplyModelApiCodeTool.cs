#region

using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using ModelContextProtocol.Server;
using BridaNia.Model;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas.ExecuteCode;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using CommonUtils = ServiceStudio.Mcp.Common.CommonUtils;
using StringExtensions = ServiceStudio.Mcp.Common.StringExtensions;

#endregion

namespace ServiceStudio.Mcp.Tools;

/// <summary>
///     MCP tool that applies C#-transformed BridaNia Model API code to the module
///     identified by <c>eSpaceName</c>. Allowed only inside an active OML edit session
///     (see <see cref="ABaseOmlTool" />).
/// </summary>
[McpServerToolType]
public class ApplyModelApiCodeTool : ToolBase
{
    /// <summary>Verb name passed to the process wrapper.</summary>
    private const string VerbName = "applyModelApiCode";

    /// <summary>Agent-facing argument carrying the C# code to run.</summary>
    private const string CodeArgKey = "code";

    /// <summary>Agent-facing argument carrying extra namespaces to import.</summary>
    private const string ImportsArgKey = "imports";

    /// <summary>Process argument carrying the OML path to load.</summary>
    private const string OmlPathArgKey = "omlPath";

    /// <summary>Maximum number of characters of <c>code</c> included in debug-level log output.</summary>
    private const int CodePreviewMaxLength = 200;

    /// <inheritdoc />
    protected override bool NeedsOutputPath => true;

    /// <inheritdoc />
    protected override TimeSpan ProcessTimeout =>
        ToTimeout(Settings.Instance.McpOmlToolWriteTimeoutInSeconds, DefaultWriteTimeoutSeconds);

    /// <summary>
    ///     Initializes the tool with the dependencies required to drive
    ///     the process wrapper and track the per-session OML lifecycle.
    /// </summary>
    /// <param name="modelSource">Source of the currently open BridaNia modules.</param>
    /// <param name="omlSnapshotSink">Sink used to draft the input and output OML snapshots.</param>
    /// <param name="openModuleSerializer">Serializer for open BridaNia modules.</param>
    /// <param name="omlSessionState">Tracker for the per-eSpace OML edit session lifecycle.</param>
    /// <param name="processWrapper">Wrapper around the out-of-process tool verbs.</param>
    /// <param name="writeLock">Per-eSpace lock serializing concurrent OML write-path tool calls.</param>
    /// <param name="logger">Logger for capturing analytics.</param>
    /// <exception cref="ArgumentNullException">Thrown when writeLock is null.</exception>
    public ApplyModelApiCodeTool(
        IModelSource modelSource,
        IOmlSnapshotSink omlSnapshotSink,
        IOpenModuleSerializer openModuleSerializer,
        IOmlSessionState omlSessionState,
        IProcessWrapper processWrapper,
        IOmlWriteLock writeLock,
        ILogger logger)
        : base(
            modelSource,
            omlSnapshotSink,
            openModuleSerializer,
            omlSessionState,
            processWrapper,
            logger
        )
    {
        //keep the lock injection consistent with the rest of the constructor chain even though base() does not accept it.
        this.writeLock = writeLock ?? throw new ArgumentNullException(nameof(writeLock));
    }

    /// <summary>Rejects a 'code' fragment that is not valid C#, writes a change-tracking property, or references a disallowed identifier or member name.</summary>
    private static void ValidateCodeBody(string code)
    {
        // The fragment is parsed as a single expression, so statements or members outside a lambda
        // fail to parse here rather than reaching the emitter.
        ExpressionSyntax expression = SyntaxFactory.ParseExpression(code);

        // Only error-severity diagnostics reject; warnings pass through.
        Diagnostic? parseError = expression.GetDiagnostics()
            .FirstOrDefault(d => d.Severity == DiagnosticSeverity.Error);
        if (parseError != null)
        {
            throw new ToolException("INVALID_ARGUMENT", $"'code' is not valid C#: {parseError.GetMessage()}");
        }

        //security gate: 'code' is interpolated into the wrapper and compiled by the out-of-process CodeEmitter, so it must be a fragment with no risk of escaping that position. Enforced with a whole-fragment syntax walk, so no keyword in the grammar is missed by omission.
        foreach (SyntaxNode node in expression.DescendantNodesAndSelf())
        {
            // Assignment targets are checked before the identifier filter below, because the
            // assignment node is not a SimpleNameSyntax and would otherwise be skipped.
            if (node is AssignmentExpressionSyntax assignment)
            {
                string? changeTracking =
                    GetAssignmentTargetNames(assignment).FirstOrDefault(ChangeTrackingMemberNames.Contains);
                if (changeTracking != null)
                {
                    throw new ToolException("INVALID_ARGUMENT",
                        $"'code' must not write '{changeTracking}': Service Studio stamps the change-tracking properties itself, with the signed-in user and the real save time.");
                }
            }

            // Only simple names (identifiers and generic names) are checked against the disallow
            // lists; every other node kind has nothing more to check.
            if (node is not SimpleNameSyntax identifier)
            {
                continue;
            }

            // The right-hand name of 'a.B' goes only through the member list, so a Model API
            // member that shares a name with a root type (for example '.Type') is still allowed.
            if (IsMemberAccessName(identifier))
            {
                if (DisallowedMemberNames.Contains(identifier.Identifier.ValueText))
                {
                    throw new ToolException("INVALID_ARGUMENT",
                        $"'code' must only reference the BridaNia Model API - direct file, process, environment, reflection, registry, interop, or network access is not allowed (found '.{identifier.Identifier.ValueText}').");
                }

                continue;
            }

            // Any other simple name, including a type argument or the left side of 'a.B', counts
            // as a root; for 'System.IO.File', 'System' is the one rejected here.
            if (DisallowedRootIdentifiers.Contains(identifier.Identifier.ValueText))
            {
                throw new ToolException("INVALID_ARGUMENT",
                    $"'code' must only reference the BridaNia Model API - direct file, process, environment, reflection, registry, interop, or network access is not allowed (found '{identifier.Identifier.ValueText}').");
            }
        }
    }

    /// <summary>True for the name part of a qualified access like <c>File.Delete</c> - such names are checked against the member-name disallow list instead of the root-identifier one.</summary>
    private static bool IsMemberAccessName(SimpleNameSyntax identifier)
    {
        // Compares by node reference, so in 'a.B' only 'B' matches; 'a' is the expression side and
        // stays a root.
        return identifier.Parent is MemberAccessExpressionSyntax { Name: var name } && name == identifier
               || identifier.Parent is MemberBindingExpressionSyntax; // 'a?.B'
    }

    /// <summary>Every member name a 'code' fragment is assigning to, anywhere inside an assignment's left-hand side (covers member access, member bindings, parenthesized, tuple and conditional-access targets, and initializer elements).</summary>
    private static IEnumerable<string> GetAssignmentTargetNames(AssignmentExpressionSyntax assignment)
    {
        // An initializer element such as 'CreatedBy = x' has no member access on its left, so the
        // parent check is what marks the bare name as a target.
        return GetAssignedMemberNames(assignment.Left, assignment.Parent is InitializerExpressionSyntax);
    }

    /// <summary>
    /// Returns the member names written by one assignment target, recursing through wrappers that
    /// do not change which member is written.
    /// </summary>
    private static IEnumerable<string> GetAssignedMemberNames(ExpressionSyntax target, bool isInitializerElement)
    {
        switch (target)
        {
            case ParenthesizedExpressionSyntax parenthesized:
                return GetAssignedMemberNames(parenthesized.Expression, isInitializerElement);
            // Tuple elements are never initializer elements, so a bare local in '(a, b) = ...' is
            // not reported.
            case TupleExpressionSyntax tuple:
                return tuple.Arguments.SelectMany(argument => GetAssignedMemberNames(argument.Expression, false));
            // For 'x?.CreatedBy = v' the written member sits in the WhenNotNull part as a member
            // binding.
            case ConditionalAccessExpressionSyntax onNull:
                return GetAssignedMemberNames(onNull.WhenNotNull, false);
            case MemberBindingExpressionSyntax binding:
                return [binding.Name.Identifier.ValueText];
            case MemberAccessExpressionSyntax access:
                return [access.Name.Identifier.ValueText];
            // Outside an initializer a bare name is a local or parameter, not a tracked property,
            // so it is ignored.
            case SimpleNameSyntax name when isInitializerElement:
                //object-initializer element (e.g. 'new Foo { CreatedBy = ... }') is itself the assignment target
                return [name.Identifier.ValueText];
            // Indexers, element access and other targets yield no names and are never rejected as
            // change-tracking writes.
            default:
                return [];
        }
    }

    /// <summary>Runs the MCP tool, which returns the model API code's result and, on a clean save, the path of the saved OML.</summary>
    /// <param name="input">The tool input containing the target <c>eSpaceName</c> and the model API code to execute.</param>
    /// <param name="sessionToken">Per-agent-session token, echoed back from <c>createSessionToken</c>, authorizing this call without prompting.</param>
    /// <remarks>
    ///     Thin delegation wrapper: validation, the write lock, and result parsing happen in <see cref="ExecuteValidatedAsync" />.
    ///     Logs the attempt, then the finished, rejected or failed outcome.
    /// </remarks>
    [McpServerTool(
        Name = @"applyModelApiCode",
        ReadOnly = false
    )]
    [Description(
        @"Apply Model API C# to the module identified by eSpaceName. Requires an OML edit session already started on that module via startOmlEditSession - call that first if you haven't. Pass 'code' as a full lambda 'eSpace => { ... }' with no eSpace.Save (the host appends it). On a clean run the response 'mutatedOmlPath' is the saved OML; hand it to omlMerge to sync it into the live module - this can be called any number of times without ending the session, so you can keep editing afterwards. Call endOmlEditSession only when you are completely done with this module."
    )]
    public async Task<ExecuteCodeOutput> ExecuteAsync(
        ExecuteCodeInput input,
        [
            McpHeader(
                "SessionToken"
            )] [Description(
                    "The session token returned by createSessionToken at the start of this agent session."
                )]
            string sessionToken)
    {
        // A null code is normalized to empty so the hash and preview below never see null; empty
        // code then fails validation as invalid C#.
        input = input with { Code = input.Code ?? string.Empty };
        // Logs identify the call by a SHA-256 of the full code, so two calls with the same code
        // can be matched without logging the code itself.
        string codeHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input.Code)));

        logger.Log(LogLevel.Debug, "Model API code call attempted", () => new TelemetryParameters
        {
            { "eSpaceName", input.ESpaceName },
            { "codeHash", codeHash },
            { "codePreview", StringExtensions.Truncate(input.Code, CodePreviewMaxLength) }
        });

        try
        {
            ExecuteCodeOutput result = await ExecuteValidatedAsync(input);

            logger.Log(LogLevel.Debug,
                "Model API code call finished",
                () => new TelemetryParameters
                {
                    { "codeHash", codeHash },
                    { "outcome", string.IsNullOrEmpty(result.MutatedOmlPath) ? "executedNoSave" : "executed" }
                });

            return result;
        }
        catch (ToolException ex)
        {
            // ToolException marks an expected rejection such as validation or a missing session;
            // it is logged as a warning with its code and rethrown unchanged.
            logger.Log(LogLevel.Warning, "Model API code call rejected", () => new TelemetryParameters
            {
                { "codeHash", codeHash },
                { "errorCode", ex.Code }
            });
            throw;
        }
        catch (Exception)
        {
            // Any other exception is logged without details and rethrown, so the MCP layer sees
            // the original error.
            logger.Log(LogLevel.Error, "Model API code call failed unexpectedly", () => new TelemetryParameters
            {
                { "codeHash", codeHash }
            });
            throw;
        }
    }

    /// <summary>Validates the code fragment, resolves the target module, and runs the model-API code with 'eSpace' bound to that module's snapshot, merging the default imports with any extra ones.</summary>
    private async Task<ExecuteCodeOutput> ExecuteValidatedAsync(ExecuteCodeInput input)
    {
        // Validation runs before any module lookup or lock, so rejected code never waits on
        // another call's write lock.
        ValidateCodeBody(input.Code);

        // Resolve the target module's instance id first so we can acquire the per-eSpace lock before parsing agent args.
        Dictionary<string, IESpace> openModules = modelSource.GetOpenModules();
        // An unknown eSpaceName gets the same error as having no module open.
        IESpace targetModule = openModules.GetValueOrDefault(input.ESpaceName)
                               ?? throw new ToolException(
                                   "MODULE_NOT_LOADED", "No module is currently open in Service Studio."
                               );
        // The lock is keyed by the module's instance id, not its name; it is held until the method
        // returns, so snapshot, run and session advance for one module never interleave.
        Guid moduleId = CommonUtils.ResolveInstanceId(targetModule);
        using IDisposable writeLockScope = await writeLock.AcquireAsync(moduleId);

        OmlSessionEntry session = TrackModule(openModules, moduleId);
        // Session state is only read after the lock is held, so a concurrent end-of-session cannot
        // slip between this check and the run.
        if (!session.IsOpen)
        {
            throw new ToolException(
                "OML_EDIT_SESSION_NOT_STARTED",
                "No OML edit session is started. Call startOmlEditSession before making edits."
            );
        }

        (OmlSnapshotPaths snapshot, _) = AcquireSnapshot(targetModule, session);
        // The code is validated again as a lambda inside BuildArgs, and bad imports throw there,
        // all before the process starts.
        IReadOnlyDictionary<string, JsonElement> agentArgs = ParseAgentArgs(input);
        IReadOnlyDictionary<string, object> processArgs = BuildArgs(agentArgs, snapshot);
        // The process runs without cancellation; only ProcessTimeout bounds it.
        JsonElement processResponse =
            await processWrapper.InvokeAsync(VerbName, processArgs, ProcessTimeout, CancellationToken.None, true);
        // A null deserialization (the JSON literal 'null') becomes an empty output, so the save
        // check below still runs.
        ExecuteCodeOutput result = JsonSerializer.Deserialize<ExecuteCodeOutput>(processResponse)
                                   ?? new ExecuteCodeOutput();

        //a saved run: treat the OUTPUT OML (eSpace.Save target) as the new in-flight state
        //and record it in the session state for a later omlMerge call.
        string outputPath = snapshot.RequireOutputPath();
        if (IsSuccessfulSave(result, outputPath))
        {
            // The hash is taken from the bytes on disk after the run, so the session records
            // exactly the file a later omlMerge will read.
            string outputSha256 = Convert.ToHexString(SHA256.HashData(snapshotSink.ReadBytes(outputPath)));
            sessionState.Advance(moduleId, outputPath, outputSha256);
            // MutatedOmlPath is set only here; the caller's "executed" versus "executedNoSave" log
            // outcome depends on it.
            result.MutatedOmlPath = outputPath;
        }
        else
        {
            //no save or failed codegen - discard the output OML snapshot.
            snapshotSink.DeleteInput(outputPath);
        }

        return result;
    }

    /// <summary>A run counts as a successful save only when the output OML exists AND the wrapper reported no exception.</summary>
    private bool IsSuccessfulSave(ExecuteCodeOutput result, string outputPath)
    {
        // File presence is the primary signal; a reported exception still makes the run a failure.
        if (!snapshotSink.Exists(outputPath))
        {
            // No output file means the save in the wrapped finally block never completed.
            return false;
        }

        // The finally block may still save after the caller's code throws, so an existing file
        // alone does not make the run a success.
        return string.IsNullOrWhiteSpace(result.ExceptionMessage);
    }

    /// <summary>Identifiers that may not appear as a root name in a <c>code</c> fragment: namespace roots, host-access, interop, network, reflection and dynamic-code types. Case-sensitive: .NET types keep exact case.</summary>
    private static readonly HashSet<string> DisallowedRootIdentifiers = new(StringComparer.Ordinal)
    {
        // Namespace roots - a code fragment naming one can only be reaching outside the Model API.
        "System",
        "Microsoft",
        // Core I/O and host-access types.
        "File",
        "Directory",
        "FileInfo",
        "DirectoryInfo",
        "FileStream",
        "StreamReader",
        "StreamWriter",
        "Process",
        "ProcessStartInfo",
        "Environment",
        "AppDomain",
        "Activator",
        "Registry",
        "RegistryKey",
        // Interop and network surface.
        "Marshal",
        "DllImport",
        "DllImportAttribute",
        "HttpClient",
        "WebClient",
        "WebRequest",
        "Socket",
        "TcpClient",
        "TcpListener",
        "UdpClient",
        "Dns",
        "Ping",
        "SmtpClient",
        // Console / eventlog / diagnostics and native-library hosting.
        "Console",
        "EventLog",
        "MemoryMappedFile",
        "NativeLibrary",
        // Reflection and dynamic-code roots.
        "Type",
        "Assembly",
        "Delegate",
        "MethodBase",
        "MethodInfo",
        "ConstructorInfo",
        "PropertyInfo",
        "FieldInfo",
        "Expression",
        "CSharpScript",
        "CSharpCompilation",
        "AssemblyBuilder",
        "ModuleBuilder",
        "TypeBuilder",
        "DynamicMethod",
        "ILGenerator"
    };

    /// <summary>Reflection member names that are rejected even as the name part of a qualified access (e.g. <c>o.GetType</c>, <c>t.GetMethod</c>, <c>m.Invoke</c>, <c>t.InvokeMember</c>, <c>p.CreateInstance</c>, <c>c.Assembly</c>, <c>m.GetRuntimeMethod</c>).</summary>
    private static readonly HashSet<string> DisallowedMemberNames = new(StringComparer.Ordinal)
    {
        "Assembly",
        "Module",
        "GetType",
        "GetTypeInfo",
        "GetTypeFromHandle",
        "GetTypeFromProgID",
        "GetTypeFromCLSID",
        "GetInterface",
        "GetInterfaces",
        "GetMember",
        "GetMembers",
        "GetMethod",
        "GetMethodInfo",
        "GetProperty",
        "GetEvent",
        "GetEvents",
        "GetDeclaredMethod",
        "GetDeclaredMethods",
        "GetDeclaredProperty",
        "GetDeclaredField",
        "GetDeclaredEvent",
        "GetDeclaredNestedType",
        "DeclaredMethods",
        "DeclaredMembers",
        "DeclaredConstructors",
        "DeclaredProperties",
        "DeclaredFields",
        "DeclaredNestedTypes",
        "TargetSite",
        "MethodHandle",
        "GetFunctionPointer",
        "Invoke",
        "GetMethods",
        "GetConstructor",
        "GetConstructors",
        "GetProperties",
        "GetField",
        "GetFields",
        "InvokeMember",
        "DynamicInvoke",
        "CreateInstance",
        "CreateDelegate",
        "GetRuntimeMethod",
        "GetRuntimeMethods",
        "GetRuntimeProperty",
        "GetRuntimeProperties",
        "GetRuntimeField",
        "GetRuntimeFields",
        "GetRuntimeEvent",
        "GetRuntimeEvents",
        "MakeGenericMethod",
        "MakeGenericType",
        "GetNestedType",
        "GetNestedTypes"
    };

    /// <summary>Member names Service Studio stamps itself - the signed-in user plus the real save time. An assignment through one of these is rejected outright.</summary>
    private static readonly HashSet<string> ChangeTrackingMemberNames = new(StringComparer.Ordinal)
    {
        "CreatedBy",
        "LastModifiedBy",
        "LastModifiedDate",
        "LastMergedBy",
        "LastMergedDate"
    };

    /// <summary>Allowed import namespace grammar. Anything the caller passes via the <c>imports</c> argument must be the host's own model API namespace exactly (<c>BridaNia.Model</c>), or one of its sub-namespaces (<c>BridaNia.Model.UI</c>, <c>BridaNia.Model.UI.Mobile</c>, ...). Anything else - <c>System.IO</c>, <c>System.Reflection</c>, <c>System.Diagnostics</c>, <c>System.Net</c>, <c>System.Runtime.InteropServices</c> - is a sandbox-escape vector and is rejected outright.</summary>
    private const string AllowedImportPrefix = "BridaNia.Model";

    private readonly IOmlWriteLock writeLock;

    /// <summary>Builds the out-of-process verb's argument map, with the OML path set to the input snapshot, the code wrapped so that it saves to the output snapshot path, and the merged imports.</summary>
    protected override IReadOnlyDictionary<string, object> BuildArgs(
        IReadOnlyDictionary<string, JsonElement> agentArgs,
        OmlSnapshotPaths snapshot)
    {
        // Other agent arguments are passed through unchanged; the three keys below always
        // overwrite whatever the agent sent for them.
        Dictionary<string, object> processArgs = CloneAgentArgs(agentArgs);

        processArgs[OmlPathArgKey] = snapshot.InputPath;

        string body = ExtractBody(agentArgs);
        processArgs[CodeArgKey] = WrapBody(body, snapshot.RequireOutputPath());
        processArgs[ImportsArgKey] = MergeImports(agentArgs);

        return processArgs;
    }

    /// <summary>
    ///     Wraps the block body of a Model API lambda in a try/finally so that
    ///     <c>eSpace.Save</c> to <paramref name="outPath" /> runs after the caller's code -
    ///     guaranteed, even if the caller's code throws. The caller's code is injected verbatim,
    ///     so the text outside the lambda body stays as the caller wrote it.
    /// </summary>
    private static string WrapBody(string body, string outPath)
    {
        // Parsing again gives the brace positions; the text is sliced from the original string
        // rather than regenerated, so the caller's formatting is kept.
        ExpressionSyntax lambda = SyntaxFactory.ParseExpression(body);

        // An expression-bodied lambda has no block to wrap, so it is rejected; without this the
        // appended Save could not be placed.
        if (GetLambdaBlockBody(lambda) is not { } block)
        {
            throw new ToolException(
                "INVALID_ARGUMENT",
                "'code' must be a full lambda 'eSpace => { ... }' with a block body ending in a closing '}'.");
        }

        // Example: for "e => { x(); }" the header is "e => {", callerStatements is " x(); ", and
        // the tail is "}".
        string header = body[..block.OpenBraceToken.Span.End];
        string callerStatements = body[block.OpenBraceToken.Span.End..block.CloseBraceToken.Span.Start];
        string tail = body[block.CloseBraceToken.Span.Start..];

        //escape the path for use inside a C# string literal.
        string escapedPath = outPath
            .Replace("\\", "\\\\", StringComparison.Ordinal)
            .Replace("\"", "\\\"", StringComparison.Ordinal);
        // The save call always names 'eSpace', so the lambda parameter must have that name for the
        // wrapped code to compile.
        string newLine = Environment.NewLine;
        return $"{header}{newLine}try {{{newLine}" +
               $"{callerStatements}{newLine}}} finally {{{newLine}" +
               $"eSpace.Save(\"{escapedPath}\");{newLine}}}{newLine}" +
               tail;
    }

    private static BlockSyntax? GetLambdaBlockBody(ExpressionSyntax expression)
    {
        return expression switch
        {
            SimpleLambdaExpressionSyntax { Body: BlockSyntax block } => block,
            ParenthesizedLambdaExpressionSyntax { Body: BlockSyntax block } => block,
            _ => null
        };
    }

    private static string ExtractBody(IReadOnlyDictionary<string, JsonElement>? agentArgs)
    {
        // A missing or non-string code argument becomes empty, which then fails the lambda check
        // in WrapBody.
        return agentArgs == null
               || !agentArgs.TryGetValue(CodeArgKey, out JsonElement codeElement)
               || codeElement.ValueKind != JsonValueKind.String
                   ? string.Empty
                   : codeElement.GetString() ?? string.Empty;
    }

    /// <summary>Combines the host's default imports with any agent-supplied <c>imports</c>, rejecting anything outside the allowed namespace grammar.</summary>
    private static string[] MergeImports(IReadOnlyDictionary<string, JsonElement>? agentArgs)
    {
        List<string> merged = new(HostDefaultImports);
        // Dedup ignores case, so "bridania.model.ui" is not added a second time next to a
        // default import; order stays defaults first, then the agent's imports in the order given.
        HashSet<string> dedup = new(HostDefaultImports, StringComparer.OrdinalIgnoreCase);

        if (agentArgs != null &&
            agentArgs.TryGetValue(ImportsArgKey, out JsonElement importsElement) &&
            importsElement.ValueKind == JsonValueKind.Array)
        {
            foreach (JsonElement entry in importsElement.EnumerateArray())
            {
                // Non-string and empty entries are skipped silently; only a disallowed namespace
                // rejects the whole call.
                if (entry.ValueKind != JsonValueKind.String)
                {
                    continue;
                }

                string? ns = entry.GetString();
                if (string.IsNullOrEmpty(ns))
                {
                    continue;
                }

                if (!IsAllowedImport(ns))
                {
                    throw new ToolException(
                        "INVALID_ARGUMENT",
                        $"Import '{ns}' is not allowed. Only '{AllowedImportPrefix}' (or one of its sub-namespaces) may be imported.");
                }

                if (dedup.Add(ns))
                {
                    merged.Add(ns);
                }
            }
        }

        return merged.ToArray();
    }

    private static readonly string[] HostDefaultImports =
    [
        "BridaNia.Model.UI",
        "BridaNia.Model.UI.Web",
        "BridaNia.Model.UI.Mobile"
    ];

    /// <summary>Allows the host's own namespace (<c>BridaNia.Model</c>) or one of its qualified children (<c>BridaNia.Model.UI</c>, <c>BridaNia.Model.UI.Mobile</c>), plus nothing else; rejects anything with other segments.</summary>
    private static bool IsAllowedImport(string ns)
    {
        // The trailing dot in the prefix check rejects look-alikes such as 'BridaNia.ModelX'.
        if (!ns.Equals(AllowedImportPrefix, StringComparison.OrdinalIgnoreCase) &&
            !ns.StartsWith($"{AllowedImportPrefix}.", StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // Use the C# syntax layer to catch malformed names ('BridaNia.Model..Foo', leading/trailing dot, embedded whitespace, ...) and assert the parsed form round-trips verbatim.
        NameSyntax parsed = SyntaxFactory.ParseName(ns);
        // The round-trip test rejects names the parser accepts but changes, such as those with
        // leading or trailing spaces or comments.
        return !parsed.ContainsDiagnostics && parsed.ToFullString() == ns;
    }
}
