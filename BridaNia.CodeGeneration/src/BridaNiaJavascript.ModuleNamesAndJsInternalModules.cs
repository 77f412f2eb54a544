using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace BridaNia.CodeGeneration {
	internal static class BridaNiaJavascript {

		// Default version for the ClientRuntime. We use build number to identify the exact version one is using.
		// Version should be the one in MAINSERVER, however we don't have a way to access it.
		// Each time we update the runtime we must keep VB code updated with exact version number
		public const string ClientRuntimeDefaultVersion = "1.4.0-build9303"; 
		
		// Main runtime module file and alias
		private const string BridaNiaModuleFile = "BridaNia";
		private const string BridaNiaModuleAlias = "BridaNia";
    /// <summary>
    /// The name and file are constants, so they are resolved at compile time even though the name
    /// is declared below this field.
    /// </summary>
    public static readonly JsAmdModule BridaNiaModule = new JsAmdModuleInBundle(BridaNiaModuleName, file: BridaNiaModuleFile, alias: BridaNiaModuleAlias);

		public const string BridaNiaModuleName = "BridaNia/ClientRuntime/Main";
		public const string BridaNiaModuleShortName = "OS";

		// The manifest loader is in a separate file from the runtime
		public const string BridaNiaManifestLoaderModuleFileName = "BridaNiaManifestLoader";
    /// <summary>
    /// This module is not created as a bundle member, and its alias equals
    /// BridaNiaManifestLoaderModuleName.
    /// </summary>
    public static readonly JsAmdModule BridaNiaManifestLoaderModule = new JsAmdModule(BridaNiaManifestLoaderModuleFileName, "OSManifestLoader");
		public const string BridaNiaManifestLoaderModuleName = "OSManifestLoader";

		// Legacy javascript local variable name for Internal namespace
		public const string BridaNiaInternalModuleName = "Internal";
		public const string BridaNiaInternalJavascriptNamespace = "BridaNia.Internal";
		/// <summary>
		/// The trailing dot lets callers prefix member names directly.
		/// </summary>
		public const string BridaNiaInternalJavascriptNamespaceUsage = BridaNiaInternalJavascriptNamespace + ".";

		// Vital utility module
		public const string BridaNiaInternalJQuery = BridaNiaInternalJavascriptNamespace + ".$";

		// Debugger module that will be available only in debug mode
		public const string DebuggerModuleName = "BridaNia/ClientRuntime/Debugger";
    /// <summary>
    /// The module name is passed as both the name and the alias.
    /// </summary>
    public static readonly JsAmdModule DebuggerModule = new JsAmdModuleInBundle(DebuggerModuleName, DebuggerModuleName, DebuggerModuleFile);
    public const string DebuggerModuleFile = "Debugger";

    // Null Debugger module in case we are not in debug mode
    public const string NullDebuggerModuleName = "BridaNia/ClientRuntime/NullDebugger";
    /// <summary>
    /// Same pattern as the debugger module, with the name reused as the alias.
    /// </summary>
    public static readonly JsAmdModule NullDebuggerModule = new JsAmdModuleInBundle(NullDebuggerModuleName, NullDebuggerModuleName, NullDebuggerModuleFile);
    public const string NullDebuggerModuleFile = "NullDebugger";

    // Promise Polyfill module.
    public const string PromisePolyfillModuleName = "es6-promise";
    /// <summary>
    /// The polyfill ships inside the main runtime file rather than its own file.
    /// </summary>
    public static readonly JsAmdModule PromisePolyfillModule = new JsAmdModuleInBundle(PromisePolyfillModuleName, PromisePolyfillModuleName, BridaNiaModuleFile);

    // TsLib module
    public const string TsLibModuleName = "tslib";
    /// <summary>
    /// Like the polyfill, tslib is bundled in the main runtime file.
    /// </summary>
    public static readonly JsAmdModule TsLibModule = new JsAmdModuleInBundle(TsLibModuleName, TsLibModuleName, BridaNiaModuleFile);

    // RuntimeCore module.
    public const string RuntimeCoreJsModuleName = "@bridania/client-runtime-core";
    private const string RuntimeCoreJsModuleAlias = "OSRuntimeCore";
    private const string RuntimeCoreJsFile = "BridaNia";
    /// <summary>
    /// This module shares the main runtime file, because RuntimeCoreJsFile has the same value as
    /// BridaNiaModuleFile.
    /// </summary>
    public static readonly JsAmdModule RuntimeCoreJSModule = new JsAmdModuleInBundle(RuntimeCoreJsModuleName, RuntimeCoreJsModuleAlias, RuntimeCoreJsFile);

		// Javascript reference to module with client-facing main runtime methods
		public const string BridaNiaPublicJavascriptNamespace = BridaNiaModuleName + ".Public";

		// Javascript constants names to be used when defining scoping in our expressions
		public const string BridaNiaJavascriptNodeScopeName_Parameters = "$parameters";
		public const string BridaNiaJavascriptNodeScopeName_Actions = "$actions";
		public const string BridaNiaJavascriptNodeScopeName_Roles = "$roles";
		public const string BridaNiaJavascriptNodeScopeName_Public = "$public";

		// Javascript keywords
		public const string BridaNiaJavascriptResolveKeyword = "$resolve";
		public const string BridaNiaJavascriptRejectKeyword = "$reject";
    
    /// <summary>
    /// Emits at most one statement declaring the short alias OS for the requested modules.
    /// </summary>
    public static IEnumerable<Statement> ExtraStatementForBridaNiaInternalModuleAliasVar(this JsFactory factory, IEnumerable<JsAmdModule> modules) {
  		// RuntimeCore is checked first, so when both modules are present OS always binds to the
  		// RuntimeCore alias and the main module is ignored.
  		if (modules.Contains(RuntimeCoreJSModule)) {
        // Here OS points at the RuntimeCore alias itself, with no Internal segment.
        return factory.DeclareVar(BridaNiaModuleShortName, factory.Identifier(RuntimeCoreJSModule.Alias)).ToEnumerable();
      } else if(modules.Contains(BridaNiaModule)) {
        // Here OS points at the main module's Internal member (BridaNia.Internal), so identifiers
        // built through OS resolve inside Internal.
        return factory.DeclareVar(BridaNiaModuleShortName, factory.Identifier(BridaNiaModule.Alias, BridaNiaInternalModuleName)).ToEnumerable();
      } else {
        // With neither module requested, no OS variable is declared, so OS-based identifiers have
        // nothing to resolve against.
        return Enumerable.Empty<Statement>();
      }
    }
    
    /// <summary>
    /// The generated code must also declare OS for these identifiers to resolve.
    /// </summary>
    public static Expression Identifier (this JsFactory factory, JsInternalModules module, params string[] identifierParts)
    {
        // The enum member name is emitted verbatim through ToString, e.g. Flow with parts "a", "b"
        // gives OS.Flow.a.b. Renaming an enum member changes the generated JavaScript.
        var expr = factory.Identifier(new [] {BridaNiaModuleShortName, module.ToString()}.Concat(identifierParts));
        return expr;
    } 

    /// <summary>
    /// These are parameter keys passed as strings, so their spelling must match the runtime's
    /// expected keys.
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

    /// <summary>
    /// Each member name must match a member exposed by the runtime's internal module, since names
    /// are emitted as written.
    /// </summary>
    internal enum JsInternalModules
    {
      Application,
      ApplicationInfo,
      Flow,
      Communication,
      Controller,
      DataTypes,
      Types,
      JSONUtils,
      SystemActions,
      BuiltinFunctions,
      Entities,
      ErrorHandling,
      ErrorScreen,
      EventDispatcher,
      Exceptions,
      FeedbackMessageService,
      Format,
      Helpers,
      Injector,
      ServiceNames,
      Interfaces,
      LanguageResources,
      LightImmutable,
      Logger,
      Model,
      Navigation,
      Request,
      StorageProvider,
      Validation,
      VersionsManager,
      WidgetNaming,
      RolesInfo,
      Performance,
      ObjectExtensions,
      Transitions,
      TransitionAnimation,
      Debugger,
      Settings,
      DataConversion,
      NativeHelper,
      NativeLogger,
      NativeApplicationInfo,
      NativeHttp,
      TableInfoUtils,
      WebSQLSerializer,
      IndexedDBSerializer,
      IndexedDBUtils
    }
}
