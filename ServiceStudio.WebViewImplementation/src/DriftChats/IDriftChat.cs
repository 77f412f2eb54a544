/*
 * Implementation-side chat contract that the adapter wraps: the current display mode, close
 * events, a Display call taking a mode object, Close, and telemetry sending.
 */
using System;
using System.ComponentModel;
using IDisplayMode = ServiceStudio.WebViewImplementation.DriftChats.DisplayMode.IDisplayMode;

namespace ServiceStudio.WebViewImplementation.DriftChats;

internal interface IDriftChat
{
    IDisplayMode CurrentDisplayMode { get; }
    event Action UserClosed;
    event EventHandler<CancelEventArgs> Closing;
    void Display(IDisplayMode displayMode);
    void Close();
    void SendTelemetry(string source, string eventName);
}
