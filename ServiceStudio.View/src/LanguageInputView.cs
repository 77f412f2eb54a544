/*
 * Callbacks between a code input view and its handler: the view pulls completion data, hover data,
 * decorations and token definitions, and reports text, caret, undo and redo, Ctrl+click and
 * expand/collapse availability changes. Caret and selection offsets travel as double.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate LanguageCompletionData LanguageInputViewGetCompletionDataEventHandler(string text, double selectionStart);

    public delegate LanguageDecoration[] LanguageInputViewGetDecorationsEventHandler();

    /// <summary>
    /// Takes the full text and an offset into it, like the completion callback, and returns hover
    /// text as an array of strings.
    /// </summary>
    public delegate string[] LanguageInputViewGetHoverDataEventHandler(string text, double selectionStart);

    public delegate LanguageCustomTokens LanguageInputViewGetLanguageDefinitionEventHandler();

    public delegate void LanguageInputViewTextChangedEventHandler(string newText, TextChangeKind textChangeKind);

    public delegate void LanguageInputViewCaretOffsetChangedEventHandler(double caretOffset);

    public delegate void LanguageInputViewUserInteractionOccuredEventHandler();

    public delegate void LanguageInputViewUndoRequestedEventHandler();

    public delegate void LanguageInputViewRedoRequestedEventHandler();

    /// <summary>
    /// isShift tells whether Shift was held during the Ctrl+click at caretOffset.
    /// </summary>
    public delegate void LanguageInputViewCtrlClickOccuredEventHandler(double caretOffset, bool isShift);

    public delegate bool LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler(double caretOffset);

    public delegate void LanguageInputViewCanExpandAllChangedEventHandler(bool newValue);

    public delegate void LanguageInputViewCanCollapseAllChangedEventHandler(bool newValue);
}
