/*
 * Dialog settings for the select-data view, all inherited from the base configuration.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class ExtendedSelectDataViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration
    {

        public ExtendedSelectDataViewDialogConfiguration()
        {
        }

    }
}
