using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class LanguageInputView : ExtendedReactView, ILanguageInputViewModule
    {
        public LanguageInputView() : base(new LanguageInputViewModule()) { }

        private ILanguageInputView view;

        /// <summary>
        /// Created on first access and then reused, so every caller shares one adapter.
        /// </summary>
        public ILanguageInputView View => view ??= new LanguageInputViewAdapter(this);

        protected new LanguageInputViewModule MainModule => (LanguageInputViewModule)base.MainModule;

        #region Events

        public event LanguageInputViewGetLanguageDefinitionEventHandler GetLanguageDefinition { add => MainModule.GetLanguageDefinition += value; remove => MainModule.GetLanguageDefinition -= value; }

        public event LanguageInputViewGetDecorationsEventHandler GetDecorations { add => MainModule.GetDecorations += value; remove => MainModule.GetDecorations -= value; }

        public event LanguageInputViewGetCompletionDataEventHandler GetCompletionData { add => MainModule.GetCompletionData += value; remove => MainModule.GetCompletionData -= value; }

        public event LanguageInputViewGetHoverDataEventHandler GetHoverData { add => MainModule.GetHoverData += value; remove => MainModule.GetHoverData -= value; }

        public event LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler IsCaretOffsetWithUnderlineDecoration { add => MainModule.IsCaretOffsetWithUnderlineDecoration += value; remove => MainModule.IsCaretOffsetWithUnderlineDecoration -= value; }

        public event LanguageInputViewTextChangedEventHandler TextChanged { add => MainModule.TextChanged += value; remove => MainModule.TextChanged -= value; }

        public event LanguageInputViewUndoRequestedEventHandler UndoRequested { add => MainModule.UndoRequested += value; remove => MainModule.UndoRequested -= value; }

        public event LanguageInputViewRedoRequestedEventHandler RedoRequested { add => MainModule.RedoRequested += value; remove => MainModule.RedoRequested -= value; }

        public event LanguageInputViewCanExpandAllChangedEventHandler CanExpandAllChanged { add => MainModule.CanExpandAllChanged += value; remove => MainModule.CanExpandAllChanged -= value; }

        public event LanguageInputViewCanCollapseAllChangedEventHandler CanCollapseAllChanged { add => MainModule.CanCollapseAllChanged += value; remove => MainModule.CanCollapseAllChanged -= value; }

        public event LanguageInputViewCaretOffsetChangedEventHandler CaretOffsetChanged { add => MainModule.CaretOffsetChanged += value; remove => MainModule.CaretOffsetChanged -= value; }

        public event LanguageInputViewUserInteractionOccuredEventHandler UserInteractionOccured { add => MainModule.UserInteractionOccured += value; remove => MainModule.UserInteractionOccured -= value; }

        public event LanguageInputViewCtrlClickOccuredEventHandler CtrlClickOccured { add => MainModule.CtrlClickOccured += value; remove => MainModule.CtrlClickOccured -= value; }

        #endregion

        #region Functions

        public void SetText(string text) => MainModule.SetText(text);

        public void SetReadOnlyMessage(string message) => MainModule.SetReadOnlyMessage(message);

        public void ReplaceSelectedText(string text, double cursorOffset) => MainModule.ReplaceSelectedText(text, cursorOffset);

        public void RefreshTextSelection() => MainModule.RefreshTextSelection();

        public void RefreshDecorations() => MainModule.RefreshDecorations();

        public void RefreshTheme() => MainModule.RefreshTheme();

        public void RefreshLanguageDefinition() => MainModule.RefreshLanguageDefinition();

        public void FocusInput() => MainModule.FocusInput();

        public void ExpandAllFolds() => MainModule.ExpandAllFolds();

        public void CollapseAllFolds() => MainModule.CollapseAllFolds();

        public void CommentSelectedLines() => MainModule.CommentSelectedLines();

        public void UncommentSelectedLines() => MainModule.UncommentSelectedLines();

        public void AutoComplete() => MainModule.AutoComplete();

        public ModelChanges GetLastModelChange() => MainModule.GetLastModelChange();

        public void PasteText(string text) => MainModule.PasteText(text);

        #endregion

        #region Properties

        public bool IsReadOnly { get => MainModule.IsReadOnly; set => MainModule.IsReadOnly = value; }

        public LanguageType LanguageType { get => MainModule.LanguageType; set => MainModule.LanguageType = value; }

        public bool IsCtrlClickEnabled { get => MainModule.IsCtrlClickEnabled; set => MainModule.IsCtrlClickEnabled = value; }

        public bool HasLineNumbers { get => MainModule.HasLineNumbers; set => MainModule.HasLineNumbers = value; }

        public bool FoldingEnabled { get => MainModule.FoldingEnabled; set => MainModule.FoldingEnabled = value; }

        public bool IsCurrentLineHighlighted { get => MainModule.IsCurrentLineHighlighted; set => MainModule.IsCurrentLineHighlighted = value; }

        public bool SuggestionsEnabled { get => MainModule.SuggestionsEnabled; set => MainModule.SuggestionsEnabled = value; }

        public bool IsSearchEnabled { get => MainModule.IsSearchEnabled; set => MainModule.IsSearchEnabled = value; }

        public TelemetryInfoLegacy Telemetry { get => MainModule.Telemetry; set => MainModule.Telemetry = value; }

        #endregion
    }
}
