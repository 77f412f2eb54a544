/*
 * Forwards the text merge editor's view contract to the component held by the ViewAdapter base.
 * Each of the twelve events is a custom accessor pair that adds or removes the handler directly on
 * Component, so the adapter stores no handlers of its own. Each of the five action methods passes
 * its arguments unchanged to the Component method of the same name. The adapter hands itself out
 * as its own View.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class TextMergeEditorViewAdapter : ViewAdapter<ITextMergeEditorViewModuleReact>, ITextMergeEditorView
    {
        /// <summary>
        /// Builds the adapter over an existing TextMergeEditorView; the base constructor settles
        /// which component that yields.
        /// </summary>
        public TextMergeEditorViewAdapter(TextMergeEditorView view)
            : base(view) { }

        /// <summary>
        /// Builds the adapter directly over a module; viewName defaults to null and goes to the
        /// base unchanged.
        /// </summary>
        public TextMergeEditorViewAdapter(ITextMergeEditorViewModuleReact module, string viewName = null)
            : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself, so callers asking for the view get this same object rather
        /// than a new wrapper.
        /// </summary>
        public ITextMergeEditorView View => this;

        /// <summary>
        /// Subscribing here subscribes on Component, so a handler added through the adapter can be
        /// removed through either the adapter or Component; both reach the same invocation list.
        /// </summary>
        public event TextMergeEditorViewGetTextMergeDataEventHandler GetTextMergeData
        {
            add => Component.GetTextMergeData += value;
            remove => Component.GetTextMergeData -= value;
        }

        public event TextMergeEditorViewGetVisualizationModesEventHandler GetVisualizationModes
        {
            add => Component.GetVisualizationModes += value;
            remove => Component.GetVisualizationModes -= value;
        }

        public event TextMergeEditorViewGetSelectedVisualizationModeEventHandler GetSelectedVisualizationMode
        {
            add => Component.GetSelectedVisualizationMode += value;
            remove => Component.GetSelectedVisualizationMode -= value;
        }

        public event TextMergeEditorViewGetLayoutEventHandler GetLayout
        {
            add => Component.GetLayout += value;
            remove => Component.GetLayout -= value;
        }

        public event TextMergeEditorViewGetDecorationsEventHandler GetDecorations
        {
            add => Component.GetDecorations += value;
            remove => Component.GetDecorations -= value;
        }

        public event TextMergeEditorViewSelectedVisualizationModeChangedEventHandler SelectedVisualizationModeChanged
        {
            add => Component.SelectedVisualizationModeChanged += value;
            remove => Component.SelectedVisualizationModeChanged -= value;
        }

        public event TextMergeEditorViewMergedTextChangedEventHandler MergedTextChanged
        {
            add => Component.MergedTextChanged += value;
            remove => Component.MergedTextChanged -= value;
        }

        public event TextMergeEditorViewEditorActivatedEventHandler EditorActivated
        {
            add => Component.EditorActivated += value;
            remove => Component.EditorActivated -= value;
        }

        public event TextMergeEditorViewToggleDisplayAllDifferencesEventHandler ToggleDisplayAllDifferences
        {
            add => Component.ToggleDisplayAllDifferences += value;
            remove => Component.ToggleDisplayAllDifferences -= value;
        }

        public event TextMergeEditorViewTextSelectionChangedOnEditorEventHandler TextSelectionChangedOnEditor
        {
            add => Component.TextSelectionChangedOnEditor += value;
            remove => Component.TextSelectionChangedOnEditor -= value;
        }

        public event TextMergeEditorViewResolveConflictWithToggleActionEventHandler ResolveConflictWithToggleAction
        {
            add => Component.ResolveConflictWithToggleAction += value;
            remove => Component.ResolveConflictWithToggleAction -= value;
        }

        public event TextMergeEditorViewResolveConflictWithImportActionEventHandler ResolveConflictWithImportAction
        {
            add => Component.ResolveConflictWithImportAction += value;
            remove => Component.ResolveConflictWithImportAction -= value;
        }

        /// <summary>
        /// The three refresh calls take no arguments and return nothing; all of the work happens in
        /// Component.
        /// </summary>
        public void RefreshVisualizationModes() => Component.RefreshVisualizationModes();

        public void RefreshDecorations() => Component.RefreshDecorations();

        public void RefreshLayout() => Component.RefreshLayout();

        /// <summary>
        /// lineNumber is a double and passes through with no rounding or range check.
        /// </summary>
        public void SelectLineOnEditor(double lineNumber, bool isLeftEditor) => Component.SelectLineOnEditor(lineNumber, isLeftEditor);

        /// <summary>
        /// The adapter does not check startLine against endLine or test text for null before
        /// passing them on.
        /// </summary>
        public void EditMergedText(string text, double startLine, double endLine) => Component.EditMergedText(text, startLine, endLine);

        /// <summary>
        /// Explicit IWebView implementation that exposes the base class's ViewName through the
        /// interface.
        /// </summary>
        string IWebView.ViewName => ViewName;
    }
}
