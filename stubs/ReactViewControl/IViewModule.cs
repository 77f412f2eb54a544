// Stand-in for the maker's ReactViewControl package: a module of a React view (its main component, a child frame or a
// plugin), and the engine that calls into the page.
namespace ReactViewControl
{
    public interface IViewModule
    {
        /// <summary>The view that shows this module.</summary>
        ReactView Host { get; }

        /// <summary>Name under which the module's native object is handed to its script.</summary>
        string NativeObjectName { get; }

        event CustomResourceRequestedEventHandler CustomResourceRequested;

        /// <summary>The child module shown in the frame of that name, created on first use.</summary>
        T GetOrAddChildView<T>(string frameName) where T : ViewModuleContainer, new();

        /// <summary>Shows the given module in the frame of that name, in place of any module shown there.</summary>
        void AddChildView(IViewModule childView, string frameName);

        /// <summary>The host's plugin of type T.</summary>
        T WithPlugin<T>();

        void Load();
    }

    public interface IExecutionEngine
    {
        void ExecuteMethod(IViewModule module, string methodCall, params object[] args);

        T EvaluateMethod<T>(IViewModule module, string methodCall, params object[] args);
    }
}
