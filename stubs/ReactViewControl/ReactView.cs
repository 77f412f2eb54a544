// Stand-in for the maker's ReactViewControl.ReactView: an Avalonia control where the React page would be shown. The
// page's bundles exist nowhere and no browser engine is there, so it shows nothing. It keeps the main module and the
// factory's plugins, becomes ready when its component is loaded (Ready is raised on the UI thread), drops the calls made
// into the page and gives the type's default for evaluations. It raises no page events of its own (resource requests,
// drags, native calls), because no page makes them.
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Threading;
using WebViewControl;

namespace ReactViewControl
{
    public class ReactView : Control, IDisposable
    {
        private readonly IViewModule[] plugins;
        private ReactViewFactory factory;
        private ResourceUrl defaultStyleSheet;
        private bool isLoaded;
        private bool isDisposed;

        protected ReactView(IViewModule mainModule)
        {
            MainModule = mainModule ?? throw new ArgumentNullException(nameof(mainModule));
            (mainModule as ViewModuleContainer)?.Bind(this);

            plugins = ViewFactory.InitializePlugins() ?? new IViewModule[0];
            foreach (var plugin in plugins.OfType<ViewModuleContainer>())
            {
                plugin.Bind(this);
            }
            ExecutionEngine = new DroppingExecutionEngine(this);
        }

        protected IViewModule MainModule { get; }

        protected virtual ReactViewFactory Factory => new ReactViewFactory();

        private ReactViewFactory ViewFactory => factory ??= Factory ?? new ReactViewFactory();

        internal IExecutionEngine ExecutionEngine { get; }

        public bool IsReady { get; private set; }

        public EditCommands EditCommands { get; } = new EditCommands();

        public event Action Ready;

        public event CustomResourceRequestedEventHandler CustomResourceRequested;

        public event Action<ResourceHandler> ExternalResourceRequested;

        public event Action<string[]> FilesDragging;

        public event Action<string> TextDragging;

        public T WithPlugin<T>()
        {
            var plugin = plugins.OfType<T>().FirstOrDefault();
            if (plugin == null)
            {
                throw new InvalidOperationException($"Plugin {typeof(T).Name} is not registered in {GetType().Name}");
            }
            return plugin;
        }

        /// <summary>Loads the main component once; with no page to render it is ready at once.</summary>
        protected void TryLoadComponent()
        {
            LoadComponent();
        }

        internal void LoadComponent()
        {
            if (isLoaded || isDisposed)
            {
                return;
            }
            isLoaded = true;
            defaultStyleSheet = ViewFactory.DefaultStyleSheet;
            Dispatcher.UIThread.Post(() =>
            {
                if (isDisposed)
                {
                    return;
                }
                IsReady = true;
                Ready?.Invoke();
            });
        }

        /// <summary>Takes the factory's style sheet again (it follows the theme); no page is there to apply it to.</summary>
        protected void RefreshDefaultStyleSheet()
        {
            defaultStyleSheet = ViewFactory.DefaultStyleSheet;
        }

        /// <summary>There are no developer tools without a browser engine.</summary>
        public void ShowDeveloperTools()
        {
        }

        protected virtual void InnerDispose()
        {
        }

        protected virtual void OnBeforeExecuteMethod()
        {
        }

        /// <summary>Runs a method the page calls on a module's native object.</summary>
        protected virtual Task<object> OnNativeMethodCalled(Func<object> nativeMethod)
        {
            return Task.FromResult(nativeMethod());
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            InnerDispose();
        }

        /// <summary>Calls into the page: with no page they reach nothing, and evaluations give the type's default.</summary>
        private sealed class DroppingExecutionEngine : IExecutionEngine
        {
            private readonly ReactView view;

            public DroppingExecutionEngine(ReactView view)
            {
                this.view = view;
            }

            public void ExecuteMethod(IViewModule module, string methodCall, params object[] args)
            {
                if (!view.isDisposed)
                {
                    view.OnBeforeExecuteMethod();
                }
            }

            public T EvaluateMethod<T>(IViewModule module, string methodCall, params object[] args)
            {
                if (!view.isDisposed)
                {
                    view.OnBeforeExecuteMethod();
                }
                return default;
            }
        }
    }
}
