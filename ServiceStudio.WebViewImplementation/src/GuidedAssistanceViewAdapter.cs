/*
 * Presents either a guided assistance view or a bare module as IGuidedAssistanceView. Each event,
 * property and method forwards to Component from the ViewAdapter base, so this class adds no state
 * of its own. Handlers added here are stored wherever Component stores them, and the calls reach
 * the script through the module's methods.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	#nullable disable

	internal class GuidedAssistanceViewAdapter : ViewAdapter<IGuidedAssistanceViewModuleReact>, IGuidedAssistanceView
	{
		/// <summary>
		/// Used by the view's View property, wrapping the whole view.
		/// </summary>
		public GuidedAssistanceViewAdapter(GuidedAssistanceView view) : base(view) { }

		/// <summary>
		/// Used by the module's GetViewAdapter; viewName defaults to null, while the module's View
		/// passes an empty string.
		/// </summary>
		public GuidedAssistanceViewAdapter(IGuidedAssistanceViewModuleReact module, string viewName = null) : base(module, viewName) {}

		/// <summary>
		/// Returns the adapter itself, so View on an adapter is the same object.
		/// </summary>
		public IGuidedAssistanceView View => this;

		public event GuidedAssistanceViewGetSuggestionsEventHandler GetSuggestions
		{
			add => Component.GetSuggestions += value;
			remove => Component.GetSuggestions -= value;
		}

		public event GuidedAssistanceViewGetSearchResultsEventHandler GetSearchResults
		{
			add => Component.GetSearchResults += value;
			remove => Component.GetSearchResults -= value;
		}

		public event GuidedAssistanceViewSearchRequestedEventHandler SearchRequested
		{
			add => Component.SearchRequested += value;
			remove => Component.SearchRequested -= value;
		}

		public event GuidedAssistanceViewSearchResultItemClickedEventHandler SearchResultItemClicked
		{
			add => Component.SearchResultItemClicked += value;
			remove => Component.SearchResultItemClicked -= value;
		}

		public event GuidedAssistanceViewLookingForSomethingDifferentButtonClickedEventHandler LookingForSomethingDifferentButtonClicked
		{
			add => Component.LookingForSomethingDifferentButtonClicked += value;
			remove => Component.LookingForSomethingDifferentButtonClicked -= value;
		}

		public event GuidedAssistanceViewGetHowTosGroupsEventHandler GetHowTosGroups
		{
			add => Component.GetHowTosGroups += value;
			remove => Component.GetHowTosGroups -= value;
		}

		public event GuidedAssistanceViewHowTosLinkItemClickedEventHandler HowTosLinkItemClicked
		{
			add => Component.HowTosLinkItemClicked += value;
			remove => Component.HowTosLinkItemClicked -= value;
		}

		/// <summary>
		/// Getting and setting go to Component's stored value; nothing is sent to the script from
		/// here.
		/// </summary>
		public bool IsFeedbackDisabled { get => Component.IsFeedbackDisabled; set => Component.IsFeedbackDisabled = value; }

		public bool IsFetchingResults { get => Component.IsFetchingResults; set => Component.IsFetchingResults = value; }

		public StartingSearchMode StartingSearchMode { get => Component.StartingSearchMode; set => Component.StartingSearchMode = value; }

		public void SetIsFetchingResults(string searchTerm) => Component.SetIsFetchingResults(searchTerm);

		public void ShowStartingSearchStep() => Component.ShowStartingSearchStep();

		public void RefreshSuggestions() => Component.RefreshSuggestions();

		public void RefreshSearchResults() => Component.RefreshSearchResults();

		/// <summary>
		/// Explicit implementation that returns the base class's ViewName.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}

	#nullable restore
}
