/*
 * Opens the About window as a modeless dialog, or brings an already open one to the front instead
 * of creating a second. The dialog's licenses link opens the third-party licenses dialog, and the
 * view is loaded before its version and build fields are filled.
 */
using ServiceStudio.Presenter.Licenses;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
  public static class AboutProvider
  {
    const string DialogId = "AboutDialogId";

    public static void ShowAbout()
    {
      if (ViewImplementationProvider.Instance.TryActivateDialog(Constants.AboutDialogName))
      {
        return;
      }

      var (dialog, view) = CreateAboutDialog();

      view.Type = DialogType.ModelessWindow;
      dialog.Display();
    }

    static string GetVersion()
    {
      // ToString(3) keeps major, minor and build, so 11.2.5.1234 shows as 11.2.5, and the revision
      // 1234 is shown separately as the build id.
      return Common.Versioning.Version.ToString(3);
    }

    static string GetRevision()
    {
      return Common.Versioning.Version.Revision.ToString();
    }

    /// <summary>
    /// Displays the licenses dialog.
    /// </summary>
    static void DisplayThirdPartyLicensesDialog()
    {
      LicensesProvider.Show();
    }

    static (IDialogPresenter dialog, IDialogView view) CreateAboutDialog()
    {
      var (dialog, view, crossView) = StandaloneDialogProvider.CreateDialog<IAboutCrossPlatformView>(Constants.AboutDialogName, string.Empty);

      crossView.LicensesClick +=  DisplayThirdPartyLicensesDialog;
      crossView.Load();
      crossView.ProductVersion = GetVersion();
      crossView.ProductBuildId = GetRevision();
      return (dialog, view);
    }
  }
}
