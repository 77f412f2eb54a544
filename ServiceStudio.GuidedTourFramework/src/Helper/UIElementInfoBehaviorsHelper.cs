/*
 * Finds a tour step's target element in the UI and either focuses it or reads its value. Both
 * public methods use the selected top-level presenter of the first aggregator window. They search
 * that presenter's owned views for one whose full type name equals the target's ElementPath and
 * pass the element name to it. A null presenter, a null view list or no matching view makes
 * focusing do nothing and reading return null.
 */
using System.Linq;
using BridaNia.GuidedTour.Framework;
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.GuidedTourFramework.Helper;

internal static class UIElementInfoBehaviorsHelper
{

    public static void FocusUIElement(GuidedTourStepTarget target)
    {
        RuntimeImplementation.Instance.AggregatorWindows.First()
            .SelectedTopLevelPresenter.FocusUIElement(target.ElementPath, target.ElementName);
    }
    
    private static void FocusUIElement(this ITopLevelPresenter topLevelPresenter, string elementPath, string elementName)
    {
        if(topLevelPresenter == null)
            return;

        var allChildViews = topLevelPresenter.GetAllOwnedViews(false);
        if(allChildViews == null)
            return;

        // Only the first view whose type name matches is focused, even if several match.
        var mainChildView = allChildViews.Where(childView => childView.GetType().FullName == elementPath).FirstOrDefault();
        mainChildView?.FocusUIElement(elementName);
    }

    public static string? TryGetUIElementValue(GuidedTourStepTarget target)
    {
        return RuntimeImplementation.Instance.AggregatorWindows.First()
            .SelectedTopLevelPresenter.TryGetUIElementValue(target.ElementPath, target.ElementName);
    }
    
    private static string? TryGetUIElementValue(this ITopLevelPresenter? topLevelPresenter, string elementPath, string elementName)
    {
        if(topLevelPresenter == null)
            return null;

        var allChildViews = topLevelPresenter.GetAllOwnedViews(false);
        if(allChildViews == null)
            return null;

        // Each matching view is tried in turn and the first non-null value wins, so several views
        // of the same type can be searched.
        var foundValue = allChildViews
            .Where(childView => childView.GetType().FullName == elementPath)
            .Select(childView => childView.TryGetUIElementValue(elementName))
            .Where(value => value != null).FirstOrDefault();

        return foundValue;
    }
}
