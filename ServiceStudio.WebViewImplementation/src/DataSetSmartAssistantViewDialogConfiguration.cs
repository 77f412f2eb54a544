/*
 * Declares an empty DialogConfiguration subtype for the data set smart assistant view.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Linq.Expressions;

namespace ServiceStudio.WebViewImplementation
{
    internal class DataSetSmartAssistantViewDialogConfiguration : DialogConfiguration
    {

    }
}
