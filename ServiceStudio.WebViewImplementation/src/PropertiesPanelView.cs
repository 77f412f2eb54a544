/*
 * Wraps a script-side properties panel that has a child properties list, using the same routing as
 * the properties list: PropertiesPanelView and PropertiesPanelViewAdapter forward events, commands
 * and two settings to a PropertiesPanelViewModule. Commands reach ExecutionEngine under their
 * camelCase names, and the module's nested Properties object turns script calls into module
 * events. IsHelpVisible and HelpKeyboardShortcut are plain stored values on the module, which
 * PropertiesValues reads out as name/value pairs. The child list is reached through
 * PropertiesList, which asks the module container for a child module under the key
 * "propertiesList".
 */
using ReactViewControl;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation {public class PropertiesPanelView : ExtendedReactView, IPropertiesPanelViewModule {

/// <summary>
/// Cached after the first read, like PropertiesListView.View.
/// </summary>
public IPropertiesPanelView View {
  get {
    return view ?? (view = new PropertiesPanelViewAdapter(this));
  }
}

private IPropertiesPanelView view;

/// <summary>
/// Creates the module that is passed to the base class, which keeps the cast in MainModule valid.
/// </summary>
public PropertiesPanelView():base(new PropertiesPanelViewModule()) {}
protected new PropertiesPanelViewModule MainModule
{
  get
  {
    return (PropertiesPanelViewModule)base.MainModule;
  }
}

/// <summary>
/// Add and remove pass through to the module's event field; the control itself stores no handlers,
/// and the events below work the same way.
/// </summary>
public event PropertiesPanelViewGetObjectsInfoEventHandler GetObjectsInfo {
  add {
    MainModule.GetObjectsInfo+=value;
  }
  remove {
    MainModule.GetObjectsInfo-=value;
  }
}
public event PropertiesPanelViewIsBackgroundFilledInEventHandler IsBackgroundFilledIn {
  add {
    MainModule.IsBackgroundFilledIn+=value;
  }
  remove {
    MainModule.IsBackgroundFilledIn-=value;
  }
}
public event PropertiesPanelViewCompanionEditorActivatedEventHandler CompanionEditorActivated {
  add {
    MainModule.CompanionEditorActivated+=value;
  }
  remove {
    MainModule.CompanionEditorActivated-=value;
  }
}
public event PropertiesPanelViewPropertiesListActivatedEventHandler PropertiesListActivated {
  add {
    MainModule.PropertiesListActivated+=value;
  }
  remove {
    MainModule.PropertiesListActivated-=value;
  }
}
public event PropertiesPanelViewHelpRequestedEventHandler HelpRequested {
  add {
    MainModule.HelpRequested+=value;
  }
  remove {
    MainModule.HelpRequested-=value;
  }
}

/// <summary>
/// Both settings read and write the module's auto-properties, so the control and the module always
/// report the same values.
/// </summary>
public System.Boolean IsHelpVisible {
  get {
    return MainModule.IsHelpVisible;
  }
  set {
    MainModule.IsHelpVisible = value;
  }
}
public System.String HelpKeyboardShortcut {
  get {
    return MainModule.HelpKeyboardShortcut;
  }
  set {
    MainModule.HelpKeyboardShortcut = value;
  }
}

/// <summary>
/// Each command forwards to the module, which hands a script method name and the arguments to
/// ExecutionEngine.
/// </summary>
public  void RefreshObjectsInfo() {
  MainModule.RefreshObjectsInfo();
}
public  void LoadCompanionView(System.String companionViewName) {
  MainModule.LoadCompanionView(companionViewName);
}
public  void SetActiveInnerPanel(InnerPanel panel) {
  MainModule.SetActiveInnerPanel(panel);
}
/// <summary>
/// Returns the module's child list module, not a view or an adapter.
/// </summary>
public IPropertiesListViewModule PropertiesList {
  get {
    return MainModule.PropertiesList;
  }
}
}

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IPropertiesPanelViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IPropertiesPanelViewModule
{
}

public partial class PropertiesPanelViewModule : ViewModuleContainer, IPropertiesPanelViewModuleReact {

/// <summary>
/// Same adapter as GetViewAdapter(""), with an empty view name.
/// </summary>
public virtual IPropertiesPanelView View {
  get {
    return GetViewAdapter("");
  }
}

/// <summary>
/// viewName is used only when the adapter is first built; later calls return the cached adapter
/// whatever name they pass.
/// </summary>
internal IPropertiesPanelView GetViewAdapter(string viewName) {
  return view ?? (view = new PropertiesPanelViewAdapter(this, viewName));
}

private IPropertiesPanelView view;

/// <summary>
/// Setting this only stores the value and calls nothing; the value reaches the base class only when
/// PropertiesValues is read.
/// </summary>
public System.Boolean IsHelpVisible {
  get;
  set;
}
/// <summary>
/// Null until it is set, and reported as null in PropertiesValues in that case.
/// </summary>
public System.String HelpKeyboardShortcut {
  get;
  set;
}

public  void RefreshObjectsInfo() {
  ExecutionEngine.ExecuteMethod(this, "refreshObjectsInfo");
}
public  void LoadCompanionView(System.String companionViewName) {
  ExecutionEngine.ExecuteMethod(this, "loadCompanionView",companionViewName);
}
public  void SetActiveInnerPanel(InnerPanel panel) {
  // The InnerPanel value is passed to the engine exactly as received.
  ExecutionEngine.ExecuteMethod(this, "setActiveInnerPanel",panel);
}
/// <summary>
/// Asks the container for a PropertiesListViewModule child under the key "propertiesList"; the type
/// argument fixes the child's module type.
/// </summary>
public IPropertiesListViewModule PropertiesList {
  get {
    return GetOrAddChildView<PropertiesListViewModule>("propertiesList");
  }
}
}
}

namespace ServiceStudio.WebViewImplementation {
partial class PropertiesPanelViewModule {

/// <summary>
/// These fields hold the handler lists that both the control and the adapter subscribe to, and that
/// Properties invokes.
/// </summary>
public event PropertiesPanelViewGetObjectsInfoEventHandler GetObjectsInfo;
public event PropertiesPanelViewIsBackgroundFilledInEventHandler IsBackgroundFilledIn;
public event PropertiesPanelViewCompanionEditorActivatedEventHandler CompanionEditorActivated;
public event PropertiesPanelViewPropertiesListActivatedEventHandler PropertiesListActivated;
public event PropertiesPanelViewHelpRequestedEventHandler HelpRequested;
/// <summary>
/// Bridge object given to the script through CreateNativeObject; it turns each script call into the
/// matching event on the owner.
/// </summary>
private class Properties:IProperties {
  protected PropertiesPanelViewModule Owner {
    get;
  }
  public Properties(PropertiesPanelViewModule owner) {
    Owner = owner;
  }

  /// <summary>
  /// Returns default(ObjectsInfo) when nobody has subscribed.
  /// </summary>
  public ObjectsInfo GetObjectsInfo() {
    return Owner.GetObjectsInfo == null
      ? default(ObjectsInfo)
      : Owner.GetObjectsInfo();
    }
  /// <summary>
  /// Returns false when no handler is attached; with several handlers, only the last handler's
  /// answer counts.
  /// </summary>
  public System.Boolean IsBackgroundFilledIn() {
    return Owner.IsBackgroundFilledIn == null
      ? false
      : Owner.IsBackgroundFilledIn();
    }
  /// <summary>
  /// Callbacks without arguments are simply dropped when no handler is attached.
  /// </summary>
  public void CompanionEditorActivated() {
    if (Owner.CompanionEditorActivated != null)
      Owner.CompanionEditorActivated();
  }
  public void PropertiesListActivated() {
    if (Owner.PropertiesListActivated != null)
      Owner.PropertiesListActivated();
  }
  public void HelpRequested() {
    if (Owner.HelpRequested != null)
      Owner.HelpRequested();
  }
}
internal interface IProperties {
  ObjectsInfo GetObjectsInfo();
  System.Boolean IsBackgroundFilledIn();
  void CompanionEditorActivated();
  void PropertiesListActivated();
  void HelpRequested();
}

/// <summary>
/// Script source path, reported to the base class through this override.
/// </summary>
protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/PropertiesPanel.view.js";
protected override string NativeObjectName => "PropertiesPanelView";
protected override string ModuleName => "PropertiesPanel.view";
protected override object CreateNativeObject() => new Properties(this);
/// <summary>
/// Five names, one per IProperties member and in the same order, each the camelCase form of the
/// member name.
/// </summary>
protected override string[] Events => new string[]{"getObjectsInfo","isBackgroundFilledIn","companionEditorActivated","propertiesListActivated","helpRequested"};
/// <summary>
/// Built fresh on each read from the current values: after IsHelpVisible = true with no shortcut
/// set, it yields ("isHelpVisible", true) and ("helpKeyboardShortcut", null).
/// </summary>
protected override System.Collections.Generic.KeyValuePair<string,object>[] PropertiesValues => new KeyValuePair<string,object>[]{new KeyValuePair<string,object>("isHelpVisible",IsHelpVisible),new KeyValuePair<string,object>("helpKeyboardShortcut",HelpKeyboardShortcut)};
}
}

namespace ServiceStudio.WebViewImplementation {
/// <summary>
/// Adds nothing to DialogConfiguration beyond a public parameterless constructor.
/// </summary>
internal class PropertiesPanelViewDialogConfiguration : DialogConfiguration { public PropertiesPanelViewDialogConfiguration() {} }
}

namespace ServiceStudio.WebViewImplementation {

/// <summary>
/// Every member casts Component to IPropertiesPanelViewModule and forwards to it, so wrapping the
/// view or a module leads to the same calls.
/// </summary>
internal class PropertiesPanelViewAdapter:ViewAdapter<IPropertiesPanelViewModuleReact>, IPropertiesPanelView {

public PropertiesPanelViewAdapter(PropertiesPanelView view):base(view) {}
public PropertiesPanelViewAdapter(IPropertiesPanelViewModuleReact module, string viewName = null):base(module, viewName) {}
public IPropertiesPanelView View {
  get {
    return this;
  }
}
public event PropertiesPanelViewGetObjectsInfoEventHandler GetObjectsInfo {
  add {
    ((IPropertiesPanelViewModule)Component).GetObjectsInfo+=value;
  }
  remove {
    ((IPropertiesPanelViewModule)Component).GetObjectsInfo-=value;
  }
}
public event PropertiesPanelViewIsBackgroundFilledInEventHandler IsBackgroundFilledIn {
  add {
    ((IPropertiesPanelViewModule)Component).IsBackgroundFilledIn+=value;
  }
  remove {
    ((IPropertiesPanelViewModule)Component).IsBackgroundFilledIn-=value;
  }
}
public event PropertiesPanelViewCompanionEditorActivatedEventHandler CompanionEditorActivated {
  add {
    ((IPropertiesPanelViewModule)Component).CompanionEditorActivated+=value;
  }
  remove {
    ((IPropertiesPanelViewModule)Component).CompanionEditorActivated-=value;
  }
}
public event PropertiesPanelViewPropertiesListActivatedEventHandler PropertiesListActivated {
  add {
    ((IPropertiesPanelViewModule)Component).PropertiesListActivated+=value;
  }
  remove {
    ((IPropertiesPanelViewModule)Component).PropertiesListActivated-=value;
  }
}
public event PropertiesPanelViewHelpRequestedEventHandler HelpRequested {
  add {
    ((IPropertiesPanelViewModule)Component).HelpRequested+=value;
  }
  remove {
    ((IPropertiesPanelViewModule)Component).HelpRequested-=value;
  }
}

public System.Boolean IsHelpVisible {
  get {
    return ((IPropertiesPanelViewModule)Component).IsHelpVisible;
  }
  set {
    ((IPropertiesPanelViewModule)Component).IsHelpVisible = value;
  }
}
public System.String HelpKeyboardShortcut {
  get {
    return ((IPropertiesPanelViewModule)Component).HelpKeyboardShortcut;
  }
  set {
    ((IPropertiesPanelViewModule)Component).HelpKeyboardShortcut = value;
  }
}

public void RefreshObjectsInfo() {
  ((IPropertiesPanelViewModule)Component).RefreshObjectsInfo();
}
public void LoadCompanionView(System.String companionViewName) {
  ((IPropertiesPanelViewModule)Component).LoadCompanionView(companionViewName);
}
public void SetActiveInnerPanel(InnerPanel panel) {
  ((IPropertiesPanelViewModule)Component).SetActiveInnerPanel(panel);
}
public IPropertiesListViewModule PropertiesList {
  get {
    return ((IPropertiesPanelViewModule)Component).PropertiesList;
  }
}

/// <summary>
/// Leaves creation to ViewRegistry, passing the wrapped component and viewName.
/// </summary>
T IPropertiesPanelView.CreateCompanionView<T>(string viewName)
{
  return ViewRegistry.NewModule<T>(Component, viewName);
}
/// <summary>
/// Only the companion's ViewName is sent on; a null companion sends a null name to
/// LoadCompanionView instead of throwing.
/// </summary>
void IPropertiesPanelView.AddCompanionView<T>(T companionView)
{
  ((IPropertiesPanelViewModule)Component).LoadCompanionView(companionView?.ViewName);
}

/// <summary>
/// Explicit implementation returning the base class's ViewName, which satisfies IWebView.
/// </summary>
string IWebView.ViewName {
  get {
    return ViewName;
  }
}
}
}
