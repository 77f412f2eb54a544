/*
 * HTML element widget with visibility set from a string and a retrievable submit on-click event.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface INonReferenceSubmitWidget : IHtmlElementWidget
    {
        void SetVisible(string value);
        global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent();
    }
}
