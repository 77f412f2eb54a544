using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.View;
using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Dialog and feedback operations that take the IContext explicitly, so one implementation can
    /// serve any solution. The overloads mirror those on IWorkspace, with the context as an extra
    /// first argument.
    /// </summary>
    public interface IWorkspaceOperationsProvider
    {
        /// <summary>
        /// Shows the login dialog.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <returns>True if the user successfully logged in, otherwise false.</returns>
        bool ShowLoginDialog(IContext context);

        /// <summary>
        /// Show message that should be highlighted for the user to notice.
        /// For example, when the user tries to remove a public entity.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        void ShowMessage(IContext context, string title, string message, DialogMessageType type, string helpRef = null);

        /// <summary>
        /// Opens a message window with a message and a list of buttons to respond to it.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="btns">List with all the buttons that should appear in the message.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        /// <returns>The button that was clicked</returns>
        MessageButtonResult ShowMessage(IContext context, string title, string message,
            DialogMessageType type, MessageButton[] btns, string helpRef = null);

        /// <summary>
        /// Opens a message window with a message and a list of buttons to respond to it.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="btns">List with all the buttons that should appear in the message.</param>
        /// <param name="defaultButton">Default button to be selected</param>
        /// <param name="cancelButton">Cancel button - that will be closed/escaped</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        /// <returns>The button that was clicked</returns>
        MessageButtonResult ShowMessage(IContext context, string title, string message,
            DialogMessageType type, MessageButton[] btns, MessageDefinition.ButtonType defaultButton,
            MessageDefinition.ButtonType cancelButton, string helpRef = null);

        /// <summary>
        /// Show error message that includes not only the error message but also other details that
        /// could help to understand why the error happened. For example, it can include the troubleshooting
        /// instructions to resolve the error when the server is not configured properly.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="extraInfo">Additional text of the message.</param>
        /// <param name="type">Type of the message. Default type is Error.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        void ShowMessage(IContext context, string title, string message, string extraInfo, DialogMessageType type, string helpRef = null);

        /// <summary>
        /// Shows a wait dialog in a thread different then the main thread.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the wait dialog.</param>
        /// <param name="operation">Operation that is running in a thread different then the main thread.</param>
        void ShowWaitDialog(IContext context, string title, Action operation);

        /// <summary>
        /// Shows a wait dialog in a thread different then the main thread.
        /// </summary>
        /// <typeparam name="TResult">Type of the result returned by the wait dialog.</typeparam>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the wait dialog.</param>
        /// <param name="operation">Operation that is running in a thread different then the main thread 
        /// and wait dialog.</param>
        /// <returns>Returns what the operation (that is running in a thread different then the main thread) returns.</returns>
        TResult ShowWaitDialog<TResult>(IContext context, string title, Func<TResult> operation);

        /// <summary>
        /// This method will show a message to a user requesting a confirmation about
        /// a certain operation.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the message.</param>
        /// <param name="description">Description of the operation.</param>
        /// <returns>True if the user confirms that wants to proceed with the operation.
        /// False otherwise.</returns>
        bool ShowConfirmation(IContext context, string title, string description);

        /// <summary>
        /// This method will show a dialog requesting the user to input a string
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="prompt">Instructions/Question for the user</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns>The string inserted by the user.</returns>
        string ShowPrompt(IContext context, string title, string prompt, string defaultValue);

        /// <summary>
        /// This method will show a dialog with predefined options to select the user to choose one option
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="prompt">Instructions/Question for the user.</param>
        /// <param name="options">Options to choose from</param>
        /// <returns>Selected item</returns>
        string ShowOptionPrompt(IContext context, string title, string prompt, string[] options);

        /// <summary>
        /// Shows a file selection dialog, where the user can select a file from the browser.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Dialog title.</param>
        /// <param name="initialFilename">Initial filename or path to show when dialog shows up.</param>
        /// <returns>Path of the selected filename or empty string if none is selected.</returns>
        string ShowOpenFileDialog(IContext context, string title, string initialFilename, IDictionary<string, string[]> fileFilters = null);

        /// <summary>
        /// Shows a folder selectio dialog, where the user can select a folder from the browser.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Dialog title.</param>
        /// <returns>Path of the selected folder or empty string if none is selected.</returns>
        string ShowSelectFolderDialog(IContext context, string title);

        /// <summary>
        /// Shows a image selection dialog, where the user can select an image file from the browser.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="title">Dialog title.</param>
        /// <param name="initialFilename">Initial filename or path to show when dialog shows up.</param>
        /// <returns>Path of the selected filename or empty string if none is selected.</returns>
        string ShowOpenImageFileDialog(IContext context, string title, string initialFilename);

        /// <summary>
        /// Shows a dialog with the custom view created.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="view">Custom view to be shown.</param>
        /// <param name="id">Dialog identifier.</param>
        /// <param name="windowTitle">Window title.</param>
        void ShowDialog(IContext context, IViewHost view, string id, string windowTitle);

        /// <summary>
        /// Opens a modal to submit feedback.
        /// </summary>
        /// <param name="context">Object used to check the current status of the connection.</param>
        /// <param name="source">The source form where we're showing the modal from.</param>
        /// <param name="prefix">
        /// The prefix to prepend before feedback type, whenever it's
        /// transformed to a string.
        /// </param>
        void ShowSubmitFeedback(IContext context, CSATFeedbackSource source, string prefix = "");

        /// <summary>
        /// Shows the Email Templates feedback modal for the given context. The handler receives the
        /// text the user entered, and its bool result is returned to the dialog.
        /// </summary>
        public void ShowEmailTemplateSubmitFeedbackDialog(IContext context, string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool> sendFeedbackEventHandler);
    }
}
