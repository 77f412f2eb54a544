/*
 * Presents the snake game module through ISnakeGameView. GameOver subscriptions are forwarded to
 * the module, so the adapter keeps none.
 */
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    internal partial class SnakeGameViewAdapter : ViewAdapter<ISnakeGameViewModuleReact>, ISnakeGameView
    {
        public ISnakeGameView View => this;

        public event SnakeGameViewGameOverEventHandler GameOver
        {
            add => Component.GameOver += value;
            remove => Component.GameOver -= value;
        }

    }
}
