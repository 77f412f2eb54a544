namespace ServiceStudio.CrashAPI;

/// <summary>
/// Members after None take consecutive values from 1; inserting a member in the middle renumbers
/// all later ones.
/// </summary>
public enum ExceptionType : long
{
    /// <summary>
    /// Default tag used by the providers when the caller gives no location.
    /// </summary>
    None = 0,
    FromPlatformServer,
    InsideAsyncTask,
    InsideCommand,
    InsideCommandLineProcessor,
    InsideServerCommand,
    InsideBypassCommand,
    InsideUndo,
    InsideRedo,
    InsidePlugin,
    InsidePresenter,
    InsideProvider,
    InsidePresenterCritical,
    InsideScriptInterpreter,
    InsideView,
    InsideWebView,
    InsideWebViewJS,
    LazyLoadError,
    OpenError,
    ProcessCrashed,
    ProcessMonitorExit,
    ServerCommunication,
    ChatWithAgent,
    Terminal,
    Tooltips,
    ResourceLoading
}
