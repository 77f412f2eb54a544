/*
 * Opens the editor for data sets (aggregates) in one of three ways. Merge sessions get a double
 * presenter that shows the local and foreign data sets side by side. Otherwise the editor is
 * either docked in the multiple-editors pane or placed in a standalone modeless dialog, depending
 * on a user setting and a feature flag. The standalone path builds the dialog view, creates the
 * presenter through the factory, wires the footer buttons and close and help events, and saves the
 * window size when it closes. Every path creates editors through CreateDataSetEditor. Entity data
 * sets (ViewEntityDataDataSet) get no telemetry manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.EditData;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DataSetSmartAssistant.Telemetry;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Presenter.Merge.DoublePresenter;

internal sealed partial class DataSetEditor : ObjectEditorPresenterBase<DataSetEditor, AbstractDataSet>
{
    public override EditorType EditorKind
    {
        get
        {
            // A modeless window needs both the user setting and the detach/attach feature flag; if
            // either is off, the editor is docked.
            return Settings.Instance.ShowAggregatesInPopupWindow && FeaturesProvider.Values.AggregatesEditor_DetachAttach ? EditorType.StandaloneModeless : EditorType.Docked;
        }
    }

    /// <summary>
    /// Reuse follows the same feature flag that allows the detached window.
    /// </summary>
    public override bool AllowsEditorReuse => FeaturesProvider.Values.AggregatesEditor_DetachAttach;

    protected override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string editorName, AbstractPresenter ownerPresenter, MergeContext mergeContext, AbstractDataSet obj, PropertyDescriptor property)
    {
        // Merge is checked first, so a merge session never reaches the docked or standalone paths.
        if (mergeContext.IsMerge())
        {
            return HandleMergeEdit(editorName, ownerPresenter, mergeContext, obj, property);
        }

        var isDocked = EditorKind is EditorType.Docked;

        return isDocked ? HandleDockedEdit(editorName, ownerPresenter, mergeContext, obj, property) : HandleStandaloneEdit(editorName, ownerPresenter, mergeContext, obj, property);
    }

    private Pair<AbstractEditorPresenter, IEditorView> HandleStandaloneEdit(string pEditorName, AbstractPresenter ownerPresenter, MergeContext pMergeContext, AbstractDataSet obj, PropertyDescriptor pProperty)
    {
        var aggregatorPresenter = ownerPresenter.Aggregator;

        // Entities get no telemetry, no footer actions and their own caption.
        var isEntity = obj is ViewEntityDataDataSet;
        
        // Stays null for entities; later uses go through "?." so they are skipped.
        var dataSetEditionTelemetryManager = isEntity ? null : new DataSetEditionTelemetryManager(obj, ownerPresenter);

        (var dialogView, var dialogViewModule, var dataSetEditorView) = CreateEditorView(aggregatorPresenter, obj);

        (var dialogEditorWindowPresenter, var dataSetEditor) = PresenterFactory.Current.CreateDialogEditorWindow<IDataSetEditorPresenter>(
            pEditorName,
            aggregatorPresenter, 
            dialogView, 
            presenter => CreateDataSetEditor(pEditorName, presenter, pMergeContext, dataSetEditorView, obj, dataSetEditionTelemetryManager));

        // Runs after the factory call because the wiring needs both the dialog presenter and the
        // inner data set editor.
        ConfigureLayout(dialogViewModule, aggregatorPresenter, dataSetEditor, dialogEditorWindowPresenter, isEntity);

        // Three cases pick the caption prefix: an entity in edit-data mode, any other entity, or a
        // non-entity. The data set's display name is then appended.
        dialogView.Caption = (isEntity ? DataSetEditDataUtils.IsEntityOnEditDataMode(ownerPresenter.TopLevelPresenter, obj) ? StringResources.LookupString(250457) : StringResources.LookupString(250428) : StringResources.LookupString(250391))  + obj.DisplayName;

        // Edition telemetry starts only when the AI_NL2Agg flag is on.
        if (FeaturesProvider.Values.AI_NL2Agg)
        {
            dataSetEditionTelemetryManager?.StartEdition();
        }

        // The returned view is the inner data set editor view, not the dialog window that wraps
        // it.
        return new Pair<AbstractEditorPresenter, IEditorView>(dialogEditorWindowPresenter.AsEditorPresenter(), dataSetEditorView);
    }

    /// <summary>
    /// Docked: the editor opens in the multiple-editors pane with its own view, as the other
    /// docked editors do; entity data sets get no telemetry manager.
    /// </summary>
    private Pair<AbstractEditorPresenter, IEditorView> HandleDockedEdit(string editorName, AbstractPresenter ownerPresenter, MergeContext mergeContext, AbstractDataSet obj, PropertyDescriptor property)
    {
        ownerPresenter.MustBe<IMultipleEditorsPresenter>();
        var dataSetEditorView = ((IMultipleEditorsPresenter)ownerPresenter).CreateEditorView<IDataSetEditorView>();
        var dataSetEditionTelemetryManager = obj is ViewEntityDataDataSet ? null : new DataSetEditionTelemetryManager(obj, ownerPresenter);
        // A docked editor is owned directly by the multiple-editors presenter, with no dialog or
        // footer wiring.
        var dataSetEditor = CreateDataSetEditor(editorName, ownerPresenter, mergeContext, dataSetEditorView, obj, dataSetEditionTelemetryManager);
        return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)dataSetEditor, dataSetEditorView);
    }

    private Pair<AbstractEditorPresenter, IEditorView> HandleMergeEdit(string editorName, AbstractPresenter ownerPresenter, MergeContext mergeContext, AbstractDataSet obj, PropertyDescriptor property)
    {
        // A direct cast, so an owner that is not a merge editor presenter throws
        // InvalidCastException.
        var mergeEditorPresenter = (IMergeEditorPresenter)ownerPresenter;
        var dualView = mergeEditorPresenter.CreateDoubleView<IDoubleView>();

        // The match gives the local and foreign data sets, and one side may be missing.
        var match = obj.ForcedMatchOrMatch;
          
        // Each side is built with no telemetry. A side whose object is null gets a null editor
        // from CreateDataSetEditor.
        return new Pair<AbstractEditorPresenter, IEditorView>((AbstractEditorPresenter)PresenterFactory.Current.CreateDoublePresenter<IDataSetEditorPresenter>(
            editorName,
            mergeEditorPresenter,
            dualView,
            obj.MatchTree,
            (localEditorName, foreignEditorName, presenter) => (
                CreateDataSetEditor(localEditorName, presenter, MergeContext.LocalPresenter, dualView.CreateInnerLocalView<IDataSetEditorView>(), match.LocalObject, null),
                CreateDataSetEditor(foreignEditorName, presenter, MergeContext.ForeignPresenter, dualView.CreateInnerForeignView<IDataSetEditorView>(), match.ForeignObject, null),
                null),
            CanvasMatchOperation.Instance), dualView);
    }
    
    private (IDialogWindowView, IDialogView, IDataSetEditorView) CreateEditorView(IAggregatorPresenter aggregatorPresenter, AbstractDataSet obj)
    {
        // The dialog window view, its dialog module and the inner editor view are created
        // together, and the window is titled with the data set's display name.
        return ViewImplementationProvider.Instance.CreateDialogWindowView<IDataSetEditorView>(aggregatorPresenter.GetView(), obj.DisplayName);
    }

    private void ConfigureLayout(IDialogView dialogView, IAggregatorPresenter aggregatorPresenter, IDataSetEditorPresenter dataSetEditorPresenter, IDialogEditorWindowPresenter dialogEditorWindowPresenter, bool isEntity)
    {
        // Opens at the saved size. The 600 and 500 match the floors applied when the size is saved
        // on close.
        dialogView.ConfigureLayout(Settings.Instance.DataSetEditorWidth, Settings.Instance.DataSetEditorHeight, 600, 500, false);
        dialogView.Type = DialogType.FooteredModal;
        
        // Closing stores the window's final size in the settings for the next opening.
        dialogEditorWindowPresenter.Closed += () => UpdateDataSetEditorToSavedDimensions(dialogEditorWindowPresenter);
        
        dataSetEditorPresenter.CloseButtonClicked += () => dialogEditorWindowPresenter.Close();
        dataSetEditorPresenter.HelpButtonClicked += () => ShowHelpTopic(aggregatorPresenter, dataSetEditorPresenter.HelpId);

        // The footer actions are computed each time the view asks. RefreshFooter at the end
        // triggers this once all handlers are attached.
        dialogView.GetFooterActions += () =>
        {
            return DialogFooterActions(dataSetEditorPresenter.HelpId != 0, isEntity).ToArray();
        };

        dialogView.FooterActionTriggered += action => FooterActionTriggered(action, dialogEditorWindowPresenter, aggregatorPresenter, dataSetEditorPresenter);

        dialogView.RefreshFooter();
    }

    public override Icon GetIcon(AbstractObject obj, PropertyDescriptor property)
    {
        return StringResources.LookupString(250470).ToIcon();
    }

    protected override bool CanMerge(AbstractDataSet obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        // The object summary and the query Name property can always be merged; other properties
        // are left to the base rules.
        if (property is ObjectSummaryPropertyDescriptor || property == AbstractQuery.NamePropertyDescriptor)
        {
            return true;
        }

        return base.CanMerge(obj, property, mergeContext);
    }

    public override Pair<AbstractObject, PropertyDescriptor> ResolveEditorTarget(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        // The property is dropped, so the editor always targets the whole data set.
        return Pair.Create<AbstractObject, PropertyDescriptor>(obj, null);
    }

    public override bool CanApplyMerge(AbstractObject obj, PropertyDescriptor property, MergeContext mergeContext)
    {
        // ResolveEditorTarget returns obj unchanged, so this compares obj with itself.
        return obj == ResolveEditorTarget(obj, property, mergeContext).First;
    }

    public override bool IsDockable => true;

    private IDataSetEditorPresenter CreateDataSetEditor(string editorName, IPresenter ownerPresenter, MergeContext mergeContext, IDataSetEditorView view, AbstractObject obj, IDataSetEditionTelemetryManager telemetryManager)
    {
        // This happens for a merge side with no matching object.
        if (obj == null)
        {
            return null;
        }
        
        // The cast throws if obj is not an AbstractDataSet.
        return PresenterFactory.Current.CreateDataSetEditorPresenter(editorName, ownerPresenter, mergeContext, view, (AbstractDataSet)obj, telemetryManager);
    }

    #region Footer

    private static IEnumerable<DialogFooterAction> DialogFooterActions(bool isHelpEnabled, bool isEntity)
    {
        // Entity dialogs show an empty footer.
        if (isEntity)
        {
            yield break;
        }

        // The OK/cancel action is always present on the right. The help action is added on the
        // left only when the presenter has a nonzero HelpId.
        yield return new DialogFooterAction
        {
            id = StringResources.LookupString(250536),
            label = StringResources.LookupString(250530),
            actionType = DialogFooterActionType.OkCancel,
            alignment = DialogFooterActionAlignment.Right,
            isEnabled = true
        };

        if (isHelpEnabled)
        {
            yield return new DialogFooterAction
            {
                id = StringResources.LookupString(250532),
                actionType = DialogFooterActionType.Help,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            };
        }
    }
    
    private static void ShowHelpTopic(IAggregatorPresenter aggregatorPresenter, int helpId)
    {
        // The help topic is opened together with the name of the IDE4O shortcut key.
        HelpCommands.ShowHelpTopic(aggregatorPresenter, helpId, ShortcutKey.IDE4O.ToString());
    }

    private static void FooterActionTriggered(string actionId, IDialogPresenter dialogWindowPresenter, IAggregatorPresenter aggregatorPresenter, IDataSetEditorPresenter dataSetEditorPresenter)
    {
        // The action id is compared with looked-up strings: the first match closes the dialog and
        // the second shows help. Any other id is ignored.
        if (actionId == StringResources.LookupString(250515))
        {
            dialogWindowPresenter.Close();
            return;
        }

        if (actionId == StringResources.LookupString(250517))
        {
            ShowHelpTopic(aggregatorPresenter, dataSetEditorPresenter.HelpId);
        }
    }

    private static void UpdateDataSetEditorToSavedDimensions(IDialogPresenter dialogEditorWindowPresenter)
    {
        var newHeight = dialogEditorWindowPresenter.View.Height;
        var newWidth = dialogEditorWindowPresenter.View.Width;

        // The saved size never goes below 600 by 500. For example, a window closed at 550 by 450
        // is saved as 600 by 500.
        Settings.Instance.DataSetEditorWidth = Math.Max(600, newWidth);
        Settings.Instance.DataSetEditorHeight = Math.Max(500, newHeight);
    }

    #endregion
}
