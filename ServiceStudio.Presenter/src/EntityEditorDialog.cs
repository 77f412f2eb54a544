/*
 * Opens a user-visible entity in its own modeless content dialog, captioned with the entity's
 * display name. CanMerge limits this editor to requests with no merge context and no property
 * descriptor. CreateEditor builds the window and its entity editor presenter through the view and
 * presenter factories, then wires a footer with Help and Close actions. The caption follows later
 * renames that the entity editor presenter signals.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.View;

internal sealed class EntityEditorDialog : ObjectEditorPresenterBase<EntityEditorDialog, AbstractEntity> {
    private const string HelpButtonID = "HelpButtonID";
    private const string CloseButtonID = "CloseButtonID";
    private const string Close = "Close";

    public override bool IsStandaloneModal => true;
    public override EditorType EditorKind => EditorType.StandaloneModeless;

    /// <summary>
    /// Builds the label from the display name that the object's kind gives for this object, placed
    /// into the fixed Properties template.
    /// </summary>
    public override string GetMergeLabel(AbstractObject AbstractObject, PropertyDescriptor PropertyDescriptor, MergeContext MergeContext) {
        return StringUtils.F("{0} Properties", AbstractObject.AbstractObjectKind.GetDisplayName(AbstractObject));
    }

    /// <summary>
    /// Only a plain open request qualifies. Any merge context or a specific property descriptor
    /// makes this editor decline, and entities that are not user-visible are declined too.
    /// </summary>
    protected override bool CanMerge(AbstractEntity model, PropertyDescriptor propertyDescriptor, MergeContext mergeContext) {
        if (mergeContext.IsNone() && propertyDescriptor == null) {
            return model.IsUserVisible;
        }
        return false;
    }

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string id, AbstractPresenter presenter, MergeContext mergeContext, AbstractEntity model, PropertyDescriptor propertyDescriptor) {
        IAggregatorPresenter aggregatorPresenter = presenter.Aggregator;
        (IDialogWindowView dialogWindowView, IDialogView dialogView, IEntityEditorView view) = ViewImplementationProvider.Instance.CreateDialogWindowView<IEntityEditorView>(aggregatorPresenter.View, model.DisplayName, null);
        dialogView.Type = DialogType.ModelessContentDialog;
        (IDialogEditorWindowPresenter dialog, IEntityEditorPresenter genericPresenter) = PresenterFactory.Current.CreateDialogEditorWindow(id, aggregatorPresenter, dialogWindowView, (parentPresenter) => PresenterFactory.Current.CreateEntityEditorPresenter(id, parentPresenter, mergeContext, view, model));
        dialogView.GetFooterActions += () => GetFooterActions();
        dialogView.FooterActionTriggered += (footerActionID) => {
            if (footerActionID == CloseButtonID) {
                dialog.Close();
                return;
            }
            if (footerActionID == HelpButtonID) {
                PresenterExtensions.ShowHelpTopic(aggregatorPresenter, genericPresenter.HelpId);
            }
        };
        // The check comes first so the caption is rewritten only when the display name really
        // differs, and the write goes through the view helper.
        genericPresenter.EntityChanged += () => {
            if (dialogWindowView.Caption != model.DisplayName) {
                ViewExtensions2.InvokeFuncOnView(dialogWindowView, () => dialogWindowView.Caption = model.DisplayName);
            }
        };
        // This runs after GetFooterActions is attached, so the first footer drawn already has the
        // Help and Close actions.
        dialogView.RefreshFooter();
        return new Pair<AbstractEditorPresenter, IEditorView>(PresenterExtensions.AsEditorPresenter(dialog), dialogView);
    }

    private DialogFooterAction[] GetFooterActions() {
        return [
            new DialogFooterAction {
            id = HelpButtonID,
            label = string.Empty,
            actionType = DialogFooterActionType.Help,
            alignment = DialogFooterActionAlignment.Left,
            isEnabled = true
            },
            new DialogFooterAction {
            id = CloseButtonID,
            label = Close,
            actionType = DialogFooterActionType.Alternative,
            alignment = DialogFooterActionAlignment.Right,
            isEnabled = true
            }
        ];
    }
}
