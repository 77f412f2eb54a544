using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    public partial class LanguageInputViewModule
    {
        #region Resources

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/LanguageInput.view.js";

        protected override string NativeObjectName => "LanguageInputView";

        protected override string ModuleName => "LanguageInput.view";

        protected override object CreateNativeObject() => new Properties(this);

        #endregion

        #region Events fire

        protected class Properties : IProperties
        {
            protected LanguageInputViewModule Owner { get; }

            public Properties(LanguageInputViewModule owner) { Owner = owner; }

            public LanguageDefinition GetLanguageDefinition() => Owner.GetLanguageDefinition?.Invoke();

            public Decoration[] GetDecorations() => Owner.GetDecorations?.Invoke();

            public CompletionData[] GetCompletionData(CaretContext context) => Owner.GetCompletionData?.Invoke(context);

            public HoverData GetHoverData(int offset, string word) => Owner.GetHoverData?.Invoke(offset, word);

            public bool IsCaretOffsetWithUnderlineDecoration(double offset) => Owner.IsCaretOffsetWithUnderlineDecoration?.Invoke(offset) ?? false;

            public void TextChanged(TextChangedInfo textChangedInfo) => Owner.TextChanged?.Invoke(textChangedInfo);

            public void UndoRequested() => Owner.UndoRequested?.Invoke();

            public void RedoRequested() => Owner.RedoRequested?.Invoke();

            public void CanExpandAllChanged(bool canExpandAll) => Owner.CanExpandAllChanged?.Invoke(canExpandAll);

            public void CanCollapseAllChanged(bool canCollapseAll) => Owner.CanCollapseAllChanged?.Invoke(canCollapseAll);

            public void CaretOffsetChanged(double offset) => Owner.CaretOffsetChanged?.Invoke(offset);

            public void UserInteractionOccured() => Owner.UserInteractionOccured?.Invoke();

            public void CtrlClickOccured(double offset) => Owner.CtrlClickOccured?.Invoke(offset);
        }

        internal interface IProperties
        {
            LanguageDefinition GetLanguageDefinition();

            Decoration[] GetDecorations();

            CompletionData[] GetCompletionData(CaretContext context);

            HoverData GetHoverData(int offset, string word);

            bool IsCaretOffsetWithUnderlineDecoration(double offset);

            void TextChanged(TextChangedInfo textChangedInfo);

            void UndoRequested();

            void RedoRequested();

            void CanExpandAllChanged(bool canExpandAll);

            void CanCollapseAllChanged(bool canCollapseAll);

            void CaretOffsetChanged(double offset);

            void UserInteractionOccured();

            void CtrlClickOccured(double offset);
        }

        #endregion

        #region Functions

        public void SetText(string text) => ExecutionEngine.ExecuteMethod(this, nameof(SetText), text);

        public void SetReadOnlyMessage(string message) => ExecutionEngine.ExecuteMethod(this, nameof(SetReadOnlyMessage), message);

        public void ReplaceSelectedText(string text, double cursorOffset) => ExecutionEngine.ExecuteMethod(this, nameof(ReplaceSelectedText), text, cursorOffset);

        public void RefreshTextSelection() => ExecutionEngine.ExecuteMethod(this, nameof(RefreshTextSelection));

        public void RefreshDecorations() => ExecutionEngine.ExecuteMethod(this, nameof(RefreshDecorations));

        public void RefreshTheme() => ExecutionEngine.ExecuteMethod(this, nameof(RefreshTheme));

        public void RefreshLanguageDefinition() => ExecutionEngine.ExecuteMethod(this, nameof(RefreshLanguageDefinition));

        public void FocusInput() => ExecutionEngine.ExecuteMethod(this, nameof(FocusInput));

        public void ExpandAllFolds() => ExecutionEngine.ExecuteMethod(this, nameof(ExpandAllFolds));

        public void CollapseAllFolds() => ExecutionEngine.ExecuteMethod(this, nameof(CollapseAllFolds));

        public void CommentSelectedLines() => ExecutionEngine.ExecuteMethod(this, nameof(CommentSelectedLines));

        public void UncommentSelectedLines() => ExecutionEngine.ExecuteMethod(this, nameof(UncommentSelectedLines));

        public void AutoComplete() => ExecutionEngine.ExecuteMethod(this, nameof(AutoComplete));

        public ModelChanges GetLastModelChange() => ExecutionEngine.EvaluateMethod<ModelChanges>(this, nameof(GetLastModelChange));

        public void PasteText(string text) => ExecutionEngine.ExecuteMethod(this, nameof(PasteText), text);

        #endregion

        #region Properties

        public new bool IsReadOnly { get => Get<bool>(); set => Set(value); }

        public LanguageType LanguageType { get => Get<LanguageType>(); set => Set(value); }

        public bool IsCtrlClickEnabled { get => Get<bool>(); set => Set(value); }

        public bool HasLineNumbers { get => Get<bool>(); set => Set(value); }

        public bool FoldingEnabled { get => Get<bool>(); set => Set(value); }

        public bool IsCurrentLineHighlighted { get => Get<bool>(); set => Set(value); }

        public bool SuggestionsEnabled { get => Get<bool>(); set => Set(value); }

        public bool IsSearchEnabled { get => Get<bool>(); set => Set(value); }

        public TelemetryInfoLegacy Telemetry { get => Get<TelemetryInfoLegacy>(); set => Set(value); }

        #endregion
    }
}
