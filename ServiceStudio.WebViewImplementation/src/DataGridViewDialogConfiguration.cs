/*
 * Gives the data grid view its own DialogConfiguration type, adding no members.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class DataGridViewDialogConfiguration : DialogConfiguration
    {
    }
}
