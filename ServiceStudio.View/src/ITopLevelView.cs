/*
 * Top-level view that raises tooltip and command-line events and runs actions in its context,
 * either synchronously or later, with the option to wait until it is idle.
 */
using System;
using System.Threading.Tasks;

namespace ServiceStudio.View
{
    public interface ITopLevelView : IView
    {
        event Func<string> ToolTipRequested;
        event Action<string[]> CommandLineRequested;


	    void RaiseCommandLineRequested(string[] args);

        void ExecuteInContext(Action action, bool executeSynchronously, bool executeWhenTopLevelIsIdle);

        Task ExecuteInContext(Action action, bool executeWhenTopLevelIsIdle);
    }
}
