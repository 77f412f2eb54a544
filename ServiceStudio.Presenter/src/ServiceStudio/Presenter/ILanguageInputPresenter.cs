/*
 * Text input presenter for a LanguageType that combines manual text selection, expand, comments,
 * autocomplete and flushing. It adds access to the caret, tokens, CSS class and decorations, and
 * raises events for text, selection, user interaction and token clicks.
 */
using ServiceStudio.Framework.Commands;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface ILanguageInputPresenter : IEditorPresenter, IManualTextSelectionCommandTarget, IEditorWithExpand, IEditorWithComments, IEditorWithAutoComplete, IFlushablePresenter
    {
        #region Events
            event System.Action TextChanged;
            event System.Action TextSelectionChanged;
            event System.Action UserInteractionOccured;
            event System.Action<ServiceStudio.View.Token, bool> TokenClicked;
        #endregion

        #region Interface

        string Text { get; }
        LanguageType Language { get; }
        int CaretOffset { get; }

        void FocusInput();
        void SelectAllText();
        void RefreshTheme();

        Token TryGetTokenAtCaretPosition();

        string GetCSSClassAtCaretPosition();

        /// <summary>
        /// cursorOffset is nullable, so a caller can replace the selection without choosing a new
        /// cursor position.
        /// </summary>
        void ReplaceSelectedTextAndSetNewCursorPosition(string text, int? cursorOffset);

        /// <summary>
        /// fromUser lets the caller state whether the new text counts as user input, which
        /// separates programmatic updates from typed ones.
        /// </summary>
        void SetText(string newText, bool fromUser);

        void SetLanguageDefinition(LanguageCustomTokens newLanguageTokens);

        void SetDecorations(IEnumerable<LanguageInputDecoration> decorations);

        #endregion
    }
}
