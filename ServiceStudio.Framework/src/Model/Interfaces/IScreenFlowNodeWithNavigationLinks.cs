/*
 * Screen flow node that reports a link status for each target node, with a call that invalidates
 * those statuses.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlowNodeWithNavigationLinks : IScreenFlowNode, INode
    {
        void InvalidateNavigationLinksStatus ();
        global::BridaNia.Model.Implementation.Enumerations.NavigationLinkStatus GetNavigationLinkStatus(AbstractNode targetNode);
    }
}
