/*
 * Binds the UI editor's script module to .NET in both directions. Calls from .NET go through
 * ExecutionEngine: ExecuteMethod for commands and EvaluateMethod<T> where a result is needed, each
 * naming the script method in camel case. Calls from script arrive on the Properties object that
 * CreateNativeObject supplies, and each raises the matching event on this module; the Events list
 * names those entry points. The five settable properties are reported as name/value pairs by
 * PropertiesValues, and View caches a single UIEditorViewAdapter over this module.
 */
#pragma warning disable CS1591, CS0618, CS0114, CS0108
namespace ServiceStudio.WebViewImplementation {
  using System.Collections.Generic;
  using ServiceStudio.View;
  
  /// <summary>
  /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
  /// </summary>
  public interface IUIEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IUIEditorViewModule
  {
  }

  public class UIEditorViewModule : ReactViewControl.ViewModuleContainer, IUIEditorViewModuleReact, ServiceStudio.View.IUIEditorViewModule {
    
    /// <summary>
    /// The one adapter over this module, created on first request and reused after that.
    /// </summary>
    ServiceStudio.View.IUIEditorView view;
    
    public virtual ServiceStudio.View.IUIEditorView View {
      get {
        return this.GetViewAdapter(string.Empty);
      }
    }
    
    /// <summary>
    /// Creates the adapter on the first call and returns that same adapter on every later call,
    /// whatever name is passed. For example, GetViewAdapter("a") followed by GetViewAdapter("b")
    /// yields the adapter named "a" both times. View passes string.Empty, so if View is read first,
    /// the adapter's name is empty.
    /// </summary>
    internal ServiceStudio.View.IUIEditorView GetViewAdapter(string viewName) {
      return (this.view = (this.view ?? new UIEditorViewAdapter(this, viewName)));
    }

    /// <summary>
    /// These events are raised only by the Properties callbacks when the script calls in. For
    /// events whose handlers return a value, that value is the answer sent back to the script.
    /// </summary>
    public event ServiceStudio.View.UIEditorViewCaretPositionChangedEventHandler CaretPositionChanged;

    public event ServiceStudio.View.UIEditorViewGenerateFinishedEventHandler GenerateFinished;

    public event ServiceStudio.View.UIEditorViewGetContentDefinitionEventHandler GetContentDefinition;

    public event ServiceStudio.View.UIEditorViewGetBaseUrlEventHandler GetBaseUrl;

    public event ServiceStudio.View.UIEditorViewGetDeviceFrameInfoEventHandler GetDeviceFrameInfo;

    public event ServiceStudio.View.UIEditorViewGetGridInfoEventHandler GetGridInfo;

    public event ServiceStudio.View.UIEditorViewGetGridLayoutEventHandler GetGridLayout;

    public event ServiceStudio.View.UIEditorViewWidgetsDeletedEventHandler WidgetsDeleted;

    public event ServiceStudio.View.UIEditorViewWidgetResizedEventHandler WidgetResized;

    public event ServiceStudio.View.UIEditorViewWidgetDisplayToggleChangedEventHandler WidgetDisplayToggleChanged;

    public event ServiceStudio.View.UIEditorViewCanDropEventHandler CanDrop;

    public event ServiceStudio.View.UIEditorViewTextTypingStartedEventHandler TextTypingStarted;

    public event ServiceStudio.View.UIEditorViewTextTypingStoppedEventHandler TextTypingStopped;

    public event ServiceStudio.View.UIEditorViewTextEditionStartedEventHandler TextEditionStarted;

    public event ServiceStudio.View.UIEditorViewTextEditionEndedEventHandler TextEditionEnded;

    public event ServiceStudio.View.UIEditorViewWidgetTextChangedEventHandler WidgetTextChanged;

    public event ServiceStudio.View.UIEditorViewWidgetDoubleClickedEventHandler WidgetDoubleClicked;

    public event ServiceStudio.View.UIEditorViewWidgetActionClickedEventHandler WidgetActionClicked;

    /// <summary>
    /// Plain storage: setting these makes no script call by itself. The values are picked up when
    /// PropertiesValues is read.
    /// </summary>
    public bool IsScreenTemplate {get;set;}

    public bool IsReadOnly {get;set;}

    public string EmbeddedStylesheetUrl {get;set;}

    public bool IsToolbarVisible {get;set;}

    public bool UseOccludedElementsDetection {get;set;}

    /// <summary>
    /// Commands: ExecuteMethod names the script method and passes the arguments in order, returning
    /// nothing to the caller.
    /// </summary>
    public void Generate() {
      this.ExecutionEngine.ExecuteMethod(this, "generate");
    }
    
    public void RefreshSelection() {
      this.ExecutionEngine.ExecuteMethod(this, "refreshSelection");
    }
    
    public void EnsureSelectionIsVisible() {
      this.ExecutionEngine.ExecuteMethod(this, "ensureSelectionIsVisible");
    }
    
    public void RefreshDeviceFrame() {
      this.ExecutionEngine.ExecuteMethod(this, "refreshDeviceFrame");
    }
    
    public void RefreshGridInfo() {
      this.ExecutionEngine.ExecuteMethod(this, "refreshGridInfo");
    }
    
    public void ShowGrid(string widgetId) {
      this.ExecutionEngine.ExecuteMethod(this, "showGrid", widgetId);
    }
    
    public void HideGrid() {
      this.ExecutionEngine.ExecuteMethod(this, "hideGrid");
    }
    
    public void RefreshGridLayout() {
      this.ExecutionEngine.ExecuteMethod(this, "refreshGridLayout");
    }
    
    public void SelectTextWidget(string widgetId, double selectionStart, double selectionEnd) {
      this.ExecutionEngine.ExecuteMethod(this, "selectTextWidget", widgetId, selectionStart, selectionEnd);
    }
    
    /// <summary>
    /// EvaluateMethod&lt;T&gt; returns the script method's result typed as T, here a bool for the
    /// given widget id. The CSS and alignment queries below work the same way, with string,
    /// CssProperty or array result types.
    /// </summary>
    public bool WidgetBehavesAsBlock(string widgetId) {
      return this.ExecutionEngine.EvaluateMethod<bool>(this, "widgetBehavesAsBlock", widgetId);
    }
    
    public string GetWidgetCssPropertyValue(string widgetId, string cssPropertyName) {
      return this.ExecutionEngine.EvaluateMethod<string>(this, "getWidgetCssPropertyValue", widgetId, cssPropertyName);
    }
    
    public ServiceStudio.View.CssProperty[] GetWidgetCssProperties(string widgetId, bool includeInherited) {
      return this.ExecutionEngine.EvaluateMethod<ServiceStudio.View.CssProperty[]>(this, "getWidgetCssProperties", widgetId, includeInherited);
    }
    
    public ServiceStudio.View.CssProperty[] GetWidgetCssPropertiesIfClassApplied(string widgetId, string className) {
      return this.ExecutionEngine.EvaluateMethod<ServiceStudio.View.CssProperty[]>(this, "getWidgetCssPropertiesIfClassApplied", widgetId, className);
    }
    
    public ServiceStudio.View.CssProperty GetWidgetCssPropertyAndSource(string widgetId, string cssPropertyName, bool includeInherited) {
      return this.ExecutionEngine.EvaluateMethod<ServiceStudio.View.CssProperty>(this, "getWidgetCssPropertyAndSource", widgetId, cssPropertyName, includeInherited);
    }
    
    public string[] GetWidgetAlignmentTargets(string widgetId) {
      return this.ExecutionEngine.EvaluateMethod<string[]>(this, "getWidgetAlignmentTargets", widgetId);
    }
    
    public void SetWidgetHovered(string widgetId) {
      this.ExecutionEngine.ExecuteMethod(this, "setWidgetHovered", widgetId);
    }
    
    public void ShowCaretAt(string widgetId, ServiceStudio.View.RelativePosition relativePosition) {
      this.ExecutionEngine.ExecuteMethod(this, "showCaretAt", widgetId, relativePosition);
    }
    
    public void SyncSelectionState() {
      this.ExecutionEngine.ExecuteMethod(this, "syncSelectionState");
    }
    
    /// <summary>
    /// Content image export is split across three calls: requestContentImage starts it,
    /// tryGetContentImage is evaluated for a string result, and cancelContentImageRequest is
    /// executed. The adapter maps the base image methods onto these three.
    /// </summary>
    public void RequestContentImage(ServiceStudio.View.ImageFileType imageFileType) {
      this.ExecutionEngine.ExecuteMethod(this, "requestContentImage", imageFileType);
    }
    
    public string TryGetContentImage() {
      return this.ExecutionEngine.EvaluateMethod<string>(this, "tryGetContentImage");
    }
    
    public void CancelContentImageRequest() {
      this.ExecutionEngine.ExecuteMethod(this, "cancelContentImageRequest");
    }

    /// <summary>
    /// Toolbar and WidgetToolbar are child views of the same ToolbarViewModule type, told apart
    /// only by the names "toolbar" and "widgetToolbar".
    /// </summary>
    public ServiceStudio.View.IToolbarViewModule Toolbar {
      get {
        return this.GetOrAddChildView<ToolbarViewModule>("toolbar");
      }
    }

    public ServiceStudio.View.IToolbarViewModule WidgetToolbar {
      get {
        return this.GetOrAddChildView<ToolbarViewModule>("widgetToolbar");
      }
    }

    /// <summary>
    /// MainJsSource, NativeObjectName and ModuleName are literal strings that locate the script
    /// module and name the native object; nothing here checks them against the script side.
    /// </summary>
    protected override string MainJsSource {
      get {
        return "/ServiceStudio.WebViewImplementation/Generated/UIEditor.view.js";
      }
    }
    
    protected override string NativeObjectName {
      get {
        return "UIEditorView";
      }
    }
    
    protected override string ModuleName {
      get {
        return "UIEditor.view";
      }
    }
    
    /// <summary>
    /// Each call creates a new Properties bound to this module. Its callbacks read the module's
    /// events at call time, so handlers added after creation are still reached.
    /// </summary>
    protected override object CreateNativeObject() {
      return new UIEditorViewModule.Properties(this);
    }
    
    /// <summary>
    /// Names of the script-side callbacks, in the same order as the event declarations. Each entry
    /// matches a Properties method of the same name in Pascal case, for example "widgetsDeleted" to
    /// WidgetsDeleted. A new array is built on every read.
    /// </summary>
    protected override string[] Events {
      get {
        return new string[] {
            "caretPositionChanged",
            "generateFinished",
            "getContentDefinition",
            "getBaseUrl",
            "getDeviceFrameInfo",
            "getGridInfo",
            "getGridLayout",
            "widgetsDeleted",
            "widgetResized",
            "widgetDisplayToggleChanged",
            "canDrop",
            "textTypingStarted",
            "textTypingStopped",
            "textEditionStarted",
            "textEditionEnded",
            "widgetTextChanged",
            "widgetDoubleClicked",
            "widgetActionClicked"};
      }
    }
    
    /// <summary>
    /// Snapshot of the five properties, taken at the moment the getter runs, with camel-case keys.
    /// EmbeddedStylesheetUrl is null until something sets it.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues {
      get {
        return new KeyValuePair<string, object>[] {
            new KeyValuePair<string, object>("isScreenTemplate", this.IsScreenTemplate),
            new KeyValuePair<string, object>("isReadOnly", this.IsReadOnly),
            new KeyValuePair<string, object>("embeddedStylesheetUrl", this.EmbeddedStylesheetUrl),
            new KeyValuePair<string, object>("isToolbarVisible", this.IsToolbarVisible),
            new KeyValuePair<string, object>("useOccludedElementsDetection", this.UseOccludedElementsDetection)};
      }
    }
    /// <summary>
    /// Receives the script's calls and turns each one into the owner's event. With no handler
    /// attached, ?.Invoke yields null and ?? default returns the type's default, so the script gets
    /// null for WidgetsDeleted or CanDrop rather than an exception. With several handlers, the last
    /// one's return value is used.
    /// </summary>
    private class Properties : UIEditorViewModule.IProperties {
      
      public Properties(UIEditorViewModule owner) {
        this.Owner = owner;
      }

      protected UIEditorViewModule Owner {get;}

      /// <summary>
      /// A void callback does nothing when no handler is attached.
      /// </summary>
      public void CaretPositionChanged(string widgetId, ServiceStudio.View.RelativePosition relativePosition) {
        this.Owner.CaretPositionChanged?.Invoke(widgetId, relativePosition);
      }
      
      public void GenerateFinished() {
        this.Owner.GenerateFinished?.Invoke();
      }
      
      public ServiceStudio.View.ContentTreeModel GetContentDefinition() {
        return this.Owner.GetContentDefinition?.Invoke() ?? default;
      }
      
      public string GetBaseUrl() {
        return this.Owner.GetBaseUrl?.Invoke() ?? default;
      }
      
      public ServiceStudio.View.DeviceFrameInfo GetDeviceFrameInfo() {
        return this.Owner.GetDeviceFrameInfo?.Invoke() ?? default;
      }
      
      public ServiceStudio.View.GridInfo GetGridInfo() {
        return this.Owner.GetGridInfo?.Invoke() ?? default;
      }
      
      public ServiceStudio.View.GridLayout GetGridLayout() {
        return this.Owner.GetGridLayout?.Invoke() ?? default;
      }
      
      /// <summary>
      /// The keys come from the script. The string array the handler returns goes back as the
      /// script's result, or null when the event is unhandled.
      /// </summary>
      public string[] WidgetsDeleted(string[] keys) {
        return this.Owner.WidgetsDeleted?.Invoke(keys) ?? default;
      }
      
      public void WidgetResized(string key, double width, double gridWidth) {
        this.Owner.WidgetResized?.Invoke(key, width, gridWidth);
      }
      
      public void WidgetDisplayToggleChanged(string key, double displayToggle) {
        this.Owner.WidgetDisplayToggleChanged?.Invoke(key, displayToggle);
      }
      
      /// <summary>
      /// The handler's bool array is passed back unchanged, so its length is not checked against
      /// the number of keys.
      /// </summary>
      public bool[] CanDrop(string[] keys, ServiceStudio.View.RelativePosition relativePosition) {
        return this.Owner.CanDrop?.Invoke(keys, relativePosition) ?? default;
      }
      
      /// <summary>
      /// The handler's WidgetChangedEventResult is returned to the script, or the default when
      /// there is no handler; WidgetTextChanged below follows the same rule.
      /// </summary>
      public ServiceStudio.View.WidgetChangedEventResult TextTypingStarted(string text, string neighborWidgetId, ServiceStudio.View.RelativePosition positionRelativeToWidget) {
        return this.Owner.TextTypingStarted?.Invoke(text, neighborWidgetId, positionRelativeToWidget) ?? default;
      }
      
      public void TextTypingStopped() {
        this.Owner.TextTypingStopped?.Invoke();
      }

      public void TextEditionStarted() {
        this.Owner.TextEditionStarted?.Invoke();
      }

      public void TextEditionEnded() {
        this.Owner.TextEditionEnded?.Invoke();
      }
      
      public ServiceStudio.View.WidgetChangedEventResult WidgetTextChanged(string key, string newText, ServiceStudio.View.UIEditorTextChangeType textChangeType) {
        return this.Owner.WidgetTextChanged?.Invoke(key, newText, textChangeType) ?? default;
      }
      
      public void WidgetDoubleClicked() {
        this.Owner.WidgetDoubleClicked?.Invoke();
      }
      
      public void WidgetActionClicked(string key) {
        this.Owner.WidgetActionClicked?.Invoke(key);
      }
    }

    /// <summary>
    /// Lists every callback the script may invoke on the native object. Properties is the only
    /// implementation in these files.
    /// </summary>
    internal interface IProperties {

      void CaretPositionChanged(string widgetId, ServiceStudio.View.RelativePosition relativePosition);

      void GenerateFinished();

      ServiceStudio.View.ContentTreeModel GetContentDefinition();

      string GetBaseUrl();

      ServiceStudio.View.DeviceFrameInfo GetDeviceFrameInfo();

      ServiceStudio.View.GridInfo GetGridInfo();

      ServiceStudio.View.GridLayout GetGridLayout();

      string[] WidgetsDeleted(string[] keys);

      void WidgetResized(string key, double width, double gridWidth);

      void WidgetDisplayToggleChanged(string key, double displayToggle);

      bool[] CanDrop(string[] keys, ServiceStudio.View.RelativePosition relativePosition);

      ServiceStudio.View.WidgetChangedEventResult TextTypingStarted(string text, string neighborWidgetId, ServiceStudio.View.RelativePosition positionRelativeToWidget);

      void TextTypingStopped();

      void TextEditionStarted();

      void TextEditionEnded();

      ServiceStudio.View.WidgetChangedEventResult WidgetTextChanged(string key, string newText, ServiceStudio.View.UIEditorTextChangeType textChangeType);

      void WidgetDoubleClicked();

      void WidgetActionClicked(string key);
    }
  }
  
  /// <summary>
  /// Adds nothing, so UI editor dialogs use the DialogConfiguration defaults.
  /// </summary>
  internal class UIEditorViewDialogConfiguration : ServiceStudio.WebViewImplementation.Framework.DialogConfiguration {
  }
}
#pragma warning restore CS1591, CS0618, CS0114, CS0108
