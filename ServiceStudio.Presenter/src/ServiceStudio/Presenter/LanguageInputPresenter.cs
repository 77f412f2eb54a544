/*
 * Binds a code or text editor view to one string property of a model object and keeps the two in
 * step. The editable constructor picks a language from the property's syntax type, configures the
 * view, wires view events and loads the property text without it counting as an edit. User edits
 * reach OnViewTextChanged, either from the view's TextChanged event or from Flush. That method
 * writes the property inside the commit wrapper as an undoable command, grouped by edit kind.
 * Model changes come back through InnerRefreshView, which compares view generations and reloads
 * the view. The field text caches what the view shows, and every offset-to-row/column conversion
 * and scope lookup is made against it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Presenter.Commands.FindCommands;
using static ServiceStudio.Presenter.Commands.PropertiesCommands;
using ServiceStudio.Presenter.LanguageValidators;
using ServiceStudio.Scope;
using ServiceStudio.Telemetry;
using ServiceStudio.View;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Presenter {

    public partial class LanguageInputPresenter : AbstractEditorPresenter, ILanguageInputPresenter {
        /// <summary>
        /// Key under which the caret start is saved in user state when the enclosing tab closes,
        /// and read back when the presenter is built.
        /// </summary>
        private const string ScrollPositionDummyProperty = "ScrollPositionDummyProperty";
        private const string ChangeTextDescription = "Change text";
        private const string ChangeJavaScriptDescription = "Change JavaScript";
        private const string ChangeCssDescription = "Change CSS";
        private readonly ILanguageInputView LanguageInputView;
        private readonly AbstractObject ObjInEdition;
        private readonly PropertyDescriptor PropInEdition;
        /// <summary>
        /// Cached copy of the view's text. SetText stores an empty string in place of null, and
        /// OnViewTextChanged replaces it only when the model value actually changes.
        /// </summary>
        private string text = string.Empty;
        /// <summary>
        /// Runs a given action around the model write; when null is passed, the constructor
        /// substitutes a wrapper that just calls the action.
        /// </summary>
        private readonly Action<Action> commitWrapper;
        /// <summary>
        /// True only while OnViewTextChanged is writing to the model. It asserts against re-entry
        /// and stops InnerRefreshView from pushing the same string back into the view mid-write.
        /// </summary>
        private bool _internalOps = false;
        /// <summary>
        /// Last object ViewGeneration handled by InnerRefreshView; the editable constructor sets -1
        /// so the first refresh normally proceeds.
        /// </summary>
        private long _viewGeneration;
        private readonly IAutoCompleteService autoCompleteService;
        private readonly IDecorationService decorationService;
        private readonly ILanguageValidator languageValidator;
        /// <summary>
        /// Last offset reported by the view's CaretOffsetChanged event; it stays -1 until the view
        /// reports one.
        /// </summary>
        private double CaretPositionOffset = -1;
	    private LanguageCustomTokens languageTokens;
        /// <summary>
        /// Decorations supplied through SetDecorations; GetDecorations hands them to the view after
        /// the service-made errors and warnings held in the next field.
        /// </summary>
        private LanguageDecoration[] customDecorations = new LanguageDecoration[] { };
        private LanguageDecoration[] customErrorsAndWarnings = new LanguageDecoration[] { };
        private readonly TelemetryInfoLegacy _telemetryData;
        /// <summary>
        /// Both values are updated by reference in HandleTextSplitting. The group id is passed to
        /// Command.Execute, and the last change type chooses the command description.
        /// </summary>
        private Guid _textEditGroupId;
        private TextChangeType _lastTextChangeType;
        /// <summary>
        /// Converts between flat offset/length selections and the view's row/column selections,
        /// always against the cached text; internal so it can be replaced.
        /// </summary>
        internal ITextSelectionViewConverterService textSelectionConverter = new TextSelectionViewConverterService();
        internal IScopeService scopeService = new ScopeService();

        /// <summary>
        /// Order matters here. The language and read-only mode must be known before InitializeView,
        /// which wires events only when editable and copies both to the view. SetText runs after
        /// that with fromUser false, so loading skips the read-only assertion and is not written
        /// back as an edit.
        /// </summary>
        public LanguageInputPresenter(string id, IPresenter parentPresenter, ILanguageInputView view, AbstractObject objectInEdition, PropertyDescriptor propertyInEdition, Action<Action> commitWrapper, IAutoCompleteService autocompleteService, IDecorationService decorationService, TelemetryInfoLegacy telemetryData = default, string readOnlyMessage = "", ILanguageValidator languageValidator = null) : base(id, parentPresenter, MergeContext.None, view) {
            this.commitWrapper = commitWrapper ?? (action => action());
            ObjInEdition = objectInEdition.AndCheckNotNull();
            PropInEdition = propertyInEdition.AndCheckNotNull();
            this.autoCompleteService = autocompleteService;
            this.decorationService = decorationService;
	        this.languageValidator = languageValidator;
            _viewGeneration = -1;
            Language = GetLanguageTypeFomPropertyType(propertyInEdition.PropertyTypeForSyntax);
            // Uses |= so a read-only mode already set by the base constructor is kept even when
            // the property itself is writable.
            ReadOnlyMode |= propertyInEdition.IsReadOnly(objectInEdition);
            CanExpandAll = false;
            CanCollapseAll = false;
            _telemetryData = telemetryData;
            LanguageInputView = view;
            InitializeView();
            string newText = GetText(objectInEdition, propertyInEdition);
            SetText(newText, fromUser: false);
            LanguageInputView.SetReadOnlyMessage(readOnlyMessage);
            // Only BlockContent and InlineContent properties restore the saved caret position and
            // save it again on tab close.
            if (Is_EditingCustomText) {
                ObservableObjectWebInspectorSupport(objectInEdition);
            }
        }

#region PresenterFactory methods
        /// <summary>
        /// The only way to reach the private read-only constructor; the resulting presenter has no
        /// model object, property or services.
        /// </summary>
        public static LanguageInputPresenter CreateReadonlyInstance(string id, IPresenter parentPresenter, ILanguageInputView view, string text, LanguageType languageType = LanguageType.PlainText, TelemetryInfoLegacy telemetryData = default) {
            return new LanguageInputPresenter(id: id, parentPresenter: parentPresenter, mergeContext: MergeContext.None, view: view, text: text, languageType: languageType, telemetryData: telemetryData);
        }
#endregion PresenterFactory methods

#region Constructors
        /// <summary>
        /// Only used for read-only views, constructors should be private
        /// </summary>
        private LanguageInputPresenter(string id, IPresenter parentPresenter, MergeContext mergeContext, ILanguageInputView view, string text, LanguageType languageType = LanguageType.PlainText, TelemetryInfoLegacy telemetryData = default) : base(id, parentPresenter, mergeContext, view) {
            // ObjInEdition and PropInEdition stay null, so InnerRefreshView returns at once and
            // the view only ever shows the text given here.
            Language = languageType;
            _telemetryData = telemetryData;
            // Must be set before InitializeView so no view events are wired and the view itself is
            // marked read-only.
            ReadOnlyMode = true; //Only Created for Read Only mode
            LanguageInputView = view;
            InitializeView();
            SetText(text, fromUser: false);
        }

#endregion Constructors

#region Events
        /// <summary>
        /// Raised after every SetText call, even when the text is unchanged, and after a user edit
        /// that actually changed the property.
        /// </summary>
        public event Action TextChanged;
        public event Action TextSelectionChanged;
        public event Action UserInteractionOccured;
        /// <summary>
        /// Raised on Ctrl+click over a token the scope service resolves, with the view's
        /// alternate-behaviour flag.
        /// </summary>
        public event Action<Token, bool> TokenClicked;
#endregion Events
#region Properties
        public override bool CanDisplayProperties => false;
        public override ICommandTarget CommandTarget => this;
        public override InteractionType ContextMenuInteractionType => InteractionType.TextEditorContextMenu;
        public int SelectionStart => TextSelection.SelectionStart;
        public override AbstractObject ObjectInEdition => ObjInEdition;
        public override PropertyDescriptor PropertyInEdition => PropInEdition;
        protected override bool InnerShouldStoreState => true;
        public bool CanCommentLines => !ReadOnlyMode;
        public bool CanUncommentLines => !ReadOnlyMode;
        public LanguageType Language { get; private set; }

        /// <summary>
        /// The setter counts as a user edit, so it asserts the editor is not read-only.
        /// </summary>
        public string Text {
            get => text ?? string.Empty;
            set => SetText(value, fromUser: true);
        }

        /// <summary>
        /// Cuts the current selection out of the cached text, so it relies on the converted
        /// selection lying within that text.
        /// </summary>
        public string SelectedText {
            get {
                TextSelection selection = TextSelection;
                return text.Substring(selection.SelectionStart, selection.SelectionLength);
            }
            // Replacement goes through the view; the null cursor offset is sent to the view as -1.
            set => ReplaceSelectedTextAndSetNewCursorPosition(value, null);
        }

        /// <summary>
        /// The getter converts the view's row/column selection into an offset and length against
        /// the cached text.
        /// </summary>
        public override TextSelection TextSelection {
            get {
                ServiceStudio.View.TextSelection textSelection = LanguageInputView.TextSelection;
                return textSelectionConverter.ConvertFromView(textSelection, text);
            }

            // A null value is ignored. The converted selection is applied only when every row and
            // column is positive; otherwise it is dropped silently.
            set {
                if (value != null) {
                    ServiceStudio.View.TextSelection textSelection = textSelectionConverter.ConvertToView(text, value);

                    if (SelectionIsValid(textSelection)) {
                        LanguageInputView.TextSelection = textSelection;
                        LanguageInputView.RefreshTextSelection();
                    }
                }
            }
        }

        public bool CanExpandAll { get; private set; }
        public bool CanCollapseAll { get; private set; }
        public bool CanAutoComplete => AllowsAutoComplete();
	    /// <summary>
	    /// Returns -1 before the first caret report and when the offset exceeds Int32.MaxValue.
	    /// Convert.ToInt32 rounds a double to the nearest integer, with halves going to the even
	    /// one: 4.5 becomes 4 and 5.5 becomes 6.
	    /// </summary>
	    public int CaretOffset => CaretPositionOffset > Int32.MaxValue ? -1 : Convert.ToInt32(CaretPositionOffset);
        /// <summary>
        /// Builds a new drop target on each access, bound to the edited object and property.
        /// </summary>
        public override IDropTarget DefaultDropTarget => new TextPropertyDropTarget(ObjInEdition, PropInEdition);


        private bool Is_EditingCustomText =>
                PropertyInEdition.PropertyTypeForSyntax.IsOneOf(PropertyType.BlockContent, PropertyType.InlineContent);

        // whether search should be enabled
        private bool IsSearchEnabled => Language != LanguageType.PlainText;

        // whether suggestions should be enabled
        private bool AreSuggestionsEnabled => Language != LanguageType.PlainText;

        // whether line numbers are shown and the caret's line is highlighted: in code, not in plain text
        private bool ShowLineNumbers => Language != LanguageType.PlainText;

        private bool HighlightCurrentLine => Language != LanguageType.PlainText;
#endregion Properties
#region Public Methods
        public void AutoComplete() {
            LanguageInputView.AutoComplete();
        }

        /// <summary>
        /// Every language but plain text has a comment syntax.
        /// </summary>
        public bool AllowsComments() {
            return Language != LanguageType.PlainText;
        }

        public void CommentLines() {
            LanguageInputView.CommentSelectedLines();
        }

        /// <summary>
        /// Every language but plain text has blocks that fold.
        /// </summary>
        public bool AllowsExpandAndCollapse() {
            return Language != LanguageType.PlainText;
        }

        public void CollapseAll() {
            LanguageInputView.CollapseAllFolds();
        }

        public void ExpandAll() {
            LanguageInputView.ExpandAllFolds();
        }

        public void FocusInput() {
            LanguageInputView.FocusInput();
        }

        public void RefreshTheme() {
            LanguageInputView.RefreshTheme();
        }

        public void UncommentLines() {
            LanguageInputView.UncommentSelectedLines();
        }

        /// <summary>
        /// Re-checks syntax against the property value read from the model, not against the cached
        /// text.
        /// </summary>
        public override void OnAfterDragDrop() {
            FocusInput();
            SaveTextOnProperty(GetText(ObjectInEdition, PropertyInEdition));
        }


        /// <summary>
        /// Selects from offset 0 over the full length of the cached text.
        /// </summary>
        public void SelectAllText() {
            TextSelection = new TextSelection(0, Text.Length);
        }

        public override void Activate() {
            FocusInput();
        }

        /// <summary>
        /// Before any decorations are held, an empty list is ignored and no view refresh happens.
        /// Once some are held, an empty list clears them; for example, two held decorations
        /// followed by an empty call leave none and refresh the view.
        /// </summary>
        public void SetDecorations(IEnumerable<LanguageInputDecoration> decorations) {
            if (customDecorations.IsNullOrEmpty()) {
                // Not already set for the first time
                if (!decorations.Any()) {
                    return;
                }
            }

            // Positions are converted against the current cached text, so they must refer to that
            // text.
            customDecorations = decorations.Select(ConvertDecorationToPresenter).ToArray();
            LanguageInputView.RefreshDecorations();
        }

        public override IEnumerable<InteractionItem> GetContextMenuItems() {
            // In HTML with no selection and the caret inside a CSS class match, the menu holds
            // only the Find Style Usages item and every other item is dropped.
            if (Language == LanguageType.HTML && TextSelection.SelectionLength == 0 && IsCaretAtCssReference()) {
                return Command.GetInteractionItem(AutoRegistryType<FindStyleUsages>.Instance, CommandTarget, this, ContextMenuInteractionType, false).ToEnumerable();
            }

            IEnumerable<InteractionItem> inheirtedContext = base.GetContextMenuItems();
            // Read-only editors get the inherited items without undo and redo.
            if (ReadOnlyMode) {
                return inheirtedContext;
            }

            return inheirtedContext.Concat(Aggregator.GetUndoRedoItems(CommandsOrder.UndoInTextEditors, CommandsOrder.RedoInTextEditors, InteractionType.TextEditorContextMenu));
        }

        /// <summary>
        /// Only JavaScript and SQL resolve tokens. The double caret offset is truncated to an int,
        /// and it is -1 before any caret report.
        /// </summary>
        public Token TryGetTokenAtCaretPosition() {
            if (!(Language == LanguageType.JavaScript || Language == LanguageType.SQL)) {
                return null;
            }

            // Checked for null because the internal field can be replaced.
            IScopeService service = scopeService;
            if (service == null) {
                return null;
            }

            return service.GetTokenAtOffset(text, (int)CaretPositionOffset, ObjectInEdition, Language);
        }

        public bool AllowsAutoComplete() {
            return Language.IsOneOf(LanguageType.JavaScript, LanguageType.SQL);
        }
#endregion Public Methods
#region Public Static Methods
        /// <summary>
        /// The property's string representation of its value, or an empty string when that is null;
        /// used both to load the view and to detect real edits.
        /// </summary>
        public static string GetText(AbstractObject obj, PropertyDescriptor prop)
        {
            return prop.GetStringRepresentation(obj, prop.GetValue(obj), false) ?? string.Empty;
        }

        /// <summary>
        /// The cursor offset is 1-based; without one, the view receives -1.
        /// </summary>
        public void ReplaceSelectedTextAndSetNewCursorPosition(string text, /*1-based*/ int? cursorOffset) {
            // Text is passed as given: this tree has no style-reference prefix to rewrite (the
            // other design's ReplaceStyleReferenceToken is in LanguageInputPresenter.OtherDesign.cs).
            LanguageInputView.ReplaceSelectedText(text, cursorOffset.GetValueOrDefault(-1));
        }

        /// <summary>
        /// Calling this with fromUser true in read-only mode fails a debug assertion.
        /// </summary>
        public void SetText(string newText, bool fromUser) {
            if (fromUser) {
                DebugExtensions.MustBeFalse(ReadOnlyMode);
            }
            if (newText == null) {
                newText = string.Empty;
            }

            // The text is stored and shown as given, so the view and the cached text always use
            // the same form.
            text = newText;
            // The handler is detached while the view's text is set, so the view's own change event
            // does not flow back into OnViewTextChanged and rewrite the model. Read-only views
            // never have it attached.
            if (!ReadOnlyMode) {
                LanguageInputView.TextChanged -= OnLanguageInputViewTextChanged;
            }
            try {
                LanguageInputView.SetText(text);
            }
            finally {
                // Reattaches in finally, so an exception from the view does not leave the editor
                // deaf to user edits.
                if (!ReadOnlyMode) {
                    LanguageInputView.TextChanged += OnLanguageInputViewTextChanged;
                }
            }


            TextChanged?.Invoke();
        }

        /// <summary>
        /// Returns the first match of the looked-up pattern whose span holds the caret, meaning
        /// index &lt;= caret &lt; index + length. A match at index 10 with length 5 covers carets
        /// 10 to 14 but not 15. Returns empty when nothing matches, including at caret -1.
        /// </summary>
        public string GetCSSClassAtCaretPosition() {
            string currentText = Text;
            int caretOffset = CaretOffset;
            foreach (Match match in Regex.Matches(currentText, StringResources.LookupString(57266))) {
                if (match.Index <= caretOffset && match.Index + match.Length > caretOffset) {
                    return match.Value;
                }
            }
            return string.Empty;
        }
#endregion Public Static Methods
#region Private Methods
        /// <summary>
        /// Feeds hover tooltips to the view and returns zero, one or two strings: the scope token's
        /// tooltip, then any error or warning text. The error lookup receives the offset plus one,
        /// so a hover at 7.0 looks up a token at 7 and errors at 8.
        /// </summary>
        private string[] GetTooltipFromScope(string text, double offset) {
            Token token = scopeService.GetTokenAtOffset(text, (int)offset, ObjectInEdition, Language);
            string fromScope;
            if (token == null) {
                fromScope = null;
            }
            else {
                fromScope = token.ScopeEntry?.GetToolTip(this);
            }

            string fromErrAndWarnings = GetTooltipFromErrorAndWarning((int)offset + 1);
            List<string> allToolTips = new List<string>();
            if (fromScope != null) {
                allToolTips.Add(fromScope);
            }

            if (!StringUtils.IsEmpty(fromErrAndWarnings)) {
                allToolTips.Add(fromErrAndWarnings);
            }

            return allToolTips.ToArray();
        }

        /// <summary>
        /// Tells the view whether a resolvable token sits at the offset; a null scope service gives
        /// false.
        /// </summary>
        private bool IsTokenDefinedAtOffset(double offset) {
            return scopeService?.GetTokenAtOffset(text, (int)offset, ObjectInEdition, Language) != null;
        }

        private void NavigateToTokenDefinedAtOffset(double offset, bool useAlternatedBehaviour) {
            Token token = scopeService?.GetTokenAtOffset(text, (int)offset, ObjectInEdition, Language);
            if (token == null) {
                return;
            }
            TokenClicked?.Invoke(token, useAlternatedBehaviour);
        }

        /// <summary>
        /// Events are wired before the options are applied and before Load.
        /// </summary>
        private void InitializeView() {
            if (!ReadOnlyMode) {
                InitializeViewEvents();
            }

            InitializeViewOptions();
            LanguageInputView.Load();
        }

        /// <summary>
        /// Without a decoration service nothing changes. When the old and new error lists are both
        /// empty, the view refresh is skipped. Otherwise the whole error set is replaced.
        /// </summary>
        private void RefreshDecorations() {
            if (decorationService == null) {
                return;
            }
            LanguageDecoration[] serverDecorations = decorationService.CreateDecorations(this.text);
            if (customErrorsAndWarnings.IsNullOrEmpty() && !serverDecorations.Any()) {
                return;
            }
            customErrorsAndWarnings = serverDecorations;
            LanguageInputView.RefreshDecorations();
        }

        private bool IsCaretAtCssReference() {
            return !StringUtils.IsEmpty(GetCSSClassAtCaretPosition());
        }

        /// <summary>
        /// Mirrors the view's fold state so CanCollapseAll and CanExpandAll reflect what the view
        /// allows.
        /// </summary>
        private void CanCollapseAllChanged(bool obj) {
            CanCollapseAll = obj;
        }

        private void CanExpandAllChanged(bool obj) {
            CanExpandAll = obj;
        }

        /// <summary>
        /// Errors and warnings come first, then the custom decorations.
        /// </summary>
        private LanguageDecoration[] GetDecorations() {
            return customErrorsAndWarnings.Concat(customDecorations).ToArray();
        }

        /// <summary>
        /// Undo and redo requested by the view are turned into their shortcut keys and sent through
        /// the base key handling, taking the same path as the keyboard.
        /// </summary>
        private void OnRedo() {
            base.OnKeyPressed(ShortcutKeysMappings.Current.RedoShortcutKey);
        }

        private void OnTextSelectionChanged(ServiceStudio.View.TextSelection newTextSelection) {
            TextSelectionChanged?.Invoke();
        }

        private void OnUndo() {
            base.OnKeyPressed(ShortcutKeysMappings.Current.UndoShortcutKey);
        }

        private void OnUserInteractionOccured() {
            UserInteractionOccured?.Invoke();
        }

        private void InitializeViewEvents() {
            // Only editable views are wired; Dispose detaches the drop handlers the same way.
            LanguageInputView.GetLanguageDefinition += GetLanguageTokens;
            LanguageInputView.GetDecorations += GetDecorations;
            LanguageInputView.GetCompletionData += GetAutocompleteData;
            LanguageInputView.GetHoverData += GetTooltipFromScope;
            LanguageInputView.IsCaretOffsetWithUnderlineDecoration += IsTokenDefinedAtOffset;
            LanguageInputView.TextChanged += OnLanguageInputViewTextChanged;
            LanguageInputView.UndoRequested += OnUndo;
            LanguageInputView.RedoRequested += OnRedo;
            LanguageInputView.CanExpandAllChanged += CanExpandAllChanged;
            LanguageInputView.CanCollapseAllChanged += CanCollapseAllChanged;
            LanguageInputView.CaretOffsetChanged += OnCaretPositionOffsetChanged;
            LanguageInputView.UserInteractionOccured += OnUserInteractionOccured;
            LanguageInputView.CtrlClickOccured += NavigateToTokenDefinedAtOffset;
            LanguageInputView.TextSelectionChanged += OnTextSelectionChanged;
            LanguageInputView.PresenterDropTargetRequested += OnPresenterDropTargetRequested;
            LanguageInputView.ViewDropTargetRequested += OnViewDropTargetRequested;
        }

        /// <summary>
        /// Plain text turns off folding, suggestions, line numbers, current-line highlight and
        /// search; every other language turns them on.
        /// </summary>
        private void InitializeViewOptions() {
            LanguageInputView.FoldingEnabled = AllowsExpandAndCollapse();
            LanguageInputView.SuggestionsEnabled = AreSuggestionsEnabled;
            LanguageInputView.HasLineNumbers = ShowLineNumbers;
            LanguageInputView.IsCurrentLineHighlighted = HighlightCurrentLine;
            LanguageInputView.IsSearchEnabled = IsSearchEnabled;
            LanguageInputView.IsReadOnly = ReadOnlyMode;
            LanguageInputView.LanguageType = Language;

            LanguageInputView.Telemetry = _telemetryData;
        }

        /// <summary>
        /// Turns a view edit into a model change. Read-only editors ignore it, and so does an
        /// object that is not loaded. The _internalOps flag spans the whole commit and is cleared
        /// in finally even if the command throws.
        /// </summary>
        private void OnViewTextChanged(string newText, TextChangeKind _) {
            if (ReadOnlyMode) {
                return;
            }

            // Normalised before comparing, so the view's text and the model value are compared
            // with the same line endings.
            newText = newText.NormalizeNewLines();

            if (!ObjectInEdition.IsLoaded) {
                return;
            }
            DebugExtensions.MustBeFalse(_internalOps);

            _internalOps = true;

            try {
                commitWrapper(() => {
                    // When the view text equals the model value, no command is created and
                    // TextChanged is not raised.
                    if (GetText(ObjectInEdition, PropertyInEdition) != newText) {

                        TextChangeType textChange = GetEquivalentForViewChange(_);
                        HandleTextSplitting(textChange, ref _lastTextChangeType, ref _textEditGroupId);

                        // Update text
                        text = newText;

                        ServiceStudio.Commands.CommandResult res;
                        // Writes the property, records whether it has syntax errors and tracks the
                        // change for telemetry, all within one command grouped by the current edit
                        // group id.
                        Command.Execute(
                            this.GetPresenterContext(), GetTextEditCommandDescription(_lastTextChangeType),
                            () => {
                                // Write to Model
                                res = PropertyInEdition.SetValue(ObjectInEdition, newText);
                                SaveTextOnProperty(newText);
                                TrackPropertyChange(ObjInEdition, PropertyInEdition, newText, this);
                            },
                            _textEditGroupId
                        );
                        TextChanged?.Invoke();
                    }
                });

            }
            finally {
                _internalOps = false;
            }
        }

        /// <summary>
        /// Asserts that a completion service was given; the offset is truncated to an int.
        /// </summary>
        private LanguageCompletionData GetAutocompleteData(string text, double offset) {
            DebugExtensions.MustBeSet(autoCompleteService);
            return autoCompleteService.GetCompletionData(text, (int)offset);
        }

        /// <summary>
        /// Joins the tooltip found in the service-made errors with the one found in the custom
        /// decorations; returns empty when there is no decoration service.
        /// </summary>
        private string GetTooltipFromErrorAndWarning(int offset) {
            if (decorationService != null) {
                string errorTooltip = decorationService.GetErrorOrWarningTooltip(offset, this.customErrorsAndWarnings);
                string warningTooltip = decorationService.GetErrorOrWarningTooltip(offset, this.customDecorations);
                return  errorTooltip + warningTooltip;
            }
            return string.Empty;
        }

        private LanguageCustomTokens GetLanguageTokens() {
            return languageTokens;
        }

        /// <summary>
        /// Applies only to objects implementing IObjectWithSyntaxValidation. The error flag is set
        /// only when the validator returns false; with no validator, null == false is false, so the
        /// flag is cleared.
        /// </summary>
        private void SaveTextOnProperty(string text) {
            IObjectWithSyntaxValidation objectWithDiscussions = ObjectInEdition as IObjectWithSyntaxValidation;

            objectWithDiscussions?.SetHasSyntaxErrors(
                languageValidator?.Validate(text) == false
            );

        }

        /// <summary>
        /// CssExpression gives CSS and TestcaseOverride gives SQL. Expression types other than
        /// ResToken, Path and TextExpression give JavaScript. Anything else, including a ResToken
        /// expression, is plain text.
        /// </summary>
        private static LanguageType GetLanguageTypeFomPropertyType(PropertyType propertyType) {
            switch (propertyType) {
                case PropertyType.InlineContent:
                    return LanguageType.InlineHTML;
                case PropertyType.BlockContent:
                    return LanguageType.HTML;
                case PropertyType.CssExpression:
                    return LanguageType.CSS;
                case PropertyType.ErrorMessageExpression:
                    return LanguageType.Markdown;
                case PropertyType.TestcaseOverride:
                    return LanguageType.SQL;
                default:
                    if (propertyType.IsExpression() && propertyType != PropertyType.ResToken && propertyType != PropertyType.Path && propertyType != PropertyType.TextExpression) {
                        return LanguageType.JavaScript;
                    }
                    return LanguageType.PlainText;
            }
        }

        /// <summary>
        /// Any kind not listed, such as None, is treated as a paste.
        /// </summary>
        private static TextChangeType GetEquivalentForViewChange (TextChangeKind textChange) {
            switch (textChange) {
                case TextChangeKind.Paste:
                    return TextChangeType.Pasted;
                case TextChangeKind.Delete:
                    return TextChangeType.Deleted;
                case TextChangeKind.InsertBlock:
                    return TextChangeType.BlockInserted;
                case TextChangeKind.Insert:
                    return TextChangeType.Inserted;
                default:
                    return TextChangeType.Pasted;
            }
        }

        /// <summary>
        /// A saved offset is used only when it parses and lies in [0, length); a saved 120 for 100
        /// characters of text is ignored. The selection start is written back when the tab closes.
        /// </summary>
        private void ObservableObjectWebInspectorSupport(AbstractObject objectInEdition) {
            string textValue = ServiceStudio.Runtime.Instance.GetUserState(objectInEdition, ScrollPositionDummyProperty);
            if (int.TryParse(textValue, out int offset)) {
                if (offset >= 0 && offset < Text.Length) {

                    TextSelection = new TextSelection(offset, 0);
                }
            }

            IClosablePresenter tab = GetAncestor<IClosablePresenter>();
            if (tab != null) {
                tab.Closed += () => {
                    if (TextSelection != null) {
                        ServiceStudio.Runtime.Instance.SetUserState(objectInEdition, ScrollPositionDummyProperty, TextSelection.SelectionStart.ToString());
                    }
                };
            }
        }

        private void OnCaretPositionOffsetChanged(double newOffset) {
            CaretPositionOffset = newOffset;
        }

        /// <summary>
        /// A named method, so SetText can detach it and attach it again.
        /// </summary>
        private void OnLanguageInputViewTextChanged(string newText, TextChangeKind changeKind) {
            OnViewTextChanged(newText, changeKind);
        }

        /// <summary>
        /// View rows and columns are 1-based, so any zero or negative coordinate rejects the whole
        /// selection.
        /// </summary>
        private static bool SelectionIsValid(ServiceStudio.View.TextSelection textSelection) {
            return textSelection.RowStart > 0 && textSelection.RowEnd > 0 && textSelection.ColumnStart > 0 && textSelection.ColumnEnd > 0;
        }
#endregion Private Methods
#region Private Static Methods
#endregion Private Static Methods
#region Internal Methods
	    /// <summary>
	    /// The view pulls the new tokens through GetLanguageDefinition after the refresh; that
	    /// event is wired only for editable views.
	    /// </summary>
	    public void SetLanguageDefinition(LanguageCustomTokens newLanguageTokens) {
	        this.languageTokens = newLanguageTokens;
	        LanguageInputView.RefreshLanguageDefinition();
	    }

        /// <summary>
        /// Only the drop handlers are detached, and only for editable views, since read-only views
        /// never attach them.
        /// </summary>
        public override void Dispose() {
            if (!ReadOnlyMode) {
                LanguageInputView.PresenterDropTargetRequested -= OnPresenterDropTargetRequested;
                LanguageInputView.ViewDropTargetRequested -= OnViewDropTargetRequested;
            }
            base.Dispose();
        }

        /// <summary>
        /// Takes the view's last recorded change and applies it through the aggregator as if the
        /// view had raised it. A change of kind None commits nothing.
        /// </summary>
        public void Flush() {
            if (ReadOnlyMode) {
                return;
            }

            ModelChanges change = LanguageInputView.GetLastModelChange();

            // Avoid spamming the stack with bad commits.
            if (change.changeKind == TextChangeKind.None) {
                return;
            }

            Aggregator.ExecuteInContext(() => OnViewTextChanged(change.text, change.changeKind), executeWhenTopLevelIsIdle: false);
        }
        #endregion Internal methods

        #region Protected Methods

        /// <summary>
        /// The read-only instance has no object, so it returns here. An unchanged generation skips
        /// both the text and the decoration refresh.
        /// </summary>
        protected override void InnerRefreshView() {
            if (ObjInEdition is null || PropInEdition is null) {
                return;
            }

            if (ObjInEdition.ViewGeneration == _viewGeneration) {
                return;
            }

            _viewGeneration = ObjInEdition.ViewGeneration;
            // During an own write of a string property the cache already holds the new text, so
            // reloading is skipped. Other property types are reloaded, because their string form
            // may differ from what was typed.
            if (!_internalOps || PropInEdition.PropertyCSharpType != typeof(string)) {
                string currentText = Text ?? string.Empty;
                string objText = GetText(ObjInEdition, PropInEdition) ?? string.Empty;

                if (currentText != objText) {
                    SetText(objText, fromUser: false);
                }
            }

            // Decorations are recomputed on every new generation, whether or not the text was
            // reloaded.
            RefreshDecorations();
        }

        /// <summary>
        /// Saves the current selection so RestoreState can put it back.
        /// </summary>
        protected override AbstractPresenter.State GetCurrentState(AbstractPresenter activeEditor) {
            return new State(this, activeEditor);
        }

        protected override AbstractPresenter RestoreState(IPresenterState state) {
            State s = ((State)state);
            TextSelection = new TextSelection(s.SelectionStart, s.SelectionLength);
            return base.RestoreState(state);
        }

        #endregion Protected Methods

        /// <summary>
        /// Search keys are reported as not handled when search is on. Without the history clipboard
        /// feature, copy and cut are not handled here, and paste inserts the runtime clipboard
        /// text, returning true even when that text is empty. With the feature, all copy, cut and
        /// paste keys are not handled here.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            ShortcutKeysMappings bindings = ShortcutKeysMappings.Current;
            if (IsSearchEnabled) {
                if (key.IsOneOf(bindings.SearchInSearchBarShortcutKey, bindings.FindAndReplaceShortcutKey)) {
                    return false;
                }
            }
            if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.FixHistoryClipboard) {
                if (key.IsOneOf(bindings.CopyShortcutKey, bindings.CutShortcutKey)) {
                    return false;
                } else if (key.IsOneOf(bindings.PasteShortcutKey, bindings.PasteAlternativeShortcutKey)) {
                    string pasteFromHistory = ServiceStudio.Runtime.Instance.GetClipboardTextData();
                    if (!StringUtils.IsEmpty(pasteFromHistory)) {
                        LanguageInputView.PasteText(pasteFromHistory);
                    }
                    return true;
                }
            } else {
                if (key.IsOneOf(bindings.CopyShortcutKey, bindings.CutShortcutKey, bindings.PasteShortcutKey, bindings.PasteAlternativeShortcutKey)) {
                    return false;
                }
            }

            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Reports the parent presenter's telemetry location.
        /// </summary>
        public override string LocationNameForTelemetry => ParentPresenter.LocationNameForTelemetry;

        /// <summary>
        /// Serializable snapshot holding the selection start and length; the parameterless
        /// constructor is for JSON.
        /// </summary>
        [Serializable]
        public new class State : AbstractEditorPresenter.State {

            [JsonConstructor]
            internal State() { }
            public State(LanguageInputPresenter presenter, AbstractPresenter activeEditor)
                : base(presenter, activeEditor) {
                TextSelection textSelection = presenter.TextSelection;
                this.SelectionStart = textSelection.SelectionStart;
                this.SelectionLength = textSelection.SelectionLength;
            }

            [JsonPropertyAttribute]
            public int SelectionStart { get; private set; }

            [JsonPropertyAttribute]
            public int SelectionLength { get; private set; }
        }

        /// <summary>
        /// The view passes the drop position as an object, which must not be -1; the result has no
        /// target object, only an in-text position.
        /// </summary>
        private Pair<ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.DropTargetRelativeLocation> OnPresenterDropTargetRequested(IDraggableObject draggedObject, object textPosition) {
            int position = Convert.ToInt32(textPosition);
            position.MustNotBeEqualTo(-1);
            return Pair.Create<IDropTarget, DropTargetRelativeLocation>(null, new InTextPositionDropTargetRelativeLocation(position));
        }

        /// <summary>
        /// Dropped files and generic draggable objects get no text position; everything else drops
        /// at the pointer's text position.
        /// </summary>
        private static object OnViewDropTargetRequested(DragInfo sourceObject, AllowedDropTypes allowedDropTypes, IDragDropEventArgs args) {
            var draggedFiles = sourceObject.SourceObject as DraggedFiles;
            if(draggedFiles != null) {
                return null;
            }
            if(sourceObject.SourceObject is GenericDraggableObject) {
                return null;
            }
            return args.TextPosition.Position;
        }

        /// <summary>
        /// Converts the half-open range [start, end) against the cached text; start 5 and end 9
        /// become a selection of length 4 at offset 5. The decoration never spans whole lines.
        /// </summary>
        private LanguageDecoration ConvertDecorationToPresenter(LanguageInputDecoration decoration) {
            var converted = textSelectionConverter.ConvertToView(text, new TextSelection(decoration.StartPosition, decoration.EndPosition - decoration.StartPosition));
            return new LanguageDecoration {
                range = new DecorationRange {
                    startRow = converted.RowStart,
                    startCol = converted.ColumnStart,
                    endRow = converted.RowEnd,
                    endCol = converted.ColumnEnd
                },
                isWholeLine = false,
                type = decoration.Type
            };
        }
    }
}
