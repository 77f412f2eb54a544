/*
 * Builds and runs the element picker dialog. CreateElementPickerEditor creates the dialog window
 * around a tree view and builds the picker presenter inside it. It then attaches handlers that
 * keep one captured "chosen" set up to date and that confirm, cancel or show help from the footer.
 * Confirming, enabling the footer and calling the close callback all read that same set.
 * PickElement shows the dialog modally and returns one element. The remaining helpers build picker
 * elements and their backing values, map model objects back onto tree nodes, and list the footer
 * buttons.
 */
#nullable enable

using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Presenter.PresenterExtensions;
using static ServiceStudio.Telemetry.SSTelemetry.Command;
using CssProperty = ServiceStudio.Model.HtmlModel.CssProperty;

namespace ServiceStudio.Presenter;

public static class ElementPickerProvider
{
    /// <summary>
    /// Carries the picker's telemetry context. CommandTarget is sent with the open command. A
    /// non-empty Label also sends an editor-open event with ObjectInEdition and PropertyInEdition.
    /// </summary>
    public struct TelemetryData
    {
        public string? Label { get; set; }
        public string? CommandTarget { get; set; }
        public AbstractObject? ObjectInEdition { get; set; }
        public PropertyDescriptor? PropertyInEdition { get; set; }
    }

    /// <summary>
    /// Creates a modeless Element Picker editor.  Useful to allow nested pickers.
    /// </summary>
    /// <param name="invokeOnClose">Action triggered when the Dialog was closed: provides edited presenter,
    /// and all checked elements. If not supplied, IElementPickerPresenter provides the CheckedElements</param>
    /// <returns>The Element Picker Presenter</returns>
    public static (IDialogPresenter dialogPresenter, IElementPickerPresenter elementPickerPresenter) CreateElementPickerEditor(
            IAggregatorPresenter baseAggregatorPresenter, string presenterId, string pickerTitle,
        bool canRootsCollapse,
        string? filterPlaceholder, IEnumerable<IPickerElement> rootElements,
        IEnumerable<IPickerElement>? initialSelection, TelemetryData telemetryData, string elementsName,
        Action<IElementPickerPresenter, IEnumerable<IPickerElement>, Guid>? invokeOnClose = null, AbstractObject? objectInEdition = null,
        PropertyDescriptor? propertyInEdition = null, int helpId = 0, bool isCheckSelectionEnabled = false, Func<IPresenter, ITreeView, IElementPickerPresenter>? treeEditorPresenterFactory = null)
    {
        // The concrete base presenter gives the parent view for the dialog and is used later to
        // show help.
        var concreteBase = baseAggregatorPresenter.Concrete();
        var (dialogWindowView, dialogView, elementPickerView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ITreeView>(concreteBase.GetView(), pickerTitle, null);
        elementPickerView.IsPadded = true;
        dialogView.Type = DialogType.ElementPicker;

        // When a factory is supplied, only it builds the presenter on the shared tree view. The
        // roots, filter placeholder, objects in edition, help id and elements name are not passed
        // to it.
        Func<IPresenter, IElementPickerPresenter> createEditorPresenter = treeEditorPresenterFactory == null
            ? owner => PresenterFactory.Current.CreateElementPickerPresenter(presenterId, owner, elementPickerView,
                canRootsCollapse,
                filterPlaceholder,
                rootElements,
                objectInEdition,
                propertyInEdition,
                helpId,
                elementsName)
            : owner => treeEditorPresenterFactory(owner, elementPickerView);

        // The dialog presenter returned here is the one closed with true on confirm and false on
        // cancel.
        var (accessModalPresenter, elementPickerPresenter) = PresenterFactory.Current.CreateDialogEditorWindow<IElementPickerPresenter>(
            presenterId,
            concreteBase,
            dialogWindowView,
            createEditorPresenter);
        // The initial selection seeds the tree selection, the checked set and the chosen set, so
        // confirm can be enabled before any user change. No initial selection starts them empty.
        initialSelection ??= Enumerable.Empty<IPickerElement>();
        elementPickerPresenter.Selection = initialSelection;
        var currentCheckedRootElements = initialSelection;
        elementPickerPresenter.CheckedElements = initialSelection;

        // If this flag is not enabled, a space key press will trigger the SelectionConfirmed event in the element picker presenter
        // to avoid this issue, we use the flag hasStoredCheckedElements to ensure the element picker is only closed
        // with the space key pressed by the user.
        var hasStoredCheckedElements = false;


        // With check selection on, the chosen set follows the checkboxes, with a fallback to
        // picked plain nodes. With it off, the chosen set is simply the user's tree selection.
        if (isCheckSelectionEnabled)
        {
            elementPickerPresenter.CheckedElementsChanged += () =>
            {
                // Every checkbox change replaces the chosen set and re-queries the footer, so the
                // confirm button tracks it.
                currentCheckedRootElements = elementPickerPresenter.CheckedElements;
                dialogView.RefreshFooter();
            };
            elementPickerPresenter.SelectionChangedByUser += () =>
            {
                var selection = elementPickerPresenter.Selection.Cast<IPickerElement>();

                // For cases where the elements don't have checkboxes
                // because of the elements that are allowed to be selected
                if (selection.Any(option => !option.IsCheckable && option.IsPickable) || !currentCheckedRootElements.Any(option => option.IsCheckable))
                {
                    currentCheckedRootElements = selection.Where(option => !option.IsCheckable && option.IsPickable);
                }

                dialogView.RefreshFooter();
            };
        }
        else
        {
            // Non-pickable nodes may enter the chosen set here. Confirming and the footer only
            // look at the pickable ones.
            elementPickerPresenter.SelectionChangedByUser += () =>
            {
                var selection = elementPickerPresenter.Selection.Cast<IPickerElement>();
                currentCheckedRootElements = selection;
                dialogView.RefreshFooter();
            };
        }

        // Shared by the presenter's SelectionConfirmed event and the footer's Confirm button, so
        // both paths behave the same.
        Action confirmSelection = () =>
        {
            if (hasStoredCheckedElements)
            {
                return;
            }

            // With nothing pickable chosen the dialog stays open. This matches the disabled
            // confirm button.
            if (!currentCheckedRootElements.Any(option => option.IsPickable))
            {
                return;
            }

            // Set before the callback and the close, so a second confirm from the button or the
            // key returns at the first check.
            hasStoredCheckedElements = true;

            if (invokeOnClose != null)
            {
                // The repeat id is read here, before the slow operation, and passed on to the
                // callback.
                var repeatId = elementPickerPresenter.Aggregator.Concrete().GetModalStandaloneEditorCommandRepeatId();
                // The callback receives only the pickable chosen elements. It is handed to a slow
                // operation with the loading status before the dialog is closed as accepted.
                Runtime.Instance.DoVerySlowOperation(
                    baseAggregatorPresenter,
                    nameof(UINames.StatusLoading),
                    () =>
                    {
                        invokeOnClose(elementPickerPresenter,
                            currentCheckedRootElements.Where(option => option.IsPickable),
                            repeatId);
                    },
                    VerySlowOperationId.ElementPicker);
            }

            accessModalPresenter.Close(true);
        };
        elementPickerPresenter.SelectionConfirmed += confirmSelection;

        // Rebuilt on each RefreshFooter call. Confirm is enabled only while a pickable element is
        // chosen, Cancel is always shown, and Help appears only for a nonzero helpId.
        dialogView.GetFooterActions += () => GetDialogFooterActions(currentCheckedRootElements.Any(option => option.IsPickable),
            true, helpId != 0).ToArray();
        dialogView.FooterActionTriggered += footerAction =>
        {
            // Footer ids not listed here, such as the extra button, are ignored.
            switch (footerAction)
            {
                case DialogFooterElementConstants.CustomActionConfirm:
                    confirmSelection();
                    break;
                case DialogFooterElementConstants.CustomActionCancel:
                    accessModalPresenter.Close(false);
                    break;
                case DialogFooterElementConstants.CustomActionHelp:
                    PresenterExtensions.ShowHelpTopic(concreteBase, helpId);
                    break;
            }
        };

        dialogView.RefreshFooter();
        // The open command is recorded each time a picker is created, whether or not a label is
        // given.
        SSTelemetry.Command.General(ClientCommandConstants.Picker, "", telemetryData.CommandTarget, OpenCommand);

        // The editor-open event needs a label, and the presenter is cast to
        // AbstractEditorPresenter for it.
        if (!telemetryData.Label.IsNullOrEmpty())
        {
            OpenEditor(telemetryData.Label, (AbstractEditorPresenter)elementPickerPresenter, EditorType.StandaloneModeless, telemetryData.ObjectInEdition, telemetryData.PropertyInEdition);
        }

        return (accessModalPresenter, elementPickerPresenter);
    }


    /// <summary>
    /// Create a Modal Element Picker Editor, blocks interface behind
    /// </summary>
    /// <returns>The picked element -- one element</returns>
    public static IPickerElement? PickElement(IAggregatorPresenter baseAggregatorPresenter, string presenterId,
        string pickerTitle, bool canRootsCollapse, string? filterPlaceholder, IEnumerable<IPickerElement> rootElements,
        IEnumerable<IPickerElement>? initialSelection, TelemetryData telemetryData, string elementsName, Action<IElementPickerPresenter, IEnumerable<IPickerElement>,
        Guid>? invokeOnClose = null, AbstractObject? objectInEdition = null,
        PropertyDescriptor? propertyInEdition = null, int helpId = 0)
    {
        // Check selection is turned off and no factory is given, so the chosen set is the plain
        // tree selection.
        var (dialogPresenter, elementPickerPresenter) =
            CreateElementPickerEditor(baseAggregatorPresenter, presenterId, pickerTitle, canRootsCollapse,
            filterPlaceholder,
            rootElements, initialSelection, telemetryData, elementsName, invokeOnClose,
            objectInEdition, propertyInEdition, helpId, false);
        return PickElement(dialogPresenter, elementPickerPresenter, initialSelection);
    }

    public static IPickerElement? PickElement(IDialogPresenter dialogPresenter, IElementPickerPresenter elementPickerPresenter, IEnumerable<IPickerElement>? initialSelection)
    {
        var newSelection = initialSelection;
        // Starts from initialSelection, so confirming without any change returns its first
        // element.
        elementPickerPresenter.SelectionChangedByUser += () =>
        {
            newSelection = elementPickerPresenter.Selection.Cast<IPickerElement>();
        };

        // A cancelled or dismissed dialog returns null, even when a callback was supplied.
        if (!dialogPresenter.DisplayModal())
        {
            return null;
        }

        // Only the first element is returned, even when several were selected.
        return newSelection!.FirstOrDefault();
    }


    /// <summary>
    /// Shortcut used for data actions, enumerations, static entities
    /// </summary>
    public static IPickerElement? CreatePickerElement(string name, IEnumerable<PropertyDescriptor.PredefinedValue> items,
        Func<PropertyDescriptor.PredefinedValue, string>? getName = null, IPickerElement? parent = null, bool isCheckable = false)
    {
        // An empty item list gives no parent node at all, instead of a parent with no children.
        if (items.IsEmpty())
        {
            return null;
        }

        // The named node is the parent. Each item becomes a pickable leaf under it through
        // AddPickerElement.
        var action = new PickerElement(name, parent);
        foreach (var option in items)
        {
            AddPickerElement(option, getName, action, isCheckable);
        }

        return action;
    }

    public static IEnumerable<IPickerElement>? CreatePickerElements(IEnumerable<PropertyDescriptor.PredefinedValue> items,
        Func<PropertyDescriptor.PredefinedValue, string>? getName = null, bool isCheckable = false)
    {
        // An empty list returns null here. GetPickerElementsFromSelection returns an empty
        // sequence instead.
        if (items.IsEmpty())
        {
            return null;
        }

        var res = new List<IPickerElement>();
        foreach (var option in items)
        {
            res.Add(AddPickerElement(option, getName, null, isCheckable));
        }

        return res;
    }

    internal static IPickerElement? AddPickerElement(PropertyDescriptor.PredefinedValue option, Func<PropertyDescriptor.PredefinedValue, string>? getName, IPickerElement? parent, bool isCheckable = false)
    {
        if (option == null)
        {
            return null;
        }

        // The label comes from getName when it is given and returns non-null. Otherwise the
        // value's StringRepresentation is used.
        var name = getName?.Invoke(option);
        if (name == null)
        {
            name = option.StringRepresentation;
        }

        // Elements built here are pickable leaves, checkable when isCheckable is set.
        return new PickerElement(name, option, parent,
            true, isFolder: false, icon: option.Icon, isCheckable: isCheckable);
    }

    internal static PropertyDescriptor.PredefinedValue? CreateDataActionBackingProperty(AbstractObject dataAction)
    {
        // Custom properties of a ServerActions/AggregateSources should display the full name to the user
        var dataActionName = dataAction.NameForScope;
        // Example: a data action GetItems whose custom view parent shows as Orders is described as
        // "Orders/GetItems". Without a parent it is just "GetItems".
        var description = dataAction.CustomViewParent != null
            ? dataAction.CustomViewParent.DisplayName + '/' + dataAction.NameForScope
            : dataActionName;
        // Marked as a real value with no custom styling, and the action itself is kept as the held
        // object.
        return new PropertyDescriptor.PredefinedValue(description, dataAction.Icon, dataAction,
            isRealValue: true, customLook: Enumerable.Empty<Pair<CssProperty, string>>());
    }

    /// <summary>
    /// The picker entry of an entity: its scoped name and icon, holding the entity itself.
    /// </summary>
    internal static PropertyDescriptor.PredefinedValue GetPropertyDescriptorForEntity(AbstractObject entity)
    {
        return new PropertyDescriptor.PredefinedValue(entity.NameForScope, entity.Icon, entity);
    }

    internal static PropertyDescriptor.PredefinedValue? CreatePublicElementBackingProperty(PublicElement element)
    {
        var publicElementName = element.Name;

        // Only the aggregate flag changes the icon. The first argument to GetIconForEntity is
        // always false here.
        var isAggregate = element.Type == ReferenceElementKind.Aggregate;


        var icon = ReferenceEntity.Kind.Instance.GetIconForEntity(false, isAggregate);
        return new PropertyDescriptor.PredefinedValue(publicElementName, icon, element);
    }

    public static IEnumerable<IPickerElement>? GetPickerElementsFromSelection<ElementType>(IEnumerable<IPickerElement>? elements, IEnumerable<ElementType> selection, Func<IPickerElement, ElementType> convertFromPickerElement)
    {
        // A null or empty tree or selection gives an empty result before any walk starts.
        if (elements.IsNullOrEmpty())
        {
            return Enumerable.Empty<IPickerElement>();
        }

        if (selection.IsNullOrEmpty())
        {
            return Enumerable.Empty<IPickerElement>();
        }

        var newSelection = new List<IPickerElement>();
        var candidateQueue = new Queue<IPickerElement>();

        // Breadth-first walk over the roots and all their descendants. Every node is converted
        // once and kept when the converted value is in the selection.
        elements.Apply(candidateQueue.Enqueue);

        // Example: roots A and B, where A has a child A1, and the selection matches A1 and B. The
        // walk visits A, B, A1, so the result is B, A1, in level order.
        while (!candidateQueue.IsEmpty())
        {
            var candidate = candidateQueue.Dequeue();
            if (selection.Contains(convertFromPickerElement(candidate)))
            {
                newSelection.Add(candidate);
            }

            candidate.Children.Apply(candidateQueue.Enqueue);
        }

        return newSelection;
    }

    /// <summary>
    /// Buttons come out in this order: Help on the left, then the extra button, Confirm and Cancel
    /// on the right. Confirm is always present.
    /// </summary>
    public static IEnumerable<DialogFooterAction> GetDialogFooterActions(
        bool isOkEnabled,
        bool isCancelable,
        bool hasHelp,
        string? confirmContent = null,
        string? extraButtonLabel = null)
    {
        if (hasHelp)
        {
            yield return new DialogFooterAction()
            {
                id = DialogFooterElementConstants.CustomActionHelp,
                actionType = DialogFooterActionType.Help,
                alignment = DialogFooterActionAlignment.Left,
                isEnabled = true
            };
        }

        if (!extraButtonLabel.IsNullOrEmpty())
        {
            yield return new DialogFooterAction()
            {
                id = DialogFooterElementConstants.CustomActionExtraButton, label = extraButtonLabel,
                actionType = DialogFooterActionType.Generic, alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };
        }

        yield return new DialogFooterAction()
        {
            id = DialogFooterElementConstants.CustomActionConfirm,
            label = confirmContent ?? (isCancelable ? UINames.ActionOK : UINames.ActionClose),
            actionType = DialogFooterActionType.Confirm, alignment = DialogFooterActionAlignment.Right,
            isEnabled = isOkEnabled
        };

        if (isCancelable)
        {
            yield return new DialogFooterAction()
            {
                id = DialogFooterElementConstants.CustomActionCancel, label = UINames.ActionCancel,
                actionType = DialogFooterActionType.Cancel, alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            };
        }
    }

    public const string FooterActionHelpId = "help";
    /// <summary>
    /// Id of opscreens action, to identify the extra action, if provided
    /// </summary>
    public const string FooterActionExtraId = "extra";
    /// <summary>
    /// Id of opscreens action, to identify the Confirm or OK action
    /// </summary>
    public const string FooterActionConfirmId = "confirm";
    /// <summary>
    /// Id of opscreens action, to identify the Cancel action
    /// </summary>
    public const string FooterActionCancelId = "cancel";
    /// <summary>
    /// The target presenter named in the picker's command telemetry when the picker opens.
    /// </summary>
    // chosen: the tree holds no value for this
    private const string OpenCommand = "Open";

    /// <summary>
    /// Reports the picker to EditorRegistry's telemetry as an opened editor. It sends the picker
    /// command, the editor type's name and the objects in edition.
    /// </summary>
    internal static void OpenEditor(string label, AbstractEditorPresenter presenter, EditorType type, AbstractObject? objectInEdition, PropertyDescriptor? propertyInEdition)
    {
        EditorRegistry.SendTelemetryEvent(label, ClientCommandConstants.Picker, type.ToString(), presenter, MergeContext.MergeSingles, objectInEdition, propertyInEdition);
    }
}
