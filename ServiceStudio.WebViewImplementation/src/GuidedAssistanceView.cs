/*
 * Puts the guided assistance module inside a React view and exposes the module's whole surface
 * through this view. Every event accessor, property and method here forwards to MainModule, so
 * handlers, flags and calls all land on the single module the constructor creates. Calls into the
 * script come from the module's methods, and the flags reach the script only through the module's
 * property list.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
	public class GuidedAssistanceView : ExtendedReactView, IGuidedAssistanceViewModule
	{
		/// <summary>
		/// Created lazily on first read; the adapter wraps this view, not the module directly.
		/// </summary>
		public IGuidedAssistanceView View => view ?? (view = new GuidedAssistanceViewAdapter(this));
		private IGuidedAssistanceView view;

		public GuidedAssistanceView() : base(new GuidedAssistanceViewModule()) {}

		/// <summary>
		/// Hides the base property with a cast that matches the module type the constructor passes
		/// to the base.
		/// </summary>
		protected new GuidedAssistanceViewModule MainModule => (GuidedAssistanceViewModule) base.MainModule;

		public event GuidedAssistanceViewGetSuggestionsEventHandler GetSuggestions
		{
			add => MainModule.GetSuggestions += value;
			remove => MainModule.GetSuggestions -= value;
		}

		public event GuidedAssistanceViewGetSearchResultsEventHandler GetSearchResults
		{
			add => MainModule.GetSearchResults += value;
			remove => MainModule.GetSearchResults -= value;
		}

		public event GuidedAssistanceViewSearchRequestedEventHandler SearchRequested
		{
			add => MainModule.SearchRequested += value;
			remove => MainModule.SearchRequested -= value;
		}

		public event GuidedAssistanceViewSearchResultItemClickedEventHandler SearchResultItemClicked
		{
			add => MainModule.SearchResultItemClicked += value;
			remove => MainModule.SearchResultItemClicked -= value;
		}

		public event GuidedAssistanceViewLookingForSomethingDifferentButtonClickedEventHandler LookingForSomethingDifferentButtonClicked
		{
			add => MainModule.LookingForSomethingDifferentButtonClicked += value;
			remove => MainModule.LookingForSomethingDifferentButtonClicked -= value;
		}

		public event GuidedAssistanceViewGetHowTosGroupsEventHandler GetHowTosGroups
		{
			add => MainModule.GetHowTosGroups += value;
			remove => MainModule.GetHowTosGroups -= value;
		}

		public event GuidedAssistanceViewHowTosLinkItemClickedEventHandler HowTosLinkItemClicked
		{
			add => MainModule.HowTosLinkItemClicked += value;
			remove => MainModule.HowTosLinkItemClicked -= value;
		}

		/// <summary>
		/// Reads and writes the module's stored flag; setting it does not itself send anything to
		/// the script.
		/// </summary>
		public bool IsFeedbackDisabled { get => MainModule.IsFeedbackDisabled; set => MainModule.IsFeedbackDisabled = value; }

		public bool IsFetchingResults { get => MainModule.IsFetchingResults; set => MainModule.IsFetchingResults = value; }

		public StartingSearchMode StartingSearchMode { get => MainModule.StartingSearchMode; set => MainModule.StartingSearchMode = value; }

		/// <summary>
		/// Forwards to the module, which asks the execution engine to run the script method with
		/// the search term.
		/// </summary>
		public void SetIsFetchingResults(string searchTerm) => MainModule.SetIsFetchingResults(searchTerm);

		public void ShowStartingSearchStep() => MainModule.ShowStartingSearchStep();

		public void RefreshSuggestions() => MainModule.RefreshSuggestions();

		public void RefreshSearchResults() => MainModule.RefreshSearchResults();
	}
}
