/*
 * Extends the top-level presenter with login, command-line and recent-module behavior.
 * RunCommandLine logs masked arguments, drops the default-browser switch and passes the rest to
 * CommandLineProcessor. EnumerateInteractionItems builds menu items for recently used modules.
 * Each item's action goes through OpenRecentModule, which decides whether to open in a new
 * aggregator, then either calls back into a local-file loader or logs into the module's server and
 * downloads it.
 */
using ServiceStudio.Common;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;
using static ServiceStudio.Runtime;
using BridaNia.Model.Presenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Expanding the TopLevelPresenter to add service studio specific functionality.
/// </summary>
internal static class PresenterExtensions2
{
    /// <summary>
    /// Do the login in service studio, using the passed information.
    /// </summary>
    /// <param name="topLevelPresenter"></param>
    /// <param name="loginInfo"></param>
    /// <returns></returns>
    public static bool ShowLoginDialog2(this ITopLevelPresenter topLevelPresenter, IExtendedLoginInfo loginInfo)
    {
       // Casts the login service to IIdentityLoginService, so a service that doesn't implement it
       // throws InvalidCastException; the trailing arguments are passed as null and a default
       // Icon.
       return ((IIdentityLoginService)topLevelPresenter.LoginService).ShowLoginDialog(topLevelPresenter, loginInfo, null, null, default(Icon));
    }

    public static CommandLineProcessor.Result RunCommandLine(this ITopLevelPresenter topLevelPresenter, string[] args, bool isFirstStartup)
    {
        // Only the masked copy of args is logged, so sensitive values stay out of the log; logging
        // happens before filtering, so the browser switch is still recorded.
        topLevelPresenter.GetGeneralLogger().LogOperation("Start OML Command Line", CommandLineProcessor.MaskSensitiveArguments(args).StrCat());
        // Arguments that don't parse as a switch are kept; only those parsing to
        // OPENDEFAULTBROWSER are removed.
        args = args.Where(x => !CommandLineSwitchExtensions.TryParse(x, out var switchValue) || switchValue != CommandLineSwitch.OPENDEFAULTBROWSER).ToArray();//removing the launch browser switch as its handled before ss is open
        // The presenter factory ignores its argument and always returns this presenter.
        return CommandLineProcessor.RunCommandLine(args, _ => topLevelPresenter, isFirstStartup);
    }

    /// <summary>
    /// A missing communications provider counts as not sandboxed.
    /// </summary>
    public static bool IsSandboxed(this ITopLevelPresenter topLevelPresenter) => topLevelPresenter.ServerCommunicationsProvider?.IsSandboxMode == true;
    
    public static IEnumerable<InteractionItem> EnumerateInteractionItems(this ITopLevelPresenter topLevelPresenter, InteractionType interactionType)
    {
        // Being an iterator, this body runs only when the caller enumerates. Recent modules are
        // looked up by the current host name, which is null when there is no communications
        // provider.
        var localHostName = topLevelPresenter.ServerCommunicationsProvider?.LoginInfo.HostInfo.HostName;
        // At most ten recent modules become items.
        var recentModules = Settings.Instance.GetRecentModules(localHostName).Take(10);
        foreach (var recentModule in recentModules)
        {
            yield return new InteractionItem(interactionType, "File")
            {
                Text = recentModule.ToString(),
                Action = () =>
                {
                    OpenRecentModule(topLevelPresenter, recentModule, interactionType, (openInNewAggregator) =>
                    {
                        // Existence is checked when the action runs, not when the item is built.
                        // An existing path updates the last-used OpenESpace folder; a missing one
                        // is removed from the stored recent list.
                        var exists = File.Exists(recentModule.Path);
                        if (exists)
                        {
                            RuntimeImplementation.UpdateFolder(LastUsedFolder.OpenESpace, recentModule.Path);
                        }
                        else
                        {
                            Settings.Instance.RemoveRecentModuleFromDisk(recentModule);
                        }

                        // The flag comes from OpenRecentModule's choice between a new or the
                        // current aggregator.
                        if (openInNewAggregator)
                        {
                            ESpaceLoader.LoadAndOpenESpaceAsync(topLevelPresenter, recentModule.Path, recentModule.Path, false, false, null, null, "", false, openESTree: true, false, default, false);
                        }
                        else
                        {
                            ESpaceLoader.TryLoadAndOpenInSameAggregator(topLevelPresenter, recentModule.Path, recentModule.Path, false, false, null, null, "", false, openESTree: true, false, default, false);
                        }
                    });
                },
                Order = CommandsOrder.MRU
            };
        }
    }

    private static void OpenRecentModule(ITopLevelPresenter topLevelPresenter, RecentItemInfo recentModule, InteractionType interactionType, Action<bool> openLocalFile)
    {
        // Example: an item from LearnToolBar opens in a new aggregator even when the presenter
        // isn't fixed.
        var openInNewAggregator = interactionType == InteractionType.LearnToolBar || topLevelPresenter.IsFixed;
        // Local files go to the callback, and the return skips the server path.
        if (recentModule.IsLocalFile)
        {
            openLocalFile.Invoke(openInNewAggregator);
            return;
        }
        // Any item that isn't a local file is expected to be a published one.
        DebugExtensions.MustBeTrue(recentModule.IsPublishedItem);
        // Download happens only after a successful login to the module's host. Published modules
        // always open in a new aggregator, whatever openInNewAggregator says.
        if (ServerOperations.Login(topLevelPresenter, recentModule.HostInfo))
        {
            DownloadAndOpen.ExecuteCreatingNewAggregatorAsync(topLevelPresenter, "" + recentModule.ESpace + "", recentModule.ApplicationName, ObjectKey.Parse(recentModule.ApplicationKey), recentModule.ApplicationIsIsolated, 0, ObjectKey.Parse(recentModule.ESpaceKey), recentModule.ESpace, null, false, false, ESpaceOpenedFromSource.Unknown, false, null);
        }
    }
}
