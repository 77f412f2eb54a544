/*
 * Extension helpers that run an action or function only while a view is not disposed, and attach a
 * telemetry callback to a web view, returning a disposable that detaches it.
 */
using System;
using System.Reactive.Disposables;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;

internal static class ViewExtensions2
{
    [System.Diagnostics.DebuggerNonUserCode]
    internal static void InvokeIfNotDisposed(this IView lView, Action lAction)
    {
        // The break means this loop runs at most once.
        while (lView.IsDisposed == false)
        {
            if (lAction != null)
            {
                lAction();
            }

            break;
        }
    }
    
    [System.Diagnostics.DebuggerNonUserCode]
    internal static T InvokeFuncOnView<T>(this IView lView, Func<T> lFunc)
    {
        var lResult = default(T);

        // On a disposed view lResult stays default(T), e.g. null or 0.
        lView.InvokeIfNotDisposed(() => lResult = lFunc());

        return lResult;
    }

    public static IDisposable SubscribeTelemetry(this IWebView lView, Func<TelemetryParameters> lFunc)
    {
        lView.CustomTelemetryRequested += lFunc;

        // Disposing removes the same delegate instance that was added.
        return Disposable.Create(() => lView.CustomTelemetryRequested -= lFunc);
    }
}
