/*
 * Switches the aggregator window's selected top-level presenter, either straight to the server or
 * BridaNia presenter, or cyclically to the next or previous tab. Cycling rebuilds the presenter
 * list in the view's tab order, finds the current selection in it, and wraps around at either end.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;

internal class AggregatorWindowTabsNavigator : IAggregatorWindowTabsNavigator
{
    private readonly IAggregatorWindow aggregatorWindow;

    public AggregatorWindowTabsNavigator(IAggregatorWindow aggregatorWindow)
    {
        this.aggregatorWindow = aggregatorWindow;
    }

    public void ShowServerTab()
    {
        aggregatorWindow.SelectedTopLevelPresenter = aggregatorWindow.ServerPagePresenter;
    }

    public void ShowBridaNiaTab()
    {
        aggregatorWindow.SelectedTopLevelPresenter = aggregatorWindow.BridaNiaBrowserPresenter;
    }

    public void ShowNextTab()
    {
        ShowNextOrPreviousTab();
    }

    public void ShowPreviousTab()
    {
        ShowNextOrPreviousTab(false);
    }

    private void ShowNextOrPreviousTab(bool goesForward = true)
    {
        var topLevelPresenterList = TopLevelPresenters.ToList();
        // Adding Count before the modulo keeps the backward index non-negative; with 3 tabs,
        // forward from index 2 gives (2+1)%3 = 0 and backward from 0 gives (0-1+3)%3 = 2.
        int nextTabIndex = (CurrentTabIndex + 1) % topLevelPresenterList.Count;
        if(!goesForward)
        {
            nextTabIndex = (CurrentTabIndex - 1 + topLevelPresenterList.Count) % topLevelPresenterList.Count;
        }
        aggregatorWindow.SelectedTopLevelPresenter = topLevelPresenterList[nextTabIndex];
    }

    private int CurrentTabIndex
    {
        get
        {
            var tabs = TopLevelPresenters;
            return tabs.IndexOf(aggregatorWindow.SelectedTopLevelPresenter);
        }
    }

    private IEnumerable<ITopLevelPresenter> TopLevelPresenters
    {
        get
        {
            var presenters = aggregatorWindow.TopLevelPresenters;
            // Each presenter is placed at its view's tab index, so the order follows the visible
            // tabs, not enumeration order; an index outside 0..Count-1 throws, and two presenters
            // sharing an index leave a null slot.
            var presentersArrayFromEnumerable = new ITopLevelPresenter[presenters.Count()];

            foreach(var presenter in presenters)
            {
                var topLevelPresenterIndex = aggregatorWindow.View.GetTopLevelViewTabIndex(presenter.View);
                presentersArrayFromEnumerable[topLevelPresenterIndex] = presenter;
            }

            return presentersArrayFromEnumerable;
        }
    }
}
