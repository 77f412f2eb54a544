/*
 * Bridges a JavaScript language editor module to .NET in two directions. Each C# module method
 * forwards its call to the JS side through ExecutionEngine, naming the JS method in lower camel
 * case. Calls coming back from JS, named in Events, reach the nested Properties object returned by
 * CreateNativeObject, which raises the matching .NET events so host code can supply language
 * definitions, decorations, completion and hover data, or react to text, caret, fold and click
 * changes. The settable properties travel to JS as name/value pairs built by PropertiesValues, and
 * one view adapter per module is created lazily and cached.
 */
using System.Collections.Generic;
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    // Interfaces representing the JS counterparts of the generated view modules/view adapters
    // and their properties. These should not be implemented by the user.
    public interface ILanguageInputViewModuleReact : IViewModule
    {
        /// <summary>
        /// Each member corresponds to a JS method of the same name in lower camel case;
        /// LanguageInputViewModule implements every one by passing that name to ExecutionEngine.
        /// </summary>
        void SetText(string text);
        void SetReadOnlyMessage(string message);
        /// <summary>
        /// Offsets cross the bridge as double, and the two arguments are sent positionally, text
        /// first.
        /// </summary>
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
        /// <summary>
        /// The only member that reads a value back from JS; all the others just send.
        /// </summary>
        ModelChanges GetLastModelChange();
        void PasteText(string text);
    }

    // Module class
    public partial class LanguageInputViewModule : ViewModuleContainer, ILanguageInputViewModuleReact, ILanguageInputViewModule
    {
        /// <summary>
        /// Null until GetViewAdapter first runs; nothing shown resets it, so the same adapter is
        /// returned from then on.
        /// </summary>
        private ILanguageInputView view;

        /// <summary>
        /// Passes an empty view name, but because the adapter is cached, the name is fixed by
        /// whichever of View or GetViewAdapter runs first.
        /// </summary>
        public virtual ILanguageInputView View { get { return GetViewAdapter(""); } }

        internal ILanguageInputView GetViewAdapter(string viewName)
        {
            // Example: GetViewAdapter("a") followed by View returns the adapter built with "a";
            // the empty name from View is ignored.
            return view ?? (view = new LanguageInputViewAdapter(this, viewName));
        }

        #region Module API - Module events
        /// <summary>
        /// These events are raised only from the nested Properties object; with no subscriber, the
        /// request-style ones give back a default answer there.
        /// </summary>
        public event LanguageInputViewGetLanguageDefinitionEventHandler GetLanguageDefinition;
        public event LanguageInputViewGetDecorationsEventHandler GetDecorations;
        public event LanguageInputViewGetCompletionDataEventHandler GetCompletionData;
        public event LanguageInputViewGetHoverDataEventHandler GetHoverData;
        public event LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler IsCaretOffsetWithUnderlineDecoration;
        public event LanguageInputViewTextChangedEventHandler TextChanged;
        public event LanguageInputViewUndoRequestedEventHandler UndoRequested;
        public event LanguageInputViewRedoRequestedEventHandler RedoRequested;
        public event LanguageInputViewCanExpandAllChangedEventHandler CanExpandAllChanged;
        public event LanguageInputViewCanCollapseAllChangedEventHandler CanCollapseAllChanged;
        public event LanguageInputViewCaretOffsetChangedEventHandler CaretOffsetChanged;
        public event LanguageInputViewUserInteractionOccuredEventHandler UserInteractionOccured;
        public event LanguageInputViewCtrlClickOccuredEventHandler CtrlClickOccured;
        #endregion

        #region Module API - Module properties
        /// <summary>
        /// Plain auto-properties with no change notification; their values are handed to the JS
        /// side only through PropertiesValues.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public LanguageType LanguageType { get; set; }
        public bool IsCtrlClickEnabled { get; set; }
        public bool HasLineNumbers { get; set; }
        public bool FoldingEnabled { get; set; }
        public bool IsCurrentLineHighlighted { get; set; }
        public bool SuggestionsEnabled { get; set; }
        public bool IsSearchEnabled { get; set; }
        public TelemetryInfoLegacy Telemetry { get; set; }
        #endregion

        #region Module API - Module methods
        public void SetText(string text)
        {
            // Sends the text as the single argument of the JS setText method; nothing is returned
            // to the caller.
            this.ExecutionEngine.ExecuteMethod(this, "setText", text);
        }

        public void SetReadOnlyMessage(string message)
        {
            this.ExecutionEngine.ExecuteMethod(this, "setReadOnlyMessage", message);
        }

        public void ReplaceSelectedText(string text, double cursorOffset)
        {
            // Arguments keep this order, text then cursorOffset, in the call to the JS
            // replaceSelectedText.
            this.ExecutionEngine.ExecuteMethod(this, "replaceSelectedText", text, cursorOffset);
        }

        public void RefreshTextSelection()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshTextSelection");
        }

        public void RefreshDecorations()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshDecorations");
        }

        public void RefreshTheme()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshTheme");
        }

        public void RefreshLanguageDefinition()
        {
            this.ExecutionEngine.ExecuteMethod(this, "refreshLanguageDefinition");
        }

        public void FocusInput()
        {
            this.ExecutionEngine.ExecuteMethod(this, "focusInput");
        }

        public void ExpandAllFolds()
        {
            this.ExecutionEngine.ExecuteMethod(this, "expandAllFolds");
        }

        public void CollapseAllFolds()
        {
            this.ExecutionEngine.ExecuteMethod(this, "collapseAllFolds");
        }

        public void CommentSelectedLines()
        {
            this.ExecutionEngine.ExecuteMethod(this, "commentSelectedLines");
        }

        public void UncommentSelectedLines()
        {
            this.ExecutionEngine.ExecuteMethod(this, "uncommentSelectedLines");
        }

        public void AutoComplete()
        {
            this.ExecutionEngine.ExecuteMethod(this, "autoComplete");
        }

        public ModelChanges GetLastModelChange()
        {
            // Uses EvaluateMethod rather than ExecuteMethod so the JS result of getLastModelChange
            // comes back typed as ModelChanges.
            return this.ExecutionEngine.EvaluateMethod<ModelChanges>(this, "getLastModelChange");
        }

        public void PasteText(string text)
        {
            this.ExecutionEngine.ExecuteMethod(this, "pasteText", text);
        }
        #endregion
        #region Generated Code
        /// <summary>
        /// The script path, native object name and module name identify the generated JS for this
        /// module and the object through which JS calls into Properties.
        /// </summary>
        protected override string MainJsSource { get { return @"/ServiceStudio.WebViewImplementation/Generated/LanguageInput.view.js"; } }
        protected override string NativeObjectName { get { return "LanguageInputView"; } }
        protected override string ModuleName { get { return "LanguageInput.view"; } }

        protected override object CreateNativeObject()
        {
            // Returns a fresh Properties bound to this module on each call; every instance reaches
            // the same events through Owner.
            return new Properties(this);
        }

        /// <summary>
        /// Defines the events sent by the JS side of this view module
        /// </summary>
        protected override string[] Events
        {
            get
            {
                // Each name is the lower-camel form of an event above and of an IProperties
                // method; a new array is built on every read.
                return new string[]
                {
                    "getLanguageDefinition", 
                    "getDecorations", 
                    "getCompletionData", 
                    "getHoverData", 
                    "isCaretOffsetWithUnderlineDecoration", 
                    "textChanged", 
                    "undoRequested", 
                    "redoRequested", 
                    "canExpandAllChanged", 
                    "canCollapseAllChanged", 
                    "caretOffsetChanged", 
                    "userInteractionOccured", 
                    "ctrlClickOccured"
                };
            }
        }

        protected override KeyValuePair<string, object>[] PropertiesValues 
        {
            get {
                // Each read builds a new snapshot of the current property values; LanguageType and
                // Telemetry are boxed as object, and Telemetry is sent as null when unset.
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("isReadOnly", IsReadOnly),
                    new KeyValuePair<string, object>("languageType", LanguageType),
                    new KeyValuePair<string, object>("isCtrlClickEnabled", IsCtrlClickEnabled),
                    new KeyValuePair<string, object>("hasLineNumbers", HasLineNumbers),
                    new KeyValuePair<string, object>("foldingEnabled", FoldingEnabled),
                    new KeyValuePair<string, object>("isCurrentLineHighlighted", IsCurrentLineHighlighted),
                    new KeyValuePair<string, object>("suggestionsEnabled", SuggestionsEnabled),
                    new KeyValuePair<string, object>("isSearchEnabled", IsSearchEnabled),
                    new KeyValuePair<string, object>("telemetry", Telemetry)
                };
            }
        }
        #endregion
        #region User definitions


        #endregion
    }

    #region Property classes
    partial class LanguageInputViewModule
    {
        /// <summary>
        /// One method per JS-raised event, with the same parameters as the corresponding event
        /// handler.
        /// </summary>
        internal interface IProperties
        {
            LanguageCustomTokens GetLanguageDefinition();
            LanguageDecoration[] GetDecorations();
            LanguageCompletionData GetCompletionData(string text, double selectionStart);
            string[] GetHoverData(string text, double selectionStart);
            bool IsCaretOffsetWithUnderlineDecoration(double caretOffset);
            void TextChanged(string newText, TextChangeKind textChangeKind);
            void UndoRequested();
            void RedoRequested();
            void CanExpandAllChanged(bool newValue);
            void CanCollapseAllChanged(bool newValue);
            void CaretOffsetChanged(double caretOffset);
            void UserInteractionOccured();
            void CtrlClickOccured(double caretOffset, bool isShift);
        }

        class Properties : IProperties
        {
            protected LanguageInputViewModule Owner { get; }
            public Properties(LanguageInputViewModule owner)
            {
                this.Owner = owner;
            }
            public LanguageCustomTokens GetLanguageDefinition()
            {
                // With no subscriber the result is the type's default; with several subscribers
                // the multicast delegate yields the value of the last handler invoked.
                return Owner.GetLanguageDefinition?.Invoke() ?? default(LanguageCustomTokens);
            }
            public LanguageDecoration[] GetDecorations()
            {
                // The "?? null" leaves the null-conditional result as is, so no subscriber means
                // JS receives null.
                return Owner.GetDecorations?.Invoke() ?? null;
            }
            public LanguageCompletionData GetCompletionData(string text, double selectionStart)
            {
                // Same pattern as GetLanguageDefinition: default value when nobody handles the
                // request, text and selectionStart passed through unchanged.
                return Owner.GetCompletionData?.Invoke(text, selectionStart) ?? default(LanguageCompletionData);
            }
            public string[] GetHoverData(string text, double selectionStart)
            {
                return Owner.GetHoverData?.Invoke(text, selectionStart) ?? null;
            }
            public bool IsCaretOffsetWithUnderlineDecoration(double caretOffset)
            {
                // No subscriber means the caret is reported as not on an underline decoration.
                return Owner.IsCaretOffsetWithUnderlineDecoration?.Invoke(caretOffset) ?? false;
            }
            public void TextChanged(string newText, TextChangeKind textChangeKind)
            {
                // Notification methods only raise the event; with no subscriber they do nothing
                // and return nothing to JS.
                Owner.TextChanged?.Invoke(newText, textChangeKind);
            }
            public void UndoRequested()
            {
                Owner.UndoRequested?.Invoke();
            }
            public void RedoRequested()
            {
                Owner.RedoRequested?.Invoke();
            }
            public void CanExpandAllChanged(bool newValue)
            {
                Owner.CanExpandAllChanged?.Invoke(newValue);
            }
            public void CanCollapseAllChanged(bool newValue)
            {
                Owner.CanCollapseAllChanged?.Invoke(newValue);
            }
            public void CaretOffsetChanged(double caretOffset)
            {
                Owner.CaretOffsetChanged?.Invoke(caretOffset);
            }
            public void UserInteractionOccured()
            {
                Owner.UserInteractionOccured?.Invoke();
            }
            public void CtrlClickOccured(double caretOffset, bool isShift)
            {
                // isShift is passed through alongside the caret offset so handlers can tell a
                // Ctrl+Shift click from a plain Ctrl click.
                Owner.CtrlClickOccured?.Invoke(caretOffset, isShift);
            }
        }
    }
    #endregion
}
