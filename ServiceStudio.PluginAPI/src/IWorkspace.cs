using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.PluginAPI.Workspace;
using System;
using System.Collections.Generic;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.PluginAPI
{
    /// <summary>
    /// Entry point a plugin uses to reach the current solution, the server connection and the
    /// studio's dialogs, browser pages and sample-app flows. Dialog methods return what the user
    /// picked, so callers must handle a cancelled or empty result.
    /// </summary>
    public interface IWorkspace
    {
        /// <summary>
        /// Object that stores information about the currently opened solution.
        /// </summary>
        IContext Context { get; }
        /// <summary>
        /// Information about the used Service Studio and API key version
        /// </summary>
        IComponentInfo ComponentInfo { get; }
        /// <summary>
        /// Object to check and change status of the server connection.
        /// </summary>
        ServerConnection ServerConnection { get; }

        /// <summary>
         /// HTTP client that is properly configured to establish a connection with the server
         /// and can automatically handle re-authentication (upon 'access expired' message) 
         /// for GET-type requests only.
         /// </summary>
        IRestService RestService { get; }

        /// <summary>
        /// If true, Service Studio is in no GUI mode
        /// </summary>
        bool IsUnattended { get; }

        /// <summary>
        /// If Service Studio is in no GUI mode, this will be set to the E-Space of the owning
        /// application in the deployment manifest
        /// </summary>
        IESpace OwnerESpace { get; }

        /// <summary>
        /// Gets the authentication info to provide Forge requests with. Includes api key, access token,
        /// and server url (if there's an environment connection active).
        /// (Currently the environment maps to a single Forge site URL)
        /// </summary>
        ForgeAuthenticationInfo GetForgeAuthenticationInfo();

        /// <summary>
        /// Shows the login dialog.
        /// </summary>
        /// <returns>True if the user successfully logged in.</returns>
        bool ShowLoginDialog();

        /// <summary>
        /// Show message that should be highlighted for the user to notice.
        /// For example, when the user tries to remove a public entity.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        void ShowMessage(string title, string message, DialogMessageType type = DialogMessageType.Info, string helpRef = null);

        /// <summary>
        /// Opens a message window with a message and a list of buttons to respond to it.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="type">Type of the message.</param>
        /// <param name="btns">List with all the buttons that should appear in the message.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        /// <returns>The button that was clicked</returns>
        MessageButtonResult ShowMessage(string title, string message, DialogMessageType type,
            MessageButton[] btns, string helpRef = null);

        /// <summary>
        /// Show error message that includes not only the error message but also other details that
        /// could help to understand why the error happened. For example, it can include the troubleshooting
        /// instructions to resolve the error when the server is not configured properly.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="message">Text of the message.</param>
        /// <param name="extraInfo">Additional text of the message.</param>
        /// <param name="type">Type of the message. Default type is Error.</param>
        /// <param name="helpRef">HelpId or Url of the message.</param>
        void ShowMessage(string title, string message, string extraInfo, DialogMessageType type = DialogMessageType.Error, string helpRef = null);

        /// <summary>
        /// Shows a wait dialog in a thread different then the main thread.
        /// </summary>
        /// <param name="title">Title of the wait dialog.</param>
        /// <param name="operation">Operation that is running in a thread different then the main thread.</param>
        void ShowWaitDialog(string title, Action operation);

        /// <summary>
        /// Shows a wait dialog in a thread different then the main thread.
        /// </summary>
        /// <typeparam name="TResult">Type of the result returned by the wait dialog.</typeparam>
        /// <param name="title">Title of the wait dialog.</param>
        /// <param name="operation">Operation that is running in a thread different then the main thread 
        /// and wait dialog.</param>
        /// <returns>Returns what the operation (that is running in a thread different then the main thread) returns.</returns>
        TResult ShowWaitDialog<TResult>(string title, Func<TResult> operation);

        /// <summary>
        /// This method will show a message to a user requesting a confirmation about
        /// a certain operation.
        /// </summary>
        /// <param name="title">Title of the message.</param>
        /// <param name="description">Description of the operation.</param>
        /// <returns>True if the user confirms that wants to proceed with the operation.
        /// False otherwise.</returns>
        bool ShowConfirmation(string title, string description);

        /// <summary>
        /// This method will show a dialog requesting the user to input a string
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="prompt">Instructions/Question for the user</param>
        /// <param name="defaultValue">Default value</param>
        /// <returns></returns>
        string ShowPrompt(string title, string prompt, string defaultValue);

        /// <summary>
        /// This method will show a dialog with predefined options to select the user to choose one option
        /// </summary>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="prompt">Instructions/Question for the user.</param>
        /// <param name="options">Options to choose from</param>
        /// <returns>Selected item</returns>
        string ShowOptionPrompt(string title, string prompt, string[] options);

        /// <summary>
        /// Shows a file selection dialog, where the user can select a file from the browser.
        /// </summary>
        /// <param name="title">Dialog title.</param>
        /// <param name="initialFilename">Initial filename or path to show when dialog shows up.</param>
        /// <returns>Path of the selected filename or empty string if none is selected.</returns>
        string ShowOpenFileDialog(string title, string initialFilename, IDictionary<string, string[]> fileFilters = null);

        /// <summary>
        /// Shows a folder selectio dialog, where the user can select a folder from the browser.
        /// </summary>
        /// <param name="title">Dialog title.</param>
        /// <returns>Path of the selected folder or empty string if none is selected.</returns>
        string ShowSelectFolderDialog(string title);

        /// <summary>
        /// Shows an image selection dialog. Returns the selected path, or an empty string if none
        /// is selected, like the other file dialogs.
        /// </summary>
        string ShowOpenImageFileDialog(string title, string initialFilename);

        /// <summary>
        /// Reads an image file as binary if the file is an image, throws an exception otherwise
        /// </summary>
        /// <param name="operationName">Operation name</param>
        /// <param name="path">File path.</param>
        /// <returns>Image file as an array of bytes.</returns>
        byte[] ReadImageBinary(string operationName, string path);

        /// <summary>
        /// Shows a dialog with the custom view created.
        /// </summary>
        /// <param name="view">View to be shown.</param>
        /// <param name="id">Dialog identifier.</param>
        /// <param name="windowTitle">Window title.</param>
        void ShowDialog(IViewHost view, string id, string windowTitle);

        /// <summary>
        /// Opens URI in the system's default browser
        /// </summary>
        /// <param name="uri"></param>
        void OpenInBrowser(Uri uri);

        /// <summary>
        /// Opens the documentation on the Forge or on the server, depending 
        /// if the user is logged in or not
        /// </summary>
        /// <param name="helpId">helpId of the documentation</param>
        void OpenDocumentation(int helpId);

        /// <summary>
        /// Opens the Forge filtered by category and optional segmentation kind. An empty category
        /// and a null kind leave those filters unset; the source records where the request came
        /// from.
        /// </summary>
        void OpenForgeCategoryResults(OpenForgeSource source, string category = "", SegmentationKind? kind = null);

        /// <summary>
        /// Opens the Forge page of the app identified by the given key.
        /// </summary>
        void OpenAppOnForge(string appKey);

        /// <summary>
        /// Opens the Sample Apps page whose address ForgeSampleAppsAddress provides.
        /// </summary>
        void OpenForgeSampleAppsPage();

        /// <summary>
        /// Opens the submit feedback modal. The prefix is prepended to the feedback type when it is
        /// turned into a string, and the empty default adds nothing.
        /// </summary>
        void ShowSubmitFeedback(CSATFeedbackSource source, string prefix = "");

        /// <summary>
        /// Url to the forge Sample Apps page.
        /// For anonymous users: it opens the Sample Apps page, without any filters.
        /// For logged-in users: it opens Sample Apps page with the environments filter
        /// selected according to the user 's environments.
        /// </summary>
        string ForgeSampleAppsAddress { get; }

        /// <summary>
        /// Shows a feedback modal with contextual information for App Central > Sample Apps.
        /// The Prefix parameter will be prefixed to FeegbackType wherever the Custom feedback type
        /// is converted to a string, making it possible to emit events with the prefix.
        /// </summary>
        public void ShowSampleAppsSubmitFeedbackDialog(string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool> sendFeedbackEventHandler);

        /// <summary>
        /// Shows a feedback modal with contextual information for App Central > Email Templates.
        /// The Prefix parameter will be prefixed to FeegbackType wherever the Custom feedback type
        /// is converted to a string, making it possible to emit events with the prefix.
        /// </summary>
        public void ShowEmailTemplateSubmitFeedbackDialog(string source, string dialogTitle, string contentTitle, string inputPlaceholder, Func<string, bool> sendFeedbackEventHandler);

        /// <summary>
        /// Runs the Install Sample App flow, meaning it first jumps to the Forge,
        /// and if approvec does a factory install (or create new established connection)
        /// and bringsup the Open In Service Studio dialog.
        /// </summary>
        void InstallSampleApp(string appKey, string appName, string livePreviewUrl = null);

        /// <summary>
        /// Starts an animation highlighting changes on the provided platform object.
        /// </summary>
        void StartStarsAnimation(IModelObject obj);

        /// <summary>
        /// Gets the Use Case of the current app the user is working on
        /// Important to note this is not the same as the recommendation coming from the MVP Discovery
        /// </summary>
        string GetAppUseCase();

        /// <summary>
        /// Retrieves the Browser Protocol Prefix AppName in the URI
        /// </summary>
        string GetCustomBrowserProtocolPrefix();

        /// <summary>
        /// Checks if the guided tour is running on Developer Ed. 
        /// </summary>
        /// <returns>Running guided tour</returns>
        bool IsGuidedTourRunning();

        /// <summary>
        /// Checks if the current app is eligible to access the use case guided tours
        /// </summary>
        /// <param name="tourParameters">Current guided tour parameters</param>
        /// <returns></returns>
        bool MeetsUseCaseTutorialRequirements(GuidedTourParameters tourParameters);

        /// <summary>
        /// Gets the default application use case
        /// </summary>
        UseCaseAppType GetDefaultUseCaseAppType();

        /// <summary>
        /// Waits for the details of the company to populate at the AboutContext
        /// </summary>
        void WaitForCompanyDetails();

        /// <summary>
        /// Generate a Create or Update wrapper for a given entity
        /// </summary>
        /// <returns>Generated Create or Update wrapper or null if the generation failed</returns>
        public IServerAction GenerateCreateOrUpdateWrapper(IServerEntity entity);

    }
}
