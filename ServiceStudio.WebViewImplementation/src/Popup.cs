/*
 * Shows a web-based view inside a PopupWindow placed relative to another view, running on that
 * view's contextual dispatcher and frame. The window is created in the constructor and shown by
 * Open once the inner view's layout is ready. It closes through Close, when the inner view's
 * window is deactivated, or, for plugin popups, when the view host closes. The close callback is
 * posted to the target's dispatcher frame after the window closes.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Threading;
using ContextualDispatcher;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using System;

namespace ServiceStudio.WebViewImplementation;

internal class Popup : IPopup
{
    private readonly IExtendedWebView innerView;
    private readonly PopupWindow window;
    private readonly Control target;

    public Popup(ViewHost viewHost, IExtendedWebView targetView, Action onClosed)
        : this(new WebViewAdapterForPlugins(new ReactViewHostForPlugins(viewHost), viewHost.GetPluginName()), targetView, onClosed)
    {
        viewHost.Closed += Close;
    }

    public Popup(IExtendedWebView innerView, IExtendedWebView targetView, Action closeAction)
    {
        this.innerView = innerView;

        target = targetView.ReactView;

        var dispatcher = targetView.ReactView.ContextualDispatcher;
        var dispatcherFrameId = targetView.ReactView.ContextualDispatcherFrameId;

        // The inner view inherits the target's dispatcher and frame, and sizes itself to its
        // content in both width and height.
        ReactView.SetInheritedContextualDispatcher(dispatcher, dispatcherFrameId);
        ReactView.AdjustSizeToContent = SizeToContent.WidthAndHeight;

        window = new PopupWindow { Content = ReactView };

        // The deactivation handler is attached only after the window has opened, at background
        // priority.
        window.Opened += (sender, args) => Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
        {
            innerView.WindowDeactivated += OnWindowDeactivated;
            ReactView.Focus();
        }, DispatcherPriority.Background);

        window.Closed += (sender, args) => dispatcher.Post(() => closeAction?.Invoke(), dispatcherFrameId);

        return;

        void OnWindowDeactivated()
        {
            Dispatcher.UIThread.AsyncExecuteInUIThread(window.Close);
        }
    }

    private AbstractExtendedReactView ReactView => innerView.ReactView;

    public void Open(int x, int y, string telemetryArea = null, string telemetryLabel = null)
    {
        // The point x,y is taken relative to the target control; the popup's top-left corner sits
        // there and the popup extends down and to the right.
        window.ConfigurePosition(
            target,
            new Avalonia.Point(x, y),
            PopupAnchor.TopLeft,
            PopupGravity.BottomRight);

        void Callback()
        {
            (Safe.Action(() =>
            {
                window.ShowPopup();
                TelemetryTracker.TriggerShow(TelemetryProperties.GetInteractionArea(window, true), telemetryArea, telemetryLabel);
            })).ExecuteWithDiscreetErrorHandling("Popups", ExceptionType.UI);
        }

        if (ReactView.IsLayoutReady)
        {
            Callback();
            return;
        }

        ReactView.Load();
        ReactView.LayoutReady += () =>
        {
            // Skips showing when the window has no platform implementation, as happens once it has
            // been closed before the layout was ready.
            if (window.PlatformImpl == null) return;
            Callback();
        };
    }

    public void Close()
    {
        Dispatcher.UIThread.AsyncExecuteInUIThread(window.Close);
    }
}
