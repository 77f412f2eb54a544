/*
 * Contract for the tools module. The implementer raises GetTools and SearchOtherModules. Callers
 * set the collapse state and a search shortcut and call methods to refresh, set read-only or
 * visible, toggle collapse, and focus or clear the search input.
 */
using ServiceStudio.Presenter;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface IToolsViewModule
    {
        IToolsView View { get;}

        //Events
        event ToolsViewGetToolsEventHandler GetTools;
        event ToolsViewSearchOtherModulesEventHandler SearchOtherModules;

        //Properties
        bool IsCollapsed { set; get; }
        string SearchInputShortcut { set; get; }
        

        void RefreshTools();

        void SetReadOnly(bool isReadonly);

        void SetVisibility(bool isVisible);

        void ToggleCollapse();

        void FocusSearchInput();

        void ClearSearchValue();
    }
}
