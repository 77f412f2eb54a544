namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of an Add or Remove References view module.
	/// </summary>
	public interface IAddRemoveReferencesViewModule {

		/// <summary>
		/// Gets the associated Add or Remove References view.
		/// </summary>
		/// <value>The Add or Remove References view.</value>
		IAddRemoveReferencesView View { get; }

		/// <summary>
		/// Child modules that present the same references as a list and as a tree.
		/// </summary>
		IListViewModule ReferencesList { get; }
		/// <summary>
		/// Both child modules are exposed so the presenter can populate each of them.
		/// </summary>
		ITreeViewModule ReferencesTree { get; }

		/// <summary>
		/// Occurs when details pane info is being rendered.
		/// </summary>
		event AddRemoveReferencesViewGetDetailsPaneInfoEventHandler GetDetailsPaneInfo;

		/// <summary>
		/// Occurs when the reference list mode is being rendered.
		/// </summary>
		event AddRemoveReferencesViewGetReferenceListModeEventHandler GetReferenceListMode;

		/// <summary>
		/// Occurs when thr 'give us feedback' button in the references management window is pressed
		/// </summary>
		event AddRemoveReferencesViewGiveUsFeedbackButtonClickedEventHandler GiveUsFeedbackButtonClicked;

		/// <summary>
		/// Occurs when the search value for the references list changes.
		/// </summary>
		event AddRemoveReferencesViewListSearchValueChangedEventHandler ListSearchValueChanged;

		/// <summary>
		/// Occurs when the reference list mode changes.
		/// </summary>
		event AddRemoveReferencesViewReferenceListModeChangedEventHandler ReferenceListModeChanged;

		/// <summary>
		/// Occurs when the reference list search is focused.
		/// </summary>
		event AddRemoveReferencesViewReferenceListSearchFocusedEventHandler ReferenceListSearchFocused;

		/// <summary>
		/// Occurs when the reference list search loses focus.
		/// </summary>
		event AddRemoveReferencesViewReferenceListSearchBluredEventHandler ReferenceListSearchBlured;

		/// <summary>
		/// Occurs when the missing entities banner link is clicked.
		/// </summary>
		event AddRemoveReferencesViewMissingEntitiesBannerLinkClickedEventHandler MissingEntitiesBannerLinkClicked;

		/// <summary>
		/// Occurs when the missing entities banner is manually closed.
		/// </summary>
		event AddRemoveReferencesViewMissingEntitiesBannerClosedManuallyEventHandler MissingEntitiesBannerClosedManually;

		/// <summary>
		/// Occurs when dimensions are being rendered.
		/// </summary>
		event AddRemoveReferencesViewGetDimensionsEventHandler GetDimensions;

		/// <summary>
		/// Occurs when dimensions change.
		/// </summary>
		event AddRemoveReferencesViewDimensionsChangedEventHandler DimensionsChanged;


		/// <summary>
		/// Gets or sets a value indicating whether the current module is a library.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is library module; otherwise, <c>false</c>.
		/// </value>
		bool IsLibraryModule { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether feedback is disabled for this instance.
		/// </summary>
		/// <value>
		///   <c>true</c> if feedback is disabled for this instance; otherwise, <c>false</c>.
		/// </value>
		bool IsFeedbackDisabled { get; set; }


		/// <summary>
		/// Gets or sets a value indicating whether this instance requests a focus on the reference list search.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance requests a focus on the reference list search; otherwise, <c>false</c>.
		/// </value>
		bool ReferenceListSearchFocus { get; set; }


		/// <summary>
		/// Refreshes the details pane info.
		/// </summary>
		void RefreshDetailsPaneInfo();

		/// <summary>
		/// Refreshes the reference list mode.
		/// </summary>
		void RefreshReferenceListMode();

		/// <summary>
		/// Set the state for the button that loads all references.
		/// </summary>
		/// <param name="isLoading">if set to <c>true</c> it means the button will show a loading state.</param>
		void SetIsLoadingReference(bool isLoading);


		/// <summary>
		/// Sets the visibility of the missing entities banner
		/// </summary>
		/// <param name="isVisible"></param>
		void SetMissingEntitiesBannerVisibility(bool isVisible);
	}
}
