/*
 * Shows the open source licenses dialog, bringing an already open one forward by its dialog id
 * instead of creating a second. Otherwise it creates a standalone info-balloon dialog and wires
 * the view's GetLicenses request to build a page from three embedded resources. It then links the
 * view's Close event to the presenter, loads the view and displays the dialog.
 */
namespace ServiceStudio.Presenter.Licenses
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using ServiceStudio.Presenter.DialogWindows;
    using ServiceStudio.View;

    public static class LicensesProvider
    {
        private const string LicensesDialogTitle = "Open Source Licenses";
        private const string LicensesDialogId = "LicensesDialogId";
        
        public static void Show()
        {
            if (ViewImplementationProvider.Instance.TryActivateDialog(LicensesDialogId))
            {
                return;
            }

            var (presenter, dialog, view) = StandaloneDialogProvider.CreateDialog<ILicensesView>(LicensesDialogTitle, LicensesDialogId);

            dialog.Type = DialogType.InfoBalloon;

            view.GetLicenses += ReadLicensesHtml;
            view.Close += presenter.Close;

            view.Load();
            presenter.Display();
        }

        private static string ReadLicensesHtml()
        {
            using (StreamReader htmlStream = new(GetResourceStream(@"Response.html"), Encoding.ASCII))
            using (StreamReader cssStream = new(GetResourceStream(@"Content.Main.css"), Encoding.ASCII))
            using (StreamReader javaScriptStream = new(GetResourceStream(@"Content.Main.js"), Encoding.ASCII))
            {
                string html = htmlStream.ReadToEnd();
                string css = cssStream.ReadToEnd();
                string javaScript = javaScriptStream.ReadToEnd();

                // Response.html is a composite format string: {0} receives the CSS and {1} the
                // script. Any literal braces in it must be doubled, or Format throws.
                return string.Format(html, css, javaScript);
            }
        }

        private static Stream GetResourceStream(string resourceName)
        {
            // Names are looked up under the Licenses.Resources prefix. A missing resource yields
            // null, which the StreamReader constructor rejects.
            return Assembly.GetExecutingAssembly().GetManifestResourceStream("ServiceStudio.Presenter.Licenses.Resources." + resourceName);
        }
    }
}
