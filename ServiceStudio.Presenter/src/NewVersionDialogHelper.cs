/*
 * Shows a modal update dialog announcing a newer version and wires its three buttons.
 * Remind-me-later only closes the dialog, download opens the given link through the runtime and
 * then closes, and skip stores the version in user settings and then closes. The window pulls the
 * version string and the explicit-check flag through a callback, and all handlers and the icon are
 * attached before Load and DisplayModal run.
 */
using ServiceStudio;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using System;
using ServiceStudio.Properties;

internal class NewVersionDialogHelper
{
    public static void ShowNewVersionDialog(ITopLevelPresenter parentPresenter, Version version, Uri tempURL, 
        bool userExplicitCheck = false)
    {
        var (newPresenter, newView, newVersionWindow) = parentPresenter.CreateDialog<INewVersionView>(Constants.Urls.NewVersionDialogURL,
            Resources.Strings.Version.NewVersionDialogTitle);
        
        ((IDialogView)newView).Type = DialogType.Update;

        // The version is passed as text, so a Version of 2.1.0 reaches the window as "2.1.0";
        // userExplicitCheck tells the window whether the user started the check.
        NewVersionInfo newestVersionInfo = new() { userExplicitCheck = userExplicitCheck, newVersion = version.ToString() };
        newVersionWindow.GetInitialNewVersionInfo += () => newestVersionInfo;
        newVersionWindow.RemindMeLaterClick += newPresenter.Close;
        newVersionWindow.DownloadClick += () =>
        {
            // The link is opened before the dialog closes, using the parent presenter as the owner
            // of the open request.
            OpenDownloadAppLink(parentPresenter, tempURL);
            newPresenter.Close();
        };
        newVersionWindow.SkipThisVersionClick += () =>
        {
            SkipThisVersionPress(version);
            newPresenter.Close();
        };
        newVersionWindow.IconUrl = Constants.Urls.NewVersionDialogIconURL;
        newVersionWindow.Load();
        newPresenter.DisplayModal();
    }

    private static void OpenDownloadAppLink(ITopLevelPresenter parentPresenter, Uri tempURL)
    {
        Runtime.Instance.Open((IBaseTopLevelPresenter)parentPresenter, tempURL);
    }

    private static void SkipThisVersionPress(Version version)
    {
        // Saves the whole Version object, overwriting any version skipped earlier.
        Settings.Instance.VersionToSkipDownload = version;
    }
}
