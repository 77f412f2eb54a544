using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.PluginAPI.View
{
    /// <summary>
    /// Called when the embedded view asks for a resource by key, with optional extra options. It
    /// returns the resource to send back.
    /// </summary>
    public delegate Resource CustomResourceRequestedHandler(string resoureKey, params string[] options);

    /// <summary>
    /// Hosts an embedded HTML view. Call Bind with an execution engine before making calls into the
    /// view.
    /// </summary>
    public interface IViewHost
    {
        /// <summary>
        /// Events that the View Object supports
        /// </summary>
        string[] Events { get; }

        /// <summary>
        /// Properties Values
        /// </summary>
        KeyValuePair<string, object>[] PropertiesValues { get; }

        /// <summary>
        /// Main js file
        /// </summary>
        string MainJsSource { get; }

        /// <summary>
        /// Name of the native object, e.g. widgetInterface
        /// </summary>
        string NativeObjectName { get; }

        /// <summary>
        /// Defines the identifier of the module that will be imported in the dependencies of the MainJS
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        /// Returns the HTML source for the view object
        /// </summary>
        string Source { get; }

        /// <summary>
        /// List of module aliases
        /// </summary>
        IEnumerable<ViewModule> Aliases { get; }

        /// <summary>
        /// Closes the view object
        /// </summary>
        void Close();

        /// <summary>
        /// This method allows to create a properties object that can be filled and used in the view
        /// </summary>
        /// <returns>The created properties view object</returns>
        object CreatePropertiesObject();

        /// <summary>
        /// Binds the host with an IViewHostExecutionEngine to allow method calls and property sets
        /// </summary>
        /// <param name="executionEngine">Instance of the IViewHostExecutionEngine</param>
        void Bind(IViewHostExecutionEngine executionEngine);

        /// <summary>
        /// Setups a keyboard action that will trigger when the user presses the Escape key
        /// </summary>
        /// <param name="escapeAction">Action</param>
        void SetupEscapeKeyboardAction(Action escapeAction);

        /// <summary>
        /// Event thrown when the view requests a resource
        /// </summary>
        event CustomResourceRequestedHandler CustomResourceRequested;

        /// <summary>
        /// Event thrown when the view object is being closed
        /// </summary>
        event Action Closed;

        /// <summary>
        /// Event raised when a keystroke is detected in the HTML and will ignore native preventdefault.
        /// </summary>
        /// <returns>
        /// Return true if the host did handle the key press
        /// Return false if the host did not handle the key press and the view host should not prevent default.
        /// </returns>
        event Func<ShortcutKey, bool> KeyPressed;

        /// <summary>
        /// Event raised right before the host tries to close the dialog.
        /// </summary>
        event Action<CancelEventArgs> DialogClosing;
    }
}
