using System;

namespace ServiceStudio.View {

	/// <summary>
	/// A view that hosts the tool and workspace views docked in the lower part of the application window.
	/// </summary>
	public interface IBottomPaneView : IBottomPaneViewModule, IWebView, IEditorWithSelectionView, IEditorView, IView, IDisposable, IDragSourceSubject, IDropTargetSubject {

		/// <summary>
		/// Creates the find results view.
		/// </summary>
		/// <returns>The find results view.</returns>
		IDataGridView CreateFindResultsView();
	}
}
