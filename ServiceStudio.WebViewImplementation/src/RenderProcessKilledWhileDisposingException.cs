/*
 * Wraps a RenderProcessKilledException raised while a WebView is disposed, adding "(while webview
 * disposing)" to its message.
 */
using System;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation;

public class RenderProcessKilledWhileDisposingException(RenderProcessKilledException innerException) : Exception(message: $"{innerException.Message} (while webview disposing)", innerException);
