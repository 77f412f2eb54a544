namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A link widget of the module itself (Link, EmailLink): its click event holds the destination,
    /// and its visibility is an expression.
    /// </summary>
    public interface INonReferenceLinkWidget
    {
        WebWidgetEvents.AbstractSubmitWidgetOnClickEvent GetOnClickEvent();
        void SetVisible(string value);
    }
}
