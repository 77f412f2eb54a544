/*
 * Signature for a highlight request, carrying the view's drop target untyped as object.
 */
namespace ServiceStudio.View {

	public delegate void HighlightRequestedEventHandler(object viewDropTarget);
}
