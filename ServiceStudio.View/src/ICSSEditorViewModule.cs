using JetBrains.Annotations;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a CSS Editor module.
	/// </summary>
	[PublicAPI]
	public interface ICSSEditorViewModule {

		/// <summary>
		/// Gets the associated CSS Editor view.
		/// </summary>
		/// <value>The CSS Editor view.</value>
		ICSSEditorView View { get; }

		/// <summary>
		/// Child module for the styles editor tab.
		/// </summary>
		IStylesEditorViewModule StylesEditor { get; }

		/// <summary>
		/// Occurs when initializing the view and the selected tab needs to be fetched.
		/// </summary>
		event CSSEditorViewGetSelectedTabIdEventHandler GetSelectedTabId;

		/// <summary>
		/// Occurs when reading CSS Editor info.
		/// </summary>
		event CSSEditorViewGetCSSEditorInfoEventHandler GetCSSEditorInfo;

		/// <summary>
		/// Occurs when changing tabs.
		/// </summary>
		event CSSEditorViewTabChangedEventHandler TabChanged;

		/// <summary>
		/// Occurs when theme editor button is clicked
		/// </summary>
		event CSSEditorViewThemeEditorButtonClickedEventHandler ThemeEditorButtonClicked;

		/// <summary>
		/// Icon for the theme editor button, set by the presenter.
		/// </summary>
		string ThemeEditorIconPath { get; set; }

		/// <summary>
		/// Refreshes the selected tab.
		/// </summary>
		void RefreshSelectedTab();
	}
}
