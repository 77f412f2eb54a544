namespace ServiceStudio.PluginAPI.DragDrop;

/// <summary>
/// Any drop handler, whatever the type of the objects it takes; the host dispatches a drop to
/// the typed <see cref="IUIDropHandler{ObjectsToDropType}"/> interfaces the handler implements.
/// </summary>
public interface IUIDropHandler : IUIBaseDropHandler
{
}

/// <summary>
/// Typed drop handler; CanHandleDrop is the query and HandleDrop performs the change.
/// </summary>
public interface IUIDropHandler<ObjectsToDropType> : IUIDropHandler
{
	/// <summary>
	/// Inspect the dragged objects of type 'ObjectsToDropType' and any other additional parameters (which may be optional)
	/// with relation to a particular UIDropLocation, having returned whether the model objects may or may not be dropped in the specified location,
	/// as a DropFeedback object.
	/// </summary>
	/// <param name="dropParameters">Specifics about the (maybe intended) drop.</param>
	/// <returns>Returns a DropFeedback indicating whether the 'ObjectToDropType' may be dropped in that location.</returns>
	/// <remarks>This is the method that a plugin provider should implement if it wants to handle the destination location for a specific type of model objects.</remarks>
	DropFeedback CanHandleDrop(UIDropParameters<ObjectsToDropType> dropParameters);

	/// <summary>
	/// Performs dropping logic for the drop handler instance.
	/// </summary>
	/// <param name="dropParameters">Specifics about the (maybe intended) drop.</param>
	/// <returns>Returns a DropFeedback with information about the widget dropped, if successful.</returns>
	DropFeedback HandleDrop(UIDropParameters<ObjectsToDropType> dropParameters);
}
