using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Same sizes as the script editor dialog: 724 by 568, minimum 620 by 518.
    /// </summary>
    class LanguageInputViewDialogConfiguration : Framework.DialogConfiguration
    {
        public override int Width => 724;

        public override int Height => 568;

        public override int MinWidth => 620;

        public override int MinHeight => 518;
    }

    /// <summary>
    /// Members are implemented explicitly, so they are reachable only through ILanguageInputView,
    /// not through the adapter type.
    /// </summary>
    class LanguageInputViewAdapter : ViewAdapter<ILanguageInputViewModuleReact>, ILanguageInputView
    {
        public LanguageInputViewAdapter(LanguageInputView view)
            : base((Framework.ExtendedReactView)view)
        {
        }

        public LanguageInputViewAdapter(ILanguageInputViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {
        }

        public ILanguageInputView View => this;

        #region Events

        /// <summary>
        /// With no handler, the browser view gets null for the definition, decorations, completion
        /// and hover queries.
        /// </summary>
        public event LanguageInputViewGetLanguageDefinitionEventHandler GetLanguageDefinition
        {
            add { Component.GetLanguageDefinition += value; }
            remove { Component.GetLanguageDefinition -= value; }
        }

        public event LanguageInputViewGetDecorationsEventHandler GetDecorations
        {
            add { Component.GetDecorations += value; }
            remove { Component.GetDecorations -= value; }
        }

        public event LanguageInputViewGetCompletionDataEventHandler GetCompletionData
        {
            add { Component.GetCompletionData += value; }
            remove { Component.GetCompletionData -= value; }
        }

        public event LanguageInputViewGetHoverDataEventHandler GetHoverData
        {
            add { Component.GetHoverData += value; }
            remove { Component.GetHoverData -= value; }
        }

        /// <summary>
        /// With no handler this query answers false instead of null.
        /// </summary>
        public event LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler IsCaretOffsetWithUnderlineDecoration
        {
            add { Component.IsCaretOffsetWithUnderlineDecoration += value; }
            remove { Component.IsCaretOffsetWithUnderlineDecoration -= value; }
        }

        /// <summary>
        /// Notification only; handlers receive what the browser sends and return nothing to it.
        /// </summary>
        public event LanguageInputViewTextChangedEventHandler TextChanged
        {
            add { Component.TextChanged += value; }
            remove { Component.TextChanged -= value; }
        }

        public event LanguageInputViewUndoRequestedEventHandler UndoRequested
        {
            add { Component.UndoRequested += value; }
            remove { Component.UndoRequested -= value; }
        }

        public event LanguageInputViewRedoRequestedEventHandler RedoRequested
        {
            add { Component.RedoRequested += value; }
            remove { Component.RedoRequested -= value; }
        }

        public event LanguageInputViewCanExpandAllChangedEventHandler CanExpandAllChanged
        {
            add { Component.CanExpandAllChanged += value; }
            remove { Component.CanExpandAllChanged -= value; }
        }

        public event LanguageInputViewCanCollapseAllChangedEventHandler CanCollapseAllChanged
        {
            add { Component.CanCollapseAllChanged += value; }
            remove { Component.CanCollapseAllChanged -= value; }
        }

        /// <summary>
        /// Offsets arrive as double from the browser view, while GetHoverData takes an int offset.
        /// </summary>
        public event LanguageInputViewCaretOffsetChangedEventHandler CaretOffsetChanged
        {
            add { Component.CaretOffsetChanged += value; }
            remove { Component.CaretOffsetChanged -= value; }
        }

        public event LanguageInputViewUserInteractionOccuredEventHandler UserInteractionOccured
        {
            add { Component.UserInteractionOccured += value; }
            remove { Component.UserInteractionOccured -= value; }
        }

        public event LanguageInputViewCtrlClickOccuredEventHandler CtrlClickOccured
        {
            add { Component.CtrlClickOccured += value; }
            remove { Component.CtrlClickOccured -= value; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Replaces the whole text in the browser view; use ReplaceSelectedText to change only the
        /// selection.
        /// </summary>
        void ILanguageInputView.SetText(string text) => Component.SetText(text);

        void ILanguageInputView.SetReadOnlyMessage(string message) => Component.SetReadOnlyMessage(message);

        /// <summary>
        /// cursorOffset is passed through unchanged; its meaning is settled by the browser view.
        /// </summary>
        void ILanguageInputView.ReplaceSelectedText(string text, double cursorOffset) => Component.ReplaceSelectedText(text, cursorOffset);

        void ILanguageInputView.RefreshTextSelection() => Component.RefreshTextSelection();

        void ILanguageInputView.RefreshDecorations() => Component.RefreshDecorations();

        void ILanguageInputView.RefreshTheme() => Component.RefreshTheme();

        void ILanguageInputView.RefreshLanguageDefinition() => Component.RefreshLanguageDefinition();

        void ILanguageInputView.FocusInput() => Component.FocusInput();

        void ILanguageInputView.ExpandAllFolds() => Component.ExpandAllFolds();

        void ILanguageInputView.CollapseAllFolds() => Component.CollapseAllFolds();

        void ILanguageInputView.CommentSelectedLines() => Component.CommentSelectedLines();

        void ILanguageInputView.UncommentSelectedLines() => Component.UncommentSelectedLines();

        void ILanguageInputView.AutoComplete() => Component.AutoComplete();

        /// <summary>
        /// Evaluated synchronously in the browser view, so the result reflects the last change it
        /// applied.
        /// </summary>
        ModelChanges ILanguageInputView.GetLastModelChange() => Component.GetLastModelChange();

        void ILanguageInputView.PasteText(string text) => Component.PasteText(text);

        #endregion

        #region Properties

        /// <summary>
        /// Property values are stored on the module and pushed to the browser view when set.
        /// </summary>
        bool ILanguageInputView.IsReadOnly { get => Component.IsReadOnly; set => Component.IsReadOnly = value; }

        LanguageType ILanguageInputView.LanguageType { get => Component.LanguageType; set => Component.LanguageType = value; }

        bool ILanguageInputView.IsCtrlClickEnabled { get => Component.IsCtrlClickEnabled; set => Component.IsCtrlClickEnabled = value; }

        bool ILanguageInputView.HasLineNumbers { get => Component.HasLineNumbers; set => Component.HasLineNumbers = value; }

        bool ILanguageInputView.FoldingEnabled { get => Component.FoldingEnabled; set => Component.FoldingEnabled = value; }

        bool ILanguageInputView.IsCurrentLineHighlighted { get => Component.IsCurrentLineHighlighted; set => Component.IsCurrentLineHighlighted = value; }

        bool ILanguageInputView.SuggestionsEnabled { get => Component.SuggestionsEnabled; set => Component.SuggestionsEnabled = value; }

        bool ILanguageInputView.IsSearchEnabled { get => Component.IsSearchEnabled; set => Component.IsSearchEnabled = value; }

        /// <summary>
        /// Reads and writes pass straight through to the module; the adapter keeps no copy.
        /// </summary>
        TelemetryInfoLegacy ILanguageInputView.Telemetry { get => Component.Telemetry; set => Component.Telemetry = value; }

        #endregion
    }
}
