/*
 * Click handler for a how-to link, passing both its name and URL.
 */
namespace ServiceStudio.View {

	public delegate void HowTosViewLinkClickedEventHandler(string linkName, string linkUrl);
}
