/*
 * Hosts the snake game view module, whose only traffic is the gameOver call from the script side.
 * The nested Properties object receives that call and raises the managed GameOver event. There are
 * no commands or initial properties, and one adapter per module is cached after first use.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISnakeGameViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISnakeGameViewModule
    {
    }

    public class SnakeGameViewModule : ViewModuleContainer, ISnakeGameViewModuleReact
    {
        private ISnakeGameView view;

        public virtual ISnakeGameView View
        {
            get { return GetViewAdapter(""); }
        }

        /// <summary>
        /// Only the first call's viewName counts; later calls return the cached adapter.
        /// </summary>
        internal ISnakeGameView GetViewAdapter(string viewName)
        {
            return view ?? (view = new SnakeGameViewAdapter(this, viewName));
        }

        public event SnakeGameViewGameOverEventHandler GameOver;

        protected override string MainJsSource
        {
            get
            {
                return "/ServiceStudio.WebViewImplementation/Generated/SnakeGame.view.js";
            }
        }

        /// <summary>
        /// This native object name has no View suffix, so it must be copied exactly as written.
        /// </summary>
        protected override string NativeObjectName { get { return "SnakeGame"; } }

        protected override string ModuleName { get { return "SnakeGame.view"; } }

        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[]{"gameOver"};
            }
        }

        internal interface IProperties
        {
            void GameOver();
        }

        class Properties : IProperties
        {

            protected SnakeGameViewModule Owner { get; }

            public Properties(SnakeGameViewModule owner)
            {
                Owner = owner;
            }

            /// <summary>
            /// With no subscriber the call is ignored. The delegate is copied to a local first, so
            /// it cannot become null between the test and the call.
            /// </summary>
            public void GameOver()
            {
                var handlers = Owner.GameOver;
                if (handlers != null)
                    handlers();
            }
        }
    }
}
