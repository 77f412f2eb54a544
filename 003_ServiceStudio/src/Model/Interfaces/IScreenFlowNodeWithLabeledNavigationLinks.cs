namespace ServiceStudio.Model.Interfaces
{
    public interface IScreenFlowNodeWithLabeledNavigationLinks
    {
    }
}
