/*
 * Connects the translations editor script module to .NET. TranslationsEditorView is the hosting
 * control and forwards everything to its TranslationsEditorViewModule, and
 * TranslationsEditorViewAdapter presents either one as ITranslationsEditorView. User actions in
 * the script, such as choosing a locale or behavior, typing a search, synchronizing or clicking a
 * breadcrumb, arrive as calls on the Properties object, which raises the module's events. Initial
 * values reach the script through PropertiesValues, and later updates go through RefreshView. The
 * data grid is a child module created on first use.
 */
namespace ServiceStudio.WebViewImplementation; using System; using System.Collections.Generic; using System.Diagnostics; using Avalonia;
using Avalonia.Controls; using Avalonia.Interactivity; using Avalonia.Media;
using Framework; using ReactViewControl;
using View;
/// <summary>
/// The TranslationsEditor View.
/// </summary>
public class TranslationsEditorView: ExtendedReactView, ITranslationsEditorViewModule {
/// <summary>
/// Created on the first read of View and reused afterwards, so every caller shares one adapter
/// around this control.
/// </summary>
private ITranslationsEditorView view;
/// <summary>
/// The view adapter.
/// </summary>
public ITranslationsEditorView View => view != null ? view : (view = new TranslationsEditorViewAdapter(this));
/// <summary>
/// Initializes new instance of <see cref="TranslationsEditorView"/> class.
/// </summary>
public TranslationsEditorView(): base(new TranslationsEditorViewModule()) { }
#region JS events
/// <summary>
/// The cast holds because the constructor always hands the base a new TranslationsEditorViewModule.
/// </summary>
protected TranslationsEditorViewModule MainModule => (TranslationsEditorViewModule)base.MainModule;
/// <inheritdoc />
public event TranslationsEditorViewSelectedLocaleChangedEventHandler SelectedLocaleChanged{ add=>MainModule.SelectedLocaleChanged+=value; remove=>MainModule.SelectedLocaleChanged-=value; }
/// <inheritdoc />
public event TranslationsEditorViewSelectedBehaviorChangedEventHandler SelectedBehaviorChanged{ add=>MainModule.SelectedBehaviorChanged+=value; remove=>MainModule.SelectedBehaviorChanged-=value; }
/// <inheritdoc />
public event TranslationsEditorViewSearchValueChangedEventHandler SearchValueChanged{ add=>MainModule.SearchValueChanged+=value; remove=>MainModule.SearchValueChanged-=value; }
/// <inheritdoc />
public event TranslationsEditorViewSynchronizeWithWorkspaceEventHandler SynchronizeWithWorkspace{ add=>MainModule.SynchronizeWithWorkspace+=value; remove=>MainModule.SynchronizeWithWorkspace-=value; }
/// <inheritdoc />
public event TranslationsEditorViewBreadcrumbClickedEventHandler BreadcrumbClicked{ add=>MainModule.BreadcrumbClicked+=value; remove=>MainModule.BreadcrumbClicked-=value; }
/// <inheritdoc />
public string InitialLocale{ get=>MainModule.InitialLocale; set=>MainModule.InitialLocale=value; }
/// <inheritdoc />
public string InitialBehavior{ get=>MainModule.InitialBehavior; set=>MainModule.InitialBehavior=value; }
/// <inheritdoc />
public string[] Locales{ get=>MainModule.Locales; set=>MainModule.Locales=value; }
/// <inheritdoc />
public string[] Behaviors{ get=>MainModule.Behaviors; set=>MainModule.Behaviors=value; }
/// <inheritdoc />
public StatisticsEntry[] Statistics{ get=>MainModule.Statistics; set=>MainModule.Statistics=value; }
/// <inheritdoc />
public BreadcrumbItem[] BreadcrumbItems{ get=>MainModule.BreadcrumbItems; set=>MainModule.BreadcrumbItems=value; }
#endregion
#region JS methods
/// <inheritdoc />
public void RefreshView(string newLocale, string[] locales, StatisticsEntry[] statistics, BreadcrumbItem[] breadcrumbItems)=>MainModule.RefreshView(newLocale, locales, statistics, breadcrumbItems);
/// <inheritdoc />
public IDataGridViewModule TranslationsEditorDataGrid => MainModule.TranslationsEditorDataGrid;
#endregion
}
/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface ITranslationsEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITranslationsEditorViewModule
{
}

/// <summary>
/// <see cref="ITranslationsEditorViewModule"/> implementation class.
/// </summary>
public class TranslationsEditorViewModule: ViewModuleContainer, ITranslationsEditorViewModuleReact {
/// <summary>
/// Holds the single adapter for this module once one has been requested.
/// </summary>
private ITranslationsEditorView view;
/// <inheritdoc />
public virtual ITranslationsEditorView View => GetViewAdapter("");
/// <summary>
/// The first call fixes the adapter's view name; later calls return the cached adapter and ignore
/// the name they pass. View passes an empty name.
/// </summary>
internal ITranslationsEditorView GetViewAdapter(string viewName) => view != null ? view : ( view = new TranslationsEditorViewAdapter(this, viewName));
#region JS events
/// <inheritdoc />
public event TranslationsEditorViewSelectedLocaleChangedEventHandler SelectedLocaleChanged;
/// <inheritdoc />
public event TranslationsEditorViewSelectedBehaviorChangedEventHandler SelectedBehaviorChanged;
/// <inheritdoc />
public event TranslationsEditorViewSearchValueChangedEventHandler SearchValueChanged;
/// <inheritdoc />
public event TranslationsEditorViewSynchronizeWithWorkspaceEventHandler SynchronizeWithWorkspace;
/// <inheritdoc />
public event TranslationsEditorViewBreadcrumbClickedEventHandler BreadcrumbClicked;
/// <inheritdoc />
public string InitialLocale { get; set; }
/// <inheritdoc />
public string InitialBehavior { get; set; }
/// <inheritdoc />
public string[] Locales { get; set; }
/// <inheritdoc />
public string[] Behaviors { get; set; }
/// <inheritdoc />
public StatisticsEntry[] Statistics { get; set; }
/// <inheritdoc />
public BreadcrumbItem[] BreadcrumbItems { get; set; }
#endregion
#region JS methods
/// <inheritdoc />
public void RefreshView(string newLocale, string[] locales, StatisticsEntry[] statistics, BreadcrumbItem[] breadcrumbItems)=>ExecutionEngine.ExecuteMethod(this, "refreshView", newLocale, locales, statistics, breadcrumbItems);
/// <inheritdoc />
public IDataGridViewModule TranslationsEditorDataGrid => GetOrAddChildView<DataGridViewModule>("translationsEditorDataGrid");
#endregion
/// <summary>
/// These names tie this class to the generated TranslationsEditor.view.js bundle and to the name
/// under which the Properties object is exposed to the script.
/// </summary>
protected override string MainJsSource=>"/ServiceStudio.WebViewImplementation/Generated/TranslationsEditor.view.js";
protected override string NativeObjectName=>"TranslationsEditorView";
protected override string ModuleName=>"TranslationsEditor.view";
/// <summary>
/// This is the object the script calls into; each call is routed to the module event of the same
/// name.
/// </summary>
protected override object CreateNativeObject() => new Properties(this);
/// <summary>
/// The calls the script can make into .NET, one for each entry in Events, which uses the same names
/// in camel case.
/// </summary>
internal interface IProperties {
void SelectedLocaleChanged(string culture);
void SelectedBehaviorChanged(string behavior);
void SearchValueChanged(string searchString);
void SynchronizeWithWorkspace();
/// <summary>
/// The index arrives as a double and is passed on unchanged, so any conversion to an integer
/// position is left to the handlers.
/// </summary>
void BreadcrumbClicked(double index);
}
/// <summary>
/// Each method is a no-op when nothing is subscribed to the matching event.
/// </summary>
private class Properties: IProperties {
protected TranslationsEditorViewModule Owner { get; }
public Properties(TranslationsEditorViewModule owner) {
Owner = owner;
}
public void SelectedLocaleChanged(string culture) =>
Owner.SelectedLocaleChanged?.Invoke(culture);
public void SelectedBehaviorChanged(string behavior) =>
Owner.SelectedBehaviorChanged?.Invoke(behavior);
public void SearchValueChanged(string searchString) =>
Owner.SearchValueChanged?.Invoke(searchString);
public void SynchronizeWithWorkspace() =>
Owner.SynchronizeWithWorkspace?.Invoke();
public void BreadcrumbClicked(double index) =>
Owner.BreadcrumbClicked?.Invoke(index);
}
/// <summary>
/// Script event names, in the same order as the IProperties members they call.
/// </summary>
protected override string[] Events=>["selectedLocaleChanged", "selectedBehaviorChanged", "searchValueChanged", "synchronizeWithWorkspace", "breadcrumbClicked"];
/// <summary>
/// Built anew from the current property values on each read, and nulls are passed as they are.
/// Behaviors and InitialBehavior reach the script only this way, since RefreshView updates only the
/// locale, the locales, the statistics and the breadcrumbs.
/// </summary>
protected override KeyValuePair<string, object>[] PropertiesValues=>[
new("initialLocale", InitialLocale),
new("initialBehavior", InitialBehavior),
new("locales", Locales),
new("behaviors", Behaviors),
new("statistics", Statistics),
new("breadcrumbItems", BreadcrumbItems)];
}
/// <summary>
/// Simple dialog configuration.
/// </summary>
internal partial class TranslationsEditorViewDialogConfiguration: Framework.DialogConfiguration {}
/// <summary>
/// Encapsulates the <see cref="ITranslationsEditorViewModuleReact"/> implementation
/// to <see cref="ITranslationsEditorView"/> interface representation.
/// </summary>
internal class TranslationsEditorViewAdapter: ViewAdapter<ITranslationsEditorViewModuleReact>, ITranslationsEditorView {
/// <summary>
/// Initializes new instance of <see cref="TranslationsEditorViewAdapter"/> class.
/// </summary>
public TranslationsEditorViewAdapter(TranslationsEditorView view): base(view) { }
/// <summary>
/// Initializes new instance of <see cref="TranslationsEditorViewAdapter"/> class.
/// </summary>
/// <param name="module">The actual React view.</param>
/// <param name="viewName">Unique name for view identification</param>
public TranslationsEditorViewAdapter(ITranslationsEditorViewModuleReact module, string viewName = null): base(module, viewName) { }
/// <inheritdoc />
public ITranslationsEditorView View => this;
#region JS events
/// <summary>
/// Every event and property here passes straight to the wrapped module, so subscribing through the
/// adapter or through the module has the same effect.
/// </summary>
public event TranslationsEditorViewSelectedLocaleChangedEventHandler SelectedLocaleChanged{ add=>Component.SelectedLocaleChanged+=value; remove=>Component.SelectedLocaleChanged-=value; }
public event TranslationsEditorViewSelectedBehaviorChangedEventHandler SelectedBehaviorChanged{ add=>Component.SelectedBehaviorChanged+=value; remove=>Component.SelectedBehaviorChanged-=value; }
public event TranslationsEditorViewSearchValueChangedEventHandler SearchValueChanged{ add=>Component.SearchValueChanged+=value; remove=>Component.SearchValueChanged-=value; }
public event TranslationsEditorViewSynchronizeWithWorkspaceEventHandler SynchronizeWithWorkspace{ add=>Component.SynchronizeWithWorkspace+=value; remove=>Component.SynchronizeWithWorkspace-=value; }
public event TranslationsEditorViewBreadcrumbClickedEventHandler BreadcrumbClicked{ add=>Component.BreadcrumbClicked+=value; remove=>Component.BreadcrumbClicked-=value; }
public string InitialLocale { get=>Component.InitialLocale; set=>Component.InitialLocale=value; }
public string InitialBehavior { get=>Component.InitialBehavior; set=>Component.InitialBehavior=value; }
public string[] Locales { get=>Component.Locales; set=>Component.Locales=value; }
public string[] Behaviors { get=>Component.Behaviors; set=>Component.Behaviors=value; }
public StatisticsEntry[] Statistics { get=>Component.Statistics; set=>Component.Statistics=value; }
public BreadcrumbItem[] BreadcrumbItems { get=>Component.BreadcrumbItems; set=>Component.BreadcrumbItems=value; }
#endregion
#region JS methods
/// <summary>
/// Forwards to the module, which runs the script's refreshView with all four arguments in the same
/// order.
/// </summary>
public void RefreshView(string newLocale, string[] locales, StatisticsEntry[] statistics, BreadcrumbItem[] breadcrumbItems)=>Component.RefreshView(newLocale, locales, statistics, breadcrumbItems);
/// <summary>
/// Returned from the module, which creates the child data grid named translationsEditorDataGrid on
/// first access and returns that same child on later reads.
/// </summary>
public View.IDataGridViewModule TranslationsEditorDataGrid => Component.TranslationsEditorDataGrid;
#endregion
string IWebView.ViewName => ViewName;
}
