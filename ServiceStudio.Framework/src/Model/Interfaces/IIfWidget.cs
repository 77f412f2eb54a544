/*
 * Describes an if widget that exposes its true and false branch widgets.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IIfWidget : IWidget, IWidgetWithDesignMode
    {
        IIfBranchWidget TrueBranch { get; }
        IIfBranchWidget FalseBranch { get; }
    }
}
