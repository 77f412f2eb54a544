// ToolsView.cs - V11 Avalonia
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation;

/// <summary>
/// React-backed control whose IToolsViewModule members all relay to the ToolsViewModule created in
/// its constructor, keeping no state of its own.
/// </summary>
public class ToolsView : ExtendedReactView, IToolsViewModule
{
    private IToolsView view;

    #region IToolsView Implementation

    /// <summary>
    /// Builds the adapter on first access and reuses it afterwards. The adapter wraps this control.
    /// </summary>
    public IToolsView View => view ?? (view = new ToolsViewAdapter(this));

    #endregion

    public ToolsView() : base(new ToolsViewModule()) { }

    /// <summary>
    /// The cast holds because the only constructor passes a ToolsViewModule.
    /// </summary>
    protected ToolsViewModule MainModule => (ToolsViewModule)base.MainModule;

    #region IToolsViewModule events

    public event ToolsViewGetToolsEventHandler GetTools
    {
        add => MainModule.GetTools += value;
        remove => MainModule.GetTools -= value;
    }

    public event ToolsViewSearchOtherModulesEventHandler SearchOtherModules
    {
        add => MainModule.SearchOtherModules += value;
        remove => MainModule.SearchOtherModules -= value;
    }

    #endregion IToolsViewModule events

    #region IToolsViewModule Properties

    public bool IsCollapsed
    {
        // Stored on the module. ToggleCollapse below does not change this value, because the
        // module only sends the toggle to the script.
        get => MainModule.IsCollapsed;
        set => MainModule.IsCollapsed = value;
    }

    public string SearchInputShortcut
    {
        get => MainModule.SearchInputShortcut;
        set => MainModule.SearchInputShortcut = value;
    }

    #endregion IToolsViewModule Properties

    #region IToolsViewModule Methods

    public void RefreshTools()
    {
        MainModule.RefreshTools();
    }

    /// <summary>
    /// Each method from here down relays to the module, which forwards the call, plus any flag, to
    /// the script.
    /// </summary>
    public void SetReadOnly(bool isReadonly)
    {
        MainModule.SetReadOnly(isReadonly);
    }

    public void SetVisibility(bool isVisible)
    {
        MainModule.SetVisibility(isVisible);
    }

    public void ToggleCollapse()
    {
        MainModule.ToggleCollapse();
    }

    public void FocusSearchInput()
    {
        MainModule.FocusSearchInput();
    }

    public void ClearSearchValue()
    {
        MainModule.ClearSearchValue();
    }

    #endregion IToolsViewModule Methods
}
