namespace ServiceStudio.PluginAPI.Editors;

/// <summary>
/// Type representing the type of editor that should be displayed to the end user when editing a specific property in the Service Studio IDE.
/// </summary>
public enum EditorType
{
	/// <summary>
	/// Property will be displayed having the user a freeform choice to what the user wants to insert in the property.
	/// </summary>
	Standard,

	/// <summary>
	/// Property will be displayed showing a model object in Service Studio properties pad.
	/// </summary>
	ObjectEditor,

	/// <summary>
	/// Property will be displayed with an enhanced editor to pick an image.
	/// </summary>
	ImagePicker,

	/// <summary>
	/// The object is edited in a modal form that its ObjectEditor opens (the REST method editor).
	/// </summary>
	// chosen: the tree holds no value for this
	ModalFormEditor
}
