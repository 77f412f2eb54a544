/*
 * Breadcrumb callbacks for a multi-editor view: it pulls items, the active item index and the
 * inner view name, and reports clicks by item index. Indices are passed as double.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate BreadcrumbItem[] MultipleEditorsViewGetBreadcrumbItemsEventHandler();

    public delegate void MultipleEditorsViewBreadcrumbItemClickedEventHandler(double selectedBreadcrumbItem);
    
    public delegate string MultipleEditorsViewGetInnerViewNameEventHandler();

    public delegate double MultipleEditorsViewGetActiveBreadcrumbItemIndexEventHandler();
}
