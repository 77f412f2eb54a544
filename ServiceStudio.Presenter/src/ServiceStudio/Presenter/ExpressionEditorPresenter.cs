/*
 * Drives an expression editor that pairs a language text input with a tree of the variables in
 * scope, a status line and a node description panel. The constructor wires the input, the tree and
 * the view's events, picks a tree entry to preselect from the edited property, then loads and
 * refreshes the view. Text edits, tree double-clicks, token clicks and operator buttons all feed
 * back into the input text or the tree selection. Verify messages attached to the edited property
 * are reduced to one error state and message, cached in previousErrorState and StatusMessage. The
 * view pulls the description, the status and the splitter sizes through callbacks, and splitter
 * sizes are written back to Settings.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.LanguageValidators;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using ServiceStudio.View;
using BridaNia.ServiceStudio.ShortcutKeys;

using BridaNia.ServiceStudio.JSAutoCompleteService;
using ICompositeWidget = ServiceStudio.Model.Interfaces.ICompositeWidget;
using IWidgetWithDataSource = ServiceStudio.Model.Interfaces.IWidgetWithDataSource;
using IRecordListCompositeWidget = ServiceStudio.Model.Interfaces.IRecordListCompositeWidget;
using IWidgetWithParentEditRecord = ServiceStudio.Model.Interfaces.IWidgetWithParentEditRecord;

namespace ServiceStudio.Presenter {
/// <summary>
/// This class implements the functionality for any editors that have an expression editor for editing "Expressions"
/// </summary>
public class ExpressionEditorPresenter : AbstractEditorPresenter, IExpressionEditorPresenter, IPresenterWithScopeTree, IPendingStateProvider {

    /// <summary>
    /// Raised on every text change of the language input, before the status is reconsidered.
    /// </summary>
    public event Action ExpressionChanged;

    private readonly ILanguageInputPresenter languageInputPresenter;
    private readonly IExpressionEditorView expressionEditorView;
    private readonly IScopeService scopeService;
    /// <summary>
    /// Only changes the help topic: query mode points help at the query condition editor instead of
    /// the expression editor.
    /// </summary>
    private readonly bool queryMode;
    /// <summary>
    /// Last error state pushed to the view; it starts as Ok, so typing does not recompute the
    /// status until an error or warning has been shown.
    /// </summary>
    private ErrorState previousErrorState = ErrorState.Ok;
    /// <summary>
    /// Cached description of the selected scope tree node, handed back to the view through
    /// expressionEditorDescriptionGetter.
    /// </summary>
    private string previousDescription;
    private readonly IScopeTreePresenter scopeTree;
    private readonly AbstractObject obj;
    private readonly PropertyDescriptor prop;

    public ExpressionEditorPresenter(string id,
                                     IPresenter parentPresenter,
                                     IExpressionEditorView expressionEditorView,
                                     bool queryMode,
                                     AbstractObject obj,
                                     PropertyDescriptor prop): base(id, parentPresenter, MergeContext.None, expressionEditorView) {

        this.queryMode = queryMode;
        this.expressionEditorView = expressionEditorView;
        this.prop = prop;
        // The object must be non-null because scope building, verify message lookup and value
        // reads all go through it.
        this.obj = obj.AndCheckNotNull();

        // The input gets its own autocomplete and decoration services bound to the same object and
        // property, plus the property's default validator.
        languageInputPresenter = PresenterFactory.Current.CreateLanguageInputPresenter(
            "expressionInput",
            expressionEditorView.LanguageInput.View,
            this,
            obj,
            prop,
            null,
            new BridaNiaExpressionsAutoCompleteService(obj, PresenterUtils.GetViewIconConverter(expressionEditorView), this),
            new ExpressionDecorationService(obj, prop),
            default(TelemetryInfoLegacy),
            "",
            LanguageValidatorHelper.GetDefaultValidator(prop));

        languageInputPresenter.TextChanged += LanguageInput_TextChanged;
        languageInputPresenter.TokenClicked += OnTokenClicked;
        languageInputPresenter.FocusInput();

        // Set when an initial tree entry is found; the input text is then fully selected so typing
        // replaces the existing expression.
        var dataChanged = false;

        scopeService = new ScopeService();
        // The scope root must be built before the tree presenter, which is created over it, and
        // before the preselection search, which looks names up in it.
        var root = GetScope(obj, prop);
        var scopeEntryToSelect = GetScopeTreeEntryToSelectBy(obj, prop, root);

        // The root is checked non-null because the tree cannot be built without it; obj as Assign
        // is null for any other kind of object.
        scopeTree = PresenterFactory.Current.CreateScopeTreePresenter("scopeTreePresenter", this, MergeContext.None, expressionEditorView.ScopeTree.View, root.AndCheckNotNull(), InteractionType.ExpressionEditorScopeTreeContextMenu, obj as Assign, false, "", true, null, false);

        ScopeTreePresenter.DoubleClick += ScopeTreeDblClick;
        ScopeTreePresenter.SelectionChangedByUser += EditorPresenter_SelectionChanged;
        // The LIKE operator button is shown only for objects inside a query.
        expressionEditorView.LikeButtonVisible = obj.IsInsideQuery;
        expressionEditorView.GetDescription += expressionEditorDescriptionGetter;
        expressionEditorView.OperatorButtonClick += operatorClickHandler;
        expressionEditorView.ExpressionEditorDimensionsChanged += OnDimensionsChanged;
        expressionEditorView.GetDimensions += GetDimensions;
        // Focus goes to the tree when an entry could be preselected, otherwise to the text input.
        if (scopeEntryToSelect != null) {
            ScopeTreePresenter.Selection = scopeEntryToSelect.ToEnumerable();
            var selection = ScopeTreePresenter.SelectedNodes.SingleOrDefault();
            if (selection != null && selection.HasChildren) {
                selection.IsExpanded = true; //if a node was already selected (selection is != null) then we need to manually expand it
            }
            dataChanged = true;
            ScopeTreePresenter.Activate();
        }
        else
            languageInputPresenter.Activate();

        expressionEditorView.GetStatus += GetExpressionEditorStatus;

        if (dataChanged) {
            languageInputPresenter.SelectAllText();
        }
        // The view is loaded only after every handler is attached, so its first calls to the
        // getters find them in place.
        expressionEditorView.Load();
        RefreshView();
    }

    public string Text => languageInputPresenter.Text;

    protected override bool InnerShouldStoreState => true;

    public IScopeTreePresenter ScopeTreePresenter => scopeTree;

    public override AbstractObject ObjectInEdition => obj;

    public override PropertyDescriptor PropertyInEdition => prop;

    public override TextSelection TextSelection {
        get => languageInputPresenter.TextSelection;
        set => languageInputPresenter.TextSelection = value;
    }

    public override int HelpId => queryMode ? PresenterConstants.HelpIds.QueryConditionEditor : PresenterConstants.HelpIds.ExpressionEditor;

    /// <summary>
    /// Tree synchronization is offered only while the input is in the expression language.
    /// </summary>
    public bool AllowsScopeTreeSynchronization => languageInputPresenter.Language == LanguageType.Expression;

    public bool IsScopeTreeSynchronizationEnabledForCurrentState {
        // True only when a token sits at the caret; a null scope service also yields false.
        get => scopeService?.GetTokenAtOffset(Text, languageInputPresenter.CaretOffset, ObjectInEdition, LanguageType.Expression) != null;
    }

    private string statusMessage;
    public string StatusMessage {
        get => statusMessage;
        private set => statusMessage = value;
    }

    public override void Activate() {
        base.Activate();
        languageInputPresenter.Activate();
    }

    /// <summary>
    /// Selects through SetSelectionAsChangedByUser, unlike the constructor, which assigns Selection
    /// directly.
    /// </summary>
    public void SelectScopeEntry(ScopeEntry scopeEntry) => ScopeTreePresenter.SetSelectionAsChangedByUser(scopeEntry.ToEnumerable());

    void IPresenterWithScopeTree.SelectScopeEntry(ScopeEntry scopeEntry) => ScopeTreePresenter.SetSelectionAsChangedByUser(scopeEntry.ToEnumerable());

    /// <summary>
    /// Selects the tree entry of the token under the caret; with no service or no token at that
    /// offset nothing changes.
    /// </summary>
    public void SynchronizeWithScopeTree() {
        var scopeService = this.scopeService;
        if (scopeService == null)
            return;
        var token = scopeService.GetTokenAtOffset(Text, languageInputPresenter.CaretOffset, ObjectInEdition, LanguageType.Expression);
        if(token == null)
            return;
        SelectScopeEntry(token.ScopeEntry);
    }

    protected override void InnerRefreshView() {
        base.InnerRefreshView();
        // The status is recomputed on every refresh, not only after text changes.
        UpdateLanguageStatus();
    }

    internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
    {
        // The primary action shortcut is handled as Search in this editor before the base handling
        // runs.
        if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey) {
            key = ShortcutKey.Search;
        }
        return base.InnerOnKeyPressed(key, checkParent);
    }

    /// <summary>
    /// Returns the scope of the variable use. This can be the scope of the editor object's parent in the case of variable
    /// definition in the editor object as it can only use variables that come before it in the scope.
    /// </summary>
    /// <param name="editorObject">Owner object of the property being defined</param>
    /// <param name="editorProperty">Property descriptor of the property whose value is being defined</param>
    private ScopeEntryRoot GetScope(AbstractObject editorObject, PropertyDescriptor editorProperty) {
        // Wrapper descriptors take their scope from ObjectForScope instead of from the edited
        // object.
        if (editorProperty is IWrapperPropertyDescriptor descriptor)
            return descriptor.ObjectForScope.GetScope(editorProperty);
        return editorObject.GetScope(editorProperty);
    }

    /// <summary>
    /// Tries the sources in order: a single-variable current value, an empty Assign, an object
    /// inside a composite widget whose edited property is not its data source, and finally a record
    /// list's start index. Null means nothing is preselected.
    /// </summary>
    private ICommandTarget GetScopeTreeEntryToSelectBy(AbstractObject editorObject, PropertyDescriptor editorProperty, ScopeEntryRoot scope) {
        ICommandTarget entry = null;
        var value = (AbstractExpression) editorProperty.GetValue(editorObject);
        if (value != null) {
            // Try single variable scope expression
            entry = ScopeUtils.TryGetSingleVariableScopeEntry(value);
        }
        else if (editorObject is Assign assign) {
            // ...Assign: Try selecting new automatic assigned variable
            entry = TryGetEntryFromNewAutomaticAssignedVariable(assign, editorProperty, scope);
        }
        else if (editorObject.IsInside<ICompositeWidget>() && GetDataSourceProperty<IWidgetWithDataSource>(editorObject, w => w.DataSourcePropertyDescriptor) != editorProperty) {
            // ...widget in a Composite Widget => select the datasource's record variable
            var parent = editorObject.FindParent<ICompositeWidget>();
            // parent is null-conditional, so a missing composite widget passes null to the record
            // variable lookup.
            entry = ScopeUtils.GetRuntimeRecordVariable(parent?.AsAbstractWidget, scope);
        }

        // ...RL CW: If the editor's property is the RL CW's startIndex, go straight to its nameForScope
        if (entry == null && editorProperty == GetDataSourceProperty<IRecordListCompositeWidget>(editorObject, w => w.StartIndexPropertyDescriptor)) {
            // The start index property maps straight to the entry named by the object's own
            // NameForScope.
            entry = scope.Lookup(editorObject.NameForScope, false);
        }
        return entry;
    }

    /// <summary>
    /// For an Assign the property is cast to AssignmentWrapperPropertyDescriptor, so any other
    /// descriptor type throws InvalidCastException.
    /// </summary>
    private static ICommandTarget TryGetEntryFromNewAutomaticAssignedVariable(Assign assign, PropertyDescriptor editorProperty, ScopeEntry scope) {
        // When an auto-assignable pair exists, its Second member is the entry to select.
        var variableCreator = PropertyDescriptor.GetFirstAutoAssignablePair(assign, ((AssignmentWrapperPropertyDescriptor) editorProperty).WrappedObject, false, false);
        if (variableCreator != null)
            return variableCreator.Second;

        // Without such a pair, only assigns placed directly in a web screen action can continue.
        WebScreenAction action = assign.Parent as WebScreenAction;
        if (action == null)
            return null;

        // For each referer, the edit record of its parent is preferred, otherwise its nearest
        // composite widget ancestor; after Distinct, FirstIfSingleOrDefault reduces the list to
        // one widget or null.
        var page = action.Referers
                         .Select(x => (x.GetParent() as IWidgetWithParentEditRecord)?.ParentEditRecord as ICompositeWidget ?? x.FindParent<ICompositeWidget>())
                         .Distinct()
                         .FirstIfSingleOrDefault();
        if (page == null)
            return null;

        switch (page) {
            // Edit records are wrapped in a "Runtime.Records" folder over their own scope entry,
            // and that entry must exist.
            case EditRecord editRecord: {
                var editRecordScopeEntry = scope.Lookup(editRecord.NameForScope, false).AndCheckNotNull();
                return new ScopeTreeFolder("Runtime.Records", editRecord, editRecordScopeEntry);
            }
            default: {
                // Any other composite widget selects its own record variable, found by its
                // NameForScope, which must resolve.
                var runtimeRecordVariable = scope.Lookup(page.AsAbstractObject.NameForScope, false).AndCheckNotNull();
                return runtimeRecordVariable;
            }
        }
    }

    /// <summary>
    /// Returns null for objects that do not implement TCompositeWidget, so comparisons with the
    /// edited property then fail unless that property is null.
    /// </summary>
    private static PropertyDescriptor GetDataSourceProperty<TCompositeWidget>(AbstractObject editorObject, Func<TCompositeWidget, PropertyDescriptor> getDataSourceFunc)
        where TCompositeWidget : class {
        if (editorObject is TCompositeWidget w)
            return getDataSourceFunc(w);
        return null;
    }

    private void LanguageInput_TextChanged() {
        if (ExpressionChanged != null)
            ExpressionChanged();
        // While the status is Ok, typing does not recompute it; only an error or warning on screen
        // is re-evaluated as the text changes.
        if (previousErrorState != ErrorState.Ok) {
            UpdateLanguageStatus();
        }
    }

    private void UpdateLanguageStatus() {
        var langStatus = GetLanguageStatus();
        // The view is refreshed only when the state or the message actually changed.
        if (previousErrorState != langStatus.First || StatusMessage != langStatus.Second) {
            previousErrorState = langStatus.First;
            StatusMessage = langStatus.Second;
            expressionEditorView.RefreshStatus();
        }
    }

    private Pair<ErrorState, string> GetLanguageStatus() {
        // A value of -1 matches no textual message whose StartPosition is zero or more, so the
        // fallback applies when there is no selection.
        var selectionStart = -1;
        if(languageInputPresenter.TextSelection != null) {
            selectionStart = languageInputPresenter.TextSelection.SelectionStart;
        }
        // Errors rank 0, warnings 1 and everything else 2; OrderBy is stable, so messages keep
        // their original order within each rank.
        var sortedVisibleAssociatedVerifyMessages = PropertyInEdition.GetVisibleAssociatedVerifyMessages(ObjectInEdition)
                                                        .OrderBy(verifyMessage => verifyMessage.Type == MessageType.Error ? 0 : verifyMessage.Type == MessageType.Warning ? 1 : 2)
                                                        .ToArray();
        // Prefers the most severe textual message whose range contains the selection start,
        // inclusive at both ends: StartPosition 4 with Length 3 matches starts 4 through 7.
        var mostGravisTextualVerifyMessage = sortedVisibleAssociatedVerifyMessages
                                                .OfType<TextualVerifyMessage>()
                                                .FirstOrDefault(x => x.StartPosition <= selectionStart && selectionStart <= x.StartPosition + x.Length);

        // Falls back to the most severe message of any kind, wherever it points.
        var mostGravisVerifyMessage = mostGravisTextualVerifyMessage ?? sortedVisibleAssociatedVerifyMessages.FirstOrDefault();

        if (mostGravisVerifyMessage != null) {
            // Any message type other than Error, including the third rank, is shown as a warning.
            var errorState = mostGravisVerifyMessage.Type == MessageType.Error ? ErrorState.Error : ErrorState.Warning;
            var statusMessage = mostGravisVerifyMessage.MessageDefinition.Detail;
            return Pair.Create(errorState, statusMessage);
        }
        else {
            const string expressionOk = "The expression is ok";
            const string expressionOkTemplate = "The expression is ok (Type: {0})";
            var errorState = ErrorState.Ok;
            var value = (AbstractExpression) PropertyInEdition.GetValue(ObjectInEdition);
            // An empty property gives Ok with a null message, which clears the status text.
            if (value == null)
                return Pair.Create(errorState, (string) null);
            var type = value?.Type;
            // Without a resolved type the plain ok text is used; otherwise the type's display name
            // fills the template.
            return Pair.Create(errorState, type == null || type.Type == null ? expressionOk : String.Format(expressionOkTemplate, type.GetTypeDisplayName(false)));
        }
    }

    /// <summary>
    /// State restore is refused only for record and list literal values; any other value, including
    /// null, allows it.
    /// </summary>
    internal override bool AllowsStateRestore() {
        var value = (AbstractExpression) PropertyInEdition.GetValue(ObjectInEdition);
        return !(value is RecordLiteralExpression || value is ListLiteralExpression);
    }

    private bool ScopeTreeDblClick(ScopeEntry scopeEntry) {
        string description = PropertiesCommands.GetTextEditCommandDescription(TextChangeType.Insert);

        bool isValidScopeEntry = false;
        // The insertion runs as one command under an insert text description; isValidScopeEntry
        // tells the caller whether the text was inserted.
        Command.Execute(GetPresenterContext(), description, () => {
            // Nothing is inserted for unnamed entries or when the suggestion's missing
            // dependencies cannot be created.
            if (!String.IsNullOrEmpty(scopeEntry.Name) && scopeEntry.CreateMissingSuggestionDependencies(this)) {
                var newScopeTreeLocation = scopeService.GetScopeTreeEntryText(scopeEntry);
                // Second is an offset from the selection start: with the selection at 10 and
                // Second 5, the cursor ends at 15.
                var newCursorPosition = languageInputPresenter.SelectionStart + newScopeTreeLocation.Second;

                languageInputPresenter.ReplaceSelectedTextAndSetNewCursorPosition(newScopeTreeLocation.First, newCursorPosition);
                languageInputPresenter.Activate();
                isValidScopeEntry = true;
            }
        });

        return isValidScopeEntry;
    }

    private void EditorPresenter_SelectionChanged() {
        var node = ScopeTreePresenter.Selection.SingleOrDefault() as ScopeEntry;
        // Aggregator entries, the root and an empty or non-entry selection clear the description.
        if (node == null || node.IsAggregatorScopeEntry || node is ScopeEntryRoot) {
            RefreshCurrentNodeDescription(string.Empty);
            return;
        }

        string description = node.GetToolTip(this);

        if (description.IsEmpty()) {
            // Entries without a tooltip show the single-line no-description text followed by a
            // period.
            RefreshCurrentNodeDescription(string.Empty + PresenterExtensions.ToSingleLineToolTipString(PresenterExtensions.NoDescriptionTooltipString) + ".");
        }
        else {
            RefreshCurrentNodeDescription(description);
        }
    }

    private void RefreshCurrentNodeDescription(string description) {
        previousDescription = description;
        expressionEditorView.RefreshDescription();
    }

    /// <summary>
    /// Gets the description for the node that is selected in the Scope Tree.
    /// </summary>
    /// <returns>The description string.</returns>
    private string expressionEditorDescriptionGetter() {
        return previousDescription;
    }

    /// <summary>
    /// Delegate for the ExpressionStatusGetter of the ExpressionEditorView.
    /// </summary>
    /// <returns>An ExpressionStatus object that represents the current state and description of the ExpressionEditorView.</returns>
    private ExpressionStatus GetExpressionEditorStatus() {
        // Built from the cached state and message, so it shows whatever UpdateLanguageStatus last
        // computed.
        ExpressionStatus expressionStatus = default(ExpressionStatus);
        expressionStatus.type = GetExpressionEditorStatusFromErrorState(previousErrorState);
        expressionStatus.message = StatusMessage;
        return expressionStatus;
    }

    /// <summary>
    /// Converts an ErrorState into an ExpressionStatusType.
    /// </summary>
    /// <param name="errorState">The ErrorState.</param>
    /// <returns>The converted ExpressionStatusType.</returns>
    private static ExpressionStatusType GetExpressionEditorStatusFromErrorState(ErrorState errorState) {
        // Any state other than Warning or Error maps to Ok.
        switch (errorState) {
            case ErrorState.Warning:
                return ExpressionStatusType.Warning;
            case ErrorState.Error:
                return ExpressionStatusType.Error;
            default:
                return ExpressionStatusType.Ok;
        }
    }

    /// <summary>
    /// Adds an operator to the expression editor.
    /// </summary>
    /// <param name="tag">The tag defining what operation should be done.</param>
    private void operatorClickHandler(string tag) {
        string text;
        switch (tag) {
            case NamedShortcuts.Tags.PARENTHESES:
            case NamedShortcuts.Tags.BRACES:
                // The tag's first two characters wrap the current selection, which can be empty.
                text = $"{tag[0]}{languageInputPresenter.SelectedText}{tag[1]}";
                languageInputPresenter.SelectedText = text;
                break;

            default: {
                // Tags containing a space never get a trailing space added.
                bool hasWhitespaces = tag.ContainsIgnoreCase(" ");
                text = HandleSelectedTextWhitespacesAndNewlines(tag, !hasWhitespaces);
                break;
            }
        }

        // Replaces the selection and gives focus back to the input after the button click.
        languageInputPresenter.SelectedText = text;
        languageInputPresenter.FocusInput();
    }

    /// <summary>
    /// Gets the expression editor splitters dimensions.
    /// </summary>
    internal ExpressionEditorSplittersDimensions GetDimensions() {
        // Heights come from Settings.Instance, which OnDimensionsChanged updates whenever the
        // splitters move.
        ExpressionEditorSplittersDimensions dimensions =
            new ExpressionEditorSplittersDimensions {
                languageInputHeight = Settings.Instance.ExpressionEditorTopAreaHeight,
                bottomAreaHeight = Settings.Instance.ExpressionEditorBottomAreaHeight
            };
        return dimensions;
    }

    /// <summary>
    /// Updates the expression editor splitters dimensions.
    /// </summary>
    /// <param name="dimensions">The expression editor dimensions.</param>
    internal void OnDimensionsChanged(ExpressionEditorSplittersDimensions dimensions) {
        Settings.Instance.ExpressionEditorTopAreaHeight = dimensions.languageInputHeight;
        Settings.Instance.ExpressionEditorBottomAreaHeight = dimensions.bottomAreaHeight;
    }

    /// <summary>
    /// Surrounds the text to insert with whitespaces according to the characters around the current selection.
    /// </summary>
    /// <param name="text">The text to process.</param>
    /// <param name="addTrailingWhitespace">Whether a whitespace may be added after the text.</param>
    /// <returns>The processed text.</returns>
    private string HandleSelectedTextWhitespacesAndNewlines(string text, bool addTrailingWhitespace) {

        // A leading space is left out at the start of the text or after a space, "(" or "[".
        int selectionStart = languageInputPresenter.SelectionStart;

        bool prevCharIsStart = (selectionStart == 0);
        bool prevCharIsWhitespace = !prevCharIsStart && languageInputPresenter.Text[languageInputPresenter.SelectionStart - 1].IsOneOf(' ', '(', '[');

        if (!prevCharIsStart && !prevCharIsWhitespace) {
            // The previous character is not a separator, so a leading whitespace is needed
            return addTrailingWhitespace ? " " + text + " " : " " + text;
        }

        // Tags that contain a space are returned as they are once no leading space is needed.
        if (!addTrailingWhitespace) {
            return text;
        }

        // If the next char is a whitespace then don't add any kind of whitespace
        int nextCharIndex = languageInputPresenter.SelectionStart + languageInputPresenter.SelectedText.Length;
        if (languageInputPresenter.Text.Length > nextCharIndex &&
            languageInputPresenter.Text[nextCharIndex] == ' ') {

            return text;
        }

        // In an empty text with the caret at 0, tag "+" becomes "+ ".
        return text + " ";
    }

    private void OnTokenClicked(Token token, Boolean shift) {
        // Tokens with no scope entry, such as literals, ignore clicks.
        if (token.ScopeEntry == null)
            return;

        // A plain click selects the token's entry in the tree; a shift click opens the owner
        // object's definition when the go-to-definition command applies to it.
        if (!shift) {
            ScopeTreePresenter.SetSelectionAsChangedByUser(token.ScopeEntry.ToEnumerable());
        }
        else if (AutoRegistryType<NavigationCommands.GoToDefinitionFromExpressionEditorScopeEntry>.Instance.AppliesTo(token.ScopeEntry, this)) {
            NavigationCommands.NavigateTo(Aggregator, token.ScopeEntry.OwnerObject);
        }
    }

    #region Telemetry
    /// <summary>
    /// Records query mode, language, text length and the last error state; the null-conditional
    /// reads yield null values when the input or its text is missing.
    /// </summary>
    DiagnosticsInfo IPendingStateProvider.CreatePendingState() {
        DiagnosticsInfo data = new DiagnosticsInfo() {
            Name = TelemetryViewId.ExpressionEditorView
        };
        var time = new Dictionary<string, string>() {       
            { TelemetryVariablesDefinitions.ExpressionEditor.IsQueryMode, queryMode.ToString() },
            { TelemetryVariablesDefinitions.ExpressionEditor.ExpressionLanguage, languageInputPresenter?.Language.ToString() },
            { TelemetryVariablesDefinitions.ExpressionEditor.ExpressionLength, languageInputPresenter?.Text?.Length.ToString() },
            { TelemetryVariablesDefinitions.ExpressionEditor.ErrorState, previousErrorState.ToString() }
        };
        data.Properties = time;
        return data;
    }
    #endregion
}
}
