/*
 * Collects the names, namespaces and AMD module descriptors that generated JavaScript uses to
 * reach a client runtime, plus two JsFactory extension helpers. The module fields pair a module
 * name with bundle arguments, while the string constants are spliced into emitted identifiers. The
 * declaration helper binds a short alias var, and paths built by the Identifier helper start from
 * that same short name, so emitted code needs the declaration before those paths.
 */
using BridaNia.CodeGeneration;
using System.Linq;

internal static class BridaNiaJavascript {

    public const string ClientRuntimeDefaultVersion = "1.4.0-build9303";

    private const string BridaNiaModuleFile = "BridaNia";
    /// <summary>
    /// File and alias share the value "BridaNia"; the promise polyfill and tslib descriptors below
    /// reuse this alias constant as their third argument.
    /// </summary>
    private const string BridaNiaModuleAlias = "BridaNia";

    public const string BridaNiaModuleName = "BridaNia/ClientRuntime/Main";
    public const string BridaNiaModuleShortName = "OS";
    public static readonly JsAmdModule BridaNiaModule = new JsAmdModuleInBundle(BridaNiaModuleName, BridaNiaModuleFile, BridaNiaModuleAlias);

    public const string BridaNiaManifestLoaderModuleFileName = "BridaNiaManifestLoader";
    public const string BridaNiaManifestLoaderModuleName = "OSManifestLoader";
    /// <summary>
    /// Unlike the other descriptors, this one is a plain JsAmdModule built from a file name and a
    /// short module name rather than an in-bundle entry.
    /// </summary>
    public static readonly JsAmdModule BridaNiaManifestLoaderModule = new JsAmdModule(BridaNiaManifestLoaderModuleFileName, BridaNiaManifestLoaderModuleName);

    public const string BridaNiaInternalModuleName = "Internal";
    public const string BridaNiaInternalJavascriptNamespace = "BridaNia.Internal";
    /// <summary>
    /// The trailing dot lets a member name be appended directly, so the next constant yields
    /// "BridaNia.Internal.$".
    /// </summary>
    public const string BridaNiaInternalJavascriptNamespaceUsage = BridaNiaInternalJavascriptNamespace + ".";
    public const string BridaNiaInternalJQuery = BridaNiaInternalJavascriptNamespaceUsage + "$";

    /// <summary>
    /// Emits a var named by BridaNiaModuleShortName bound to the Internal member of the runtime
    /// alias; the Identifier helper below builds paths from that short name, so this declaration
    /// has to come first in the emitted code.
    /// </summary>
    public static Statement DeclareBridaNiaInternalModuleAliasVar(this JsFactory factory) => factory.DeclareVar(BridaNiaModuleShortName, factory.Identifier(BridaNiaModule.Alias, BridaNiaInternalModuleName));

    public const string DebuggerModuleName = "BridaNia/ClientRuntime/Debugger";
    public const string DebuggerModuleFile = "Debugger";
    /// <summary>
    /// Debugger passes its module name as the second argument where BridaNiaModule passes a file
    /// name, so its bundle arguments differ from the main module's.
    /// </summary>
    public static readonly JsAmdModule DebuggerModule = new JsAmdModuleInBundle(DebuggerModuleName, DebuggerModuleName, DebuggerModuleFile);

    public const string NullDebuggerModuleName = "BridaNia/ClientRuntime/NullDebugger";
    public const string NullDebuggerModuleFile = "NullDebugger";
    /// <summary>
    /// Shaped like the Debugger descriptor: its module name appears twice, followed by its file
    /// name.
    /// </summary>
    public static readonly JsAmdModule NullDebuggerModule = new JsAmdModuleInBundle(NullDebuggerModuleName, NullDebuggerModuleName, NullDebuggerModuleFile);

    public const string PromisePolyfillModuleName = "es6-promise";
    public static readonly JsAmdModule PromisePolyfillModule = new JsAmdModuleInBundle(PromisePolyfillModuleName, PromisePolyfillModuleName, BridaNiaModuleAlias);

    public const string TsLibModuleName = "tslib";
    public static readonly JsAmdModule TsLibModule = new JsAmdModuleInBundle(TsLibModuleName, TsLibModuleName, BridaNiaModuleAlias);

    /// <summary>
    /// Equals the main module name with ".Public" appended.
    /// </summary>
    public const string BridaNiaPublicJavascriptNamespace = "BridaNia/ClientRuntime/Main.Public";

    public const string BridaNiaJavascriptNodeScopeName_Parameters = "$parameters";
    public const string BridaNiaJavascriptNodeScopeName_Actions = "$actions";
    public const string BridaNiaJavascriptNodeScopeName_Roles = "$roles";
    public const string BridaNiaJavascriptNodeScopeName_Public = "$public";

    public const string BridaNiaJavascriptResolveKeyword = "$resolve";
    public const string BridaNiaJavascriptRejectKeyword = "$reject";

    /// <summary>
    /// Puts the short name and the enum value's ToString text in front of the given parts, keeping
    /// their order, and hands the sequence to the factory's Identifier overload. For a module whose
    /// ToString is "M", parts "a" and "b" become OS, M, a, b.
    /// </summary>
    public static Expression Identifier(this JsFactory factory, JsInternalModules module, params string[] identifierParts) =>
        factory.Identifier(new string[] { BridaNiaModuleShortName, module.ToString() }.Concat(identifierParts));

    /// <summary>
    /// Each key's string value matches its constant name, so renaming a constant leaves the emitted
    /// key unchanged unless the string is edited too.
    /// </summary>
    public static class EnvironmentParameters {
        public const string DbNullDatesTZAware = "DbNullDatesTZAware";
        public const string ForceXhrCommunication = "ForceXhrCommunication";
        public const string IndexedDBOffline = "IndexedDBOffline";
        public const string CanDisableAutoUpgrade = "CanDisableAutoUpgrade";
        public const string UseNewWebSQLImpl = "UseNewWebSQLImpl";
        public const string MultipleManifests = "MultipleManifests";
    }
}
