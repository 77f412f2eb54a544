/*
 * Connects the top pane script module to .NET in three layers. TopPaneView is the hosting control
 * and forwards every event, property and method to its TopPaneViewModule. The module calls the
 * script by method name through ExecutionEngine and receives the script's calls on a Properties
 * object that raises its events. TopPaneViewAdapter presents either one as ITopPaneView and wires
 * the menus. On macOS it fills the window's native menu bar from the top menus. On other platforms
 * it shows the navigation bar and answers NavigationMenuSelected with a context menu whose arrow
 * keys move between menus and whose closing is reported back with its token.
 */
namespace ServiceStudio.WebViewImplementation; using System; using System.Collections.Generic; using System.Linq;
using System.Runtime.InteropServices; using Avalonia; using Avalonia.Controls;
using Avalonia.Input; using Avalonia.Interactivity; using Avalonia.Rendering; using Avalonia.Threading; using Avalonia.VisualTree;
using Framework; using Presenter; using ReactViewControl;
using View;
/// <summary>
/// The TopPane View.
/// </summary>
public class TopPaneView: ExtendedReactView, ITopPaneViewModule {
/// <summary>
/// Created on the first read of View and reused afterwards, so every caller gets the same adapter
/// around this control.
/// </summary>
private ITopPaneView view;
/// <summary>
/// The view adapter.
/// </summary>
public ITopPaneView View => view != null ? view : (view = new TopPaneViewAdapter(this));
/// <summary>
/// Initializes new instance of <see cref="TopPaneView"/> class.
/// </summary>
public TopPaneView(): base(new TopPaneViewModule()) { }
#region JS events
/// <summary>
/// The cast holds because the constructor always hands the base a new TopPaneViewModule.
/// </summary>
protected TopPaneViewModule MainModule => (TopPaneViewModule)base.MainModule;
/// <inheritdoc />
public event TopPaneViewOneCPClickedEventHandler OneCPClicked{ add=>MainModule.OneCPClicked+=value; remove=>MainModule.OneCPClicked-=value; }
/// <inheritdoc />
public event TopPaneViewOneCPExtraActionClickedEventHandler OneCPExtraActionClicked{ add=>MainModule.OneCPExtraActionClicked+=value; remove=>MainModule.OneCPExtraActionClicked-=value; }
/// <inheritdoc />
public event TopPaneViewGetTopPaneInfoEventHandler GetTopPaneInfo{ add=>MainModule.GetTopPaneInfo+=value; remove=>MainModule.GetTopPaneInfo-=value; }
/// <inheritdoc />
public event TopPaneViewGetTopPaneMenusEventHandler GetTopPaneMenus{ add=>MainModule.GetTopPaneMenus+=value; remove=>MainModule.GetTopPaneMenus-=value; }
/// <inheritdoc />
public event TopPaneViewNavigationMenuSelectedEventHandler NavigationMenuSelected{ add=>MainModule.NavigationMenuSelected+=value; remove=>MainModule.NavigationMenuSelected-=value; }
/// <inheritdoc />
public event TopPaneViewMiniHubClickedEventHandler MiniHubClicked{ add=>MainModule.MiniHubClicked+=value; remove=>MainModule.MiniHubClicked-=value; }
/// <inheritdoc />
public bool IsFixed{ get=>MainModule.IsFixed; set=>MainModule.IsFixed=value; }
/// <inheritdoc />
public bool ShowNavigationBar{ get=>MainModule.ShowNavigationBar; set=>MainModule.ShowNavigationBar=value; }
#endregion
#region JS methods
/// <inheritdoc />
public void RefreshTopPaneView()=>MainModule.RefreshTopPaneView();
/// <inheritdoc />
public void RefreshTopPaneViewMenus()=>MainModule.RefreshTopPaneViewMenus();
/// <inheritdoc />
public void ShowMenuToThe(MenuRelativePosition relativePosition)=>MainModule.ShowMenuToThe(relativePosition);
/// <inheritdoc />
public void TryCloseOpenedMenu(double token)=>MainModule.TryCloseOpenedMenu(token);
/// <inheritdoc />
public double GetTopPaneHeight()=>MainModule.GetTopPaneHeight();
/// <inheritdoc />
public double GetOneCPButtonLeft()=>MainModule.GetOneCPButtonLeft();
/// <inheritdoc />
public IToolbarViewModule Toolbar => MainModule.Toolbar;
/// <inheritdoc />
public ISearchBarViewModule SearchBar => MainModule.SearchBar;
#endregion
}
/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface ITopPaneViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITopPaneViewModule
{
}

/// <summary>
/// <see cref="ITopPaneViewModule"/> implementation class.
/// </summary>
public class TopPaneViewModule: ViewModuleContainer, ITopPaneViewModuleReact {
/// <summary>
/// Holds the single adapter for this module once one has been requested.
/// </summary>
private ITopPaneView view;
/// <inheritdoc />
public virtual ITopPaneView View => GetViewAdapter("");
/// <summary>
/// The first call fixes the adapter's view name; later calls return the cached adapter whatever
/// name they pass. View passes an empty name, so reading View first gives an adapter named "".
/// </summary>
internal ITopPaneView GetViewAdapter(string viewName) => view != null ? view : ( view = new TopPaneViewAdapter(this, viewName));
#region JS events
/// <inheritdoc />
public event TopPaneViewOneCPClickedEventHandler OneCPClicked;
/// <inheritdoc />
public event TopPaneViewOneCPExtraActionClickedEventHandler OneCPExtraActionClicked;
/// <inheritdoc />
public event TopPaneViewGetTopPaneInfoEventHandler GetTopPaneInfo;
/// <inheritdoc />
public event TopPaneViewGetTopPaneMenusEventHandler GetTopPaneMenus;
/// <inheritdoc />
public event TopPaneViewNavigationMenuSelectedEventHandler NavigationMenuSelected;
/// <inheritdoc />
public event TopPaneViewMiniHubClickedEventHandler MiniHubClicked;
/// <inheritdoc />
public bool IsFixed { get; set; }
/// <inheritdoc />
public bool ShowNavigationBar { get; set; }
#endregion
#region JS methods
/// <inheritdoc />
public void RefreshTopPaneView()=>ExecutionEngine.ExecuteMethod(this, "refreshTopPaneView");
/// <inheritdoc />
public void RefreshTopPaneViewMenus()=>ExecutionEngine.ExecuteMethod(this, "refreshTopPaneViewMenus");
/// <inheritdoc />
public void ShowMenuToThe(MenuRelativePosition relativePosition)=>ExecutionEngine.ExecuteMethod(this, "showMenuToThe", relativePosition);
/// <inheritdoc />
public void TryCloseOpenedMenu(double token) => ExecutionEngine.ExecuteMethod(this, "tryCloseOpenedMenu", token);
/// <inheritdoc />
public double GetTopPaneHeight()=>ExecutionEngine.EvaluateMethod<double>(this, "getTopPaneHeight");
/// <inheritdoc />
public double GetOneCPButtonLeft()=>ExecutionEngine.EvaluateMethod<double>(this, "getOneCPButtonLeft");
/// <inheritdoc />
public IToolbarViewModule Toolbar => GetOrAddChildView<ToolbarViewModule>("toolbar");
/// <inheritdoc />
public ISearchBarViewModule SearchBar => GetOrAddChildView<SearchBarViewModule>("searchBar");
#endregion
/// <summary>
/// These three names tie this class to the generated TopPane.view.js bundle and to the name under
/// which the Properties object is exposed to the script.
/// </summary>
protected override string MainJsSource=>"/ServiceStudio.WebViewImplementation/Generated/TopPane.view.js";
protected override string NativeObjectName=>"TopPaneView";
protected override string ModuleName=>"TopPane.view";
/// <summary>
/// This is the object the script calls into; each of its methods raises the matching event on this
/// module.
/// </summary>
protected override object CreateNativeObject() => new Properties(this);
/// <summary>
/// The calls the script can make into .NET, one per entry in Events, which uses the same names in
/// camel case.
/// </summary>
internal interface IProperties {
void OneCPClicked();
void OneCPExtraActionClicked();
ServiceStudio.View.TopPaneInfo GetTopPaneInfo();
ServiceStudio.View.TopMenu[] GetTopPaneMenus();
void NavigationMenuSelected(string menuId, double x, double y, double token);
void MiniHubClicked();
}
/// <summary>
/// Each method is a no-op, or returns a default, when no handler is subscribed to the matching
/// event.
/// </summary>
private class Properties: IProperties {
protected TopPaneViewModule Owner { get; }
public Properties(TopPaneViewModule owner) {
Owner = owner;
}
public void OneCPClicked() =>
Owner.OneCPClicked?.Invoke();
public void OneCPExtraActionClicked() =>
Owner.OneCPExtraActionClicked?.Invoke();
/// <summary>
/// With no handler subscribed, or a null result, the script receives default(TopPaneInfo).
/// </summary>
public TopPaneInfo GetTopPaneInfo() =>
Owner.GetTopPaneInfo?.Invoke() ?? default(TopPaneInfo);
/// <summary>
/// The pattern passes on only a non-null array; with no handler or a null result the script gets
/// null.
/// </summary>
public TopMenu[] GetTopPaneMenus() =>
Owner.GetTopPaneMenus?.Invoke() is {} result? result: null;
/// <summary>
/// Carries the selected menu id, the x and y position for the menu and the token that identifies
/// the opened menu; on platforms other than macOS the adapter handles this by showing a context
/// menu.
/// </summary>
public void NavigationMenuSelected(string menuId, double x, double y, double token) =>
Owner.NavigationMenuSelected?.Invoke(menuId, x, y, token);
public void MiniHubClicked()=>Owner.MiniHubClicked?.Invoke();
}
/// <summary>
/// Script event names, in the same order as the IProperties members they call.
/// </summary>
protected override string[] Events=>["oneCPClicked", "oneCPExtraActionClicked", "getTopPaneInfo", "getTopPaneMenus", "navigationMenuSelected", "miniHubClicked"];
/// <summary>
/// A new array is built from the current IsFixed and ShowNavigationBar values each time this
/// property is read.
/// </summary>
protected override KeyValuePair<string, object>[] PropertiesValues=>[new("isFixed", IsFixed), new("showNavigationBar", ShowNavigationBar)];
}
/// <summary>
/// Simple dialog configuration.
/// </summary>
internal class TopPaneViewDialogConfiguration: Framework.DialogConfiguration {}
/// <summary>
/// Encapsulates the <see cref="ITopPaneViewModuleReact"/> implementation
/// to <see cref="ITopPaneView"/> interface representation.
/// </summary>
internal partial class TopPaneViewAdapter: ViewAdapter<ITopPaneViewModuleReact>, ITopPaneView {
/// <summary>
/// Handlers of ITopPaneView.GetMenuItems, stored on the adapter rather than the module because only
/// the adapter's context menus and native menus use them.
/// </summary>
private Func<InteractionType, IEnumerable<Presenter.InteractionItem>> getMenuItems;
/// <summary>
/// Handlers of ITopPaneView.GetNativeTopMenus; a non-null result from them takes precedence over
/// TopMenus when the native menu bar is built.
/// </summary>
private Func<IEnumerable<TopMenu>> getNativeTopMenus;
/// <summary>
/// Initializes new instance of <see cref="TopPaneViewAdapter"/> class.
/// </summary>
public TopPaneViewAdapter(TopPaneView view): base(view) { }
/// <summary>
/// Initializes new instance of <see cref="TopPaneViewAdapter"/> class.
/// </summary>
/// <param name="module">The actual React view.</param>
/// <param name="viewName">Unique name for view identification</param>
public TopPaneViewAdapter(ITopPaneViewModuleReact module, string viewName = null): base(module, viewName) { }
/// <inheritdoc />
public ITopPaneView View => this;
#region JS events
/// <summary>
/// Every event and property here passes straight to the wrapped module, so subscribing through the
/// adapter or through the module has the same effect.
/// </summary>
public event TopPaneViewOneCPClickedEventHandler OneCPClicked{ add=>Component.OneCPClicked+=value; remove=>Component.OneCPClicked-=value; }
public event TopPaneViewOneCPExtraActionClickedEventHandler OneCPExtraActionClicked{ add=>Component.OneCPExtraActionClicked+=value; remove=>Component.OneCPExtraActionClicked-=value; }
public event TopPaneViewGetTopPaneInfoEventHandler GetTopPaneInfo{ add=>Component.GetTopPaneInfo+=value; remove=>Component.GetTopPaneInfo-=value; }
public event TopPaneViewGetTopPaneMenusEventHandler GetTopPaneMenus{ add=>Component.GetTopPaneMenus+=value; remove=>Component.GetTopPaneMenus-=value; }
public event TopPaneViewNavigationMenuSelectedEventHandler NavigationMenuSelected{ add=>Component.NavigationMenuSelected+=value; remove=>Component.NavigationMenuSelected-=value; }
public event TopPaneViewMiniHubClickedEventHandler MiniHubClicked{ add=>Component.MiniHubClicked+=value; remove=>Component.MiniHubClicked-=value; }
public bool IsFixed { get=>Component.IsFixed; set=>Component.IsFixed=value; }
public bool ShowNavigationBar { get=>Component.ShowNavigationBar; set=>Component.ShowNavigationBar=value; }
#endregion
#region JS methods
/// <summary>
/// Each method forwards to the module, which runs the script method of the matching camel-case
/// name.
/// </summary>
public void RefreshTopPaneView()=>Component.RefreshTopPaneView();
public void RefreshTopPaneViewMenus()=>Component.RefreshTopPaneViewMenus();
public void ShowMenuToThe(MenuRelativePosition relativePosition)=>Component.ShowMenuToThe(relativePosition);
public void TryCloseOpenedMenu(double token) => Component.TryCloseOpenedMenu(token);
public double GetTopPaneHeight()=>Component.GetTopPaneHeight();
public double GetOneCPButtonLeft()=>Component.GetOneCPButtonLeft();
public View.IToolbarViewModule Toolbar => Component.Toolbar;
public View.ISearchBarViewModule SearchBar => Component.SearchBar;
#endregion
/// <summary>
/// Fallback source for the native menu bar, used when there is no GetNativeTopMenus handler or it
/// returns null.
/// </summary>
public IEnumerable<TopMenu> TopMenus{ get; set;}
/// <summary>
/// Explicit interface events, reachable only through ITopPaneView; subscriptions are stored in the
/// private delegate fields rather than on the module.
/// </summary>
event Func<InteractionType, IEnumerable<InteractionItem>> View.ITopPaneView.GetMenuItems{ add=>getMenuItems+=value; remove=>getMenuItems-=value; }
event Func<IEnumerable<TopMenu>> View.ITopPaneView.GetNativeTopMenus{ add => getNativeTopMenus += value; remove => getNativeTopMenus -= value; }
/// <summary>
/// Key and close handling is added only when the navigation bar is shown, which Load turns on for
/// every platform except macOS. The token is kept in Tag so the close handler can tell the script
/// which menu closed.
/// </summary>
protected override ContextMenu CreateContextMenu(double token){
var contextMenu = base.CreateContextMenu(token);
if (ShowNavigationBar) {
contextMenu.KeyDown+=OnContextMenuKeyDown;
contextMenu.Closed+=OnContextMenuClosed;
contextMenu.Tag=token;
}
return contextMenu;
}
void OnContextMenuClosed(object sender, RoutedEventArgs e) {
// Tag holds the double stored in CreateContextMenu, so this unboxing cast matches what was put
// there.
var token=(double)((ContextMenu)sender).Tag;
Component.TryCloseOpenedMenu(token);
}
void OnContextMenuKeyDown(object sender, KeyEventArgs e) {
switch(e.Key){
// Left moves to the neighbouring menu only when the item's parent is not a MenuItem, meaning a
// first-level item. If the source is not a MenuItem at all, the test also gives null and the move
// happens.
case Key.Left:{
// open previous menu
// (if not sub-menu)
if (((e.Source as MenuItem)?.Parent as MenuItem) == null) Component.ShowMenuToThe(MenuRelativePosition.Left);
break;
}case Key.Right:{
// open next menu
// (if leaf-menu)
if (!(e.Source as MenuItem)?.HasSubMenu ?? true) Component.ShowMenuToThe(MenuRelativePosition.Right);
break;
}
}
}
/// <summary>
/// On macOS the menus are built at once if the control already has a visual root, and again
/// whenever it is attached to a visual tree. Elsewhere the navigation bar is shown and menu
/// selections open context menus. Both setups happen before base.Load runs.
/// </summary>
protected override void Load(){
if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) {
BuildNativeTopMenus();
Control.AttachedToVisualTree+=OnAttachedToVisualTree;
}
else {
ShowNavigationBar = true;
NavigationMenuSelected += ShowContextMenu;
}
base.Load();
}
/// <summary>
/// The script's menu id is parsed as an InteractionType name. With no GetMenuItems handler, or an
/// id that does not parse, the menu gets an empty sequence. Enum.TryParse also accepts numeric
/// strings, so a number in range parses too.
/// </summary>
IEnumerable<InteractionItem> GetMenuItems(string menuId) =>
getMenuItems != null && Enum.TryParse<InteractionType>(menuId, out var menu) ? getMenuItems(menu) : Enumerable.Empty<InteractionItem>();
/// <summary>
/// Handler for NavigationMenuSelected, subscribed only on platforms other than macOS; it shows the
/// resolved items at the script's x and y and passes the token along.
/// </summary>
void ShowContextMenu(string menuId, double x, double y, double token)=>View.ShowContextMenu(GetMenuItems(menuId), x, y, token);
void OnAttachedToVisualTree(object sender, Avalonia.VisualTreeAttachmentEventArgs e)=>CreateNativeTopMenus(e.Root);
void BuildNativeTopMenus(){
// Does nothing while the control has no visual root; in that case OnAttachedToVisualTree builds
// the menus once the control is attached.
if (Control.GetVisualRoot() is {} root) Dispatcher.UIThread.AsyncExecuteInUIThread(()=>CreateNativeTopMenus(root));
}
/// <summary>
/// Removes the attach handler that Load adds on macOS; on other platforms it was never added, and
/// removing it is harmless.
/// </summary>
protected override void InnerDispose() {
base.InnerDispose();
Control.AttachedToVisualTree-=OnAttachedToVisualTree;
}
/// <summary>
/// Rebuilds the native menu bar after the menus change; like BuildNativeTopMenus, it does nothing
/// while the control has no visual root.
/// </summary>
public void RefreshNativeTopMenus() => BuildNativeTopMenus();
/// <summary>
/// Puts the top menus (from GetNativeTopMenus, else TopMenus) in the window's native menu bar; their items are
/// read through GetMenuItems when a menu opens, and are disabled while a modal dialog is open.
/// </summary>
void CreateNativeTopMenus(IRenderRoot root){
// Only a root that is an AvaloniaObject can carry the NativeMenu attached property.
if (root is not AvaloniaObject window) return;
var nativeMenu = NativeMenu.GetMenu(window);
// Reuses a menu that is already set on the window, so a rebuild fills the same NativeMenu instead
// of replacing it.
if (nativeMenu == null) {
nativeMenu = new NativeMenu();
NativeMenu.SetMenu(window, nativeMenu);
}
// Order of sources: the GetNativeTopMenus result, then TopMenus, then an empty list. A handler
// that returns null falls through to TopMenus.
var topMenus = getNativeTopMenus?.Invoke() ?? TopMenus ?? Enumerable.Empty<TopMenu>();
// Unlike GetMenuItems(string), this callback already receives an InteractionType, so no parsing
// happens on this path; with no handler each menu gets an empty sequence.
NativeMenuBuilder.Instance.BuildNativeTopMenus(nativeMenu, topMenus, menu => getMenuItems?.Invoke(menu) ?? Enumerable.Empty<InteractionItem>(),
ContextualDispatcher, ContextualDispatcherFrameId, () => Application.Current.HasOpenedModalDialogs());
}
string IWebView.ViewName => ViewName;
}
