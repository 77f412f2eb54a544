/*
 * Exposes the multiple editors view, with events to fetch breadcrumb items, the active breadcrumb
 * index and the inner view name and to report breadcrumb clicks. It also has refresh calls and a
 * breadcrumb toolbar module.
 */
namespace ServiceStudio.View;

public interface IMultipleEditorsViewModule
{
    IMultipleEditorsView View { get; }

    event MultipleEditorsViewGetBreadcrumbItemsEventHandler GetBreadcrumbItems;
    event MultipleEditorsViewGetActiveBreadcrumbItemIndexEventHandler GetActiveBreadcrumbItemIndex;
    event MultipleEditorsViewBreadcrumbItemClickedEventHandler BreadcrumbItemClicked;
    event MultipleEditorsViewGetInnerViewNameEventHandler GetInnerViewName;

    void Refresh();

    void RefreshInnerView();

    IToolbarViewModule BreadcrumbToolbar { get; }
}
