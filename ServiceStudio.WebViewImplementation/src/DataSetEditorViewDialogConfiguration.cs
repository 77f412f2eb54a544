/*
 * Defines an internal DialogConfiguration subclass that adds no members and keeps every base
 * default.
 */
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class DataSetEditorViewDialogConfiguration : DialogConfiguration
    {
        public DataSetEditorViewDialogConfiguration() : base()
        {

        }
    }
}
