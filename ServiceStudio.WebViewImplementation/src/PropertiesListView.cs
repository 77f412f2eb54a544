/*
 * Wraps a script-side properties list in a .NET control, with PropertiesListView and
 * PropertiesListViewAdapter passing every event subscription and command down to a
 * PropertiesListViewModule. A command such as RefreshView travels from the view or adapter to the
 * module, which hands a script method name and the arguments to ExecutionEngine. Calls coming back
 * from the script land on the module's nested Properties object, which raises the matching module
 * event or returns a fallback value when nobody has subscribed. Handlers are held only in the
 * module's event fields, so a handler added through the view ends up in the list that Properties
 * invokes.
 */
using ReactViewControl;
using ServiceStudio.View;
using System;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {public class PropertiesListView : ExtendedReactView, IPropertiesListViewModule {

/// <summary>
/// Created on first read and cached in view, so every later read returns the same adapter; this
/// adapter wraps the control itself, not the module.
/// </summary>
public IPropertiesListView View {
  get {
    return view ?? (view = new PropertiesListViewAdapter(this));
  }
}

/// <summary>
/// Backing store for View; null until View is first read.
/// </summary>
private IPropertiesListView view;

/// <summary>
/// The module is created here and handed to the base class, which is what keeps the cast in
/// MainModule valid.
/// </summary>
public PropertiesListView():base(new PropertiesListViewModule()) {}
/// <summary>
/// Hides the base property with a typed one; the cast would throw InvalidCastException if the base
/// held another module type, which the constructor rules out.
/// </summary>
protected new PropertiesListViewModule MainModule
{
  get
  {
    return (PropertiesListViewModule)base.MainModule;
  }
}

/// <summary>
/// Subscriptions are not stored on the control: add and remove pass straight to the module's event
/// field, which the Properties bridge invokes when the script asks for properties info. Every event
/// below follows the same pattern.
/// </summary>
public event PropertiesListViewGetPropertiesInfoEventHandler GetPropertiesInfo {
  add {
    MainModule.GetPropertiesInfo+=value;
  }
  remove {
    MainModule.GetPropertiesInfo-=value;
  }
}
public event PropertiesListViewGetPropertiesResizeInfoEventHandler GetPropertiesResizeInfo {
  add {
    MainModule.GetPropertiesResizeInfo+=value;
  }
  remove {
    MainModule.GetPropertiesResizeInfo-=value;
  }
}
public event PropertiesListViewGetCleanPropertiesInfoEventHandler GetCleanPropertiesInfo {
  add {
    MainModule.GetCleanPropertiesInfo+=value;
  }
  remove {
    MainModule.GetCleanPropertiesInfo-=value;
  }
}
public event PropertiesListViewExternalEditorClickedEventHandler ExternalEditorClicked {
  add {
    MainModule.ExternalEditorClicked+=value;
  }
  remove {
    MainModule.ExternalEditorClicked-=value;
  }
}
public event PropertiesListViewPropertyActionClickedEventHandler PropertyActionClicked {
  add {
    MainModule.PropertyActionClicked+=value;
  }
  remove {
    MainModule.PropertyActionClicked-=value;
  }
}
public event PropertiesListViewDoubleClickedEventHandler DoubleClicked {
  add {
    MainModule.DoubleClicked+=value;
  }
  remove {
    MainModule.DoubleClicked-=value;
  }
}
public event PropertiesListViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested {
  add {
    MainModule.PredefinedValuesRequested+=value;
  }
  remove {
    MainModule.PredefinedValuesRequested-=value;
  }
}
public event PropertiesListViewPredefinedValuesShownEventHandler PredefinedValuesShown {
  add {
    MainModule.PredefinedValuesShown+=value;
  }
  remove {
    MainModule.PredefinedValuesShown-=value;
  }
}
public event PropertiesListViewPredefinedValuePickedEventHandler PredefinedValuePicked {
  add {
    MainModule.PredefinedValuePicked+=value;
  }
  remove {
    MainModule.PredefinedValuePicked-=value;
  }
}
public event PropertiesListViewPropertyValueChangedEventHandler PropertyValueChanged {
  add {
    MainModule.PropertyValueChanged+=value;
  }
  remove {
    MainModule.PropertyValueChanged-=value;
  }
}
public event PropertiesListViewPropertiesWidthsChangedEventHandler PropertiesWidthsChanged {
  add {
    MainModule.PropertiesWidthsChanged+=value;
  }
  remove {
    MainModule.PropertiesWidthsChanged-=value;
  }
}

/// <summary>
/// Each command below only passes its arguments on to the module; nothing is checked or cached
/// here, so a null propertyId or value goes through unchanged.
/// </summary>
public  void RefreshProperties(System.String propertyId,System.String value) {
  MainModule.RefreshProperties(propertyId,value);
}
public  void RefreshView() {
  MainModule.RefreshView();
}
public  void Clear() {
  MainModule.Clear();
}
public  void RefreshScrollPosition() {
  MainModule.RefreshScrollPosition();
}
public  void RefreshSelectedProperty() {
  MainModule.RefreshSelectedProperty();
}
public  void RefreshTextSelection() {
  MainModule.RefreshTextSelection();
}
public  void FocusSelectedProperty() {
  MainModule.FocusSelectedProperty();
}
public  void EnsurePropertyIsVisible(System.String propertyId) {
  MainModule.EnsurePropertyIsVisible(propertyId);
}
}

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IPropertiesListViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IPropertiesListViewModule
{
}

public partial class PropertiesListViewModule : ViewModuleContainer, IPropertiesListViewModuleReact {

/// <summary>
/// Same adapter that GetViewAdapter("") gives; virtual so a subclass can supply its own.
/// </summary>
public virtual IPropertiesListView View {
  get {
    return GetViewAdapter("");
  }
}

/// <summary>
/// Builds the adapter lazily and caches it, so viewName matters only on the first call:
/// GetViewAdapter("a") followed by GetViewAdapter("b") returns the adapter built with "a", and View
/// after either returns that same one.
/// </summary>
internal IPropertiesListView GetViewAdapter(string viewName) {
  return view ?? (view = new PropertiesListViewAdapter(this, viewName));
}

private IPropertiesListView view;

/// <summary>
/// Hands the method name and both arguments to ExecutionEngine; in every command below, the name is
/// the camelCase form of the C# method name.
/// </summary>
public  void RefreshProperties(System.String propertyId,System.String value) {
  ExecutionEngine.ExecuteMethod(this, "refreshProperties",propertyId,value);
}
public  void RefreshView() {
  ExecutionEngine.ExecuteMethod(this, "refreshView");
}
public  void Clear() {
  ExecutionEngine.ExecuteMethod(this, "clear");
}
public  void RefreshScrollPosition() {
  ExecutionEngine.ExecuteMethod(this, "refreshScrollPosition");
}
public  void RefreshSelectedProperty() {
  ExecutionEngine.ExecuteMethod(this, "refreshSelectedProperty");
}
public  void RefreshTextSelection() {
  ExecutionEngine.ExecuteMethod(this, "refreshTextSelection");
}
public  void FocusSelectedProperty() {
  ExecutionEngine.ExecuteMethod(this, "focusSelectedProperty");
}
public  void EnsurePropertyIsVisible(System.String propertyId) {
  ExecutionEngine.ExecuteMethod(this, "ensurePropertyIsVisible",propertyId);
}
}
}

namespace ServiceStudio.WebViewImplementation {
partial class PropertiesListViewModule {

/// <summary>
/// These field-like events hold the actual handler lists: the view and the adapter add to and
/// remove from them, and Properties reads them when the script calls in.
/// </summary>
public event PropertiesListViewGetPropertiesInfoEventHandler GetPropertiesInfo;
public event PropertiesListViewGetPropertiesResizeInfoEventHandler GetPropertiesResizeInfo;
public event PropertiesListViewGetCleanPropertiesInfoEventHandler GetCleanPropertiesInfo;
public event PropertiesListViewExternalEditorClickedEventHandler ExternalEditorClicked;
public event PropertiesListViewPropertyActionClickedEventHandler PropertyActionClicked;
public event PropertiesListViewDoubleClickedEventHandler DoubleClicked;
public event PropertiesListViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested;
public event PropertiesListViewPredefinedValuesShownEventHandler PredefinedValuesShown;
public event PropertiesListViewPredefinedValuePickedEventHandler PredefinedValuePicked;
public event PropertiesListViewPropertyValueChangedEventHandler PropertyValueChanged;
public event PropertiesListViewPropertiesWidthsChangedEventHandler PropertiesWidthsChanged;
/// <summary>
/// Object given to the script side through CreateNativeObject; each method reads one of the owner's
/// events and invokes it, which turns a script call into a .NET event.
/// </summary>
private class Properties:IProperties {
  /// <summary>
  /// Set once in the constructor and get-only, so the bridge stays bound to the module that created
  /// it.
  /// </summary>
  protected PropertiesListViewModule Owner {
    get;
  }
  public Properties(PropertiesListViewModule owner) {
    Owner = owner;
  }

  /// <summary>
  /// With no subscriber it returns default(ViewPropertiesInfo) instead of throwing; with several
  /// subscribers, the multicast delegate returns only the last handler's result.
  /// </summary>
  public ViewPropertiesInfo GetPropertiesInfo() {
    return Owner.GetPropertiesInfo == null
      ? default(ViewPropertiesInfo)
      : Owner.GetPropertiesInfo();
    }
  /// <summary>
  /// Same fallback rule as GetPropertiesInfo, using default(PropertiesResizeInfo).
  /// </summary>
  public PropertiesResizeInfo GetPropertiesResizeInfo() {
    return Owner.GetPropertiesResizeInfo == null
      ? default(PropertiesResizeInfo)
      : Owner.GetPropertiesResizeInfo();
    }
  public ViewPropertiesInfo GetCleanPropertiesInfo() {
    return Owner.GetCleanPropertiesInfo == null
      ? default(ViewPropertiesInfo)
      : Owner.GetCleanPropertiesInfo();
    }
  /// <summary>
  /// Void callbacks are dropped when no handler is attached; propertyId is passed on as received,
  /// null included.
  /// </summary>
  public void ExternalEditorClicked(System.String propertyId) {
    if (Owner.ExternalEditorClicked != null)
      Owner.ExternalEditorClicked(propertyId);
  }
  public void PropertyActionClicked(System.String propertyId) {
    if (Owner.PropertyActionClicked != null)
      Owner.PropertyActionClicked(propertyId);
  }
  public void DoubleClicked(System.String propertyId) {
    if (Owner.DoubleClicked != null)
      Owner.DoubleClicked(propertyId);
  }
  /// <summary>
  /// Returns null rather than an empty array when nobody has subscribed, so the result must be
  /// null-checked; with several handlers, only the last one's array comes back.
  /// </summary>
  public PredefinedValue[] PredefinedValuesRequested(System.String propertyId) {
    return Owner.PredefinedValuesRequested == null
      ? null
      : Owner.PredefinedValuesRequested(propertyId);
    }
  public void PredefinedValuesShown(System.String propertyId) {
    if (Owner.PredefinedValuesShown != null)
      Owner.PredefinedValuesShown(propertyId);
  }
  /// <summary>
  /// The value and the double position are passed to handlers exactly as received; the bridge
  /// neither checks nor rounds them.
  /// </summary>
  public void PredefinedValuePicked(System.String propertyId,PredefinedValue value,System.Double position) {
    if (Owner.PredefinedValuePicked != null)
      Owner.PredefinedValuePicked(propertyId,value,position);
  }
  public void PropertyValueChanged(System.String propertyId,System.String value,System.Boolean isPending) {
    if (Owner.PropertyValueChanged != null)
      Owner.PropertyValueChanged(propertyId,value,isPending);
  }
  public void PropertiesWidthsChanged(PropertiesWidths widths) {
    if (Owner.PropertiesWidthsChanged != null)
      Owner.PropertiesWidthsChanged(widths);
  }
}
/// <summary>
/// Contract that Properties implements; its eleven members match, one for one and in the same
/// order, the eleven names in Events.
/// </summary>
internal interface IProperties {
  ViewPropertiesInfo GetPropertiesInfo();
  PropertiesResizeInfo GetPropertiesResizeInfo();
  ViewPropertiesInfo GetCleanPropertiesInfo();
  void ExternalEditorClicked(System.String propertyId);
  void PropertyActionClicked(System.String propertyId);
  void DoubleClicked(System.String propertyId);
  PredefinedValue[] PredefinedValuesRequested(System.String propertyId);
  void PredefinedValuesShown(System.String propertyId);
  void PredefinedValuePicked(System.String propertyId,PredefinedValue value,System.Double position);
  void PropertyValueChanged(System.String propertyId,System.String value,System.Boolean isPending);
  void PropertiesWidthsChanged(PropertiesWidths widths);
}

/// <summary>
/// Path of the script source, reported to the base class through this override.
/// </summary>
protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/PropertiesList.view.js";
protected override string NativeObjectName => "PropertiesListView";
protected override string ModuleName => "PropertiesList.view";
/// <summary>
/// Each call creates a new Properties bridge bound to this module.
/// </summary>
protected override object CreateNativeObject() => new Properties(this);
/// <summary>
/// Each read builds a new array; every entry is the camelCase form of an IProperties member, for
/// example getPropertiesInfo for GetPropertiesInfo.
/// </summary>
protected override string[] Events => new string[]{"getPropertiesInfo","getPropertiesResizeInfo","getCleanPropertiesInfo","externalEditorClicked","propertyActionClicked","doubleClicked","predefinedValuesRequested","predefinedValuesShown","predefinedValuePicked","propertyValueChanged","propertiesWidthsChanged"};
}
}

namespace ServiceStudio.WebViewImplementation {
/// <summary>
/// Adds nothing to DialogConfiguration beyond a public parameterless constructor.
/// </summary>
internal class PropertiesListViewDialogConfiguration : DialogConfiguration { public PropertiesListViewDialogConfiguration() {} }
}

namespace ServiceStudio.WebViewImplementation {

/// <summary>
/// Exposes either the view or a module through IPropertiesListView; every member casts Component to
/// the module contract and forwards to it, so both constructors end in the same calls.
/// </summary>
internal class PropertiesListViewAdapter:ViewAdapter<IPropertiesListViewModuleReact>, IPropertiesListView {

public PropertiesListViewAdapter(PropertiesListView view):base(view) {}
/// <summary>
/// viewName defaults to null here, whereas PropertiesListViewModule.GetViewAdapter passes an empty
/// string by way of View.
/// </summary>
public PropertiesListViewAdapter(IPropertiesListViewModuleReact module, string viewName = null):base(module, viewName) {}
/// <summary>
/// Returns the adapter itself, so reading View never creates a new object.
/// </summary>
public IPropertiesListView View {
  get {
    return this;
  }
}
/// <summary>
/// Here and in every member below, the cast throws InvalidCastException if the wrapped component
/// does not implement IPropertiesListViewModule.
/// </summary>
public event PropertiesListViewGetPropertiesInfoEventHandler GetPropertiesInfo {
  add {
    ((IPropertiesListViewModule)Component).GetPropertiesInfo+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).GetPropertiesInfo-=value;
  }
}
public event PropertiesListViewGetPropertiesResizeInfoEventHandler GetPropertiesResizeInfo {
  add {
    ((IPropertiesListViewModule)Component).GetPropertiesResizeInfo+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).GetPropertiesResizeInfo-=value;
  }
}
public event PropertiesListViewGetCleanPropertiesInfoEventHandler GetCleanPropertiesInfo {
  add {
    ((IPropertiesListViewModule)Component).GetCleanPropertiesInfo+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).GetCleanPropertiesInfo-=value;
  }
}
public event PropertiesListViewExternalEditorClickedEventHandler ExternalEditorClicked {
  add {
    ((IPropertiesListViewModule)Component).ExternalEditorClicked+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).ExternalEditorClicked-=value;
  }
}
public event PropertiesListViewPropertyActionClickedEventHandler PropertyActionClicked {
  add {
    ((IPropertiesListViewModule)Component).PropertyActionClicked+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PropertyActionClicked-=value;
  }
}
public event PropertiesListViewDoubleClickedEventHandler DoubleClicked {
  add {
    ((IPropertiesListViewModule)Component).DoubleClicked+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).DoubleClicked-=value;
  }
}
public event PropertiesListViewPredefinedValuesRequestedEventHandler PredefinedValuesRequested {
  add {
    ((IPropertiesListViewModule)Component).PredefinedValuesRequested+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PredefinedValuesRequested-=value;
  }
}
public event PropertiesListViewPredefinedValuesShownEventHandler PredefinedValuesShown {
  add {
    ((IPropertiesListViewModule)Component).PredefinedValuesShown+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PredefinedValuesShown-=value;
  }
}
public event PropertiesListViewPredefinedValuePickedEventHandler PredefinedValuePicked {
  add {
    ((IPropertiesListViewModule)Component).PredefinedValuePicked+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PredefinedValuePicked-=value;
  }
}
public event PropertiesListViewPropertyValueChangedEventHandler PropertyValueChanged {
  add {
    ((IPropertiesListViewModule)Component).PropertyValueChanged+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PropertyValueChanged-=value;
  }
}
public event PropertiesListViewPropertiesWidthsChangedEventHandler PropertiesWidthsChanged {
  add {
    ((IPropertiesListViewModule)Component).PropertiesWidthsChanged+=value;
  }
  remove {
    ((IPropertiesListViewModule)Component).PropertiesWidthsChanged-=value;
  }
}

/// <summary>
/// Commands are forwarded without checks, and null arguments reach the component unchanged.
/// </summary>
public void RefreshProperties(System.String propertyId,System.String value) {
  ((IPropertiesListViewModule)Component).RefreshProperties(propertyId,value);
}
public void RefreshView() {
  ((IPropertiesListViewModule)Component).RefreshView();
}
public void Clear() {
  ((IPropertiesListViewModule)Component).Clear();
}
public void RefreshScrollPosition() {
  ((IPropertiesListViewModule)Component).RefreshScrollPosition();
}
public void RefreshSelectedProperty() {
  ((IPropertiesListViewModule)Component).RefreshSelectedProperty();
}
public void RefreshTextSelection() {
  ((IPropertiesListViewModule)Component).RefreshTextSelection();
}
public void FocusSelectedProperty() {
  ((IPropertiesListViewModule)Component).FocusSelectedProperty();
}
public void EnsurePropertyIsVisible(System.String propertyId) {
  ((IPropertiesListViewModule)Component).EnsurePropertyIsVisible(propertyId);
}

/// <summary>
/// Explicit implementation returning the base class's ViewName, which meets IWebView without adding
/// a public member.
/// </summary>
string IWebView.ViewName {
  get {
    return ViewName;
  }
}
}
}
