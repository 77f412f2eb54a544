using System;

internal static class BridaNiaJavascript
{
    // Name of the module that contains the variable "BridaNia".
    // It's used in the "require" section of the generated javascript files.
    private const String BridaNiaModuleFile = "BridaNia";
    /// <summary>
    /// The alias equals the file name, so inside "require" the module is used under the same name.
    /// </summary>
    private const String BridaNiaModuleAlias = BridaNiaModuleFile;
    public const String BridaNiaModuleName = BridaNiaModuleFile + "/ClientRuntime/Main";
    public const String BridaNiaModuleShortName = "OS";

    public const String BridaNiaManifestLoaderModuleFileName = "BridaNiaManifestLoader";
    public const String BridaNiaManifestLoaderModuleName = "OSManifestLoader";

    // Name of the module that contains the variable "$BridaNia"
    public const String BridaNiaInternalModuleName = "Internal";
    /// <summary>
    /// For example this gives "BridaNia.Internal".
    /// </summary>
    public const String BridaNiaInternalJavascriptNamespace = BridaNiaModuleFile + "." + BridaNiaInternalModuleName;        // To use outside "require"
    /// <summary>
    /// For example "BridaNia.Internal." with a trailing dot, ready for member names.
    /// </summary>
    public const String BridaNiaInternalJavascriptNamespaceUsage = BridaNiaModuleAlias + "." + BridaNiaInternalModuleName + ".";    // To use inside "require"

    /// <summary>
    /// For example "BridaNia.Internal.$".
    /// </summary>
    public const String BridaNiaInternalJQuery = BridaNiaInternalJavascriptNamespace + ".$";

    // Name of the variable that contains the debugger. It depends on compile definitions
    public const string DebuggerModuleName = "BridaNia/ClientRuntime/Debugger";
    /// <summary>
    /// Only the file part of the debugger module path; the null debugger below pairs with it in the
    /// same way.
    /// </summary>
    public const string DebuggerModuleFile = "Debugger";
    public const string NullDebuggerModuleName = "BridaNia/ClientRuntime/NullDebugger";
    public const string NullDebuggerModuleFile = "NullDebugger";
            
    //Name of the variable that contains the Promise Polyfil for older WebKit versions
    public const String PromisePolyfillModuleName = "es6-promise";
    /// <summary>
    /// Name used to require the TypeScript helper library.
    /// </summary>
    public const String TsLibModuleName = "tslib";

    // Main Javascript Namespace
    public const String BridaNiaPublicJavascriptNamespace = BridaNiaModuleFile + "/ClientRuntime/Main.Public";

    // Javascript Node scope names
    public const String BridaNiaJavascriptNodeScopeName_Parameters = "$parameters";
    /// <summary>
    /// Scope names start with "$" so they stand apart from the names of user variables.
    /// </summary>
    public const String BridaNiaJavascriptNodeScopeName_Actions = "$actions";
    public const String BridaNiaJavascriptNodeScopeName_Roles = "$roles";
    public const String BridaNiaJavascriptNodeScopeName_Public = "$public";

    /// <summary>
    /// Keywords that name the resolve and reject callbacks.
    /// </summary>
    public const String BridaNiaJavascriptResolveKeyword = "$resolve";
    public const String BridaNiaJavascriptRejectKeyword = "$reject";
}
