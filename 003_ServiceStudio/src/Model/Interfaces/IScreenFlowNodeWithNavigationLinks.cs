namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Call this after a change so the navigation link status is computed again.
    /// </summary>
    public interface IScreenFlowNodeWithNavigationLinks : IScreenFlowNode
    {
        void InvalidateNavigationLinksStatus ();
    }
}
