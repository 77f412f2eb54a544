using System;
using System.ComponentModel;
using ServiceStudio.View.DriftChats.DisplayModes;

namespace ServiceStudio.View;

/// <summary>
/// Handles the Drift Chat popup usage in Service Studio.
/// </summary>
public interface IDriftChatDialog
{
    /// <summary>Current Display Mode being executed.</summary>
    DisplayMode CurrentDisplayMode { get; }

    /// <summary>
    /// An event handler triggered whenever the user explicitly closes the window.
    /// </summary>
    event Action UserClosed;

    /// <summary>An event handler triggered when the window object is closing.</summary>
    event EventHandler<CancelEventArgs> Closing;

    /// <summary>Displays the Drift Chat.</summary>
    /// <param name="displayMode">Specifies how the drift chat will be shown to the user.</param>
    void Display(DisplayMode displayMode);

    /// <summary>Closes the UI element.</summary>
    void Close();

    /// <summary>Sends telemetry events regarding the state of the Drift Chat.</summary>
    void SendTelemetry(string source, string eventName);
}
