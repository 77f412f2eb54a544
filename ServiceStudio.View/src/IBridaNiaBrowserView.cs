/*
 * Declares a disposable top-level browser view. Callers navigate it, reload it or check it for
 * open modal dialogs, and the view asks its host for data through events.
 */
using System;

namespace ServiceStudio.View;

public interface IBridaNiaBrowserView : ITopLevelView, IView, IDisposable
{
    void NavigateTo(Uri uri);

    void ReloadBridaNiaBrowser();

    bool HasAnyModalDialogOpen();

    /// <summary>
    /// Func events hand a value back to whoever raises them; with several handlers attached, only
    /// the last handler's result is returned.
    /// </summary>
    event Func<string> EnvironmentInfoRequested;
    event Func<string> UserCredentialsRequested;
    event Func<string> ForgeUserCredentialsRequested;
    event Action<string> InstallApplicationRequested;
    event Action<string> OpenModuleFromUrlRequested;
    event Action NavigateBackToApplicationListRequested;
    event Func<string, float, string> ApplicationStatusRequested;
    event Func<string, string> DependencyStatusRequested;
    event Func<string, string> SynchronizationRequested;
}
