/*
 * Declares a code input module whose host supplies the language definition, decorations,
 * completion data and hover data when the view raises the matching Get events. Other events tell
 * the host about text, caret, undo and redo requests, fold capability changes, user interaction
 * and Ctrl-click. Settable flags configure read-only mode, the language, line numbers, folding,
 * current-line highlighting, suggestions, search and telemetry. Commands let the host set or paste
 * text, replace the selection, refresh the selection, decorations, theme or language definition,
 * move focus, expand or collapse folds, comment or uncomment lines, and trigger completion.
 */
namespace ServiceStudio.View;

public interface ILanguageInputViewModule
{
    ILanguageInputView View { get; }

    event LanguageInputViewGetLanguageDefinitionEventHandler GetLanguageDefinition;
    event LanguageInputViewGetDecorationsEventHandler GetDecorations;
    event LanguageInputViewGetCompletionDataEventHandler GetCompletionData;
    event LanguageInputViewGetHoverDataEventHandler GetHoverData;
    event LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler IsCaretOffsetWithUnderlineDecoration;
    event LanguageInputViewTextChangedEventHandler TextChanged;
    event LanguageInputViewUndoRequestedEventHandler UndoRequested;
    event LanguageInputViewRedoRequestedEventHandler RedoRequested;
    event LanguageInputViewCanExpandAllChangedEventHandler CanExpandAllChanged;
    event LanguageInputViewCanCollapseAllChangedEventHandler CanCollapseAllChanged;
    event LanguageInputViewCaretOffsetChangedEventHandler CaretOffsetChanged;
    event LanguageInputViewUserInteractionOccuredEventHandler UserInteractionOccured;
    event LanguageInputViewCtrlClickOccuredEventHandler CtrlClickOccured;

    bool IsReadOnly { get; set; }

    LanguageType LanguageType { get; set; }

    bool IsCtrlClickEnabled { get; set; }

    bool HasLineNumbers { get; set; }

    bool FoldingEnabled { get; set; }

    bool IsCurrentLineHighlighted { get; set; }

    bool SuggestionsEnabled { get; set; }

    bool IsSearchEnabled { get; set; }

    TelemetryInfoLegacy Telemetry { get; set; }

    void SetText(string text);

    void SetReadOnlyMessage(string message);

    void ReplaceSelectedText(string text, double cursorOffset);

    void RefreshTextSelection();

    void RefreshDecorations();

    void RefreshTheme();

    void RefreshLanguageDefinition();

    void FocusInput();

    void ExpandAllFolds();

    void CollapseAllFolds();

    void CommentSelectedLines();

    void UncommentSelectedLines();

    void AutoComplete();

    ModelChanges GetLastModelChange();

    void PasteText(string text);
}
