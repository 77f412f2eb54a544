/*
 * Builds modeless expression-editor dialogs for expression properties. DialogEditorBase.CanMerge
 * picks which properties qualify. CreateEditor then creates the dialog window and the expression
 * presenter, keeps them in a per-dialog EditorContext, and wires footer buttons and caption
 * updates to that context. createDialogTitle derives the caption from the target object's kind and
 * is rerun whenever the expression changes. FilterEditor limits the editor to Filter objects and
 * deletes an empty filter when its dialog closes. QueryConditionEditor keeps the base behaviour.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.View;

internal abstract class DialogEditorBase<TExpressionPicker> : EditorPresenterBase<TExpressionPicker>
    where TExpressionPicker : DialogEditorBase<TExpressionPicker>, new()
{
    /// <summary>
    /// Footer action ids. OnFooterActionTriggered matches incoming ids against these same
    /// constants.
    /// </summary>
    private const string HelpTag = "Help";
    private const string CloseTag = "Close";
    private const string ViewModel_CloseAction = "Close";

    /// <summary>
    /// Modeless, unlike the modal element pickers.
    /// </summary>
    public override EditorType EditorKind => EditorType.StandaloneModeless;

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(
        string title,
        AbstractPresenter presenterSelector,
        MergeContext context,
        AbstractObject currentObjectValue,
        PropertyDescriptor propertyDescriptor,
        PresenterContext presenterContext,
        AbstractObject parentObject = null)
    {
        // One EditorContext per dialog holds everything the event handlers need later. The
        // handlers wired below therefore close over this instance rather than over fields of the
        // editor.
        var editorContext = new EditorContext();
        editorContext.EditorKey = title;
        editorContext.TargetObject = currentObjectValue;
        editorContext.Property = propertyDescriptor;
        editorContext.Owner = this;
        editorContext.Aggregator = presenterSelector.Aggregator;
        // Computed once here. Every later caption rebuild reuses this flag.
        editorContext.IsQueryCondition = editorContext.TargetObject is QueryCondition;
        var dialogTitle = createDialogTitle(editorContext.IsQueryCondition, editorContext.TargetObject, editorContext.Property);
        // The tuple yields the window view, the dialog interactor and the expression editor view,
        // in that order.
        var view = ViewImplementationProvider.Instance.CreateDialogWindowView<IExpressionEditorView>(editorContext.Aggregator.View, dialogTitle);
        editorContext.WindowView = view.Item1;
        var interactor = view.Item2;
        editorContext.EditorView = view.Item3;
        interactor.Type = DialogType.ExpressionDialog;
        // CreateExpressionPresenter reads EditorView and the other context fields. That is why
        // they are assigned before this call.
        var editorWindow = PresenterFactory.Current.CreateDialogEditorWindow<IExpressionEditorPresenter>(editorContext.EditorKey, editorContext.Aggregator, editorContext.WindowView, editorContext.CreateExpressionPresenter);
        editorContext.DialogPresenter = editorWindow.Item1;
        editorContext.ExpressionPresenter = editorWindow.Item2;
        // Footer buttons come from ViewModel_getFooterActions. Presses are routed to the context,
        // which holds the dialog and expression presenters.
        interactor.GetFooterActions += ViewModel_getFooterActions;
        interactor.FooterActionTriggered += editorContext.OnFooterActionTriggered;
        // Every expression change rebuilds the caption. Captions that include expression text,
        // such as an assignment's variable, therefore stay current.
        editorContext.ExpressionPresenter.ExpressionChanged += editorContext.UpdateCaption;
        return new Pair<AbstractEditorPresenter, IEditorView>(editorContext.DialogPresenter.AsEditorPresenter(), (IEditorView)editorContext.EditorView);
    }

    /// <summary>
    /// Help is a left-aligned custom icon with an empty label. Close is a right-aligned button
    /// whose id and label are both CloseTag.
    /// </summary>
    private DialogFooterAction[] ViewModel_getFooterActions() =>
        new[]
        {
            new DialogFooterAction
            {
                id=HelpTag, label=string.Empty,
                actionType = DialogFooterActionType.CustomIcon,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            },
            new DialogFooterAction
            {
                id=CloseTag, label=CloseTag,
                actionType = DialogFooterActionType.Button,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            }
        };

    private string createDialogTitle(bool isExtendedPanelOpen, AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor)
    {
        // The first argument is always IsQueryCondition. A query condition's caption is its
        // parent's display name followed by the QueryCondition kind name.
        if (isExtendedPanelOpen)
        {
            return currentObjectValue.GetParent().DisplayName + " > " + AbstractObjectKind<QueryCondition.Kind>.Instance.DisplayName;
        }

        if (currentObjectValue is AttributeMappingSource attributeMappingSource
            && attributeMappingSource.GetParent() is AttributeMapping parentAttributeMapping)
        {
            // An attribute mapping source is captioned as the mapping's target display name, then
            // the property name.
            return $"{parentAttributeMapping.TargetValue.DisplayName} > {propertyDescriptor.DisplayName}";
        }

        else if (currentObjectValue is Assignment assignment)
        {
            var node = assignment.Parent;
            var nodeDescription = "";
            // A node with an empty label falls back to its kind display name. For example, an
            // unlabeled node assigning x gives "<kind> > x > <property>".
            if (node.Label.IsNullOrEmpty())
            {
                nodeDescription = node.KindDisplayName();
            }
            else
            {
                nodeDescription = node.Label;
            }
            // Newlines are removed so the caption stays on one line. A null variable or text
            // becomes "", and the variable segment is then dropped.
            string variable = assignment.Variable?.GetText()?.RemoveNewLines() ?? "";
            return nodeDescription + (variable.IsNullOrEmpty()? "" : " > " + variable) + " > " + propertyDescriptor.DisplayName;
        }
        else if (propertyDescriptor is ExtendedPropertyWrapperPropertyDescriptor<AbstractExpression> extendedPropertyWrapperPropertyDescriptor)
        {
            string currentAttributeName = extendedPropertyWrapperPropertyDescriptor?.WrappedObject?.AttributeName;
            // With an attribute name, the caption is object > attribute > extended property kind
            // name. Otherwise control falls through to the generic cases below.
            if (currentAttributeName.IsEmpty() is false)
            {
                return currentObjectValue.DisplayName + " > " + currentAttributeName + " > " +
                    AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance.DisplayName;
            }

        }

        if (currentObjectValue is Argument argument)
        {
            // A named argument prefixes "name > " to the grouped display name; an unnamed one uses
            // no prefix.
            return argument.DisplayName.IsNullOrEmpty()? propertyDescriptor.GetDisplayNameWithGroup(currentObjectValue, true, ""): propertyDescriptor.GetDisplayNameWithGroup(currentObjectValue, true, argument.DisplayName + " > ");
        }
        return propertyDescriptor.GetDisplayNameWithGroup(currentObjectValue, true, "");

    }

    public override bool CanMerge(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // Never offered in a merge context.
        if (context.IsMerge())
        {
            return false;
        }

        if (propertyDescriptor == null || propertyDescriptor.IsReadOnly(currentObjectValue))
        {
            return false;
        }

        var wrapperPropertyDescriptor = propertyDescriptor as IWrapperPropertyDescriptor;
        // Wrappers around unused arguments are excluded.
        if (wrapperPropertyDescriptor?.WrappedObject is Argument { IsUnused: true })
        {
            return false;
        }

        // The expression descriptor is the wrapped property when there is a wrapper, otherwise the
        // descriptor itself. Either may fail the cast and become null.
        var expressionWrapperPropertyDescriptor = wrapperPropertyDescriptor != null
            ? wrapperPropertyDescriptor.WrappedProperty as IExpressionPropertyDescriptor
            : propertyDescriptor as IExpressionPropertyDescriptor;
        // Only expression descriptors that are neither variable nor literal expressions get the
        // dialog.
        return expressionWrapperPropertyDescriptor is not null &&
            !expressionWrapperPropertyDescriptor.IsVariableExpression && !expressionWrapperPropertyDescriptor.IsLiteralExpression;
    }

    public override bool IsMergeAllowed(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // Allowed when the style sheet editor command can merge. It is also allowed when a record
        // reference is editable and its picker is not visible.
        return StyleSheetEditorCommand.Instance.CanMerge(currentObjectValue, propertyDescriptor, context)
            || (RecordReferenceEditor.CanEditReference(currentObjectValue, propertyDescriptor, context)
                && !RecordReferenceEditor.IsPickerVisible(currentObjectValue, propertyDescriptor, context));
    }

    public override string GetMergeLabel(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // There are four outcomes. A query condition gets either the read-only or the
        // not-overwritable text. Any other object gets either the property read-only or the
        // not-known-at-design-time text.
        return currentObjectValue is QueryCondition ? propertyDescriptor.IsReadOnly(currentObjectValue) ? Messages.ExpressionEditor_QueryConditionReadOnly : Messages.ExpressionEditor_QueryConditionNotOverwritable
            : (propertyDescriptor.IsReadOnly(currentObjectValue) ? Messages.ExpressionEditor_PropertyReadOnly : Messages.SQL_ExpressionEditor_NotKnownAtDesignTime);
    }

    public override Icon GetIcon(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor)
    {
        // Both branches yield the expression editor toolbar icon.
        return (currentObjectValue is QueryCondition) ? Messages.ExpressionEditorToolbarTitle.ToIcon() : Messages.ExpressionEditorToolbarTitle.ToIcon();
    }

    /// <summary>
    /// Per-dialog state. CreateEditor fills every field before wiring the handlers that read them.
    /// </summary>
    private sealed class EditorContext
    {
        public string EditorKey;
        public IExpressionEditorView EditorView;
        public bool IsQueryCondition;
        public AbstractObject TargetObject;
        public PropertyDescriptor Property;
        public IDialogEditorWindowPresenter DialogPresenter;
        public IAggregatorPresenter Aggregator;
        public IExpressionEditorPresenter ExpressionPresenter;
        public DialogEditorBase<TExpressionPicker> Owner;
        public IDialogWindowView WindowView;

        internal IExpressionEditorPresenter CreateExpressionPresenter(IPresenter parentPresenter)
        {
            // The presenter is built from the same key, view, flag, object and property as the
            // dialog.
            return PresenterFactory.Current.CreateExpressionEditorPresenter(EditorKey, parentPresenter, EditorView, IsQueryCondition, TargetObject, Property);
        }

        internal void OnFooterActionTriggered(string actionId)
        {
            switch (actionId)
            {
                case CloseTag:
                    {
                        DialogPresenter.Close();
                        break;
                    }
                case HelpTag:
                    {
                        // The help topic comes from the expression presenter's HelpId, shown
                        // together with the documentation shortcut's description.
                        HelpCommands.ShowHelpTopic(Aggregator, ExpressionPresenter.HelpId, ShortcutKeysMappings.Current.OpenDocumentationShortcutKey.GetDescription());
                        break;
                    }

                // Unknown ids are ignored.
                default:
                    {
                        break;
                    }
            }
        }

        internal void UpdateCaption()
        {
            var caption = Owner.createDialogTitle(IsQueryCondition, TargetObject, Property);
            // The caption is built before the call, so only the assignment itself runs inside
            // InvokeFuncOnView.
            ViewExtensions2.InvokeFuncOnView(WindowView, () => WindowView.Caption = caption);
        }
    }
}

/// <summary>
/// Expression dialog limited to Filter objects. On close, it deletes a filter left without a
/// condition under CombineSources.
/// </summary>
internal class FilterEditor : DialogEditorBase<FilterEditor>
{

    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string title, AbstractPresenter presenterSelector, MergeContext context, AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, PresenterContext presenterContext, AbstractObject parentObject = null)
    {
        var editor = base.CreateEditor(title, presenterSelector, context, currentObjectValue, propertyDescriptor, presenterContext, parentObject);
        // The close hook is attached only when the returned presenter is an
        // IDialogEditorWindowPresenter.
        if (editor.First is IDialogEditorWindowPresenter presenter)
        {
            presenter.Closing += (args) =>
            {
                // A cancelled close skips the cleanup, so the filter stays while the dialog
                // remains open.
                if (!args.Cancel)
                {
                    closeExpressionEditor(presenterSelector, currentObjectValue);
                }
            };
        }

        return editor;
    }

    private static void closeExpressionEditor(AbstractPresenter presenterSelector, AbstractObject expressionObject)
    {
        // Deletion happens only for a loaded Filter whose Condition is still null and whose parent
        // is CombineSources. For example, closing the dialog on such a filter without entering a
        // condition removes the filter.
        if (expressionObject is Filter { Condition: null } filter && filter.GetParent() is CombineSources && expressionObject.IsLoaded)
        {
            // The delete runs through Command.Execute as the "Delete Filter Condition" command in
            // the selector's presenter context.
            Command.Execute(presenterSelector.GetPresenterContext(), "Delete Filter Condition", expressionObject.Delete);
        }
    }

    public override bool CanMerge(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // The Filter check runs first, so non-filters never reach the base rules.
        return currentObjectValue is Filter && base.CanMerge(currentObjectValue, propertyDescriptor, context);
    }

    public override bool IsMergeAllowed(AbstractObject currentObjectValue, PropertyDescriptor propertyDescriptor, MergeContext context)
    {
        // Unlike the base, merging is allowed exactly when this editor can merge.
        return CanMerge(currentObjectValue, propertyDescriptor, context);
    }
}

/// <summary>
/// Uses the base dialog behaviour without changes.
/// </summary>
internal class QueryConditionEditor : DialogEditorBase<QueryConditionEditor>
{
}
