/*
 * Contract for the text merge editor module. The view raises Get events for merge data,
 * visualization modes, the selected mode, layout and decorations. It also raises events when the
 * user changes the mode, edits the merged text, activates an editor, toggles showing all
 * differences, changes the text selection or resolves a conflict by toggle or by import.
 */
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    public interface ITextMergeEditorViewModule
    {
        ITextMergeEditorView View { get; }

        // Events
        event TextMergeEditorViewGetTextMergeDataEventHandler GetTextMergeData;
        event TextMergeEditorViewGetVisualizationModesEventHandler GetVisualizationModes;
        event TextMergeEditorViewGetSelectedVisualizationModeEventHandler GetSelectedVisualizationMode;
        event TextMergeEditorViewGetLayoutEventHandler GetLayout;
        event TextMergeEditorViewGetDecorationsEventHandler GetDecorations;

        event TextMergeEditorViewSelectedVisualizationModeChangedEventHandler SelectedVisualizationModeChanged;
        event TextMergeEditorViewMergedTextChangedEventHandler MergedTextChanged;
        event TextMergeEditorViewEditorActivatedEventHandler EditorActivated;
        event TextMergeEditorViewToggleDisplayAllDifferencesEventHandler ToggleDisplayAllDifferences;

        event TextMergeEditorViewTextSelectionChangedOnEditorEventHandler TextSelectionChangedOnEditor;

        event TextMergeEditorViewResolveConflictWithToggleActionEventHandler ResolveConflictWithToggleAction;
        event TextMergeEditorViewResolveConflictWithImportActionEventHandler ResolveConflictWithImportAction;

        // Methods for presenter to invoke in view
        void RefreshVisualizationModes();
        void RefreshDecorations();
        void RefreshLayout();
        /// <summary>
        /// Line numbers are doubles. A true isLeftEditor targets the left editor and false targets
        /// the other one.
        /// </summary>
        void SelectLineOnEditor(double lineNumber, bool isLeftEditor);
        /// <summary>
        /// Takes the replacement text and a start and end line, both doubles, that mark the range
        /// of merged text to edit.
        /// </summary>
        void EditMergedText(string text, double startLine, double endLine);
    }
}
