/*
 * Defines the guided assistance module that the view and adapter forward to. It names the script
 * file, module and native object, lists seven event names and three property values for the
 * script, and runs four script methods by name through ExecutionEngine. CreateNativeObject hands
 * the script a Properties object whose methods raise the module's events, so the script's requests
 * for suggestions, results and how-to groups are answered by whichever handler is subscribed.
 */
using ReactViewControl;
using ServiceStudio.View;
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IGuidedAssistanceViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IGuidedAssistanceViewModule
	{
	}

	public class GuidedAssistanceViewModule: ViewModuleContainer, IGuidedAssistanceViewModuleReact
	{
		#region Events declarations

		public virtual IGuidedAssistanceView View => GetViewAdapter("");

		private IGuidedAssistanceView view;

		/// <summary>
		/// Caches one adapter per module; a later call with another viewName still gets the first
		/// adapter.
		/// </summary>
		internal IGuidedAssistanceView GetViewAdapter(string viewName) => view ?? (view = new GuidedAssistanceViewAdapter(this, viewName));

		public event GuidedAssistanceViewGetSuggestionsEventHandler GetSuggestions;
		public event GuidedAssistanceViewGetSearchResultsEventHandler GetSearchResults;
		public event GuidedAssistanceViewSearchRequestedEventHandler SearchRequested;
		public event GuidedAssistanceViewSearchResultItemClickedEventHandler SearchResultItemClicked;
		public event GuidedAssistanceViewLookingForSomethingDifferentButtonClickedEventHandler LookingForSomethingDifferentButtonClicked;
		public event GuidedAssistanceViewGetHowTosGroupsEventHandler GetHowTosGroups;
		public event GuidedAssistanceViewHowTosLinkItemClickedEventHandler HowTosLinkItemClicked;

		#endregion
		#region Properties

		/// <summary>
		/// Plain auto-properties: setting one only changes the value that PropertiesValues reports
		/// on its next read.
		/// </summary>
		public bool IsFeedbackDisabled { get; set; }

		public bool IsFetchingResults { get; set; }

		public StartingSearchMode StartingSearchMode { get; set; }

		#endregion
		#region Methods

		public void SetIsFetchingResults(string searchTerm)
		{
			// The script method name and the term are handed to the engine together with this
			// module.
			ExecutionEngine.ExecuteMethod(this, "setIsFetchingResults", searchTerm);
		}

		public void ShowStartingSearchStep()
		{
			ExecutionEngine.ExecuteMethod(this, "showStartingSearchStep");
		}

		public void RefreshSuggestions()
		{
			ExecutionEngine.ExecuteMethod(this, "refreshSuggestions");
		}

		public void RefreshSearchResults()
		{
			ExecutionEngine.ExecuteMethod(this, "refreshSearchResults");
		}

		#endregion

		#region ViewModule implementation

		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/GuidedAssistance.view.js";

		protected override string NativeObjectName => "GuidedAssistance";

		protected override string ModuleName => "GuidedAssistance.view";

		protected override object CreateNativeObject() => new Properties(this);

		/// <summary>
		/// Seven names, each the camel case form of an IProperties method, in the same order as the
		/// interface.
		/// </summary>
		protected override string[] Events => new[]
		{
			"getSuggestions", 
			"getSearchResults", 
			"searchRequested", 
			"searchResultItemClicked", 
			"lookingForSomethingDifferentButtonClicked", 
			"getHowTosGroups", 
			"howTosLinkItemClicked", 
		};

		/// <summary>
		/// A new array is built on every read, so it carries the property values current at that
		/// moment, each boxed into object.
		/// </summary>
		protected override KeyValuePair<string, object>[] PropertiesValues => new []
		{
			new KeyValuePair<string, object>("isFeedbackDisabled", IsFeedbackDisabled), 
			new KeyValuePair<string, object>("isFetchingResults", IsFetchingResults), 
			new KeyValuePair<string, object>("startingSearchMode", StartingSearchMode), 
		};

		#endregion

		#region Events handlers proxy implementation

		#nullable disable

		internal interface IProperties
		{
			LabelledResults GetSuggestions();

			ResultItem[] GetSearchResults();

			void SearchRequested(string searchTerm, SearchTriggerSource triggerSource);

			void SearchResultItemClicked(double index, bool isSuggestion);

			void LookingForSomethingDifferentButtonClicked();

			HowTosGroup[] GetHowTosGroups();

			void HowTosLinkItemClicked(string linkName, string linkUrl);
		}

		private class Properties : IProperties
		{
			protected GuidedAssistanceViewModule Owner { get; }

			public Properties(GuidedAssistanceViewModule owner)
			{
				Owner = owner;
			}

			/// <summary>
			/// Invoking a multicast delegate returns the last handler's result; with no handler the
			/// null-conditional yields null and the caller gets the type's default value.
			/// </summary>
			public LabelledResults GetSuggestions() => Owner.GetSuggestions?.Invoke() ?? default(LabelledResults);

			/// <summary>
			/// With no handler this returns null, so the script gets no array rather than an empty
			/// one.
			/// </summary>
			public ResultItem[] GetSearchResults() => Owner.GetSearchResults?.Invoke() ?? null;

			public void SearchRequested(string searchTerm, SearchTriggerSource triggerSource) => Owner.SearchRequested?.Invoke(searchTerm, triggerSource);

			/// <summary>
			/// The index arrives as a double, as IProperties declares, and is passed to handlers
			/// unchanged.
			/// </summary>
			public void SearchResultItemClicked(double index, bool isSuggestion) => Owner.SearchResultItemClicked?.Invoke(index, isSuggestion);

			public void LookingForSomethingDifferentButtonClicked() => Owner.LookingForSomethingDifferentButtonClicked?.Invoke();

			public HowTosGroup[] GetHowTosGroups() => Owner.GetHowTosGroups?.Invoke() ?? null;

			public void HowTosLinkItemClicked(string linkName, string linkUrl) => Owner.HowTosLinkItemClicked?.Invoke(linkName, linkUrl);
		}

		#nullable restore

		#endregion
	}
}
