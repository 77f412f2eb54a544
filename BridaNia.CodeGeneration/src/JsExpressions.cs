/*
 * Declares two enumerations: a list of internal module names that sits outside any namespace, and
 * a flags type for regular-expression modifiers.
 */
using System;

/// <summary>
/// With no namespace and no access modifier, this enum lives in the global namespace and is
/// internal to its assembly.
/// </summary>
enum JsInternalModules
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

namespace BridaNia.CodeGeneration
{
    /// <summary>
    /// Flags lets modifiers be combined bitwise; None is zero, so it means that no modifier is set.
    /// </summary>
    [Flags]
    public enum JsRegexModifier
    {
        None = 0,
        Global = 1
    }
    
}
