/*
 * Declares a flow view that is both the flow module contract and a web view. It exposes the
 * position of an opened context menu as a nullable pair of ints, which is null when none applies.
 */
namespace ServiceStudio.View
{
    public interface IFlowView : IFlowViewModule, IWebView
    {
        (int X, int Y)? OpenedContextMenuPosition { get; }
    }
}
