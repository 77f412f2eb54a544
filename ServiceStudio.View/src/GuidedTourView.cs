/*
 * Built-in image names and handler signatures for a guided tour: next, previous and close, plus
 * three kinds of link click, carrying an action option, a help id with a browser flag, or a URL.
 */
namespace ServiceStudio.View {

	public enum GuidedTourBuiltInImages {
		OpenInBrowser,
		Publish,
		Data,
		Help,
		PopOut,
		ThemeEditor
	}

	public delegate void GuidedTourViewCloseButtonClickedEventHandler();
	public delegate BuiltInImage[] GuidedTourViewGetAvailableBuiltInImagesPathsEventHandler();
	public delegate void GuidedTourViewLinkWithActionClickedEventHandler(LinkActionOption action);
	public delegate void GuidedTourViewLinkWithHelpIdClickedEventHandler(double helpID, bool openInBrowser);
	public delegate void GuidedTourViewLinkWithUrlClickedEventHandler(string url);
	public delegate void GuidedTourViewNextButtonClickedEventHandler();
	public delegate void GuidedTourViewPreviousButtonClickedEventHandler();
}
