/*
 * Constructors for the snake game adapter, over a SnakeGameView or over a module with an optional
 * view name.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class SnakeGameViewAdapter
    {
        public SnakeGameViewAdapter(SnakeGameView view) : base(view)
        {
        }

        public SnakeGameViewAdapter(ISnakeGameViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }
        /// <summary>
        /// Exposes the base ViewName through the IWebView contract.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
