/*
 * Dialog settings for the file-details view, all inherited from the base configuration.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class FileDetailsViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {

        public FileDetailsViewDialogConfiguration()
        {
        }

    }
}
