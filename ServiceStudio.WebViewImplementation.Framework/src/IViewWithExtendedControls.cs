/*
 * Exposes a single flag, ShowPopIn, which IDialogConfiguration also declares.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IViewWithExtendedControls
    {
        Boolean ShowPopIn { get; }
    }
}
