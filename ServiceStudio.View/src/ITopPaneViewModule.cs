/*
 * Contract for the top pane module. It exposes its view, search bar and toolbar modules, and
 * raises events for OneCP clicks, info and menu requests, navigation menu selection and mini-hub
 * clicks. Callers refresh it or its menus, place a menu relative to it, try to close an opened
 * menu by a double token, and read its height and the OneCP button's left edge.
 */
using ServiceStudio.CopyPaste;

using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITopPaneViewModule
    {
        ITopPaneView View { get; }

        ISearchBarViewModule SearchBar { get; }

        IToolbarViewModule Toolbar { get; }

        //Events
        event TopPaneViewOneCPClickedEventHandler OneCPClicked;
        event TopPaneViewOneCPExtraActionClickedEventHandler OneCPExtraActionClicked;
        event TopPaneViewGetTopPaneInfoEventHandler GetTopPaneInfo;
        event TopPaneViewGetTopPaneMenusEventHandler GetTopPaneMenus;
        event TopPaneViewNavigationMenuSelectedEventHandler NavigationMenuSelected;
        event TopPaneViewMiniHubClickedEventHandler MiniHubClicked;

        //Properties
        bool IsFixed { set; get; }
        bool ShowNavigationBar { set; get; }

        void RefreshTopPaneView();

        void RefreshTopPaneViewMenus();

        void ShowMenuToThe(MenuRelativePosition relativePosition);

        void TryCloseOpenedMenu(double token);

        /// <summary>
        /// Both measurements come back as doubles.
        /// </summary>
        double GetTopPaneHeight();

        double GetOneCPButtonLeft();
    }
}
