/*
 * Central contract between a hosted view and its host. Most members are events: notifications for
 * telemetry, user events, errors, focus, scroll, text and item selection, zoom, loading and
 * clipboard changes, plus value-returning events through which handlers answer queries such as
 * state or whether telemetry is enabled. The methods run the other way, letting the host focus the
 * view, set a busy cursor or grey-out, toggle window-lost-focus notifications and manage a
 * screenshot request. Dispose releases it.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IViewFramework
    {
        event ViewFrameworkSendTelemetryEventHandler SendTelemetry;
        event ViewFrameworkSendKeyPressTelemetryEventHandler SendKeyPressTelemetry;
        event ViewFrameworkSendUserEventEventHandler SendUserEvent;
        event ViewFrameworkSendKeyPressUserEventEventHandler SendKeyPressUserEvent;
        /// <summary>
        /// These two events return bool, so the handler answers the raiser; with several
        /// subscribers C# returns only the last handler's value.
        /// </summary>
        event ViewFrameworkHandleShortcutKeyPressEventHandler HandleShortcutKeyPress;
        event ViewFrameworkHandleSpecialMouseButtonClickEventHandler HandleSpecialMouseButtonClick;
        event ViewFrameworkHandleErrorEventEventHandler HandleErrorEvent;
        event ViewFrameworkHandleContextMenuOpenEventHandler HandleContextMenuOpen;
        event ViewFrameworkGotFocusEventHandler GotFocus;
        event ViewFrameworkLostFocusEventHandler LostFocus;
        event ViewFrameworkWindowLostFocusEventHandler WindowLostFocus;
        event ViewFrameworkScrollPositionChangedEventHandler ScrollPositionChanged;
        event ViewFrameworkTextSelectionChangedEventHandler TextSelectionChanged;
        event ViewFrameworkTextSelectionStartedEventHandler TextSelectionStarted;
        event ViewFrameworkTextSelectionEndedEventHandler TextSelectionEnded;
        event ViewFrameworkSelectionChangedEventHandler SelectionChanged;
        event ViewFrameworkObjectInEditionChangedEventHandler ObjectInEditionChanged;
        event ViewFrameworkZoomInEventHandler ZoomIn;
        event ViewFrameworkZoomOutEventHandler ZoomOut;
        /// <summary>
        /// Handlers return a State; as with the bool events, only the last subscriber's value comes
        /// back.
        /// </summary>
        event ViewFrameworkGetStateEventHandler GetState;
        event ViewFrameworkIsTelemetryEnabledEventHandler IsTelemetryEnabled;
        event ViewFrameworkLoadedEventHandler Loaded;
        event ViewFrameworkShouldDisableEditionBehaviorsEventHandler ShouldDisableEditionBehaviors;
        event ViewFrameworkShouldRecoverFromShortcutReplayErrorsEventHandler ShouldRecoverFromShortcutReplayErrors;
        event ViewFrameworkClipboardUpdatedEventHandler ClipboardUpdated;
        event ViewFrameworkViewFocusedEventHandler ViewFocused;

        void Focus();
        void SetCursorBusy(Boolean busy);
        void SetGrayedOut(Boolean grayedOut);
        void EnableWindowLostFocusNotifications(Boolean enable);

        /// <summary>
        /// RequestScreenshot, TryGetScreenshot and CancelScreenshotRequest form one request flow;
        /// the result is returned as a string.
        /// </summary>
        void RequestScreenshot(ImageFileType imageFileType);
        string TryGetScreenshot();
        void CancelScreenshotRequest();

        void Dispose();
        /// <summary>
        /// Takes the failing image path and the JavaScript stack as strings.
        /// </summary>
        void ReportImageLoadError(string imagePath, string jsStack);
    }
}
