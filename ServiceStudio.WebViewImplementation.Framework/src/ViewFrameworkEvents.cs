/*
 * Delegate types for IViewFramework's events. The telemetry and user-event delegates share one
 * shape: interaction kind, area, target type, label and context, then Ctrl, Alt, Shift and Meta
 * flags. The key-press variants replace kind and context with a double key code. Delegates
 * returning bool or State let the handler answer the raiser; all others return void and only
 * notify.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void ViewFrameworkSendTelemetryEventHandler(TelemetryUserInteractionType type, string interfaceArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);

    public delegate void ViewFrameworkSendKeyPressTelemetryEventHandler(string interfaceArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
    
    public delegate void ViewFrameworkSendUserEventEventHandler(UserInteractionType interactionType, string interactionArea, string targetType, string label, string context, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
    
    public delegate void ViewFrameworkSendKeyPressUserEventEventHandler(string interactionArea, string targetType, string label, double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);
    
    /// <summary>
    /// The key arrives as a double, like the key codes in the key-press delegates.
    /// </summary>
    public delegate bool ViewFrameworkHandleShortcutKeyPressEventHandler(double key, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown);

    public delegate bool ViewFrameworkHandleSpecialMouseButtonClickEventHandler(MouseButton button);

    public delegate void ViewFrameworkHandleErrorEventEventHandler(string message, string stack, JsErrorType errorType);

    /// <summary>
    /// Passes the menu position and telemetry data for the target element.
    /// </summary>
    public delegate void ViewFrameworkHandleContextMenuOpenEventHandler(double x, double y, TelemetryInfo targetTelemetery);

    public delegate void ViewFrameworkGotFocusEventHandler();
    public delegate void ViewFrameworkLostFocusEventHandler();
    public delegate void ViewFrameworkWindowLostFocusEventHandler();
    /// <summary>
    /// Scroll offsets together with whether each axis has a scrollbar.
    /// </summary>
    public delegate void ViewFrameworkScrollPositionChangedEventHandler(double scrollX, double scrollY, bool hasHorizontalScroll, bool hasVerticalScroll);
    /// <summary>
    /// The parameter order is start row, end row, start column, end column, not paired start and
    /// end positions.
    /// </summary>
    public delegate void ViewFrameworkTextSelectionChangedEventHandler(double startRow, double endRow, double startColumn, double endColumn);
    public delegate void ViewFrameworkTextSelectionStartedEventHandler();
    public delegate void ViewFrameworkTextSelectionEndedEventHandler();
    /// <summary>
    /// Passes the ids of all selected items as one array.
    /// </summary>
    public delegate void ViewFrameworkSelectionChangedEventHandler(string[] ids);
    public delegate void ViewFrameworkObjectInEditionChangedEventHandler(string id);
    public delegate void ViewFrameworkZoomInEventHandler();
    public delegate void ViewFrameworkZoomOutEventHandler();

    public delegate State ViewFrameworkGetStateEventHandler();

    public delegate bool ViewFrameworkIsTelemetryEnabledEventHandler();

    /// <summary>
    /// Passes the interaction area as a string, the same value the telemetry delegates take as an
    /// area.
    /// </summary>
    public delegate void ViewFrameworkLoadedEventHandler(string interactionArea);

    public delegate bool ViewFrameworkShouldDisableEditionBehaviorsEventHandler();

    public delegate bool ViewFrameworkShouldRecoverFromShortcutReplayErrorsEventHandler();

    public delegate void ViewFrameworkClipboardUpdatedEventHandler();

    public delegate void ViewFrameworkViewFocusedEventHandler();
}
