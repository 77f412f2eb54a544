/// <summary>
/// Compile-time string constants that name client-runtime JavaScript modules, module files,
/// namespaces and $-prefixed scope keywords. Because they are const, their values are inlined
/// wherever they are used.
/// </summary>
internal static class BridaNiaJavascript
{
    public const string BridaNiaModuleName = "BridaNia/ClientRuntime/Main";
    public const string BridaNiaModuleShortName = "OS";
    /// <summary>
    /// The file name and the module name differ: the loader file is BridaNiaManifestLoader while
    /// its module is OSManifestLoader.
    /// </summary>
    public const string BridaNiaManifestLoaderModuleFileName = "BridaNiaManifestLoader";
    public const string BridaNiaManifestLoaderModuleName = "OSManifestLoader";
    public const string BridaNiaInternalModuleName = "Internal";
    public const string BridaNiaInternalJavascriptNamespace = "BridaNia.Internal";
    /// <summary>
    /// The internal namespace plus a trailing dot, ready to prefix member names.
    /// </summary>
    public const string BridaNiaInternalJavascriptNamespaceUsage = "BridaNia.Internal.";
    /// <summary>
    /// The $ member of the internal namespace.
    /// </summary>
    public const string BridaNiaInternalJQuery = "BridaNia.Internal.$";
    public const string DebuggerModuleName = "BridaNia/ClientRuntime/Debugger";
    public const string DebuggerModuleFile = "Debugger";
    /// <summary>
    /// NullDebugger mirrors the Debugger module and file pair above.
    /// </summary>
    public const string NullDebuggerModuleName = "BridaNia/ClientRuntime/NullDebugger";
    public const string NullDebuggerModuleFile = "NullDebugger";
    public const string PromisePolyfillModuleName = "es6-promise";
    public const string TsLibModuleName = "tslib";
    public const string BridaNiaPublicJavascriptNamespace = "BridaNia/ClientRuntime/Main.Public";
    public const string BridaNiaJavascriptNodeScopeName_Parameters = "$parameters";
    public const string BridaNiaJavascriptNodeScopeName_Actions = "$actions";
    public const string BridaNiaJavascriptNodeScopeName_Roles = "$roles";
    public const string BridaNiaJavascriptNodeScopeName_Public = "$public";
    public const string BridaNiaJavascriptResolveKeyword = "$resolve";
    public const string BridaNiaJavascriptRejectKeyword = "$reject";
}
