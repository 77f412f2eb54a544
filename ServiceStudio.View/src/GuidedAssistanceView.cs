/*
 * Search steps and delegate signatures for guided assistance: getters for how-to groups, results
 * and labelled suggestions, plus handlers for searches and clicks.
 */
namespace ServiceStudio.View {
	public enum GuidanceStep {
		StartingSearch,
		ShowingResults,
		ShowingNoResults
	}

	public delegate void GuidedAssistanceAnnouncementViewCloseButtonClickedEventHandler();
	public delegate HowTosGroup[] GuidedAssistanceViewGetHowTosGroupsEventHandler();
	public delegate ResultItem[] GuidedAssistanceViewGetSearchResultsEventHandler();

	public delegate LabelledResults GuidedAssistanceViewGetSuggestionsEventHandler();
	public delegate void GuidedAssistanceViewHowTosLinkItemClickedEventHandler(string linkName, string linkUrl);
	public delegate void GuidedAssistanceViewLookingForSomethingDifferentButtonClickedEventHandler();

	public delegate void GuidedAssistanceViewSearchRequestedEventHandler(string searchTerm, SearchTriggerSource triggerSource);
	/// <summary>
	/// The clicked item's index arrives as a double, together with whether it came from the
	/// suggestions.
	/// </summary>
	public delegate void GuidedAssistanceViewSearchResultItemClickedEventHandler(double index, bool isSuggestion);
}
