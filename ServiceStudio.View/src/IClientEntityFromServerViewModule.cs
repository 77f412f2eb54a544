using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a Client Entity from Server module.
	/// </summary>
	public interface IClientEntityFromServerViewModule {

		/// <summary>
		/// Gets the associated Client Entity from Server view.
		/// </summary>
		/// <value>The Client Entity from Server view.</value>
		IClientEntityFromServerView View { get; }

		/// <summary>
		/// Occurs when the "add selected entities and attributes" button is clicked.
		/// </summary>
		event ClientEntityFromServerViewAddSelectedEntitiesAndAttributesEventHandler AddSelectedEntitiesAndAttributes;

		/// <summary>
		/// Occurs when the "close" button is clicked.
		/// </summary>
		event ClientEntityFromServerViewCloseDialogEventHandler CloseDialog;

		/// <summary>
		/// Occurs when the tree data is requested.
		/// </summary>
		event ClientEntityFromServerViewGetTreeDataEventHandler GetTreeData;

		/// <summary>
		/// Occurs when the "documentation" button is clicked.
		/// </summary>
		event ClientEntityFromServerViewOpenDocumentationEventHandler OpenDocumentation;

		/// <summary>
		/// Icon shown for local attributes in the tree.
		/// </summary>
		ViewIcon LocalAttributesImage { get; set; }

		/// <summary>
		/// When true the dialog was opened from a paste rather than an add.
		/// </summary>
		bool IsPasteOperation { get; set; }
	}
}
