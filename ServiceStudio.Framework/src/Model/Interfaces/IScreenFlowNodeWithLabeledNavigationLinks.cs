namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlowNodeWithLabeledNavigationLinks
    {
        /// <summary>
        /// The label of this node's navigation link to the given target node; null when it has none.
        /// </summary>
        string GetNavigationLinkLabel(AbstractNode targetNode);
    }
}
