/*
 * Turns debugger operations into script command strings and runs them through the injected
 * IScriptsExecutor. These operations cover breakpoints, stepping, session control, call stacks,
 * exception state and variable values. Func joins a looked-up prefix, the command name and an
 * argument list. String arguments are wrapped by StringifyJSArg, lists are built by ArrayArg, and
 * numbers go in as their ToString text. Results come back already typed through Evaluate<T>.
 * Variable evaluation runs BuildVariableCommand, then the executor, then ApplyVariableValue, so a
 * subclass can replace either end. GetDebuggerVersion polls the version command until it stops
 * returning the INVALID_VERSION sentinel.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View.Debugger;
using static BridaNia.RuntimeCommon.StringUtils;
using static ServiceStudio.PluginAPI.Extensions;

[UsedImplicitly]
[BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate] [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotSealType]
internal partial class DebuggerApiClient : IDebuggerAPIHelper
{
    const string SERVER = "BridaNiaDebugger";
    const string HEX_ESCAPE = "#";
    /// <summary>
    /// Sentinel for "no version yet". It is inserted into the version command and compared against
    /// in GetDebuggerVersion through InvalidVersion.
    /// </summary>
    const int INVALID_VERSION = -1;

    /// <summary>
    /// The only per-instance state; every command goes through this executor.
    /// </summary>
    private readonly IScriptsExecutor executor;
    internal DebuggerApiClient(IScriptsExecutor executor)
    {
        this.executor = executor;
    }

    public void AddBreakpoint(string breakpoint)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248016), StringifyJSArg(breakpoint)));
    }

    public void AddBreakpoints(IEnumerable<string> breakpoints)
    {
        // Each breakpoint is wrapped on its own first, and then ArrayArg encloses them all as one
        // list argument. An empty sequence still sends one command with an empty list.
        executor.Evaluate<object>(Func(StringResources.LookupString(248034), ArrayArg(breakpoints.Select(StringifyJSArg))));
    }

    public void AllowBreakpointsFromModule(ObjectKey key)
    {
        // The key travels in its string form, wrapped like any other string argument.
        executor.Evaluate<object>(Func(StringResources.LookupString(248051), StringifyJSArg(key.ToString()!)));
    }

    public void ClearBreakpoints()
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248600)));
    }

    public void Continue(int callContextId)
    {
        // Call context ids are sent as bare numbers, not wrapped by StringifyJSArg.
        executor.Evaluate<object>(Func(StringResources.LookupString(248623), callContextId.ToString()));
    }

    public void ContinueToBreakpoint(string breakpoint, int callContextId)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248614), StringifyJSArg(breakpoint), callContextId.ToString()));
    }

    public void RemoveBreakpoint(string breakpoint)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248631), StringifyJSArg(breakpoint)));
    }

    public void StartSession()
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248646)));
    }

    public void StopSession()
    {
        // This is the only command sent with Execute rather than Evaluate, so nothing is asked
        // back from the executor.
        executor.Execute(Func(StringResources.LookupString(248657)));
    }

    public void StepInto(int callContextId)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248686), callContextId.ToString()));
    }

    public void StepOut(int callContextId)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248677), callContextId.ToString()));
    }

    public void StepOver(int callContextId)
    {
        executor.Evaluate<object>(Func(StringResources.LookupString(248701), callContextId.ToString()));
    }

    public int CallContextId()
    {
        // Evaluated as a raw looked-up expression, without going through Func, and read back as an
        // int.
        return executor.Evaluate<int>(StringResources.LookupString(248692));
    }

    public IEnumerable<LocalState> GetCallStack(int callContextId)
    {
        // The executor converts the result straight into a LocalState sequence.
        return executor.Evaluate<IEnumerable<LocalState>>(Func(StringResources.LookupString(248710), callContextId.ToString()));
    }

    public int InvalidVersion => INVALID_VERSION;

    internal static string DebuggerVersionCommand
    {
        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        get
        {
            // Fills a looked-up format string with a second resource and the INVALID_VERSION
            // sentinel.
            return string.Format(StringResources.LookupString(248727), StringResources.LookupString(248775), INVALID_VERSION);
        }
    }

    /// <summary>
    /// Only members marked JsonProperty take part in serialization because of OptIn. Json.NET
    /// rejects input whose type field is missing or null, because of Required.Always.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    [UsedImplicitly]
    class Wrapper
    {
        [JsonProperty("value")]
        public object? Value { [UsedImplicitly] get; set; }

        [JsonProperty("type", Required = Required.Always)]
        public string? Type { [UsedImplicitly] get; set; }
    }

    public int GetDebuggerVersion(TimeSpan timeout)
    {
        // Starts at the sentinel, so a timeout with no successful read returns InvalidVersion.
        var dbgVersion = InvalidVersion;

        // Re-evaluates the version command at 200 ms intervals until it yields a non-sentinel
        // value or the timeout passes. The last value read is returned either way.
        ServiceStudio.PluginAPI.Extensions.WaitFor(() =>
        {
            dbgVersion = executor.Evaluate<int>(DebuggerVersionCommand);
            return dbgVersion != InvalidVersion;
        },
            TimeSpan.FromMilliseconds(200),
            timeout);

        return dbgVersion;
    }

    public Uri FormatDebugUrl(Uri url)
    {
        // The separator depends on whether the URL already has a query: an empty Query takes the
        // first looked-up separator, any other takes the second. A fixed resource is then appended
        // in both cases.
        return new Uri(url.AbsoluteUri + (StringUtils.IsEmpty(url.Query) ? StringResources.LookupString(248810) : StringResources.LookupString(248788)) + StringResources.LookupString(248808));
    }

    public virtual void EvaluateVariable(IVariableContainer variable, int callContextId, int stackLevel,
        ObjectKey actionKey, int detailLevel)
    {
        ApplyVariableValue(variable, executor.Evaluate<object>(BuildVariableCommand(
            variable, callContextId, stackLevel, actionKey, detailLevel)));
    }

    [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    internal virtual void ApplyVariableValue(IVariableContainer v, object result)
    {
        // Casts to the concrete VariableContainer. Any other IVariableContainer implementation
        // throws InvalidCastException here unless a subclass overrides this method.
        EvaluateVariable((VariableContainer)v, result);
    }

    /// <summary>
    /// Shows the evaluated value as the variable's text; a null result clears nothing and shows
    /// as empty text.
    /// </summary>
    private static void EvaluateVariable(VariableContainer variable, object result)
    {
        // Invariant culture keeps the text stable across locales; for example, 1.5 stays "1.5"
        // instead of "1,5".
        variable.SetValue(System.Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture), false);
    }

    public void BreakOnAllExceptions(bool isEnabled)
    {
        // The flag is sent as one of two looked-up literals rather than as bool.ToString text.
        executor.Evaluate<object>(Func(StringResources.LookupString(248828), isEnabled ? StringResources.LookupString(248345) : StringResources.LookupString(248327)));
    }

    public bool IsPausedOnException()
    {
        return executor.Evaluate<bool>(Func(StringResources.LookupString(248348)));
    }

    public string GetExceptionMessage(int callContextId)
    {
        return executor.Evaluate<string>(Func(StringResources.LookupString(248352), callContextId.ToString()));
    }

    protected virtual string BuildVariableCommand(IVariableContainer variable, int callContextId,
        int stackLevel, ObjectKey actionKey, int detailLevel)
    {
        // Uses the first non-null key: the variable's own key, then the root object key, and only
        // if both are null the root variable's key.
        var path = variable.VariableKey ?? variable.RootObjectKey ?? variable.RootVariable.VariableKey;
        // A null or empty Path is sent as a fixed looked-up literal instead of being wrapped by
        // StringifyJSArg.
        var pathStr = CollectionsExtensions.IsNullOrEmpty(variable.Path) ? StringResources.LookupString(248372) : StringifyJSArg(variable.Path);
        // The arguments are positional, so reordering this array changes which value lands in each
        // slot of the command.
        var args = new[]
        {
            callContextId.ToString(),
            stackLevel.ToString(),
            StringifyJSArg(actionKey.ToString()!),
            StringifyJSArg(path?.ToString() ?? string.Empty),
            pathStr,
            detailLevel.ToString()
        };
        return Func(StringResources.LookupString(248386), args);
    }

    static string Func(string name, params string[] args)
    {
        // Produces prefix + name + opening resource + the args joined by StrCat with a separator
        // resource + closing resource.
        return FuncStart(name) + StringResources.LookupString(247215) + args.StrCat(StringResources.LookupString(247213)) + StringResources.LookupString(247202);
    }

    static string FuncStart(string name)
    {
        // Every command name gets the same looked-up prefix.
        return StringResources.LookupString(247200) + name;
    }

    static void MarkUnavailable(VariableContainer container, string message)
    {
        // Stops deferred evaluation, makes IsUnavailable answer true for any input, shows a
        // looked-up placeholder and logs the reason.
        container.IsEvaluationDeferred = false;
        container.IsUnavailable = _ => true;
        container.SetValue(StringResources.LookupString(247220), false);
        OwnerLog(message);
    }

    static string StringifyJSArg(string arg)
    {
        // The same resource goes on both sides, and the argument is placed between them unchanged.
        return StringResources.LookupString(247238) + arg + StringResources.LookupString(247238);
    }

    static string ArrayArg(IEnumerable<string> args)
    {
        // Joins the already-formatted items with a separator resource between opening and closing
        // resources; for example, two items give open + a + sep + b + close.
        return StringResources.LookupString(247236) + string.Join(StringResources.LookupString(247258), args) + StringResources.LookupString(247256);
    }

    static void OwnerLog(string value)
    {
        // Owner messages pass through a looked-up format before reaching the debugger operation
        // log.
        DebuggerManager.LogOperation(StringResources.LookupString(247262).F(value));
    }

    public string GetThreadStartName(int callContextId)
    {
        return executor.Evaluate<string>(Func(StringResources.LookupString(247278), callContextId.ToString()));
    }
}
