using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;

/// <summary>
/// Extension of <see cref="IAggregatorWindow"/> to handle command line commands in a window.
/// </summary>
internal static class CommandLineWindowExtensions
{
    /// <summary>
    /// Handles command line invocations in the given window.
    /// </summary>
    /// <param name="window">The window this is being called in.</param>
    /// <param name="args">Arguments for the command.</param>
    /// <param name="delayed">Whether this is a delayed execution (<c>true</c>) or an execution straight from main (<c>false</c>).
    /// The presenter should then behave as appropriate to the parameter (executing code or simply returning without having processed it).</param>
    /// <returns>True if this was meant for this window. False otherwise.</returns>
    public static bool HandleCommandLineInWindow(this IAggregatorWindow window, string[] args, bool delayed)
    {
        if (!args.IsEmpty())
        {
            // Get command
            var command = CommandLineProcessor.GetCommand(args,
            preferAsyncExecution: true, out var executed);

            // Was this a valid command?
            if ((command != null) && executed)
            {
                // get the window args
                var cmdArgs = args.Skip(1).ToArray();

                // get window
                if (!command.CanRecycleWindow(window, cmdArgs))
                {
                    // Returning false signals that this window is not the target and another
                    // window should be tried.
                    return false;
                }

                if (delayed)
                {
                    // In delayed mode the window only claims the command; the real handling
                    // happens in a later non-delayed call.
                    return true;
                }

                if (command.TryRecycleWindow(window, cmdArgs, out var presenter))
                {
                    // The recycled presenter is selected first so that it is in front before it
                    // handles the request.
                    window.SelectedTopLevelPresenter = presenter;
                    return presenter.HandleCommandLineRequest(args, false, command.ForceExecute);
                }

                // no window to recycle, so let any window handle it
                return window.TopLevelPresenters.Any(xx => xx.HandleCommandLineRequest(args, false,
                        command.ForceExecute));
            }

            // let any window handle the command
            if (!delayed)
            {
                // Unrecognized commands get no forced execution.
                return window.TopLevelPresenters.Any(xx => xx.HandleCommandLineRequest(args, false, false));
            }
        }
        else if (!delayed)
        {
            // no arguments, so open a new window
            RuntimeImplementation.Instance.ShowNewAggregatorWindow(null);
        }

        return true;
    }
}
