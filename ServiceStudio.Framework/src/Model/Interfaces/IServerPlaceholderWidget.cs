namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A server placeholder that knows whether it or an ancestor is refreshed by Ajax. It is a
    /// widget, and its preview is refreshed with the content passed to it.
    /// </summary>
    public interface IServerPlaceholderWidget : IPlaceholderWidget, IWidget
    {
        bool ThisOrAncestorIsAjaxRefreshed { get; }

        bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType);
    }
}
