// Stand-in for the maker's ReactViewControl package: the base of every module. Its script (MainJsSource) is never
// loaded, since the bundles exist nowhere and no browser engine is there; the module still gets its host, children and
// plugins, and calls into the page go to the host's execution engine.
using System;
using System.Collections.Generic;

namespace ReactViewControl
{
    public abstract class ViewModuleContainer : IViewModule
    {
        private readonly Dictionary<string, ViewModuleContainer> children = new Dictionary<string, ViewModuleContainer>();
        private ReactView host;
        private ViewModuleContainer parent;

        protected abstract string MainJsSource { get; }

        protected abstract string NativeObjectName { get; }

        protected abstract string ModuleName { get; }

        protected abstract object CreateNativeObject();

        protected virtual string Source => null;

        protected virtual string[] Events => new string[0];

        protected virtual KeyValuePair<string, object>[] PropertiesValues => new KeyValuePair<string, object>[0];

        public ReactView Host => host ?? parent?.Host;

        string IViewModule.NativeObjectName => NativeObjectName;

        public event CustomResourceRequestedEventHandler CustomResourceRequested;

        protected IExecutionEngine ExecutionEngine => Host?.ExecutionEngine ?? DetachedExecutionEngine.Instance;

        internal void Bind(ReactView view)
        {
            host = view;
        }

        public T GetOrAddChildView<T>(string frameName) where T : ViewModuleContainer, new()
        {
            lock (children)
            {
                if (children.TryGetValue(frameName, out var existing))
                {
                    return (T)existing;
                }
                var child = new T { parent = this };
                children.Add(frameName, child);
                return child;
            }
        }

        public void AddChildView(IViewModule childView, string frameName)
        {
            if (childView is not ViewModuleContainer child)
            {
                throw new ArgumentException($"{childView?.GetType().Name} is not a module container", nameof(childView));
            }
            lock (children)
            {
                child.parent = this;
                children[frameName] = child;
            }
        }

        public T WithPlugin<T>()
        {
            var view = Host ?? throw new InvalidOperationException($"Module {GetType().Name} is not shown in any view");
            return view.WithPlugin<T>();
        }

        /// <summary>Loads the view that shows this module; a child frame is loaded with it.</summary>
        public void Load()
        {
            Host?.LoadComponent();
        }

        /// <summary>Engine of a module not shown in any view: no page receives its calls.</summary>
        private sealed class DetachedExecutionEngine : IExecutionEngine
        {
            public static readonly DetachedExecutionEngine Instance = new DetachedExecutionEngine();

            public void ExecuteMethod(IViewModule module, string methodCall, params object[] args)
            {
            }

            public T EvaluateMethod<T>(IViewModule module, string methodCall, params object[] args) => default;
        }
    }
}
