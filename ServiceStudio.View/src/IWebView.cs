using System.Collections.Generic;
using System.Threading.Tasks;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View.Notifications;

namespace ServiceStudio.View
{
    /// <summary>
    /// Contract for an embedded web-based editor view; presenters use it to exchange selection,
    /// notifications, telemetry and context menus with the rendered page.
    /// </summary>
    public interface IWebView : IEditorWithSelectionView
    {
        /// <summary>
        /// Event raised to request custom resource content.
        /// </summary>
        event CustomResourceRequestedHandler CustomResourceRequested;

        /// <summary>
        /// Gets the event triggered when the text selection changes within the editor. 
        /// Consumers can subscribe to this event to receive the updated selection range 
        /// and perform actions such as updating UI elements or triggering additional behaviors.
        /// </summary>
        event System.Action<TextSelection> TextSelectionChanged;

        /// <summary>
        /// Gets or sets the selected object in the model.
        /// This is in the form returned by the writting system's SelectedObject property
        /// </summary>
        string[] SelectedObjects { get; set; }

        /// <summary>
        /// Gets or sets the current text selection within the editor.
        /// The setter assigns the specified selection to the editor. When set to null, it clears any existing selection.
        /// Represents the currently selected text range. The selection includes the start line, start offset, end line, and end offset. If no selection exists, the getter returns null.
        /// </summary>
        TextSelection TextSelection { get; set; }

        /// <summary>
        /// Gets or sets the object amid edition
        /// </summary>
        string ObjectInEdition { get; set; }

        /// <summary>
        /// Occurs when the view has been successfully loaded and is ready for use. Allows subscribers to perform custom
        /// actions after the view is fully loaded.
        /// </summary>
        event System.Action ViewLoaded;

        /// <summary>
        /// Reports when some object amid edition changes
        /// </summary>
        event System.Action<string> ObjectInEditionChanged;

        /// <summary>
        /// Gets a Boolean value that indicates whether the view has been loaded.
        /// </summary>
        bool IsViewLoaded { get; }

        /// <summary>
        /// Gets the name assigned to the current view instance.
        /// </summary>
        string ViewName { get; }

        /// <summary>
        /// Gets the name of the component associated with the current instance.
        /// </summary>
        string ComponentName { get; }

        /// <summary>
        /// Gets the area of the application where user interactions are tracked for telemetry purposes.
        /// </summary>
        string TelemetryInteractionArea { get; }

        /// <summary>
        /// Raised when the view requests custom telemetry parameters to be logged. 
        /// Consumers should subscribe to this event to provide the telemetry data 
        /// associated with the screen being shown.
        /// </summary>
        event System.Func<Telemetry.Data.TelemetryParameters> CustomTelemetryRequested;

        /// <summary>
        /// Raised when the view requests the list of notifications to display.
        /// </summary>
        event System.Func<Notification[]> NotificationsRequested;

        /// <summary>
        /// Raised when a notification is dismissed.
        /// </summary>
        event System.Action<System.Guid> NotificationDismissRequested;

        /// <summary>
        /// Raised when a notification is manually clicked to execute its Action
        /// </summary>
        event System.Action<System.Guid> NotificationActionClicked;

        /// <summary>
        /// Refreshes the notifications displayed in the view by re-rendering them with current data.
        /// Can be called at any time to refresh the notifications.
        /// </summary>
        void RefreshNotifications();


        /// <summary>
        /// Shows a context menu with the specified interaction items at the location indicated by the last triggering event.
        /// </summary>
        /// <param name="contextMenuItems">An enumerable collection of interaction items to display in the context menu. Cannot be null.</param>
        void ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems);
            
        /// <summary>
        /// Displays a context menu with the specified interaction items at the given position.
        /// </summary>
        /// <param name="contextMenuItems">An enumerable collection of interaction items to display in the context menu. Cannot be null.</param>
        /// <param name="x">The horizontal position, in screen coordinates, at which to show the context menu.</param>
        /// <param name="y">The vertical position, in screen coordinates, at which to show the context menu.</param>
        /// <param name="token">An optional identifier used to close the menu when the presenter requests it.</param>
        void ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems, double x, double y, double token = -1);

        /// <summary>
        /// Loads the current view and presents its content to the user. 
        /// This method ensures that the view is properly initialized and displayed.
        /// </summary>
        void Load();

        /// <summary>
        /// Gets the file path associated with the specified binary data.
        /// </summary>
        /// <param name="binaryContent">The binary data to retrieve the file path for. Cannot be null.</param>
        /// <returns>The file path corresponding to the provided binary content, or null if no associated path exists.</returns>
        string GetBinaryPath(byte[] binaryContent);
        /// <summary>
        /// Saves the specified binary content in the binary store, associating it with the given owner object.
        /// </summary>
        /// <typeparam name="TOwner">The type of the owner object. Must be a reference type.</typeparam>
        /// <param name="ownerObject">The object to which the binary content belongs.</param>
        /// <param name="binaryContent">The binary data to be saved in the store.</param>
        /// <param name="extension">The file extension to use for the binary content, or null to use the default extension if ignoreExtension is false.</param>
        void SaveInBinaryStore<TOwner>(TOwner ownerObject, byte[] binaryContent, string extension=null) where TOwner : class;

        /// <summary>
        /// Executes the specified action within the main UI thread asynchronously.
        /// </summary>
        /// <param name="action">The <see cref="System.Action"/> to execute. Cannot be <see langword="null"/>.</param>
        /// <returns></returns>
        Task AsyncExecuteInView(System.Action action);

        /// <summary>
        /// Raised when the view requests tooltip information for an element identified 
        /// by the given HTML id. The handler should return a 
        /// <see cref="ViewTooltipData"/> instance or <c>null</c> 
        /// if no tooltip should be shown.
        /// </summary>
        event System.Func<string, ViewTooltipData?> TooltipRequested;

        /// <summary>
        /// Raised when the view gains focus
        /// </summary>
        event System.Action ViewFocused;
    }
}
