/*
 * Presents the UI editor's script module to the rest of the studio as an IUIEditorView. Every
 * event, property and command except ImageStreamRequested is forwarded one-to-one to the module
 * obtained by casting the base Component, so the adapter and the module share one set of
 * subscribers and property values. The only state the adapter owns is the ImageStreamRequested
 * handler list. Load hooks the host's external-resource requests to that list and sets the
 * embedded stylesheet before the base load runs, and InnerDispose removes the hook. The base
 * class's image-export calls are routed to the module's content-image request, poll and cancel
 * methods.
 */
namespace ServiceStudio.WebViewImplementation {
  using System;
  using System.IO;
  using ReactViewControl;
  using ServiceStudio.View;
  using ServiceStudio.WebViewImplementation.Framework;
  using WebViewControl;
  using RelativePosition = ServiceStudio.View.RelativePosition;
  using ImageFileType = ServiceStudio.View.ImageFileType;

  /// <summary>
  /// View returns this same instance, so a caller holding any of these interfaces reaches the same
  /// forwarding members and the same module.
  /// </summary>
  internal class UIEditorViewAdapter : ViewAdapter<IUIEditorViewModuleReact>, IUIEditorView, IUIEditorViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject, IScreenshotableView, IExportableToImageView {

    /// <summary>
    /// Backing delegate for the explicit ImageStreamRequested event. It lives on the adapter rather
    /// than the module and is read only by OnExternalResourceRequested, where null means there is
    /// no subscriber and so no stream.
    /// </summary>
    private ImageStreamRequestedHandler imageStreamRequested;

    /// <summary>
    /// Wraps an existing UIEditorView control. The second constructor wraps a bare module instead,
    /// with a view name that defaults to null.
    /// </summary>
    public UIEditorViewAdapter(UIEditorView view) : base(view) { }

    public UIEditorViewAdapter(IUIEditorViewModuleReact module, string viewName = default) : base(module, viewName) { }

    public IUIEditorView View => this;

    /// <summary>
    /// Reinterprets the base Component as the module contract. If Component does not implement
    /// IUIEditorViewModule, the cast throws InvalidCastException, and every forwarding member below
    /// depends on it.
    /// </summary>
    private IUIEditorViewModule Module => (IUIEditorViewModule)this.Component;

    /// <summary>
    /// Subscriptions are stored on the module, not here, so a handler added through this adapter
    /// runs when the module raises the event. Removal must reach the same module to take effect.
    /// </summary>
    public event UIEditorViewCaretPositionChangedEventHandler CaretPositionChanged {
      add { this.Module.CaretPositionChanged += value; }
      remove { this.Module.CaretPositionChanged -= value; }
    }

    public event UIEditorViewGenerateFinishedEventHandler GenerateFinished {
      add { this.Module.GenerateFinished += value; }
      remove { this.Module.GenerateFinished -= value; }
    }

    public event UIEditorViewGetContentDefinitionEventHandler GetContentDefinition {
      add { this.Module.GetContentDefinition += value; }
      remove { this.Module.GetContentDefinition -= value; }
    }

    public event UIEditorViewGetBaseUrlEventHandler GetBaseUrl {
      add { this.Module.GetBaseUrl += value; }
      remove { this.Module.GetBaseUrl -= value; }
    }

    public event UIEditorViewGetDeviceFrameInfoEventHandler GetDeviceFrameInfo {
      add { this.Module.GetDeviceFrameInfo += value; }
      remove { this.Module.GetDeviceFrameInfo -= value; }
    }

    public event UIEditorViewGetGridInfoEventHandler GetGridInfo {
      add { this.Module.GetGridInfo += value; }
      remove { this.Module.GetGridInfo -= value; }
    }

    public event UIEditorViewGetGridLayoutEventHandler GetGridLayout {
      add { this.Module.GetGridLayout += value; }
      remove { this.Module.GetGridLayout -= value; }
    }

    public event UIEditorViewWidgetsDeletedEventHandler WidgetsDeleted {
      add { this.Module.WidgetsDeleted += value; }
      remove { this.Module.WidgetsDeleted -= value; }
    }

    public event UIEditorViewWidgetResizedEventHandler WidgetResized {
      add { this.Module.WidgetResized += value; }
      remove { this.Module.WidgetResized -= value; }
    }

    public event UIEditorViewWidgetDisplayToggleChangedEventHandler WidgetDisplayToggleChanged {
      add { this.Module.WidgetDisplayToggleChanged += value; }
      remove { this.Module.WidgetDisplayToggleChanged -= value; }
    }

    public event UIEditorViewCanDropEventHandler CanDrop {
      add { this.Module.CanDrop += value; }
      remove { this.Module.CanDrop -= value; }
    }

    public event UIEditorViewTextTypingStartedEventHandler TextTypingStarted {
      add { this.Module.TextTypingStarted += value; }
      remove { this.Module.TextTypingStarted -= value; }
    }

    public event UIEditorViewTextTypingStoppedEventHandler TextTypingStopped {
      add { this.Module.TextTypingStopped += value; }
      remove { this.Module.TextTypingStopped -= value; }
    }

    public event UIEditorViewTextEditionStartedEventHandler TextEditionStarted {
      add { this.Module.TextEditionStarted += value; }
      remove { this.Module.TextEditionStarted -= value; }
    }

    public event UIEditorViewTextEditionEndedEventHandler TextEditionEnded {
      add { this.Module.TextEditionEnded += value; }
      remove { this.Module.TextEditionEnded -= value; }
    }

    public event UIEditorViewWidgetTextChangedEventHandler WidgetTextChanged {
      add { this.Module.WidgetTextChanged += value; }
      remove { this.Module.WidgetTextChanged -= value; }
    }

    public event UIEditorViewWidgetDoubleClickedEventHandler WidgetDoubleClicked {
      add { this.Module.WidgetDoubleClicked += value; }
      remove { this.Module.WidgetDoubleClicked -= value; }
    }

    public event UIEditorViewWidgetActionClickedEventHandler WidgetActionClicked {
      add { this.Module.WidgetActionClicked += value; }
      remove { this.Module.WidgetActionClicked -= value; }
    }

    /// <summary>
    /// The adapter keeps no copy of these values: reads and writes go straight to the module's
    /// auto-properties, which the module lists in its PropertiesValues.
    /// </summary>
    public bool IsScreenTemplate {
      get => this.Module.IsScreenTemplate;
      set => this.Module.IsScreenTemplate = value;
    }

    public bool IsReadOnly {
      get => this.Module.IsReadOnly;
      set => this.Module.IsReadOnly = value;
    }

    public string EmbeddedStylesheetUrl {
      get => this.Module.EmbeddedStylesheetUrl;
      set => this.Module.EmbeddedStylesheetUrl = value;
    }

    public bool IsToolbarVisible {
      get => this.Module.IsToolbarVisible;
      set => this.Module.IsToolbarVisible = value;
    }

    public bool UseOccludedElementsDetection {
      get => this.Module.UseOccludedElementsDetection;
      set => this.Module.UseOccludedElementsDetection = value;
    }

    /// <summary>
    /// Commands are plain pass-throughs, and the module turns each into a script method call.
    /// Members that return a value, such as WidgetBehavesAsBlock, the CSS queries and the alignment
    /// targets, hand back the script's evaluated result.
    /// </summary>
    public void Generate() => this.Module.Generate();

    public void RefreshSelection() => this.Module.RefreshSelection();

    public void EnsureSelectionIsVisible() => this.Module.EnsureSelectionIsVisible();

    public void RefreshDeviceFrame() => this.Module.RefreshDeviceFrame();

    public void RefreshGridInfo() => this.Module.RefreshGridInfo();

    public void ShowGrid(string widgetId) => this.Module.ShowGrid(widgetId);

    public void HideGrid() => this.Module.HideGrid();

    public void RefreshGridLayout() => this.Module.RefreshGridLayout();

    public void SelectTextWidget(string widgetId, double selectionStart, double selectionEnd) => this.Module.SelectTextWidget(widgetId, selectionStart, selectionEnd);

    public bool WidgetBehavesAsBlock(string widgetId) => this.Module.WidgetBehavesAsBlock(widgetId);

    public string GetWidgetCssPropertyValue(string widgetId, string cssPropertyName) => this.Module.GetWidgetCssPropertyValue(widgetId, cssPropertyName);

    public CssProperty[] GetWidgetCssProperties(string widgetId, bool includeInherited) => this.Module.GetWidgetCssProperties(widgetId, includeInherited);

    public CssProperty[] GetWidgetCssPropertiesIfClassApplied(string widgetId, string className) => this.Module.GetWidgetCssPropertiesIfClassApplied(widgetId, className);

    public CssProperty GetWidgetCssPropertyAndSource(string widgetId, string cssPropertyName, bool includeInherited) => this.Module.GetWidgetCssPropertyAndSource(widgetId, cssPropertyName, includeInherited);

    public string[] GetWidgetAlignmentTargets(string widgetId) => this.Module.GetWidgetAlignmentTargets(widgetId);

    public void SetWidgetHovered(string widgetId) => this.Module.SetWidgetHovered(widgetId);

    public void ShowCaretAt(string widgetId, RelativePosition relativePosition) => this.Module.ShowCaretAt(widgetId, relativePosition);

    public void SyncSelectionState() => this.Module.SyncSelectionState();

    public void RequestContentImage(ImageFileType imageFileType) => this.Module.RequestContentImage(imageFileType);

    public string TryGetContentImage() => this.Module.TryGetContentImage();

    public void CancelContentImageRequest() => this.Module.CancelContentImageRequest();

    public IToolbarViewModule Toolbar => this.Module.Toolbar;

    public IToolbarViewModule WidgetToolbar => this.Module.WidgetToolbar;

    /// <summary>
    /// Implemented explicitly and kept local, unlike every other event here, because its handlers
    /// are invoked by this adapter when the host asks for a resource, not by the module.
    /// </summary>
    event ImageStreamRequestedHandler IUIEditorView.ImageStreamRequested {
      add {
        this.imageStreamRequested += value;
      }
      remove {
        this.imageStreamRequested -= value;
      }
    }
    
    /// <summary>
    /// Base image export is redirected to the content image. RequestImage starts a script-side
    /// request, TryGetImage returns whatever tryGetContentImage evaluates to, and
    /// CancelImageRequest calls cancelContentImageRequest. Going through View reaches the same
    /// module members.
    /// </summary>
    public override void RequestImage(ImageFileType imageType) {
      this.View.RequestContentImage(imageType);
    }
    
    public override string TryGetImage() {
      return this.View.TryGetContentImage();
    }
    
    public override void CancelImageRequest() {
      this.View.CancelContentImageRequest();
    }

    /// <summary>
    /// The host subscription comes first, and the stylesheet URL is set before base.Load, so both
    /// are in place when the base load runs. The URL is built from this assembly plus the UIEditor,
    /// Styles and BlockLayoutDesignStyles.css segments.
    /// </summary>
    protected override void Load() {
      this.Component.Host.ExternalResourceRequested += this.OnExternalResourceRequested;

      this.View.EmbeddedStylesheetUrl = new ResourceUrl(typeof(UIEditorViewAdapter).Assembly, "UIEditor", "Styles", "BlockLayoutDesignStyles.css").ToString();

      base.Load();
    }

    /// <summary>
    /// Answers a host request for an external resource. The request URL becomes a Uri, with
    /// relative strings accepted, the ImageStreamRequested subscribers are asked for a stream, and
    /// only a non-null stream is sent back. With several subscribers, the multicast call yields the
    /// last one's stream; with none, or a null result, this handler sends no response. A URL string
    /// the Uri constructor rejects throws here.
    /// </summary>
    private void OnExternalResourceRequested(ResourceHandler resourceHandler) {
      Uri url = new Uri(resourceHandler.Url, UriKind.RelativeOrAbsolute);
      Stream stream = this.imageStreamRequested?.Invoke(url);
      if (stream != null) {
        resourceHandler.RespondWith(stream);
      }
    }
    
    /// <summary>
    /// Detaches the handler added in Load so the host stops calling back into this adapter; this
    /// runs after the base disposal has finished.
    /// </summary>
    protected override void InnerDispose() {
      base.InnerDispose();
      this.Component.Host.ExternalResourceRequested -= this.OnExternalResourceRequested;
    }
    
    /// <summary>
    /// Exposes the base ViewName through IWebView explicitly.
    /// </summary>
    string IWebView.ViewName => this.ViewName;
  }
}
