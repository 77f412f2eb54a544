namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// A server placeholder that knows whether it or an ancestor is refreshed by Ajax.
    /// </summary>
    public interface IServerPlaceholderWidget : IPlaceholderWidget
    {
        bool ThisOrAncestorIsAjaxRefreshed { get; }
    }
}
