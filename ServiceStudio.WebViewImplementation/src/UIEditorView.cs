/*
 * Wraps one UIEditorViewModule, created in the constructor and handed to the ExtendedReactView
 * base, and routes every event, property and method through MainModule. Event subscriptions are
 * kept by the module, and the page raises them through its native object. Property values sit in
 * the module's auto-properties and are sent to the page as property values. Commands are posted to
 * the page by name, and query methods wait for the page to return a value. View wraps this control
 * in its own adapter.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;
using RelativePosition = ServiceStudio.View.RelativePosition;
using ImageFileType = ServiceStudio.View.ImageFileType;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Top-level control hosting the screen editor module; every member forwards to MainModule.
    /// </summary>
    public class UIEditorView : ExtendedReactView, IUIEditorViewModule
    {
        /// <summary>
        /// Null until View is first read, and never cleared after that.
        /// </summary>
        private IUIEditorView view;
        /// <summary>
        /// This adapter wraps the control and not the module, so it is a different instance from
        /// the adapter the module's own View property caches.
        /// </summary>
        public IUIEditorView View
        {
            // The adapter is created on first access and reused afterwards.
            get { return view ?? (view = new UIEditorViewAdapter(this)); }
        }

        /// <summary>
        /// Each control builds its own module, so its event handlers and property values belong to
        /// that control alone and are not shared with other editors.
        /// </summary>
        public UIEditorView()
            : base(new UIEditorViewModule())
        {
        }

        /// <summary>
        /// Hides the base MainModule with the concrete type; the cast holds because the constructor
        /// always passes a UIEditorViewModule.
        /// </summary>
        protected new UIEditorViewModule MainModule
        {
            get { return (UIEditorViewModule) base.MainModule; }
        }

        /// <summary>
        /// Event accessors attach handlers to the module, so handlers live as long as the module
        /// keeps them.
        /// </summary>
        public event UIEditorViewCaretPositionChangedEventHandler CaretPositionChanged
        {
            // Removing a handler that was never added leaves the module's handler list unchanged,
            // as with any C# event.
            add { MainModule.CaretPositionChanged += value; }
            remove { MainModule.CaretPositionChanged -= value; }
        }

        public event UIEditorViewGenerateFinishedEventHandler GenerateFinished
        {
            add { MainModule.GenerateFinished += value; }
            remove { MainModule.GenerateFinished -= value; }
        }

        /// <summary>
        /// Handlers answer a request from the page, which receives the handler's return value. With
        /// no handler it receives the type's default value. GetBaseUrl, GetDeviceFrameInfo,
        /// GetGridInfo and GetGridLayout work the same way.
        /// </summary>
        public event UIEditorViewGetContentDefinitionEventHandler GetContentDefinition
        {
            add { MainModule.GetContentDefinition += value; }
            remove { MainModule.GetContentDefinition -= value; }
        }

        public event UIEditorViewGetBaseUrlEventHandler GetBaseUrl
        {
            add { MainModule.GetBaseUrl += value; }
            remove { MainModule.GetBaseUrl -= value; }
        }

        public event UIEditorViewGetDeviceFrameInfoEventHandler GetDeviceFrameInfo
        {
            add { MainModule.GetDeviceFrameInfo += value; }
            remove { MainModule.GetDeviceFrameInfo -= value; }
        }

        public event UIEditorViewGetGridInfoEventHandler GetGridInfo
        {
            add { MainModule.GetGridInfo += value; }
            remove { MainModule.GetGridInfo -= value; }
        }

        public event UIEditorViewGetGridLayoutEventHandler GetGridLayout
        {
            add { MainModule.GetGridLayout += value; }
            remove { MainModule.GetGridLayout -= value; }
        }

        /// <summary>
        /// This notification also returns a string array to the page. If several handlers are
        /// attached, only the last one's array is returned.
        /// </summary>
        public event UIEditorViewWidgetsDeletedEventHandler WidgetsDeleted
        {
            add { MainModule.WidgetsDeleted += value; }
            remove { MainModule.WidgetsDeleted -= value; }
        }

        /// <summary>
        /// Width and gridWidth arrive from the page as doubles, and nothing here rounds or checks
        /// them.
        /// </summary>
        public event UIEditorViewWidgetResizedEventHandler WidgetResized
        {
            add { MainModule.WidgetResized += value; }
            remove { MainModule.WidgetResized -= value; }
        }

        public event UIEditorViewWidgetDisplayToggleChangedEventHandler WidgetDisplayToggleChanged
        {
            add { MainModule.WidgetDisplayToggleChanged += value; }
            remove { MainModule.WidgetDisplayToggleChanged -= value; }
        }

        /// <summary>
        /// Request-style event; its handler's answer decides whether a drop is allowed.
        /// </summary>
        public event UIEditorViewCanDropEventHandler CanDrop
        {
            add { MainModule.CanDrop += value; }
            remove { MainModule.CanDrop -= value; }
        }

        /// <summary>
        /// The handler's WidgetChangedEventResult goes back to the page, and with no handler the
        /// page gets that type's default value. WidgetTextChanged returns its result the same way.
        /// </summary>
        public event UIEditorViewTextTypingStartedEventHandler TextTypingStarted
        {
            add { MainModule.TextTypingStarted += value; }
            remove { MainModule.TextTypingStarted -= value; }
        }

        public event UIEditorViewTextTypingStoppedEventHandler TextTypingStopped
        {
            add { MainModule.TextTypingStopped += value; }
            remove { MainModule.TextTypingStopped -= value; }
        }

        public event UIEditorViewTextEditionStartedEventHandler TextEditionStarted
        {
            add { MainModule.TextEditionStarted += value; }
            remove { MainModule.TextEditionStarted -= value; }
        }

        public event UIEditorViewTextEditionEndedEventHandler TextEditionEnded
        {
            add { MainModule.TextEditionEnded += value; }
            remove { MainModule.TextEditionEnded -= value; }
        }

        public event UIEditorViewWidgetTextChangedEventHandler WidgetTextChanged
        {
            add { MainModule.WidgetTextChanged += value; }
            remove { MainModule.WidgetTextChanged -= value; }
        }

        public event UIEditorViewWidgetDoubleClickedEventHandler WidgetDoubleClicked
        {
            add { MainModule.WidgetDoubleClicked += value; }
            remove { MainModule.WidgetDoubleClicked -= value; }
        }

        public event UIEditorViewWidgetActionClickedEventHandler WidgetActionClicked
        {
            add { MainModule.WidgetActionClicked += value; }
            remove { MainModule.WidgetActionClicked -= value; }
        }

        /// <summary>
        /// Setters only store the value in the module's auto-property and send nothing to the page
        /// when assigned. The page sees the new value only when the module's property values are
        /// read again.
        /// </summary>
        public bool IsScreenTemplate
        {
            get { return MainModule.IsScreenTemplate; }
            set { MainModule.IsScreenTemplate = value; }
        }

        public bool IsReadOnly
        {
            get { return MainModule.IsReadOnly; }
            set { MainModule.IsReadOnly = value; }
        }

        /// <summary>
        /// Until set, this is null, and each bool property starts as false, because the module uses
        /// plain auto-properties.
        /// </summary>
        public string EmbeddedStylesheetUrl
        {
            get { return MainModule.EmbeddedStylesheetUrl; }
            set { MainModule.EmbeddedStylesheetUrl = value; }
        }

        public bool IsToolbarVisible
        {
            get { return MainModule.IsToolbarVisible; }
            set { MainModule.IsToolbarVisible = value; }
        }

        public bool UseOccludedElementsDetection
        {
            get { return MainModule.UseOccludedElementsDetection; }
            set { MainModule.UseOccludedElementsDetection = value; }
        }

        /// <summary>
        /// Returns no value. The only completion signal this class exposes is the GenerateFinished
        /// event, raised when the page calls back.
        /// </summary>
        public void Generate()
        {
            MainModule.Generate();
        }

        public void RefreshSelection()
        {
            MainModule.RefreshSelection();
        }

        public void EnsureSelectionIsVisible()
        {
            MainModule.EnsureSelectionIsVisible();
        }

        public void RefreshDeviceFrame()
        {
            MainModule.RefreshDeviceFrame();
        }

        public void RefreshGridInfo()
        {
            MainModule.RefreshGridInfo();
        }

        /// <summary>
        /// The widget id passes through as given. This class does not check that the widget exists.
        /// </summary>
        public void ShowGrid(string widgetId)
        {
            MainModule.ShowGrid(widgetId);
        }

        public void HideGrid()
        {
            MainModule.HideGrid();
        }

        public void RefreshGridLayout()
        {
            MainModule.RefreshGridLayout();
        }

        /// <summary>
        /// Selection offsets pass through as doubles, unchecked.
        /// </summary>
        public void SelectTextWidget(string widgetId, double selectionStart, double selectionEnd)
        {
            MainModule.SelectTextWidget(widgetId, selectionStart, selectionEnd);
        }

        /// <summary>
        /// Query methods return values from the module; their results depend on the script-side
        /// state at call time.
        /// </summary>
        public bool WidgetBehavesAsBlock(string widgetId)
        {
            return MainModule.WidgetBehavesAsBlock(widgetId);
        }

        public string GetWidgetCssPropertyValue(string widgetId, string cssPropertyName)
        {
            return MainModule.GetWidgetCssPropertyValue(widgetId, cssPropertyName);
        }

        /// <summary>
        /// includeInherited is passed to the page unchanged, so the page decides whether inherited
        /// values are included in the array.
        /// </summary>
        public CssProperty[] GetWidgetCssProperties(string widgetId, bool includeInherited)
        {
            return MainModule.GetWidgetCssProperties(widgetId, includeInherited);
        }

        public CssProperty[] GetWidgetCssPropertiesIfClassApplied(string widgetId, string className)
        {
            return MainModule.GetWidgetCssPropertiesIfClassApplied(widgetId, className);
        }

        /// <summary>
        /// Returns a single CssProperty, unlike the two array-returning queries above, and takes
        /// the same includeInherited flag.
        /// </summary>
        public CssProperty GetWidgetCssPropertyAndSource(string widgetId, string cssPropertyName, bool includeInherited)
        {
            return MainModule.GetWidgetCssPropertyAndSource(widgetId, cssPropertyName, includeInherited);
        }

        public string[] GetWidgetAlignmentTargets(string widgetId)
        {
            return MainModule.GetWidgetAlignmentTargets(widgetId);
        }

        public void SetWidgetHovered(string widgetId)
        {
            MainModule.SetWidgetHovered(widgetId);
        }

        /// <summary>
        /// Takes the same RelativePosition type that CaretPositionChanged reports, so a position
        /// received from that event can be passed straight back here.
        /// </summary>
        public void ShowCaretAt(string widgetId, RelativePosition relativePosition)
        {
            MainModule.ShowCaretAt(widgetId, relativePosition);
        }

        public void SyncSelectionState()
        {
            MainModule.SyncSelectionState();
        }

        /// <summary>
        /// The content image is requested here, fetched later with TryGetContentImage, and can be
        /// abandoned with CancelContentImageRequest.
        /// </summary>
        public void RequestContentImage(ImageFileType imageFileType)
        {
            MainModule.RequestContentImage(imageFileType);
        }

        /// <summary>
        /// The "Try" prefix implies the image may not be ready yet; callers should handle a missing
        /// result.
        /// </summary>
        public string TryGetContentImage()
        {
            return MainModule.TryGetContentImage();
        }

        /// <summary>
        /// This class keeps no request state of its own, so cancelling is forwarded even when no
        /// request is pending. The page decides what to do in that case.
        /// </summary>
        public void CancelContentImageRequest()
        {
            MainModule.CancelContentImageRequest();
        }

        /// <summary>
        /// Toolbar modules come from the main module and are not created here.
        /// </summary>
        public IToolbarViewModule Toolbar
        {
            // Each read goes through to the module, and this control stores no toolbar reference
            // of its own.
            get { return MainModule.Toolbar; }
        }

        public IToolbarViewModule WidgetToolbar
        {
            // It has the same interface type as Toolbar and differs only in the child key the
            // module uses, so callers must choose between the two by property and cannot tell them
            // apart by type.
            get { return MainModule.WidgetToolbar; }
        }
    }
}
