/*
 * Opens a modal picker for choosing the data a custom widget shows, and then replaces that
 * widget's data source with the choice. The choice can be an own or referenced entity, some of its
 * attributes, an external action or its structure attributes, a published module element, or an
 * entity imported from Excel. CanMerge and IsMergeAllowed decide where the editor applies.
 * CreateEditor builds either the extended dialog (an element tree plus a widget-kind list) or the
 * plain element picker, over a tree from BuildESpacePickerElements or over a single preselected
 * entity or action. Confirming runs ReplaceDataSource inside a Command, which hands the choice to
 * the widget descriptor's ISelectDataToReplaceHandler; HealDataSource and ReplaceReferences then
 * move refresh references to the new data set or action, and telemetry is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.DataSourceReplace;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

using CommunicationException = BridaNia.Communication.Identity.Exceptions.CommunicationException;
using Constants = BridaNia.RuntimeCommon.Constants;
using CreatedByTool = BridaNia.Model.Enumerations.CreatedByTool;
using ICustomWidget = ServiceStudio.PluginAPI.Model.UI.ICustomWidget;
using IContentNode = ServiceStudio.PluginAPI.Model.UI.IContentNode;
using IObject = BridaNia.Model.IObject;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
using AbstractWebContentNode = ServiceStudio.Model.NRNodes.AbstractWebContentNode;

internal partial class SelectDataEditor : EditorPresenterBase<SelectDataEditor> {

    /// <summary>
    /// Module keys whose reference entities IsSelectableEntity hides from the picker; the set is
    /// parsed once, when the class is first used.
    /// </summary>
    private static readonly HashSet<ObjectKey> BuiltIn_ESpaces = new() {
        ObjectKey.Parse(StringResources.LookupString(249900)),
    };

    /// <summary>
    /// Structure attribute names that CreateActionPickerElement leaves out when it lists an
    /// external action's columns; the comparison ignores case.
    /// </summary>
    private static readonly ReadOnlyCollection<string> NonTableStructureAttributeNames = new(new List<string> {
            StringResources.LookupString(249927)
    });

    public override EditorType EditorKind => EditorType.StandaloneModal;

    public override bool IsDefaultEnabled => false;

    /// <summary>
    /// Offered only for writable CustomObject-typed properties of custom widgets; a null
    /// descriptor, a read-only property or any other owner type yields false.
    /// </summary>
    public override bool CanMerge(AbstractObject owner, PropertyDescriptor prop, MergeContext mergeContext) {
        if (prop == null || prop.IsReadOnly(owner)) {
            return false;
        }
        return owner switch {
            ICustomWidget => prop.PropertyType == PropertyType.CustomObject,
            _ => false
        };
    }

    /// <summary>
    /// Stricter than CanMerge: it also rejects widgets with a dropdown descriptor, so for a
    /// dropdown CanMerge can return true while this returns false.
    /// </summary>
    public override bool IsMergeAllowed(AbstractObject owner, PropertyDescriptor propertyDescriptor, MergeContext mergeContext) {
        if (propertyDescriptor == null || propertyDescriptor.IsReadOnly(owner)) {
            return false;
        }
        if (owner is not ICustomWidget customWidget) {
            return false;
        }
        if (customWidget.CustomWidgetDescriptor is IDropdownWidgetDescriptor) {
            return false;
        }
        return propertyDescriptor.PropertyType == PropertyType.CustomObject;
    }

    public override string GetMergeLabel(AbstractObject restrainToInstance, PropertyDescriptor restrainToProperty, MergeContext mergeContext) {
        return StringResources.LookupString(251709);
    }

    /// <summary>
    /// controllerObject is passed on as the preselected object, which narrows the picker to that
    /// one entity or external action.
    /// </summary>
    internal override Pair<AbstractEditorPresenter, IEditorView> CreateEditor(string identifier, AbstractPresenter owner, MergeContext mergeContext, AbstractObject instance, PropertyDescriptor property, PresenterContext newParentContext, AbstractObject controllerObject = null) => CreateSelectDataEditor(identifier, owner, mergeContext, instance, property, controllerObject);

    public override Icon GetIcon(AbstractObject refersToObject, PropertyDescriptor propDescriptor) {
        return StringResources.LookupString(251543).ToIcon();
    }

    /// <summary>
    /// This method verifies if the object is inside an instance of a specific Web Block.
    /// </summary>
    /// <param name="owner">AbstractObject that we want to verify if it is inserted in that web block.</param>
    /// <returns>True if owner is part of that web block, false if not.</returns>
    private static bool IsOwnerInsideWebBlockInstance(AbstractObject owner) {
        if (owner == null) {
            return false;
        }
        // Walks outward through nested block instances. Each pass takes the next WebBlockInstance
        // above the current one, so a match at any nesting depth returns true, and running out of
        // ancestors ends with false.
        WebBlockInstance webBlockInstance = owner.FindParent<WebBlockInstance>();
        while (webBlockInstance != null) {
            if (webBlockInstance.SourceWebBlock?.Name == StringResources.LookupString(251724)) {
                return true;
            }
            webBlockInstance = webBlockInstance.FindParent<WebBlockInstance>();
        }
        return false;
    }

    private static Pair<AbstractEditorPresenter, IEditorView> CreateSelectDataEditor(string identifier, AbstractPresenter owner, MergeContext mergeContext, AbstractObject instance, PropertyDescriptor propertyDescriptor, AbstractObject selectedObject = null) {

        IAggregatorPresenter aggregatorPresenter = owner.Aggregator;

        // instance is either the edited CustomProperty, whose Parent is the widget, or the widget
        // itself; any other type fails the cast with InvalidCastException.
        ICustomWidget widget = instance is CustomProperty customProperty ? (ICustomWidget)customProperty.Parent : (ICustomWidget)instance;
        IContentNode ownerContent = ((IWidget)widget).Owner;
        var widgetWithReplaceableData = widget as IWidgetWithReplaceableDataDescriptor;
        // Null when the widget has no replaceable data; otherwise this is the current source,
        // which is handed on so HealDataSource can repair what depended on it.
        var dataSource = widgetWithReplaceableData?.DataSource;

        // Attribute mode is on only when the feature flag is set and the widget is not a dropdown.
        // In this mode entity and action nodes get attribute children that can be checked one by
        // one; without it whole entities are picked.
        var filtersFortableSources = FeaturesProvider.Values.PGE_SelectData_EntityAttributes && (widget.CustomWidgetDescriptor is not IDropdownWidgetDescriptor);
        IEnumerable<IPickerElement> pickerElements = [];
        IEnumerable<IPickerElement> elementsToSearchInTheElementPicker = [];

        // A preselected entity narrows the picker to that one entity. Its attribute children also
        // go into the search list, which the extended dialog uses as the initial selection and
        // checked set.
        if (filtersFortableSources && selectedObject is AbstractEntity entity1) {
            var pickerElement = CreateEntityPickerElement(entity1, null, filtersFortableSources, ownerContent);

            pickerElements = pickerElements.Concat([pickerElement]);
            elementsToSearchInTheElementPicker = elementsToSearchInTheElementPicker.Concat([pickerElement]).Concat(pickerElement.Children);
        } else if (filtersFortableSources && selectedObject is AbstractReferenceAction action) {
            ReferenceStructure actionReferenceStructure = null;
            ReferencesForActionsFromExternalConsumption(instance.OwnerESpace)?.TryGetValue(selectedObject, out actionReferenceStructure);
            if (actionReferenceStructure != null) {
                var pickerElement = CreateActionPickerElement(action, actionReferenceStructure, null, true);

                pickerElements = pickerElements.Concat([pickerElement]);
                elementsToSearchInTheElementPicker = elementsToSearchInTheElementPicker.Concat([pickerElement]).Concat(pickerElement.Children);
            }
        } else {
            // Otherwise the whole grouped tree for the module is built, and the search list stays
            // empty, so nothing starts checked.
            pickerElements = BuildESpacePickerElements(instance.OwnerESpace, owner, instance.FindParent<INodeWithFlowInNameUsedInReference>(), filtersFortableSources, ownerContent);
        }

        // The extended dialog needs the feature flag and a descriptor that opts in through
        // CanUseExtendedSelectData, and the instance must not sit inside the block instance tested
        // by IsOwnerInsideWebBlockInstance; in every other case the plain picker below is used.
        if (FeaturesProvider.Values.PGE_SelectData_ExtendedDialog &&
            widget.CustomWidgetDescriptor is ISelectDataToReplaceHandler selectDataHandler &&
            selectDataHandler.CanUseExtendedSelectData &&
            !IsOwnerInsideWebBlockInstance(instance)) {
            // A help topic of 0 is passed, so getFooterActions in the dialog shows no help action.
            var extendedDialog = CreateExtendedDialog(aggregatorPresenter, identifier, pickerElements, elementsToSearchInTheElementPicker, new ElementPickerProvider.TelemetryData {
                CommandTarget = StringResources.LookupString(251716),
            }, widget, dataSource, 0, filtersFortableSources);
            // The dialog window presenter is returned as the editor, with its view cast to
            // IEditorView.
            return new Pair<AbstractEditorPresenter, IEditorView>(PresenterExtensions.AsEditorPresenter(extendedDialog), (IEditorView)extendedDialog.View);
        }

        // In attribute mode the plain picker gets a factory that builds a second picker presenter
        // over the same pickerElements; otherwise null is passed.
        Func<IPresenter, ITreeView, IElementPickerPresenter> createPicker = filtersFortableSources ? (presenter, elementsTreeView) => {
            return PresenterFactory.Current.CreateSecondElementPickerPresenter(identifier, presenter, elementsTreeView, true, StringResources.LookupString(249967), pickerElements, null, null, 0, StringResources.LookupString(249979));
        } : null;

        // On selection the callback runs ReplaceDataSource inside a named Command on the
        // aggregator's context, so the whole replacement is run as one command. Item1 of the
        // returned pair is the picker presenter.
        var editor = ElementPickerProvider.CreateElementPickerEditor(aggregatorPresenter, identifier, StringResources.LookupString(251716), true, StringResources.LookupString(251716), pickerElements, elementsToSearchInTheElementPicker, new ElementPickerProvider.TelemetryData {
            CommandTarget = StringResources.LookupString(251716),
        }, StringResources.LookupString(251728), delegate (IElementPickerPresenter elementPicker, IEnumerable<IPickerElement> selectedElements, Guid containerPanelId) {
            Command.Execute(aggregatorPresenter.GetPresenterContext(), StringResources.LookupString(249924), () => {
                ReplaceDataSource(owner, instance, selectedElements, dataSource);
            });
        }, null, null, 0, filtersFortableSources, createPicker).Item1;

        return new Pair<AbstractEditorPresenter, IEditorView>(PresenterExtensions.AsEditorPresenter(editor), (IEditorView)editor.View);

    }

    /// <summary>
    /// Builds a dialog with an element tree and a list of widget kinds. The user checks data
    /// elements and may choose another widget kind, in which case the widget is swapped before its
    /// data is replaced.
    /// </summary>
    private static IDialogPresenter CreateExtendedDialog(IAggregatorPresenter ownerPresenter, string identifier,
        IEnumerable<IPickerElement> pickerElements, IEnumerable<IPickerElement> elementsToSearch, ElementPickerProvider.TelemetryData telemetryData, ICustomWidget widget, IWidgetDataSource widgetDataSource, int helpTopic = 0, bool filtersFortableSources = false) {

        var presenter = PresenterExtensions.Concrete(ownerPresenter);

        // create components
        var (dialogWindowView, dialogView, view) = ViewImplementationProvider.Instance.CreateDialogWindowView<IExtendedSelectDataView>((ITopLevelView)presenter.View, StringResources.LookupString(251752), null);

        // create elements picker
        var (dialogWindow, presenter_extendedSelectData) = PresenterFactory.Current.CreateDialogEditorWindow<IExtendedSelectDataPresenter>(identifier, presenter, dialogWindowView, (parentPresenter) => { return PresenterFactory.Current.CreateExtendedSelectDataPresenter(identifier, parentPresenter, view); });
        // The tree picker and the widget-kind list get identifiers made by appending different
        // suffixes to identifier, which keeps all three presenters' identifiers distinct.
        var presenter_elementPicker = PresenterFactory.Current.CreateSecondElementPickerPresenter(identifier + StringResources.LookupString(251748), presenter_extendedSelectData, view.ElementsPickerTree.View, true, StringResources.LookupString(251752), pickerElements, null, null, 0, StringResources.LookupString(251760));

        // create widget list picker presenter
        var draggableKinds = GetCustomObjectsAsDraggableKind();
        // The list holds every plugin kind that opts in to the extended dialog, from
        // GetCustomObjectsAsDraggableKind.
        var presenter_draggableKindPicker = PresenterFactory.Current.CreateSelectDataWidgetKindListPresenter(identifier + StringResources.LookupString(251784), presenter_extendedSelectData, view.WidgetsList.View, draggableKinds);

        // setting things up
        IEnumerable<IPickerElement> itemsCheckedInTreeForFooterActions;
        // itemsCheckedInTreeForFooterActions is the state shared by the handlers, confirmSelection
        // and getFooterActions: the elements a confirmation will use. It starts as the preselected
        // elements, which are also shown selected and checked.
        presenter_elementPicker.Selection = itemsCheckedInTreeForFooterActions = elementsToSearch;
        presenter_elementPicker.CheckedElements = elementsToSearch;

        // defaultSelection is the kind matching the current widget, or the first listed one. It is
        // kept so that ResolveReplacementWidget recreates the widget only when the user picks a
        // different kind.
        var defaultSelection = SelectWidgetKind(presenter_draggableKindPicker, widget);
        IDraggableKind widgetKind = defaultSelection;
        // Clearing the list selection makes widgetKind null, which disables the confirm action and
        // makes confirmSelection skip the replacement but still close.
        presenter_draggableKindPicker.SelectionChanged += () => {
            widgetKind = presenter_draggableKindPicker.SelectedItems.FirstOrDefault()?.Object;
            dialogView.RefreshFooter();
        };

        // Inside a Command, the widget is resolved and its data replaced with the pickable
        // elements only when at least one held element is pickable and a widget kind is chosen.
        // The dialog is closed with true in both cases.
        void confirmSelection() {
            Command.Execute(presenter.GetPresenterContext(), StringResources.LookupString(249971), () => {
                if (itemsCheckedInTreeForFooterActions.Any(x => x.IsPickable) && widgetKind is not null) {
                    var widgetObject = ResolveReplacementWidget(widget, widgetKind, defaultSelection);
                    ReplaceDataSource(PresenterExtensions.AsPresenter(presenter), (AbstractObject)widgetObject, itemsCheckedInTreeForFooterActions.Where(x => x.IsPickable), widgetDataSource);
                }
                dialogWindow.Close(true);
            });
        }

        // In attribute mode the held set follows the checkboxes. A plain click replaces it only
        // when the clicked set contains a non-checkable pickable element, such as a whole external
        // action, or when nothing checkable is held. Example: with attributes A and B checked,
        // clicking attribute C's row keeps A and B.
        if (filtersFortableSources) {
            presenter_elementPicker.CheckedElementsChanged += () => {
                itemsCheckedInTreeForFooterActions = presenter_elementPicker.CheckedElements;
                dialogView.RefreshFooter();
            };

            presenter_elementPicker.SelectionChangedByUser += () => {
                var selectedItems = presenter_elementPicker.Selection.Cast<IPickerElement>();
                if (selectedItems.Any(x => !x.IsCheckable && x.IsPickable) || !itemsCheckedInTreeForFooterActions.Any(x => x.IsCheckable)) {
                    itemsCheckedInTreeForFooterActions = selectedItems.Where(x => !x.IsCheckable && x.IsPickable);
                }
                dialogView.RefreshFooter();
            };
        } else {
            // Without attribute mode the held set is simply the current tree selection.
            presenter_elementPicker.SelectionChangedByUser += () => {
                var selectedItems = presenter_elementPicker.Selection.Cast<IPickerElement>();
                itemsCheckedInTreeForFooterActions = selectedItems;
                dialogView.RefreshFooter();
            };
        }

        // A confirmation made from the tree itself takes the same path as the footer's confirm
        // action.
        presenter_elementPicker.SelectionConfirmed += confirmSelection;

        // The footer is rebuilt through getFooterActions each time RefreshFooter is called; every
        // state change above calls it, so the confirm action's state tracks the held elements and
        // widget kind.
        dialogView.GetFooterActions += getFooterActions;
        dialogView.FooterActionTriggered += triggerFooterActions;

        // The first refresh shows the footer for the preselected state before any user input.
        dialogView.RefreshFooter();
        DataSourceBannerTelemetry(telemetryData, (AbstractEditorPresenter)presenter_extendedSelectData, EditorType.StandaloneModal, telemetryData.ObjectInEdition, telemetryData.PropertyInEdition);
        return dialogWindow;

        // Confirm is enabled on the same condition under which confirmSelection replaces data, and
        // help is offered only for a nonzero helpTopic.
        DialogFooterAction[] getFooterActions() {
            return ElementPickerProvider.GetDialogFooterActions(
                itemsCheckedInTreeForFooterActions.Any(x => x.IsPickable) && widgetKind is not null,
                true, helpTopic != 0, null, null).ToArray();
        }

        // Maps footer ids to confirm, cancel (closes the window with false) and help; any other id
        // is ignored.
        void triggerFooterActions(string footerActionId) {
            if (footerActionId == StringResources.LookupString(249990)) {
                confirmSelection();
            } else if (footerActionId == StringResources.LookupString(250014)) {
                dialogWindow.Close(false);
            } else if (footerActionId == StringResources.LookupString(250007)) {
                PresenterExtensions.ShowHelpTopic(presenter, helpTopic);
            }
        }
    }

    /// <summary>
    /// Prefers the list item whose kind equals the widget's own descriptor kind, falling back to
    /// the first item. It selects that item when one exists and returns null for an empty list.
    /// </summary>
    protected static IDraggableKind SelectWidgetKind(ISelectDataWidgetKindListPresenter widgetListPresenter, ICustomWidget widget) {
        var widgetKinds = widgetListPresenter.Items.Select(listItem => listItem.Object);
        var selectedWidgetKind = widgetKinds
                                .FirstOrDefault(widgetKind => widgetKind.AsAbstractObjectKind == ((CustomObjectDescriptor)widget.CustomWidgetDescriptor).ToObjectKind())
                                ?? widgetKinds.FirstOrDefault();

        if (selectedWidgetKind is not null) {
            widgetListPresenter.SetSelection(selectedWidgetKind.ToEnumerable());
        }

        return selectedWidgetKind;
    }

    /// <summary>
    /// With the same kind the original widget comes back unchanged. With a different kind a new
    /// widget is created under the original's parent and the original is deleted, so callers must
    /// use the returned widget from then on.
    /// </summary>
    protected static ICustomWidget ResolveReplacementWidget(ICustomWidget originalWidget, IDraggableKind selectedWidgetKind, IDraggableKind originalWidgetKind) {
        var parent = (AbstractObject)originalWidget.Parent;
        var widget = originalWidget;

        if (selectedWidgetKind != originalWidgetKind) {
            widget = (ICustomWidget)selectedWidgetKind.CreateInstanceInParent(parent);
        }

        if (widget != originalWidget) {
            originalWidget.Delete();
        }
        return widget;
    }

    /// <summary>
    /// Sends a general command event with the caller's CommandTarget. It sends a second event
    /// through EditorRegistry only when the telemetry data carries a Label.
    /// </summary>
    private static void DataSourceBannerTelemetry(ElementPickerProvider.TelemetryData telemetryData, AbstractEditorPresenter presenter, EditorType editorType, AbstractObject objectInEdition, PropertyDescriptor propertyInEdition) {

        string eventName = StringResources.LookupString(251800);
        const string feature = "";
        var target = telemetryData.CommandTarget;
        var action = StringResources.LookupString(251796);
        var label = "";
        TimeSpan? duration = null;
        string[] tags = null;
        ITelemetryParameters parameters = null;

        SSTelemetry.Command.General(eventName, feature, target, action, label, duration, tags, parameters);

        if (!telemetryData.Label.IsNullOrEmpty()) {
            EditorRegistry.SendTelemetryEvent(telemetryData.Label, StringResources.LookupString(251824), editorType.ToString(), presenter, default, objectInEdition, propertyInEdition);
        }
    }

    /// <summary>
    /// Each plugin implementation that is an ISelectDataToReplaceHandler with
    /// CanUseExtendedSelectData becomes a draggable kind. The kind's factory creates an instance of
    /// that plugin's object kind under a given parent. ToList builds the list once, so it is not
    /// enumerated again.
    /// </summary>
    private static IEnumerable<IDraggableKind> GetCustomObjectsAsDraggableKind() {
        return ServiceStudio.PluginAPI.PluginProvider.Implementations.Where(x => {
            var descriptor = x as ISelectDataToReplaceHandler;
            return descriptor is not null && descriptor.CanUseExtendedSelectData;
        }).Select(descriptor => {
            var kind = descriptor.ToObjectKind();
            return new CustomObjectDraggableKind(kind, parent => ((ICustomObjectKind)kind).CreateInstanceInParent(parent, null, descriptor), descriptor);
        }).ToList();
    }

    /// <summary>
    /// Packs the entities as a drop onto the widget within its content node, with the default
    /// relative position and the aggregator as context.
    /// </summary>
    private static UIDropParameters<IStructureType> BuildDropParameters(IContentNode ownerContent, ICustomWidget widget, IEnumerable<AbstractEntity> entities, AbstractPresenter ownerPresenter) {
        return new UIDropParameters<IStructureType>(ownerContent, widget, (IEnumerable<IStructureType>)entities, widget.Placeholders.FirstIfSingleOrDefault(), default(DropRelativePosition), (IContext)ownerPresenter.Aggregator, null);
    }

    /// <summary>
    /// Applies a picker selection to a widget's data. The first element's value decides the path:
    /// entities, an action with a newly created screen data element, or attribute keys. The
    /// matching SelectDataReplace overload of the descriptor then does the work. It returns null
    /// with no further changes when the descriptor is not a handler or the handler returns null.
    /// selection must not be empty, since First() throws on an empty sequence.
    /// </summary>
    protected static DropFeedback ReplaceDataSource(AbstractPresenter ownerPresenter, AbstractObject attributeParent, IEnumerable<IPickerElement> selection, IWidgetDataSource widgetDataSource = null) {
        ICustomWidget widget;
        if (attributeParent is CustomProperty customProperty) {
            widget = (ICustomWidget)customProperty.Parent;
        } else {
            widget = (ICustomWidget)attributeParent;
        }
        var curentWidgetDescriptor = widget.CustomWidgetDescriptor as ISelectDataToReplaceHandler;
        if (curentWidgetDescriptor == null) {
            return null;
        }
        string relatedObjectName = string.Empty;
        var listGeneratedName = string.Empty;
        var ownerContent = ((IWidget)widget).Owner;

        var parents = new List<AbstractEntity>();
        UIDropParameters<IScreenDataElement> screenElements = null;
        UIDropParameters<IStructureType> structureTypes = null;
        var attributeKeys = new List<IKey>();
        var outputKeys = new List<IKey>();
        // Only the first element picks the case; the others count only as keys in the attribute
        // and structure-attribute cases.
        var firstSelection = selection.First();
        var eSpace = ((AbstractObject)widget).OwnerESpace;

        switch (firstSelection.Value) {
            // A published module element: the module is added as a dependency, and the reference
            // entity found afterwards is used as the source.
            case PropertyDescriptor.PredefinedValue { Object: PublicElement publicElement }:
                parents.Add(BuildReferenceEntityForRecommendedFlowStructure(eSpace, ownerPresenter, publicElement));
                break;
            case AbstractEntity entity:
                parents.Add(entity);
                break;
            // A whole external action: outputKeys becomes null so the handler gets no column list.
            // The list name is that of the action's first list-typed output parameter.
            case ReferenceAction referenceAction:
                relatedObjectName = referenceAction.Name;
                listGeneratedName = referenceAction.DirectChildren.OfType<ReferenceGenericOutputParameter>().FirstOrDefault(x => x.VariableType is ListType)?.Name;
                outputKeys = null;
                screenElements = CreateDataSourceForAction(eSpace, attributeParent, referenceAction, widget);
                break;
            // A structure attribute under an action: the picker parent holds the action, and every
            // selected attribute's key becomes an output key. The list name is found by going from
            // the structure to a record list type, then to the output parameter of that type.
            case ReferenceStructureAttribute structureAttribute:
                var parentAction = (ReferenceAction)firstSelection.Parent.Value;
                relatedObjectName = parentAction.Name;
                var listType = (ListType)structureAttribute.GetParent().Referers.FirstOrDefault(referer => referer is IRecordListType);
                listGeneratedName = listType?.Referers.FirstOrDefault(referer => referer is ReferenceGenericOutputParameter)?.Name;
                outputKeys = selection.Select<IPickerElement, IKey>(x => ((IObject)x.Value).ObjectKey).ToList();
                screenElements = CreateDataSourceForAction(eSpace, attributeParent, parentAction, widget);
                break;
            // An element with no value counts as the Excel import entry only when its DisplayName
            // matches that resource string. Only the first imported entity is used, and nothing is
            // added when the import yields none.
            case null when firstSelection.DisplayName == StringResources.LookupString(251857):
                var importedEntity = LoadEntitiesFromExcel(eSpace).FirstOrDefault();
                if (importedEntity != null) {
                    parents.Add(importedEntity);
                }
                break;
            // An entity attribute: all selected keys become attribute keys. Attributes whose
            // parent is not an entity leave every collection empty, so no replacement follows.
            case AbstractAttribute attribute:
                if (attribute.GetParent() is AbstractEntity parentEntity) {
                    attributeKeys = selection.Select<IPickerElement, IKey>(x => ((IObject)x.Value).ObjectKey).ToList();
                    structureTypes = BuildDropParameters(ownerContent, widget, parents, ownerPresenter);
                    parents.Add(parentEntity);
                }
                break;
            // Any other value type throws NotImplementedException with the element's display name.
            default:
                throw new NotImplementedException(StringResources.LookupString(251893) + firstSelection.DisplayName + StringResources.LookupString(251392));
        }

        DropFeedback result = null;

        var aggregator = ownerPresenter.Aggregator;
        // Captured before the replacement so HealDataSource can later move references away from
        // the old data set or action.
        var previousObject = GetWidgetCurrentObject(widget);

        // With no screen elements and no structure parameters, the entity path runs if any
        // entities were gathered. Screen elements with no attribute keys take the action path, and
        // the rest take the attribute path. Example: an action was chosen but
        // CreateDataSourceForAction returned null, no entities were gathered, and so result stays
        // null.
        if (screenElements == null && structureTypes == null) {
            if (!parents.IsNullOrEmpty()) {
                result = ((ISelectDataToReplaceHandler<IStructureType>)curentWidgetDescriptor).SelectDataReplace(BuildDropParameters(ownerContent, widget, parents, ownerPresenter), null);
            }
        }
        else if (attributeKeys.IsEmpty()) {
            result = ((ISelectDataToReplaceHandler<IScreenDataElement>)curentWidgetDescriptor).SelectDataReplace(screenElements, outputKeys);
        }
        else {
            result = ((ISelectDataToReplaceHandler<IStructureType>)curentWidgetDescriptor).SelectDataReplace(structureTypes, attributeKeys);
            // In the attribute path the related name is read after the replacement, so it names
            // the widget's new data set or action.
            relatedObjectName = GetWidgetCurrentObject(widget)?.Name;
        }

        // A null result skips healing, the animation and the telemetry.
        if (result == null) {
            return null;
        }

        HealDataSource(widget, previousObject, relatedObjectName, widgetDataSource, structureTypes, screenElements, listGeneratedName);
        aggregator.StartStarsAnimation(ownerContent.AsAbstractObject());
        // The data integration journey is found by comparing each stored journey's module key with
        // this module's key as a string. Its tutorial id is sent as null when there is no match.
        var currentJourney = Settings.Instance.Journeys.Values.FirstOrDefault(x => x is DataIntegrationJourney dataIntegrationJourney && dataIntegrationJourney.ESpaceKey == eSpace.Key.ToString()) as DataIntegrationJourney;
        string telemetryEvent = StringResources.LookupString(251415);
        var parametersJourney = new TelemetryParameters {
            { StringResources.LookupString(251466), StringResources.LookupString(251415) },
            { StringResources.LookupString(251456), attributeParent.Key.ToString() },
            { StringResources.LookupString(251472), attributeParent.TagName },
            { StringResources.LookupString(251495), PresenterExtensions.FullPath(attributeParent, false, true) },
            { StringResources.LookupString(251518), firstSelection.DisplayName },
            { StringResources.LookupString(251511), firstSelection.Parent.DisplayName },
            { StringResources.LookupString(251528), firstSelection.Parent.DisplayName },
            { StringResources.LookupString(251521), currentJourney?.TutorialJourneyId }
        };
        SSTelemetry.SystemEvent.Generic(telemetryEvent, null, null, null, parametersJourney, false);
        return result;
    }

    /// <summary>
    /// Healing runs only when the widget had a source before and supports replaceable data. A
    /// WebScreenDataSet as the current object gets structure-type healing with the structure path's
    /// content node. Anything else gets data-action healing with the action path's content node and
    /// list name. ReplaceReferences then runs unless the early return was taken.
    /// </summary>
    private static void HealDataSource(ICustomWidget widget, AbstractObject previousObject, string relatedObjectName, IWidgetDataSource widgetDataSource, UIDropParameters<IStructureType> structureTypes = null, UIDropParameters<IScreenDataElement> screenElements = null, string listGeneratedName = "") {
        var currentObject = GetWidgetCurrentObject(widget);
        if (widgetDataSource != null) {
            if (widget is not IWidgetWithReplaceableDataDescriptor widgetWithReplaceableData) {
                return;
            }
            if (currentObject is WebScreenDataSet) {
                DataSourceOperationsProvider.SafeHealingStructureType(widgetWithReplaceableData, structureTypes?.ContentNode, widgetDataSource, relatedObjectName);
            } else {
                DataSourceOperationsProvider.SafeHealingDataActions(widgetWithReplaceableData, screenElements?.ContentNode, widgetDataSource, relatedObjectName, listGeneratedName);
            }
        }

        ReplaceReferences(previousObject, currentObject);
    }

    /// <summary>
    /// Finds what feeds the widget: first a data set of the enclosing screen or block whose key
    /// matches the widget's data source, then a data action with an output that the expression of
    /// the widget's CustomObject property refers to. It returns null when neither is found.
    /// </summary>
    private static AbstractObject GetWidgetCurrentObject(ICustomWidget customWidget) {
        AbstractObject currentModelObject = (AbstractObject)customWidget;
        AbstractWebInteractiveContentNode webContentNode = currentModelObject.FindParent<AbstractWebInteractiveContentNode>();
        CustomProperty customProperty = currentModelObject.DirectChildren.FirstOrDefault(element => element is CustomProperty { PropertyType: PropertyType.CustomObject }) as CustomProperty;

        WebScreenDataSet referencedWebScreenDataSet = GetReferencedWebScreenDataSet(customWidget, customProperty, webContentNode);
        if (referencedWebScreenDataSet != null) {
            return referencedWebScreenDataSet.AsAbstractObject();
        }
        DataScreenActionFlow referencedWebScreenAction = GetReferencedWebScreenAction(customProperty, webContentNode);
        if (referencedWebScreenAction != null) {
            return referencedWebScreenAction.AsAbstractObject();
        }
        return null;
    }

    /// <summary>
    /// Requires an enclosing content node, a CustomObject property and a data source with a screen
    /// data element. Keys are compared through their string forms.
    /// </summary>
    private static WebScreenDataSet GetReferencedWebScreenDataSet(ICustomWidget customWidget, CustomProperty customProperty, AbstractWebInteractiveContentNode webContentNode) {
        if (webContentNode != null && customProperty != null && customWidget is IWidgetWithReplaceableDataDescriptor widgetWithReplaceableDataDescriptor && widgetWithReplaceableDataDescriptor.DataSource != null) {
            var referencingVariable = widgetWithReplaceableDataDescriptor.DataSource.AsScreenDataElement;
            if (referencingVariable is null) {
                return null;
            }
            return webContentNode.DataSets.FirstOrDefault(x => x.Key.ToString() == referencingVariable.ObjectKey.ToString());
        }
        return null;
    }

    /// <summary>
    /// Only the property's first ParsedExpression child, and the first GenericOutputParameter it
    /// refers to, are considered. The matching action is the first one owning an output with the
    /// same key string.
    /// </summary>
    private static DataScreenActionFlow GetReferencedWebScreenAction(CustomProperty customProperty, AbstractWebInteractiveContentNode webContentNode) {
        if (webContentNode != null && customProperty != null) {
            AbstractObject propertyExpression = customProperty.DirectChildren.FirstOrDefault(x => x is ParsedExpression);
            GenericOutputParameter output = propertyExpression != null ? propertyExpression.ReferedObjects.OfType<GenericOutputParameter>().FirstOrDefault() : null;
            if (output != null) {
                return ((IEnumerable<DataScreenActionFlow>)webContentNode.DataActions).FirstOrDefault(action => action.OutputParameters.Any(x => x.Key.ToString() == output.Key.ToString()));
            }
        }
        return null;
    }

    /// <summary>
    /// Runs inside Safe.Action with ExecuteWithSilentErrorHandling under the SelectData exception
    /// type. It does nothing when either object is null. Only RefreshQuery referers are retargeted,
    /// and ToList takes them as a list before any reference changes. The old object is deleted only
    /// if nothing refers to it afterwards.
    /// </summary>
    private static void ReplaceReferences(AbstractObject previousObject, AbstractObject currentObject) {
        Safe.Action(() => {
            if (previousObject == null || currentObject == null) {
                return;
            }
            previousObject.Referers.Where(referer => referer is RefreshQuery).ToList().Apply(referer => referer.ReplaceReferences(previousObject, currentObject));
            if (!previousObject.Referers.Any()) {
                previousObject.Delete();
            }
        }).ExecuteWithSilentErrorHandling(StringResources.LookupString(251596), ExceptionType.SelectData, null, null);
    }

    /// <summary>
    /// The picker's groups in PickerGroup order: recommended and module entities with the other
    /// modules' entities, the external systems, and the published modules' elements.
    /// </summary>
    private static IEnumerable<IPickerElement> BuildESpacePickerElements(ESpace ownerESpace, AbstractPresenter ownerPresenter, INodeWithFlowInNameUsedInReference nodeWithFlowInName, bool showRecommendedItems, IContentNode contentNode) {
        // Keyed by PickerGroup in a SortedDictionary, so the groups come out in the enum's value
        // order whatever the order of the Add calls. Each group is added once, since a second Add
        // of a key would throw. ToList runs the lazy other-modules enumeration a single time.
        var pickerElementValues = new SortedDictionary<PickerGroup, IEnumerable<IPickerElement>>();
        AddEntityPickerElements(pickerElementValues, ownerESpace, nodeWithFlowInName, showRecommendedItems, contentNode);
        AddExternalSystemsPickerElements(pickerElementValues, ownerESpace, showRecommendedItems);
        AddPublishedModulesPickerElements(pickerElementValues, ownerPresenter, showRecommendedItems);
        return pickerElementValues.Values.SelectMany(elements => elements).ToList();
    }

    /// <summary>
    /// Published elements offered as data sources: the entities and aggregates of other modules.
    /// </summary>
    private static bool IsPublicElementAllowed(PublicElement element) {
        return element.Type.IsOneOf(ReferenceElementKind.ReferenceEntity, ReferenceElementKind.ReferenceStaticEntity, ReferenceElementKind.Aggregate);
    }

    private static void AddEntityPickerElements(SortedDictionary<PickerGroup, IEnumerable<IPickerElement>> pickerElementValues, ESpace ownerESpace, INodeWithFlowInNameUsedInReference nodeWithFlowInName, bool showRecommendedItems, IContentNode contentNode) {
        // Collects every entity in the module tree, including those under references, keeps the
        // selectable ones and orders them by DisplayName. The module's own entities are sorted
        // again by Name further down.
        var allEntities = ownerESpace.GetAllChildrenOfType<AbstractEntity>().Where(IsSelectableEntity).OrderBy(entity => entity.DisplayName);

        var eSpacesEntities = new List<AbstractEntity>();
        var recommendedEntities = new List<AbstractEntity>();
        var groupedElementsPerEspace = new SortedDictionary<string, IList<AbstractEntity>>();
        foreach (AbstractEntity entity in allEntities) {
            // Entities directly under the module are its own. The rest are grouped by their
            // parent's name, and the SortedDictionary orders those groups alphabetically.
            if (entity.GetParent() == ownerESpace) {
                eSpacesEntities.Add(entity);
            } else {
                var eSpaceName = entity.GetParent().Name;
                if (!groupedElementsPerEspace.TryGetValue(eSpaceName, out _)) {
                    groupedElementsPerEspace.Add(eSpaceName, new List<AbstractEntity>());
                }
                groupedElementsPerEspace[eSpaceName].Add(entity);
            }
            // An entity is recommended when something that refers to it lies in the same
            // flow-named node as the edited widget. A recommended entity also stays in its own or
            // other-module group.
            if (nodeWithFlowInName != null && entity.Referers.Any(x => x.FindParent<INodeWithFlowInNameUsedInReference>() == nodeWithFlowInName)) {
                recommendedEntities.Add(entity);
            }
        }
        eSpacesEntities = eSpacesEntities.OrderBy(entity => entity.Name).ToList();
        var eSpaceKeyPickerElement = CreateEntitiesPickerElement(StringResources.LookupString(251607), eSpacesEntities, showRecommendedItems, contentNode);
        var recommendedKeyPickerElement = CreateEntitiesPickerElement(StringResources.LookupString(251630), recommendedEntities, showRecommendedItems, contentNode);
        new PickerElement(StringResources.LookupString(251642), null, eSpaceKeyPickerElement, true, false, false, StringResources.LookupString(250142).ToIcon(), null, false);
        pickerElementValues.Add(PickerGroup.Recommended, new List<IPickerElement> { recommendedKeyPickerElement });
        pickerElementValues.Add(PickerGroup.ModuleEntities, new List<IPickerElement> { eSpaceKeyPickerElement });
        // Other-module groups are produced lazily by the local iterator and materialised by the
        // caller's ToList.
        pickerElementValues.Add(PickerGroup.OtherModules, EnumerateESpaceGroupedElements());

        IEnumerable<IPickerElement> EnumerateESpaceGroupedElements() {
            foreach (var groupedElements in groupedElementsPerEspace) {
                yield return CreateEntitiesPickerElement(groupedElements.Key, groupedElements.Value, showRecommendedItems, contentNode);
            }
        }
    }

    /// <summary>
    /// Hidden and meta entities are excluded and non-reference entities are included. A reference
    /// entity is excluded when its module is in the built-in set, read-only, protected (except the
    /// service center module) or the sample data module.
    /// </summary>
    private static bool IsSelectableEntity(AbstractEntity entity) {
        if (!entity.IsUserVisible || entity.IsMetaObject) {
            return false;
        }
        if (entity is not ReferenceEntity) {
            return true;
        }
        ObjectKey referenceKey = entity.FindParent<Reference>().ReferenceKey;
        if (BuiltIn_ESpaces.Contains(referenceKey) || Constants.IsReadonlyESpace(referenceKey)) {
            return false;
        }
        if (Constants.IsProtectedESpace(referenceKey) && !referenceKey.Equals(Constants.ServiceCenterESpaceKey)) {
            return false;
        }
        return !referenceKey.Equals(Constants.SampleData_DB);
    }

    /// <summary>
    /// Shows a file dialog; when no existing file comes back, it returns an empty sequence without
    /// telemetry. An error message is shown, with help on request, and telemetry with the crash
    /// type and message is then sent in all remaining cases. New entities are returned only on
    /// success.
    /// </summary>
    private static IEnumerable<Entity> ImportEntitiesFromExcel(IBaseAggregatorPresenter ownerPresenter, ESpace targetESpace) {
        var fileToImport = Runtime.Instance.ShowOpenFileDialog((IBaseTopLevelPresenter)ownerPresenter, StringResources.LookupString(250160), Runtime.LastUsedFolder.ImportExcel, null, Runtime.FileDialogFilter.ExcelFiles);
        if (!File.Exists(fileToImport)) {
            return Enumerable.Empty<Entity>();
        }
        var success = BootstrapFromExcelCommands.TryCreateDataModelFromExcel(targetESpace, null, fileToImport, ownerPresenter, false, out _, out var newEntities, out var errorMessage, out var crashType);
        if (!errorMessage.IsEmpty()) {
            var messageDefinition = MessageDefinition.GetMessage((MessageId)CommandMessageId.Excel_Error, StringResources.LookupString(250160), errorMessage);
            var result = Runtime.Instance.ShowMessage((IBaseTopLevelPresenter)ownerPresenter, messageDefinition);
            if (result == ShowMessageResult.Help) {
                Runtime.Instance.ShowHelpTopic((IBaseTopLevelPresenter)ownerPresenter, messageDefinition.HelpRef, StringResources.LookupString(250179));
            }
        }
        string telemetryEvent = StringResources.LookupString(250224);
        TelemetryParameters telemetryParameters = new();
        telemetryParameters.Add(StringResources.LookupString(250260), StringResources.LookupString(250224));
        telemetryParameters.Add(StringResources.LookupString(250274), crashType);
        telemetryParameters.Add(StringResources.LookupString(250291), errorMessage);
        SSTelemetry.SystemEvent.Generic(telemetryEvent, null, null, null, telemetryParameters, false);
        return !success ? Enumerable.Empty<Entity>() : newEntities;
    }

    /// <summary>
    /// Runs the import as a Command on the module's aggregator and returns what the command body
    /// assigned, or the initial empty sequence.
    /// </summary>
    private static IEnumerable<AbstractEntity> LoadEntitiesFromExcel(ESpace eSpace) {
        var aggregator = Runtime.Instance.GetAggregator(eSpace);
        IEnumerable<AbstractEntity> entities = Enumerable.Empty<AbstractEntity>();
        Command.Execute(aggregator.GetPresenterContext(), StringResources.LookupString(250318), () => {
            entities = ImportEntitiesFromExcel(aggregator, eSpace);
        });
        return entities;
    }

    /// <summary>
    /// Builds a valueless group node; each entity is attached to it through the parent argument of
    /// CreateEntityPickerElement.
    /// </summary>
    private static IPickerElement CreateEntitiesPickerElement(string displayName, IEnumerable<AbstractEntity> entities, bool showRecommendedItems, IContentNode contentNode) {
        var pickerElement = new PickerElement(displayName, (IPickerElement)null);

        foreach (AbstractEntity entity in entities) {
            CreateEntityPickerElement(entity, pickerElement, showRecommendedItems, contentNode);
        }

        return pickerElement;
    }

    /// <summary>
    /// The display name is the custom view parent's name, a separator and the scoped name when that
    /// parent exists, and the scoped name alone otherwise. The entity node's flags come from
    /// showRecommendedItems, which also decides whether child nodes are added for attributes that
    /// are not identifiers and suit the content node.
    /// </summary>
    internal static PickerElement CreateEntityPickerElement(AbstractObject plugableElement, IPickerElement parent, bool showRecommendedItems, IContentNode contentNode = null) {
        var groupedDisplayName = plugableElement.CustomViewParent != null ? plugableElement.CustomViewParent.DisplayName + StringResources.LookupString(250351) + plugableElement.NameForScope : plugableElement.NameForScope;
        var pickerElement = new PickerElement(groupedDisplayName, plugableElement, parent, !showRecommendedItems, false, false, plugableElement.Icon, null, showRecommendedItems);
        if (showRecommendedItems) {
            foreach (var attribute in plugableElement.GetAllChildrenOfType<AbstractEntityAttribute>().Where(x => !x.IsIdentifierAttribute && x.IsAppropriateToBeDisplayed(contentNode))) {
                new PickerElement(attribute.DisplayName, attribute, pickerElement, true, false, false, attribute.Icon, null, showRecommendedItems);
            }
        }
        return pickerElement;
    }

    /// <summary>
    /// The external systems group appears only under its feature flag.
    /// </summary>
    private static void AddExternalSystemsPickerElements(SortedDictionary<PickerGroup, IEnumerable<IPickerElement>> pickerElementValues, ESpace ownerESpace, bool showRecommendedItems) {
        if (FeaturesProvider.Values.PGE_SelectData_ExternalSystems) {
            pickerElementValues.Add(PickerGroup.ExternalSystems, new List<IPickerElement> { CreatePickerElementForExternalInterfaceConsumption(ownerESpace, showRecommendedItems) });
        }
    }

    /// <summary>
    /// Links each action in interface-consumption references to the structure its list output uses.
    /// For every list-typed output parameter it takes the first structure whose referer keys
    /// contain the list type's absolute key. Outputs with no such structure are skipped, and a
    /// later output of the same action overwrites an earlier one. It returns null rather than an
    /// empty map when the module has no such references.
    /// </summary>
    private static Dictionary<AbstractObject, ReferenceStructure> ReferencesForActionsFromExternalConsumption(ESpace ownerESpace) {
        var actionReferences = ownerESpace.References.Where(x => x.CreatedByTool == BridaNia.Model.Implementation.Enumerations.CreatedByTool.InterfaceConsumption);
        if (!actionReferences.Any()) {
            return null;
        }
        var referenceGenericParameters = actionReferences.SelectMany(x => x.GetAllChildrenOfType<ReferenceGenericOutputParameter>()).Where(x => x.VariableType as ListType != null);
        var referenceStructure = actionReferences.SelectMany(x => x.GetAllChildrenOfType<ReferenceStructure>());
        var actionsByReferenceStructure = new Dictionary<AbstractObject, ReferenceStructure>();
        foreach (var actionReference in referenceGenericParameters) {
            var actionReferenceStructure = referenceStructure.FirstOrDefault(x => x.GetRefererCompoundKeys().Contains(actionReference.VariableType.GetAbsoluteKey()));
            if (actionReferenceStructure is null) { continue; }
            actionsByReferenceStructure[(AbstractObject)actionReference.Parent] = actionReferenceStructure;
        }
        return actionsByReferenceStructure;
    }

    /// <summary>
    /// Attributes whose type has children, or whose name is in NonTableStructureAttributeNames, are
    /// skipped, so only flat columns are offered under the action.
    /// </summary>
    internal static IPickerElement CreateActionPickerElement(AbstractReferenceAction action, ReferenceStructure actionStructureReference, PickerElement actionElement = null, bool showRecommendedItemsForActionLinks = true) {
        var requestPickerElement = new PickerElement(action.DisplayName, action, actionElement, !showRecommendedItemsForActionLinks, false, false, action.Icon, null, showRecommendedItemsForActionLinks);
        if (showRecommendedItemsForActionLinks) {
            foreach (var attribute in actionStructureReference.StructureAttributes) {
                if (attribute.Type.DirectChildren.Any() || NonTableStructureAttributeNames.Any(x => string.Equals(x, attribute.DisplayName, StringComparison.InvariantCultureIgnoreCase))) { continue; }
                new PickerElement(attribute.DisplayName, attribute, requestPickerElement, true, false, false, attribute.Icon, null, showRecommendedItemsForActionLinks);
            }
        }
        return requestPickerElement;
    }

    /// <summary>
    /// Returns null when no action maps to a structure. Otherwise one child per custom view parent
    /// name, sorted by that name, holds that group's actions, with the first action's icon used for
    /// the group.
    /// </summary>
    private static IPickerElement CreatePickerElementForExternalInterfaceConsumption(ESpace ownerESpace, bool showRecommendedItemsForActionLinks) {
        var actionStructureReferences = ReferencesForActionsFromExternalConsumption(ownerESpace);
        if (actionStructureReferences.IsNullOrEmpty()) { return null; }
        var requestPickerElement = new PickerElement(StringResources.LookupString(250349), (IPickerElement)null);
        foreach (var actionGroup in actionStructureReferences.GroupBy(x => x.Key.CustomViewParent?.DisplayName).OrderBy(x => x.Key)) {
            var externalInterfaceBlock = new PickerElement(actionGroup.Key, null, requestPickerElement, false, false, false, actionGroup.First().Key.Icon, null, false);
            foreach (var actionInformation in actionGroup) {
                if (actionInformation.Key is AbstractReferenceAction referenceAction && actionInformation.Value is not null) {
                    CreateActionPickerElement(referenceAction, actionInformation.Value, externalInterfaceBlock, showRecommendedItemsForActionLinks);
                }
            }
        }
        return requestPickerElement;
    }

    /// <summary>
    /// Creates or updates the widget's screen data element for the action, inside a Command wrapped
    /// in Runtime.SafeExecute. It returns null when TryCreateOrUpdateDataSource reports failure.
    /// The model changes here, before the handler's SelectDataReplace runs.
    /// </summary>
    private static UIDropParameters<IScreenDataElement> CreateDataSourceForAction(ESpace eSpace, AbstractObject attributeParent, ReferenceAction referenceAction, ICustomWidget widget) {
        UIDropParameters<IScreenDataElement> dropParameters = null;
        var aggregator = Runtime.Instance.GetAggregator(eSpace);
        var widgetWithReplaceableData = widget as IWidgetWithReplaceableDataDescriptor;
        Runtime.SafeExecute(ExceptionType.SelectData, () => {
            Command.Execute(aggregator.GetPresenterContext(), StringResources.LookupString(250026), () => {
                var contentNode = attributeParent.FindParent<AbstractWebContentNode>();
                var dataSource = widgetWithReplaceableData?.DataSource;
                if (UIProviders.DataSourceOperations.TryCreateOrUpdateDataSource(widgetWithReplaceableData, (IContentNode)contentNode, dataSource, (ICustomizableDataSource)referenceAction, false, out IScreenDataElement screenDataElement)) {
                    dropParameters = new UIDropParameters<IScreenDataElement>((IContentNode)contentNode, widget, screenDataElement.ToEnumerable(), widget.Placeholders.FirstOrDefault(), default(DropRelativePosition), (IContext)aggregator, null);
                }
            });
        }, aggregator.GetPresenterContext());
        return dropParameters;
    }

    /// <summary>
    /// The published modules group is always added. Fetching needs a successful login and runs as a
    /// very slow operation. On CommunicationException a server message is shown and the group stays
    /// empty. Elements are limited by IsPublicElementAllowed and sorted by their string
    /// representation.
    /// </summary>
    private static void AddPublishedModulesPickerElements(SortedDictionary<PickerGroup, IEnumerable<IPickerElement>> pickerElementValues, AbstractPresenter ownerPresenter, bool showRecommendedItems) {
        var aggregator = ownerPresenter.Aggregator;
        List<PublicElement> moduleServicesTask = new List<PublicElement>();
        List<PropertyDescriptor.PredefinedValue> moduleServiceElements = new List<PropertyDescriptor.PredefinedValue>();

        if (ServerOperations.Login(ownerPresenter.TopLevelPresenter, null)) {
            try {
                moduleServicesTask = Runtime.Instance.DoVerySlowOperation(ownerPresenter.TopLevelPresenter, StringResources.LookupString(250364), () => {
                    return SearchInOtherModulesDialog.FetchPublicElements(ownerPresenter.Aggregator, "", "").Where(IsPublicElementAllowed).ToList();
                }, VerySlowOperationId.FetchPublicElements);
            } catch (CommunicationException exception) {
                Runtime.Instance.ShowPlatformServerMessage(aggregator, exception.ToMessageDefinition(aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo), aggregator.ActiveESpace, null, null);
            }
        }

        foreach (var moduleService in moduleServicesTask) {
            moduleServiceElements.Add(ElementPickerProvider.CreatePublicElementBackingProperty(moduleService));
        }

        pickerElementValues.Add(PickerGroup.PublishedModules, new List<IPickerElement>() { ElementPickerProvider.CreatePickerElement(StringResources.LookupString(249870), moduleServiceElements.OrderBy(service => service.StringRepresentation), null, null, showRecommendedItems) });
    }

    /// <summary>
    /// Adds a dependency on the published element's module. It then finds the resulting reference
    /// entity by original key and reference key, and returns null when none matches.
    /// </summary>
    private static ReferenceEntity BuildReferenceEntityForRecommendedFlowStructure(ESpace ownerESpace, AbstractPresenter ownerPresenter, PublicElement module) {
        var description = new List<DependencyElement> {
            new() {
                Version = module.Key.ToString(),
                Name = module.ApplicationKey.ToString()
            }
        };
        SearchInOtherModulesDialog.AddDependencies(ownerPresenter.Aggregator, ownerPresenter.OwnerESpace, description);
        return ownerESpace.GetAllChildrenOfType<ReferenceEntity>().FirstOrDefault(entity => entity.OriginalKey == module.Key && entity.FindParent<Reference>().ReferenceKey == module.ApplicationKey);
    }

    /// <summary>
    /// Each value sets its group's position in the picker, because BuildESpacePickerElements stores
    /// groups in a SortedDictionary keyed by this enum.
    /// </summary>
    private enum PickerGroup {
        Recommended = 0,
        ExternalSystems = 1,
        ModuleEntities = 2,
        PublishedModules = 3,
        OtherModules = 4,
    }
}
