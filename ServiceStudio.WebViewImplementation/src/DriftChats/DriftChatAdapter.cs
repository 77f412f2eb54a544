/*
 * Adapts the implementation-side IDriftChat to the view-side IDriftChatDialog. It translates
 * display modes between the two type hierarchies and forwards events, Close and telemetry calls
 * unchanged. Each read of CurrentDisplayMode builds a new view-side object, and each Display call
 * builds a new implementation-side object.
 */
using System;
using System.ComponentModel;
using ServiceStudio.View;
using ServiceStudio.View.DriftChats;
using ImplDisplay = ServiceStudio.WebViewImplementation.DriftChats.DisplayMode;
using ZviewDisplay = ServiceStudio.View.DriftChats.DisplayModes;
namespace ServiceStudio.WebViewImplementation.DriftChats;

internal class DriftChatAdapter : IDriftChatDialog
{
    private readonly IDriftChat driftChat;

    public DriftChatAdapter(IDriftChat driftChat)
    {
        this.driftChat = driftChat;
    }

    /// <summary>
    /// Any unmatched mode, including null, maps to Minimized, and an Engagement keeps its event
    /// type. The Open playbook is not passed back to the view-side Open.
    /// </summary>
    public ZviewDisplay.DisplayMode CurrentDisplayMode => driftChat.CurrentDisplayMode switch
    {
        ImplDisplay.MinimizedDefault => new ZviewDisplay.Minimized(),
        ImplDisplay.Engagement engagement => new ZviewDisplay.Engagement(engagement.EventType),
        ImplDisplay.Open => new ZviewDisplay.Open(),
        _ => new ZviewDisplay.Minimized()
    };

    public virtual event Action UserClosed
    {
        add => driftChat.UserClosed += value;
        remove => driftChat.UserClosed -= value;
    }

    public event EventHandler<CancelEventArgs> Closing
    {
        add => driftChat.Closing += value;
        remove => driftChat.Closing -= value;
    }

    public void Display(ZviewDisplay.DisplayMode displayModeEnum)
    {
        // A view mode that matches no case becomes null, and that null is passed on to
        // driftChat.Display as is.
        ImplDisplay.IDisplayMode displayMode = displayModeEnum switch
        {
            ZviewDisplay.Minimized => new ImplDisplay.MinimizedDefault(),
            ZviewDisplay.Engagement engagement => new ImplDisplay.Engagement(engagement.EventType),
            ZviewDisplay.Open open => new ImplDisplay.Open(open.PlaybookId),
            _ => null
        };

        driftChat.Display(displayMode);
    }

    public void Close() => driftChat.Close();

    public virtual void SendTelemetry(string source, string eventName) => driftChat.SendTelemetry(source, eventName);
}
