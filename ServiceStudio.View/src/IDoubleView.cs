/*
 * Declares a view that is both the double-view module contract and a web view. It creates two
 * kinds of inner views, local and foreign, each constrained to IWebView.
 */
namespace ServiceStudio.View
{
    public interface IDoubleView : IDoubleViewModule, IWebView
    {
        T CreateInnerLocalView<T>() where T : IWebView;
        T CreateInnerForeignView<T>() where T : IWebView;
    }
}
