/*
 * Exception for when no open window offers a clipboard to use.
 */
using System;

namespace ServiceStudio.WebViewImplementation.CopyPaste;

internal sealed class ClipboardUnavailableException : Exception
{
    public ClipboardUnavailableException()
        : base("No window with an available clipboard was found.")
    {
    }
}
