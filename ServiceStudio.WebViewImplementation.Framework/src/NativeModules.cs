/*
 * Binds .NET objects to JavaScript view modules. Each container class names its generated script,
 * its native object and module names, and an Events list with one camelCase name for each .NET
 * event it declares. Calls from .NET to script go through ExecutionEngine: ExecuteMethod when no
 * result is needed, EvaluateMethod<T> when the script's reply is converted to T. The nested
 * Properties object returned by CreateNativeObject implements IProperties by raising the owner's
 * event of the same name. For calls that need a reply, it returns a fixed fallback when no handler
 * is attached. The structs are data shapes passed through these calls.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;

using ReactViewControl;

using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation.Framework {
    /// <summary>
    /// Notifications module. .NET asks it to refresh with RefreshNotifications, and it reports
    /// dismissals, action clicks and requests for the current notification list through events.
    /// </summary>
    public class NotificationsProvider : ViewModuleContainer, INotificationsProvider {
    

        #region Events
        public event NotificationsProviderDismissEventHandler Dismiss;
        public event NotificationsProviderActionClickedEventHandler ActionClicked;
        /// <summary>
        /// The only event here whose handler result goes back to the caller, as the notification
        /// array.
        /// </summary>
        public event NotificationsProviderGetNotificationsEventHandler GetNotifications;
        #endregion
        

        #region Methods
        public void RefreshNotifications() {
            // ExecuteMethod returns nothing, so any value the script's refreshNotifications
            // produces is not seen on this side.
            ExecutionEngine.ExecuteMethod(this, "refreshNotifications");
        }
        #endregion
        

        /// <summary>
        /// Location of the generated script that backs this module.
        /// </summary>
        protected override string MainJsSource { get => "/ServiceStudio.WebViewImplementation.Framework/Generated/NotificationsProvider.js"; }
        
        protected override string NativeObjectName { get => "NotificationsProvider"; }
        
        protected override string ModuleName { get => "NotificationsProvider"; }


        /// <summary>
        /// Each call creates a new Properties wrapper pointing back to this instance, so every
        /// wrapper reaches the same event subscribers.
        /// </summary>
        protected override object CreateNativeObject() {
            return new Properties(this);
        }

        /// <summary>
        /// Expression-bodied, so each read builds a fresh array. The entries are the camelCase
        /// forms of the events above, in declaration order.
        /// </summary>
        protected override string[] Events => new string[] { "dismiss", "actionClicked", "getNotifications" };


        
        /// <summary>
        /// Calls the script side can make into .NET for this module; Properties implements them.
        /// </summary>
        internal interface IProperties {
            void Dismiss(string id);
            void ActionClicked(string actionId);
            ViewNotification[] GetNotifications();
        }

        /// <summary>
        /// Forwards each call to the owner's event. A nested class may raise its outer class's
        /// field-like events, which code outside the class cannot do.
        /// </summary>
        private class Properties : IProperties {
            protected NotificationsProvider Owner { get; }
            public Properties(NotificationsProvider owner) {
                Owner = owner;
            }
            
            public void Dismiss(string id) {
                // The ?. operator reads the delegate once, so a handler removed mid-call cannot
                // cause a NullReferenceException. With no subscriber the call does nothing.
                Owner.Dismiss?.Invoke(id);
            }

            public void ActionClicked(string actionId) {
                Owner.ActionClicked?.Invoke(actionId);
            }

            public ViewNotification[] GetNotifications() {
                // Null when no handler is attached. With several handlers, the multicast delegate
                // returns the last handler's array.
                return Owner.GetNotifications?.Invoke() ?? null;
            }
        }
    }

    /// <summary>
    /// Theme module. It asks .NET for the theme and the style sheet path, and RefreshTheme tells
    /// the script to ask again.
    /// </summary>
    public class ThemeProvider : ViewModuleContainer, IThemeProvider {
    

        #region Events
        public event ThemeProviderGetThemeEventHandler GetTheme;
        public event ThemeProviderGetStyleSheetPathEventHandler GetStyleSheetPath;
        #endregion
        

        #region Methods
        public void RefreshTheme() {
            ExecutionEngine.ExecuteMethod(this, "refreshTheme");
        }
        #endregion
        
        protected override string MainJsSource { get => "/ServiceStudio.WebViewImplementation.Framework/Generated/ThemeProvider.js"; }
        
        protected override string NativeObjectName { get => "ThemeProvider"; }
        
        protected override string ModuleName { get => "ThemeProvider"; }


        protected override object CreateNativeObject() {
            return new Properties(this);
        }

        /// <summary>
        /// Same order as the event declarations above.
        /// </summary>
        protected override string[] Events => new string[] { "getTheme", "getStyleSheetPath" };

        /// <summary>
        /// Collapses the native theme into the two-valued Theme: Dark maps to Dark, and every other
        /// AppliedTheme value maps to Light.
        /// </summary>
        public static Theme GetActualTheme() {
            if (NativeThemeProvider.Theme != AppliedTheme.Dark) {
                return Theme.Light;
            }
            return Theme.Dark;
        }


        
        internal interface IProperties {
            Theme GetTheme();
            string GetStyleSheetPath();
        }

        private class Properties : IProperties {
            protected ThemeProvider Owner { get; }
            public Properties(ThemeProvider owner) {
                Owner = owner;
            }
            
            public Theme GetTheme() {
                // Light is the fallback when no handler is attached, the same answer
                // GetActualTheme gives for any non-Dark theme.
                return Owner.GetTheme?.Invoke() ?? Theme.Light;
            }

            public string GetStyleSheetPath() {
                // Null when no handler is attached; with several handlers, the last one's path
                // wins.
                return Owner.GetStyleSheetPath?.Invoke() ?? null;
            }
        }
    }

    public struct Position {
        public double x { get; set; }
        public double y { get; set; }
    }


    /// <summary>
    /// One piece of tooltip content: its block type, its text value and an attribute.
    /// </summary>
    public struct TooltipBlock {
        public TooltipBlockType type { get; set; }
        public string value { get; set; }
        public TooltipAttribute attribute { get; set; }
    }


    /// <summary>
    /// Tooltip payload: a key, the ordered content blocks, and a flag for showing it only when the
    /// text is truncated.
    /// </summary>
    public struct TooltipData {
        public string key { get; set; }
        public TooltipBlock[] blocks { get; set; }
        public bool showOnlyWhenTruncated { get; set; }
    }

    /// <summary>
    /// Tooltip module that reports when a tooltip appears, with its data and position, and when it
    /// hides.
    /// </summary>
    public class TooltipMediator : ViewModuleContainer, ITooltipMediator {
    

        #region Events
        public event TooltipMediatorTooltipShownEventHandler TooltipShown;
        public event TooltipMediatorTooltipHiddenEventHandler TooltipHidden;
        #endregion
        

        #region Methods
        public void Dispose() {
            // Only tells the script module to dispose; this method releases nothing on the .NET
            // side.
            ExecutionEngine.ExecuteMethod(this, "dispose");
        }
        #endregion
        
        protected override string MainJsSource { get => "/ServiceStudio.WebViewImplementation.Framework/Generated/TooltipMediator.js"; }
        
        protected override string NativeObjectName { get => "TooltipMediator"; }
        
        protected override string ModuleName { get => "TooltipMediator"; }


        protected override object CreateNativeObject() {
            return new Properties(this);
        }

        protected override string[] Events => new string[] { "tooltipShown", "tooltipHidden" };


        
        internal interface IProperties {
            /// <summary>
            /// The parameter named tooltipText carries the whole TooltipData, not only text. The
            /// position comes as separate x and y values rather than inside the struct.
            /// </summary>
            void TooltipShown(TooltipData tooltipText, double x, double y);
            void TooltipHidden();
        }

        private class Properties : IProperties {
            protected TooltipMediator Owner { get; }
            public Properties(TooltipMediator owner) {
                Owner = owner;
            }
            
            public void TooltipShown(TooltipData tooltipText, double x, double y) {
                Owner.TooltipShown?.Invoke(tooltipText, x, y);
            }

            public void TooltipHidden() {
                Owner.TooltipHidden?.Invoke();
            }
        }
    }

    /// <summary>
    /// Bounds of an element plus its pointer orientation, the shape that
    /// getElementBoundsAndPointerOrientation's reply is converted to.
    /// </summary>
    public struct UIElementBounds {
        public double x { get; set; }
        public double y { get; set; }
        public double width { get; set; }
        public double height { get; set; }
        public UIElementPointerOrientation orientation { get; set; }
    }
    

    /// <summary>
    /// Module that .NET queries about UI elements by id, for bounds, value and focus. The script
    /// raises TriggerStateChange toward .NET.
    /// </summary>
    public class UIElementInfoProvider : ViewModuleContainer, IUIElementInfoProvider {
    

        #region Events
        public event UIElementInfoProviderTriggerStateChangeEventHandler TriggerStateChange;
        #endregion
        

        #region Methods
        public UIElementBounds GetElementBoundsAndPointerOrientation(string id) {
            // Returns the script's reply converted to UIElementBounds; the id is passed through
            // unchanged.
            return ExecutionEngine.EvaluateMethod<UIElementBounds>(this, "getElementBoundsAndPointerOrientation", id);
        }
        public string GetElementValue(string id) {
            // Reads the element's value as a string from the script; SetElementValue below writes
            // one.
            return ExecutionEngine.EvaluateMethod<string>(this, "getElementValue", id);
        }
        public void SetElementValue(string id, string value) {
            ExecutionEngine.ExecuteMethod(this, "setElementValue", id, value);
        }
        public void FocusElement(string id) {
            ExecutionEngine.ExecuteMethod(this, "focusElement", id);
        }
        #endregion
        
        protected override string MainJsSource { get => "/ServiceStudio.WebViewImplementation.Framework/Generated/UIElementInfoProvider.js"; }
        
        /// <summary>
        /// Unlike the other modules in this file, the native object name here differs from
        /// ModuleName.
        /// </summary>
        protected override string NativeObjectName { get => "UIElementInfo"; }
        
        protected override string ModuleName { get => "UIElementInfoProvider"; }


        protected override object CreateNativeObject() {
            return new Properties(this);
        }

        protected override string[] Events => new string[] { "triggerStateChange" };


        
        internal interface IProperties {
            void TriggerStateChange();
        }

        private class Properties : IProperties {
            protected UIElementInfoProvider Owner { get; }
            public Properties(UIElementInfoProvider owner) {
                Owner = owner;
            }
            
            public void TriggerStateChange() {
                Owner.TriggerStateChange?.Invoke();
            }
        }
    }

    /// <summary>
    /// Text selection range as start and end row and column, held as doubles.
    /// </summary>
    public struct TextSelection {
        public double startRow { get; set; }
        public double startCol { get; set; }
        public double endRow { get; set; }
        public double endCol { get; set; }
    }
    

    /// <summary>
    /// View state returned through GetState: scroll offsets, zoom, selected object ids, text
    /// selection, the object in edition and the read-only flag.
    /// </summary>
    public struct State {
        public double horizontalScroll { get; set; }
        public double verticalScroll { get; set; }
        public double zoom { get; set; }
        public string[] selectedObjects { get; set; }
        public TextSelection textSelection { get; set; }
        public string objectInEdition { get; set; }
        public bool isReadOnly { get; set; }
    }


    /// <summary>
    /// Area, label and type describing the element a context menu was opened on.
    /// </summary>
    public struct TelemetryInfo {
        public string area { get; set; }
        public string label { get; set; }
        public string type { get; set; }
    }
    

    /// <summary>
    /// Main bridge between a view's script and .NET. Telemetry, user events, shortcut keys, mouse
    /// buttons, errors, focus, scroll, selection, zoom, clipboard and load notifications arrive as
    /// events. .NET in turn drives focus, the busy cursor, the grayed-out state, screenshots,
    /// image-error reports and disposal.
    /// </summary>
    public class ViewFramework : ViewModuleContainer, IViewFramework {
    

        #region Events
        public event ViewFrameworkSendTelemetryEventHandler SendTelemetry;
        public event ViewFrameworkSendKeyPressTelemetryEventHandler SendKeyPressTelemetry;
        public event ViewFrameworkSendUserEventEventHandler SendUserEvent;
        public event ViewFrameworkSendKeyPressUserEventEventHandler SendKeyPressUserEvent;
        public event ViewFrameworkHandleShortcutKeyPressEventHandler HandleShortcutKeyPress;
        public event ViewFrameworkHandleSpecialMouseButtonClickEventHandler HandleSpecialMouseButtonClick;
        public event ViewFrameworkHandleErrorEventEventHandler HandleErrorEvent;
        public event ViewFrameworkHandleContextMenuOpenEventHandler HandleContextMenuOpen;
        public event ViewFrameworkGotFocusEventHandler GotFocus;
        public event ViewFrameworkLostFocusEventHandler LostFocus;
        public event ViewFrameworkWindowLostFocusEventHandler WindowLostFocus;
        public event ViewFrameworkScrollPositionChangedEventHandler ScrollPositionChanged;
        public event ViewFrameworkTextSelectionChangedEventHandler TextSelectionChanged;
        public event ViewFrameworkTextSelectionStartedEventHandler TextSelectionStarted;
        public event ViewFrameworkTextSelectionEndedEventHandler TextSelectionEnded;
        public event ViewFrameworkSelectionChangedEventHandler SelectionChanged;
        public event ViewFrameworkObjectInEditionChangedEventHandler ObjectInEditionChanged;
        public event ViewFrameworkZoomInEventHandler ZoomIn;
        public event ViewFrameworkZoomOutEventHandler ZoomOut;
        public event ViewFrameworkGetStateEventHandler GetState;
        public event ViewFrameworkIsTelemetryEnabledEventHandler IsTelemetryEnabled;
        public event ViewFrameworkLoadedEventHandler Loaded;
        public event ViewFrameworkShouldDisableEditionBehaviorsEventHandler ShouldDisableEditionBehaviors;
        public event ViewFrameworkShouldRecoverFromShortcutReplayErrorsEventHandler ShouldRecoverFromShortcutReplayErrors;
        public event ViewFrameworkClipboardUpdatedEventHandler ClipboardUpdated;
        public event ViewFrameworkViewFocusedEventHandler ViewFocused;
        #endregion
        

        #region Methods
        public void Focus() {
            ExecutionEngine.ExecuteMethod(this, "focus");
        }
        public void SetCursorBusy(bool busy) {
            // The flag is passed as-is to the script's setCursorBusy.
            ExecutionEngine.ExecuteMethod(this, "setCursorBusy", busy);
        }
        public void SetGrayedOut(bool grayedOut) {
            ExecutionEngine.ExecuteMethod(this, "setGrayedOut", grayedOut);
        }
        public void EnableWindowLostFocusNotifications(bool enable) {
            // Passes the flag to the script's enableWindowLostFocusNotifications.
            ExecutionEngine.ExecuteMethod(this, "enableWindowLostFocusNotifications", enable);
        }
        /// <summary>
        /// Screenshot handling is split into three script calls. RequestScreenshot starts it with
        /// the file type, TryGetScreenshot returns the script's current string result, and
        /// CancelScreenshotRequest calls the script's cancel.
        /// </summary>
        public void RequestScreenshot(ImageFileType imageFileType) {
            ExecutionEngine.ExecuteMethod(this, "requestScreenshot", imageFileType);
        }
        public string TryGetScreenshot() {
            // EvaluateMethod waits for the script's reply as a string, unlike the fire-and-forget
            // calls around it.
            return ExecutionEngine.EvaluateMethod<string>(this, "tryGetScreenshot");
        }
        public void CancelScreenshotRequest() {
            ExecutionEngine.ExecuteMethod(this, "cancelScreenshotRequest");
        }
        public void Dispose() {
            // Only disposes the script side; no .NET state is released here.
            ExecutionEngine.ExecuteMethod(this, "dispose");
        }
        public void ReportImageLoadError(string imagePath, string jsStack) {
            // Forwards the image path and the JS stack to the script's reportImageLoadError.
            ExecutionEngine.ExecuteMethod(this, "reportImageLoadError", imagePath, jsStack);
        }
        #endregion
        
        protected override string MainJsSource { get => "/ServiceStudio.WebViewImplementation.Framework/Generated/ViewFramework.js"; }
        
        protected override string NativeObjectName { get => "ViewFramework"; }
        
        protected override string ModuleName { get => "ViewFramework"; }


        protected override object CreateNativeObject() {
            return new Properties(this);
        }

        /// <summary>
        /// One camelCase name per event, in the same order as the event declarations. Adding an
        /// event means adding its name here and a matching member to IProperties and Properties.
        /// </summary>
        protected override string[] Events => new string[] { "sendTelemetry", "sendKeyPressTelemetry", "sendUserEvent", "sendKeyPressUserEvent", "handleShortcutKeyPress", "handleSpecialMouseButtonClick", "handleErrorEvent", "handleContextMenuOpen", "gotFocus", "lostFocus", "windowLostFocus", "scrollPositionChanged", "textSelectionChanged", "textSelectionStarted", "textSelectionEnded", "selectionChanged", "objectInEditionChanged", "zoomIn", "zoomOut", "getState", "isTelemetryEnabled", "loaded", "shouldDisableEditionBehaviors", "shouldRecoverFromShortcutReplayErrors", "clipboardUpdated", "viewFocused" };


        
        /// <summary>
        /// Key codes, coordinates, scroll values and text positions are typed double throughout
        /// this contract.
        /// </summary>
        internal interface IProperties {
            void SendTelemetry(TelemetryUserInteractionType type, string interfaceArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
            void SendKeyPressTelemetry(string interfaceArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
            void SendUserEvent(UserInteractionType interactionType, string interactionArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
            void SendKeyPressUserEvent(string interactionArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
            bool HandleShortcutKeyPress(double key, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
            bool HandleSpecialMouseButtonClick(MouseButton button);
            void HandleErrorEvent(string message, string stack, JsErrorType errorType);
            void HandleContextMenuOpen(double x, double y, TelemetryInfo targetTelemetery);
            void GotFocus();
            void LostFocus();
            void WindowLostFocus();
            void ScrollPositionChanged(double scrollX, double scrollY, bool hasHorizontalScroll, bool hasVerticalScroll);
            /// <summary>
            /// The arguments come rows first, then columns (startRow, endRow, startColumn,
            /// endColumn). The TextSelection struct instead pairs the start row with the start
            /// column.
            /// </summary>
            void TextSelectionChanged(double startRow, double endRow, double startColumn, double endColumn);
            void TextSelectionStarted();
            void TextSelectionEnded();
            void SelectionChanged(string[] ids);
            void ObjectInEditionChanged(string id);
            void ZoomIn();
            void ZoomOut();
            State GetState();
            bool IsTelemetryEnabled();
            void Loaded(string interactionArea);
            bool ShouldDisableEditionBehaviors();
            bool ShouldRecoverFromShortcutReplayErrors();
            void ClipboardUpdated();
            void ViewFocused();
        }

        /// <summary>
        /// Each method raises the owner event of the same name, passing its arguments in the same
        /// order.
        /// </summary>
        private class Properties : IProperties {
            protected ViewFramework Owner { get; }
            public Properties(ViewFramework owner) {
                Owner = owner;
            }
            
            public void SendTelemetry(TelemetryUserInteractionType type, string interfaceArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown) {
                Owner.SendTelemetry?.Invoke(type, interfaceArea, targetType, label, context, ctrlDown, altDown, shiftDown, metaDown);
            }

            public void SendKeyPressTelemetry(string interfaceArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown) {
                Owner.SendKeyPressTelemetry?.Invoke(interfaceArea, targetType, label, keyCode, ctrlDown, altDown, shiftDown, metaDown);
            }

            public void SendUserEvent(UserInteractionType interactionType, string interactionArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown) {
                Owner.SendUserEvent?.Invoke(interactionType, interactionArea, targetType, label, context, ctrlDown, altDown, shiftDown, metaDown);
            }

            public void SendKeyPressUserEvent(string interactionArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown) {
                Owner.SendKeyPressUserEvent?.Invoke(interactionArea, targetType, label, keyCode, ctrlDown, altDown, shiftDown, metaDown);
            }

            public bool HandleShortcutKeyPress(double key, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown) {
                // False when no handler is attached. With several handlers, only the last one's
                // answer is returned.
                return Owner.HandleShortcutKeyPress?.Invoke(key, ctrlDown, altDown, shiftDown, metaDown) ?? false;
            }

            public bool HandleSpecialMouseButtonClick(MouseButton button) {
                // False when no handler is attached.
                return Owner.HandleSpecialMouseButtonClick?.Invoke(button) ?? false;
            }

            public void HandleErrorEvent(string message, string stack, JsErrorType errorType) {
                Owner.HandleErrorEvent?.Invoke(message, stack, errorType);
            }

            public void HandleContextMenuOpen(double x, double y, TelemetryInfo targetTelemetery) {
                Owner.HandleContextMenuOpen?.Invoke(x, y, targetTelemetery);
            }

            public void GotFocus() {
                Owner.GotFocus?.Invoke();
            }

            public void LostFocus() {
                Owner.LostFocus?.Invoke();
            }

            public void WindowLostFocus() {
                Owner.WindowLostFocus?.Invoke();
            }

            public void ScrollPositionChanged(double scrollX, double scrollY, bool hasHorizontalScroll, bool hasVerticalScroll) {
                Owner.ScrollPositionChanged?.Invoke(scrollX, scrollY, hasHorizontalScroll, hasVerticalScroll);
            }

            public void TextSelectionChanged(double startRow, double endRow, double startColumn, double endColumn) {
                Owner.TextSelectionChanged?.Invoke(startRow, endRow, startColumn, endColumn);
            }

            public void TextSelectionStarted() {
                Owner.TextSelectionStarted?.Invoke();
            }

            public void TextSelectionEnded() {
                Owner.TextSelectionEnded?.Invoke();
            }

            public void SelectionChanged(string[] ids) {
                Owner.SelectionChanged?.Invoke(ids);
            }

            public void ObjectInEditionChanged(string id) {
                Owner.ObjectInEditionChanged?.Invoke(id);
            }

            public void ZoomIn() {
                Owner.ZoomIn?.Invoke();
            }

            public void ZoomOut() {
                Owner.ZoomOut?.Invoke();
            }

            public State GetState() {
                // With no handler this returns default State: zero scroll and zoom, null selection
                // array and strings, a zeroed text selection, and isReadOnly false.
                return Owner.GetState?.Invoke() ?? default;
            }

            public bool IsTelemetryEnabled() {
                // False when no handler is attached.
                return Owner.IsTelemetryEnabled?.Invoke() ?? false;
            }

            public void Loaded(string interactionArea) {
                Owner.Loaded?.Invoke(interactionArea);
            }

            public bool ShouldDisableEditionBehaviors() {
                // False when no handler is attached, and likewise for
                // ShouldRecoverFromShortcutReplayErrors below.
                return Owner.ShouldDisableEditionBehaviors?.Invoke() ?? false;
            }

            public bool ShouldRecoverFromShortcutReplayErrors() {
                return Owner.ShouldRecoverFromShortcutReplayErrors?.Invoke() ?? false;
            }

            public void ClipboardUpdated() {
                Owner.ClipboardUpdated?.Invoke();
            }

            public void ViewFocused() {
                Owner.ViewFocused?.Invoke();
            }
        }
    }
}
