/*
 * Exposes the text merge editor to ServiceStudio.View callers as ITextMergeEditorView. Every
 * subscription and command goes to the base's Component, cast to ITextMergeEditorViewModule, which
 * both TextMergeEditorView and TextMergeEditorViewModule implement. The Get events act as queries:
 * the module's Properties methods return their handlers' values. The commands each become a call
 * to the script method of the same camel-cased name.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class TextMergeEditorViewAdapter : ViewAdapter<ServiceStudio.WebViewImplementation.ITextMergeEditorViewModuleReact>, ServiceStudio.View.ITextMergeEditorView
	{
		public TextMergeEditorViewAdapter(ServiceStudio.WebViewImplementation.TextMergeEditorView view)
			: base(view)
		{
		}
		
		/// <summary>
		/// TextMergeEditorViewModule.GetViewAdapter calls this constructor and caches the first
		/// adapter it builds, so a viewName passed on any later call is ignored.
		/// </summary>
		public TextMergeEditorViewAdapter(ServiceStudio.WebViewImplementation.ITextMergeEditorViewModuleReact module, string viewName = null)
			: base(module, viewName)
		{
		}
		
		public ServiceStudio.View.ITextMergeEditorView View { get { return this; } }
		
		/// <summary>
		/// With no handler, the module answers with default(TextMergeData). With several handlers,
		/// the multicast delegate returns the last handler's value.
		/// </summary>
		public event ServiceStudio.View.TextMergeEditorViewGetTextMergeDataEventHandler GetTextMergeData
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetTextMergeData += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetTextMergeData -= value; }
		}
		
		/// <summary>
		/// This query has no fallback: with no handler, Properties returns null, and GetDecorations
		/// behaves the same way.
		/// </summary>
		public event ServiceStudio.View.TextMergeEditorViewGetVisualizationModesEventHandler GetVisualizationModes
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetVisualizationModes += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetVisualizationModes -= value; }
		}
		
		/// <summary>
		/// Falls back to default(MergeVersion) when no handler is attached.
		/// SelectedVisualizationModeChanged also carries a MergeVersion.
		/// </summary>
		public event ServiceStudio.View.TextMergeEditorViewGetSelectedVisualizationModeEventHandler GetSelectedVisualizationMode
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetSelectedVisualizationMode += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetSelectedVisualizationMode -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewGetLayoutEventHandler GetLayout
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetLayout += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetLayout -= value; }
		}
		
		/// <summary>
		/// The DiffDecoration type used here is the same one the two ResolveConflict events hand to
		/// their handlers.
		/// </summary>
		public event ServiceStudio.View.TextMergeEditorViewGetDecorationsEventHandler GetDecorations
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetDecorations += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).GetDecorations -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewSelectedVisualizationModeChangedEventHandler SelectedVisualizationModeChanged
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).SelectedVisualizationModeChanged += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).SelectedVisualizationModeChanged -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewMergedTextChangedEventHandler MergedTextChanged
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).MergedTextChanged += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).MergedTextChanged -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewEditorActivatedEventHandler EditorActivated
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).EditorActivated += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).EditorActivated -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewToggleDisplayAllDifferencesEventHandler ToggleDisplayAllDifferences
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ToggleDisplayAllDifferences += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ToggleDisplayAllDifferences -= value; }
		}
		
		/// <summary>
		/// Handlers receive five values in this order: which editor, then the start and length of
		/// the left range, then the start and length of the right range, all as doubles.
		/// </summary>
		public event ServiceStudio.View.TextMergeEditorViewTextSelectionChangedOnEditorEventHandler TextSelectionChangedOnEditor
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).TextSelectionChangedOnEditor += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).TextSelectionChangedOnEditor -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithToggleActionEventHandler ResolveConflictWithToggleAction
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ResolveConflictWithToggleAction += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ResolveConflictWithToggleAction -= value; }
		}
		
		public event ServiceStudio.View.TextMergeEditorViewResolveConflictWithImportActionEventHandler ResolveConflictWithImportAction
		{
			add { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ResolveConflictWithImportAction += value; }
			remove { ((ServiceStudio.View.ITextMergeEditorViewModule)Component).ResolveConflictWithImportAction -= value; }
		}
		
		/// <summary>
		/// Runs the module's refreshVisualizationModes script method with an empty argument array.
		/// RefreshDecorations and RefreshLayout below work the same way.
		/// </summary>
		public void RefreshVisualizationModes()
		{
			((ServiceStudio.View.ITextMergeEditorViewModule)Component).RefreshVisualizationModes();
		}
		
		public void RefreshDecorations()
		{
			((ServiceStudio.View.ITextMergeEditorViewModule)Component).RefreshDecorations();
		}
		
		public void RefreshLayout()
		{
			((ServiceStudio.View.ITextMergeEditorViewModule)Component).RefreshLayout();
		}
		
		/// <summary>
		/// The module passes lineNumber and then isLeftEditor, in that order, to its
		/// selectLineOnEditor script method.
		/// </summary>
		public void SelectLineOnEditor(double lineNumber, bool isLeftEditor)
		{
			((ServiceStudio.View.ITextMergeEditorViewModule)Component).SelectLineOnEditor(lineNumber, isLeftEditor);
		}
		
		/// <summary>
		/// Sent to the editMergedText script method as text, startLine and endLine, in that order.
		/// </summary>
		public void EditMergedText(string text, double startLine, double endLine)
		{
			((ServiceStudio.View.ITextMergeEditorViewModule)Component).EditMergedText(text, startLine, endLine);
		}

		/// <summary>
		/// Explicit IWebView member that returns the ViewName kept by the ViewAdapter base.
		/// </summary>
		string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
	}
}
