/*
 * Describes a breadcrumb trail over several editors: items with an id and title, the active item
 * as an index held in a double, and the editor view's name.
 */
namespace ServiceStudio.View
{
    public struct BreadcrumbItem {
        public double id { get; set; }
        public string title { get; set; }
    }

    public struct MultipleEditorsState {
        public BreadcrumbItem[] breadcrumbItems { get; set; }
        public double activeBreadcrumbItemIndex { get; set; }
        public string editorViewName { get; set; }
    }
}
