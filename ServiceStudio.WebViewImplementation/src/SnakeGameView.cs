/*
 * Wraps SnakeGameViewModule as a standalone React view. Its single GameOver event is forwarded to
 * the module, and one lazily created adapter is exposed through View.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class SnakeGameView : ExtendedReactView, ISnakeGameViewModule
    {

        private ISnakeGameView view;
        public ISnakeGameView View
        {
            get
            {
                return view ?? (view = new SnakeGameViewAdapter(this));
            }
        }

        public SnakeGameView() : base(new SnakeGameViewModule()) { }

        /// <summary>
        /// The cast matches the SnakeGameViewModule passed in the constructor.
        /// </summary>
        protected new SnakeGameViewModule MainModule { get { return (SnakeGameViewModule) base.MainModule; } }

        public event SnakeGameViewGameOverEventHandler GameOver
        {
            add => MainModule.GameOver += value;
            remove => MainModule.GameOver -= value;
        }
    }

}
