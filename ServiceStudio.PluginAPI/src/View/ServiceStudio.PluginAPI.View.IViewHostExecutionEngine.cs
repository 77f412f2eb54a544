using System;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.PluginAPI.View
{
    /// <summary>
    /// Runs calls from the host into its embedded HTML view. methodCall names a method in the view;
    /// args are passed to it in order.
    /// </summary>
    public interface IViewHostExecutionEngine
    {
        /// <summary>
        /// Execute a method on the ViewHost
        /// </summary>
        /// <param name="host">The ViewHost object to execute the method in</param>
        /// <param name="methodCall">The method call to execute</param>
        /// <param name="args">Optional arguments</param>
        void ExecuteMethod(IViewHost host, string methodCall, params object[] args);

        /// <summary>
        /// Evaluate a method on the ViewHost
        /// </summary>
        /// <typeparam name="T">Type of object that the method call is going to return</typeparam>
        /// <param name="host">The ViewHost object to evaluate the method in</param>
        /// <param name="methodCall">The method call to evaluate</param>
        /// <param name="args">Optional arguments</param>
        T EvaluateMethod<T>(IViewHost host, string methodCall, params object[] args);

        /// <summary>
        /// Event thrown when the view object requests a custom resource
        /// </summary>
        event CustomResourceRequestedHandler CustomResourceRequested;

        /// <summary>
        /// Event raised when a keystroke is detected in the HTML and will ignore native preventdefault.
        /// </summary>
        /// <returns>
        /// Return true if it did handle event
        /// Return false if that did not handle, so prevent default is not called on the host window.
        /// </returns>
        event Func<ShortcutKey, bool> KeyPressed;
    }
}
