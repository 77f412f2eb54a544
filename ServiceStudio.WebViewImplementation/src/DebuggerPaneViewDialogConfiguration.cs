/*
 * Declares an empty DialogConfiguration subtype for the debugger pane view.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System.Linq.Expressions;

namespace ServiceStudio.WebViewImplementation
{
    internal class DebuggerPaneViewDialogConfiguration : DialogConfiguration
    {

    }
}
