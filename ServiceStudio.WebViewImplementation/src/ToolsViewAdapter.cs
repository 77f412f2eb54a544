// ToolsViewAdapter.cs - V11 Avalonia adapter for ToolsView
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// Forwards every IToolsView member to the base's Component cast to IToolsViewModule. No state
/// lives here.
/// </summary>
internal class ToolsViewAdapter : ViewAdapter<IToolsViewModuleReact>, IToolsView
{
    /// <summary>
    /// Called from ToolsView.View with the control itself.
    /// </summary>
    public ToolsViewAdapter(ToolsView view) : base(view)
    {
    }

    /// <summary>
    /// Called from ToolsViewModule.GetViewAdapter with the module and a view name.
    /// </summary>
    public ToolsViewAdapter(IToolsViewModuleReact module, string viewName = null) : base(module, viewName)
    {
    }

    public IToolsView View => this;

    // Events delegations
    public event ToolsViewGetToolsEventHandler GetTools
    {
        // The handler goes directly onto the component's event, and removal needs the same
        // delegate instance.
        add => ((IToolsViewModule)Component).GetTools += value;
        remove => ((IToolsViewModule)Component).GetTools -= value;
    }

    public event ToolsViewSearchOtherModulesEventHandler SearchOtherModules
    {
        add => ((IToolsViewModule)Component).SearchOtherModules += value;
        remove => ((IToolsViewModule)Component).SearchOtherModules -= value;
    }

    // Properties delegations
    public bool IsCollapsed
    {
        // Both properties read and write the component on every access.
        get => ((IToolsViewModule)Component).IsCollapsed;
        set => ((IToolsViewModule)Component).IsCollapsed = value;
    }

    public string SearchInputShortcut
    {
        get => ((IToolsViewModule)Component).SearchInputShortcut;
        set => ((IToolsViewModule)Component).SearchInputShortcut = value;
    }

    // Methods delegations
    public void RefreshTools() => ((IToolsViewModule)Component).RefreshTools();

    /// <summary>
    /// The flag is passed on unchanged, as is the one in SetVisibility.
    /// </summary>
    public void SetReadOnly(bool isReadonly) => ((IToolsViewModule)Component).SetReadOnly(isReadonly);

    public void SetVisibility(bool isVisible) => ((IToolsViewModule)Component).SetVisibility(isVisible);

    public void ToggleCollapse() => ((IToolsViewModule)Component).ToggleCollapse();

    public void FocusSearchInput() => ((IToolsViewModule)Component).FocusSearchInput();

    public void ClearSearchValue() => ((IToolsViewModule)Component).ClearSearchValue();

    #region Explicit IWebView implementation

    /// <summary>
    /// Reachable only through an IWebView reference, and returns the base's ViewName.
    /// </summary>
    string IWebView.ViewName => ViewName;

    #endregion Explicit IWebView implementation
}
