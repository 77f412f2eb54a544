// ToolsViewModule.cs - V11 Avalonia
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
/// </summary>
public interface IToolsViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IToolsViewModule
{
}

/// <summary>
/// Holds the tools view's C# state and bridges it to the Tools.view script. Methods call out
/// through ExecutionEngine.ExecuteMethod. Script calls arrive on Properties, which raises GetTools
/// and SearchOtherModules.
/// </summary>
public class ToolsViewModule : ViewModuleContainer, IToolsViewModuleReact
{
    private IToolsView view;

    #region IToolsView Implementation

    /// <summary>
    /// Passes an empty view name to GetViewAdapter.
    /// </summary>
    public virtual IToolsView View => GetViewAdapter("");

    /// <summary>
    /// The first call wins: later calls return the cached adapter whatever viewName they pass.
    /// </summary>
    internal IToolsView GetViewAdapter(string viewName) => view ?? (view = new ToolsViewAdapter(this, viewName));

    #endregion

    #region IToolsViewModule events

    /// <summary>
    /// If several handlers subscribe, only the last handler's ToolsDisplay is returned to the
    /// script.
    /// </summary>
    public event ToolsViewGetToolsEventHandler GetTools;

    public event ToolsViewSearchOtherModulesEventHandler SearchOtherModules;

    #endregion IToolsViewModule events

    #region IToolsViewModule Properties

    /// <summary>
    /// Read into PropertiesValues. Setting either one sends nothing to the script by itself.
    /// </summary>
    public bool IsCollapsed { get; set; }

    public string SearchInputShortcut { get; set; }

    #endregion IToolsViewModule Properties

    #region IToolsViewModule Methods

    public void RefreshTools()
    {
        ExecutionEngine.ExecuteMethod(this, "refreshTools");
    }

    public void SetReadOnly(bool isReadonly)
    {
        // The boolean is sent as the single argument of setReadOnly.
        ExecutionEngine.ExecuteMethod(this, "setReadOnly", isReadonly);
    }

    public void SetVisibility(bool isVisible)
    {
        ExecutionEngine.ExecuteMethod(this, "setVisibility", isVisible);
    }

    public void ToggleCollapse()
    {
        // Sends only the toggle and leaves IsCollapsed as it was.
        ExecutionEngine.ExecuteMethod(this, "toggleCollapse");
    }

    public void FocusSearchInput()
    {
        ExecutionEngine.ExecuteMethod(this, "focusSearchInput");
    }

    public void ClearSearchValue()
    {
        ExecutionEngine.ExecuteMethod(this, "clearSearchValue");
    }

    #endregion IToolsViewModule Methods

    #region ViewModule Implementation
    protected override string MainJsSource => @"/ServiceStudio.WebViewImplementation/Generated/Tools.view.js";

    protected override string NativeObjectName => "ToolsView";

    protected override string ModuleName => "Tools.view";

    protected override object CreateNativeObject()
    {
        return new Properties(this);
    }

    /// <summary>
    /// The camelCase names of the two Properties methods the script may call.
    /// </summary>
    protected override string[] Events => new[] {
        "getTools",
        "searchOtherModules",
    };

    /// <summary>
    /// Rebuilt on each read. SearchInputShortcut is null here until something sets it.
    /// </summary>
    protected override KeyValuePair<string, object>[] PropertiesValues => new[] {
        new KeyValuePair<string, object>("isCollapsed", IsCollapsed),
        new KeyValuePair<string, object>("searchInputShortcut", SearchInputShortcut),
    };

    #endregion ViewModule Implementation

    #region Receives events and properties calls

    private class Properties : IProperties
    {
        #region View implementation

        protected ToolsViewModule Owner { get; }

        public Properties(ToolsViewModule owner)
        {
            Owner = owner;
        }

        #endregion View implementation


        #region Synchronous events

        /// <summary>
        /// With no subscriber, the null-conditional invoke yields null and ?? substitutes
        /// default(ToolsDisplay). searchTerm is passed on exactly as received.
        /// </summary>
        public ToolsDisplay GetTools(string searchTerm) => Owner.GetTools?.Invoke(searchTerm) ?? default;

        /// <summary>
        /// With no subscriber, nothing happens.
        /// </summary>
        public void SearchOtherModules(string searchTerm) => Owner.SearchOtherModules?.Invoke(searchTerm);

        #endregion Synchronous events
    }

    /// <summary>
    /// The calls the native object offers to the script; Properties implements them.
    /// </summary>
    internal interface IProperties
    {
        #region Methods called from the engine

        ToolsDisplay GetTools(string searchTerm);
        void SearchOtherModules(string searchTerm);

        #endregion Methods called from the engine
    }

    #endregion Receives events and properties calls
}
