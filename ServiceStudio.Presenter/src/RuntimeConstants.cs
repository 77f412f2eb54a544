/// <summary>
/// Shared string constants naming runtime module paths, loader names and reserved keys. Long and
/// short forms run side by side: the root name and the prefix "OS" each pair with a manifest loader
/// name. The internal namespace comes as the bare name, a form ending in a dot, and that dotted
/// form followed by a dollar sign. The two private root constants hold the same text, and every key
/// constant begins with a dollar sign.
/// </summary>
internal static class RuntimeConstants
{
	private const string RootNamespace = "BridaNia";
	private const string RootNamespaceName = @"BridaNia";

	public const string MainModulePath = "BridaNia/ClientRuntime/Main";
	public const string ShortPrefix = "OS";
	public const string ManifestLoaderName = "BridaNiaManifestLoader";
	public const string ShortManifestLoaderName = "OSManifestLoader";

	public const string InternalSegment = "Internal";

	public const string InternalNamespace = "BridaNia.Internal";
	public const string InternalNamespacePrefix = "BridaNia.Internal.";
	public const string InternalNamespaceDollarPrefix = @"BridaNia.Internal.$";

	public const string DebuggerModulePath = "BridaNia/ClientRuntime/Debugger";
	public const string DebuggerName = "Debugger";

	public const string NullDebuggerModulePath = "BridaNia/ClientRuntime/NullDebugger";
	public const string NullDebuggerName = "NullDebugger";

	public const string Es6PromiseModuleName = "es6-promise";
	public const string TslibModuleName = "tslib";

	public const string PublicMainModulePath = "BridaNia/ClientRuntime/Main.Public";

	public const string ParametersKey = "$parameters";
	public const string ActionsKey = "$actions";
	public const string RolesKey = "$roles";
	public const string PublicKey = "$public";
	public const string ResolveKey = "$resolve";
	public const string RejectKey = "$reject";
}
