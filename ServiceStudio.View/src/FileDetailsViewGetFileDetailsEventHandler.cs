/*
 * Delegate by which the file details view requests its FileDetails object.
 */
namespace ServiceStudio.View {
	public delegate FileDetails FileDetailsViewGetFileDetailsEventHandler();
}
