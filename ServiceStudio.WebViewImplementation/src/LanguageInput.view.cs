/*
 * Exposes a language-aware text input to the rest of the program by passing each event, property
 * and method of ILanguageInputView on to the object the base class holds as Component. The events
 * and properties cast Component to ILanguageInputViewModule on every access, while the methods
 * call Component directly, so the adapter keeps no values, subscriptions or cached data of its
 * own. The two constructors give the base class either a hosted LanguageInputView or a module with
 * an optional view name, and every later call goes through the Component the base class supplies.
 * The dialog configuration type declared alongside adds no members.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    #region Avalonia View classes

    #region LanguageInputViewDialogConfiguration class
    /// <summary>
    /// This type adds nothing to DialogConfiguration, so the base settings apply.
    /// </summary>
    partial class LanguageInputViewDialogConfiguration : DialogConfiguration
    {
    }
    #endregion
    #endregion

    #region View Adapter classes
    /// <summary>
    /// The adapter either wraps a LanguageInputView or a module directly; every member goes through
    /// Component, so both paths behave the same.
    /// </summary>
    class LanguageInputViewAdapter : ViewAdapter<ILanguageInputViewModuleReact>, ILanguageInputView
    {
        #region Constructor
        /// <summary>
        /// This constructor is used when the module is hosted in its own control.
        /// </summary>
        public LanguageInputViewAdapter(LanguageInputView view)
            : base(view)
        {

        }
        /// <summary>
        /// This constructor is used when the module lives inside another view; viewName picks which
        /// hosting view it targets.
        /// </summary>
        public LanguageInputViewAdapter(ILanguageInputViewModuleReact module, string viewName = null)
            : base(module, viewName)
        {

        }
        #endregion

        #region Implementation of ILanguageInputView
        /// <summary>
        /// The adapter is itself the view, so View returns this rather than a new wrapper.
        /// </summary>
        public ILanguageInputView View { get { return this; } }
        #endregion
        #region Implementation of ILanguageInputViewModule
        /// <summary>
        /// The cast runs on each add and remove rather than once, so a Component that does not
        /// implement ILanguageInputViewModule fails with an InvalidCastException only when a
        /// handler is attached or detached, not when the adapter is built.
        /// </summary>
        public event LanguageInputViewGetLanguageDefinitionEventHandler GetLanguageDefinition
        {
            // Events are attached on the module itself, so handlers added here and handlers added
            // on the module are kept in one list.
            add { ((ILanguageInputViewModule)this.Component).GetLanguageDefinition += value; }
            // Removing a handler works only if the same delegate instance was added, as with any
            // C# event.
            remove { ((ILanguageInputViewModule)this.Component).GetLanguageDefinition -= value; }
        }
        /// <summary>
        /// The adapter never raises this or any other event itself; it only hands handlers through,
        /// so every raise happens on the module side.
        /// </summary>
        public event LanguageInputViewGetDecorationsEventHandler GetDecorations
        {
            add { ((ILanguageInputViewModule)this.Component).GetDecorations += value; }
            remove { ((ILanguageInputViewModule)this.Component).GetDecorations -= value; }
        }
        /// <summary>
        /// Completion and hover requests follow the same pattern: the handler's answer, if any, is
        /// produced and read entirely on the module, and nothing passes through a field here.
        /// </summary>
        public event LanguageInputViewGetCompletionDataEventHandler GetCompletionData
        {
            add { ((ILanguageInputViewModule)this.Component).GetCompletionData += value; }
            remove { ((ILanguageInputViewModule)this.Component).GetCompletionData -= value; }
        }
        public event LanguageInputViewGetHoverDataEventHandler GetHoverData
        {
            add { ((ILanguageInputViewModule)this.Component).GetHoverData += value; }
            remove { ((ILanguageInputViewModule)this.Component).GetHoverData -= value; }
        }
        public event LanguageInputViewIsCaretOffsetWithUnderlineDecorationEventHandler IsCaretOffsetWithUnderlineDecoration
        {
            add { ((ILanguageInputViewModule)this.Component).IsCaretOffsetWithUnderlineDecoration += value; }
            remove { ((ILanguageInputViewModule)this.Component).IsCaretOffsetWithUnderlineDecoration -= value; }
        }
        /// <summary>
        /// A subscriber to TextChanged here is in the same handler list as one added on the module
        /// directly, so it is notified by the same raise on the module.
        /// </summary>
        public event LanguageInputViewTextChangedEventHandler TextChanged
        {
            add { ((ILanguageInputViewModule)this.Component).TextChanged += value; }
            remove { ((ILanguageInputViewModule)this.Component).TextChanged -= value; }
        }
        /// <summary>
        /// Undo and redo reach the host only as these events; the adapter offers no Undo or Redo
        /// method, so acting on them is left to the subscribers.
        /// </summary>
        public event LanguageInputViewUndoRequestedEventHandler UndoRequested
        {
            add { ((ILanguageInputViewModule)this.Component).UndoRequested += value; }
            remove { ((ILanguageInputViewModule)this.Component).UndoRequested -= value; }
        }
        public event LanguageInputViewRedoRequestedEventHandler RedoRequested
        {
            add { ((ILanguageInputViewModule)this.Component).RedoRequested += value; }
            remove { ((ILanguageInputViewModule)this.Component).RedoRequested -= value; }
        }
        /// <summary>
        /// These two notification events are independent of FoldingEnabled as far as the adapter
        /// goes; it forwards subscriptions whatever that flag holds.
        /// </summary>
        public event LanguageInputViewCanExpandAllChangedEventHandler CanExpandAllChanged
        {
            add { ((ILanguageInputViewModule)this.Component).CanExpandAllChanged += value; }
            remove { ((ILanguageInputViewModule)this.Component).CanExpandAllChanged -= value; }
        }
        public event LanguageInputViewCanCollapseAllChangedEventHandler CanCollapseAllChanged
        {
            add { ((ILanguageInputViewModule)this.Component).CanCollapseAllChanged += value; }
            remove { ((ILanguageInputViewModule)this.Component).CanCollapseAllChanged -= value; }
        }
        public event LanguageInputViewCaretOffsetChangedEventHandler CaretOffsetChanged
        {
            add { ((ILanguageInputViewModule)this.Component).CaretOffsetChanged += value; }
            remove { ((ILanguageInputViewModule)this.Component).CaretOffsetChanged -= value; }
        }
        public event LanguageInputViewUserInteractionOccuredEventHandler UserInteractionOccured
        {
            add { ((ILanguageInputViewModule)this.Component).UserInteractionOccured += value; }
            remove { ((ILanguageInputViewModule)this.Component).UserInteractionOccured -= value; }
        }
        public event LanguageInputViewCtrlClickOccuredEventHandler CtrlClickOccured
        {
            add { ((ILanguageInputViewModule)this.Component).CtrlClickOccured += value; }
            remove { ((ILanguageInputViewModule)this.Component).CtrlClickOccured -= value; }
        }
        public bool IsReadOnly {
            // Properties are read and written on the module, so the adapter keeps no values of its
            // own.
            get { return ((ILanguageInputViewModule)this.Component).IsReadOnly; }
            // Each set is forwarded at once, with no comparison against the current value, so
            // assigning the value the module already has still reaches it.
            set { ((ILanguageInputViewModule)this.Component).IsReadOnly = value; }
        }
        /// <summary>
        /// Setting LanguageType only writes the module's property; RefreshLanguageDefinition below
        /// is the separate call that asks for the definition to be reloaded.
        /// </summary>
        public LanguageType LanguageType {
            get { return ((ILanguageInputViewModule)this.Component).LanguageType; }
            set { ((ILanguageInputViewModule)this.Component).LanguageType = value; }
        }
        public bool IsCtrlClickEnabled {
            get { return ((ILanguageInputViewModule)this.Component).IsCtrlClickEnabled; }
            set { ((ILanguageInputViewModule)this.Component).IsCtrlClickEnabled = value; }
        }
        public bool HasLineNumbers {
            get { return ((ILanguageInputViewModule)this.Component).HasLineNumbers; }
            set { ((ILanguageInputViewModule)this.Component).HasLineNumbers = value; }
        }
        public bool FoldingEnabled {
            get { return ((ILanguageInputViewModule)this.Component).FoldingEnabled; }
            set { ((ILanguageInputViewModule)this.Component).FoldingEnabled = value; }
        }
        public bool IsCurrentLineHighlighted {
            get { return ((ILanguageInputViewModule)this.Component).IsCurrentLineHighlighted; }
            set { ((ILanguageInputViewModule)this.Component).IsCurrentLineHighlighted = value; }
        }
        public bool SuggestionsEnabled {
            get { return ((ILanguageInputViewModule)this.Component).SuggestionsEnabled; }
            set { ((ILanguageInputViewModule)this.Component).SuggestionsEnabled = value; }
        }
        public bool IsSearchEnabled {
            get { return ((ILanguageInputViewModule)this.Component).IsSearchEnabled; }
            set { ((ILanguageInputViewModule)this.Component).IsSearchEnabled = value; }
        }
        public TelemetryInfoLegacy Telemetry {
            get { return ((ILanguageInputViewModule)this.Component).Telemetry; }
            set { ((ILanguageInputViewModule)this.Component).Telemetry = value; }
        }
        /// <summary>
        /// Methods go to the script-facing interface, which forwards the call to the script side.
        /// </summary>
        public void SetText(string text)
        {
            // Unlike the events and properties, the methods use Component with no cast, so they
            // need only the members of the type Component is declared with.
            this.Component.SetText(text);
        }
        public void SetReadOnlyMessage(string message)
        {
            this.Component.SetReadOnlyMessage(message);
        }
        /// <summary>
        /// cursorOffset is a double and passes through unchanged; the adapter does no range check,
        /// so any clamping or validation belongs to the receiving side.
        /// </summary>
        public void ReplaceSelectedText(string text, double cursorOffset)
        {
            this.Component.ReplaceSelectedText(text, cursorOffset);
        }
        public void RefreshTextSelection()
        {
            this.Component.RefreshTextSelection();
        }
        /// <summary>
        /// The refresh calls take no arguments and the adapter caches no decorations, theme or
        /// language definition, so whatever data the refresh needs is obtained past this adapter.
        /// </summary>
        public void RefreshDecorations()
        {
            this.Component.RefreshDecorations();
        }
        public void RefreshTheme()
        {
            this.Component.RefreshTheme();
        }
        public void RefreshLanguageDefinition()
        {
            this.Component.RefreshLanguageDefinition();
        }
        public void FocusInput()
        {
            this.Component.FocusInput();
        }
        /// <summary>
        /// The adapter does not check FoldingEnabled before forwarding, so this call and
        /// CollapseAllFolds go through whatever that flag holds.
        /// </summary>
        public void ExpandAllFolds()
        {
            this.Component.ExpandAllFolds();
        }
        public void CollapseAllFolds()
        {
            this.Component.CollapseAllFolds();
        }
        /// <summary>
        /// Commenting and uncommenting act on the current selection on the component's side; the
        /// adapter sends no selection range and does not check IsReadOnly first.
        /// </summary>
        public void CommentSelectedLines()
        {
            this.Component.CommentSelectedLines();
        }
        public void UncommentSelectedLines()
        {
            this.Component.UncommentSelectedLines();
        }
        public void AutoComplete()
        {
            this.Component.AutoComplete();
        }
        /// <summary>
        /// The returned ModelChanges comes straight from the component with no caching here, so
        /// each call asks the component again rather than reusing an earlier result.
        /// </summary>
        public ModelChanges GetLastModelChange()
        {
            return this.Component.GetLastModelChange();
        }
        public void PasteText(string text)
        {
            // Like ReplaceSelectedText, PasteText is forwarded with no IsReadOnly check in the
            // adapter, leaving any refusal of edits to the component.
            this.Component.PasteText(text);
        }
        #endregion
        #region Implementation of  IWebView
        /// <summary>
        /// This explicit implementation exposes the base ViewName through IWebView.
        /// </summary>
        string IWebView.ViewName { get { return ViewName; }}
        #endregion
    }
    #endregion
}
