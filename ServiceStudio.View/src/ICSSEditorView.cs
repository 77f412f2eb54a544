using System;

namespace ServiceStudio.View {

	/// <summary>
	/// Represents the abstraction of a CSS Editor view.
	/// </summary>
	public interface ICSSEditorView : ICSSEditorViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject {

		/// <summary>
		/// Creates a new Language Input view with a specified id.
		/// </summary>
		/// <param name="languageInputId">The language input identifier.</param>
		/// <returns>An instance of the new Language Input view.</returns>
		ILanguageInputView CreateLanguageInputView(string languageInputId);
	}
}
