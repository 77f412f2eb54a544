/*
 * Builds a modal "go to" picker dialog that lets the user choose a model element for one property
 * of an object, and supplies the filter pair that decides which tree nodes the picker shows.
 * CreateGeneralPickerEditor creates the view and presenter, seeds the tree with the property's
 * predefined-values root and the current value, and wires footer, banner and confirm events to
 * local functions that share the captured selection, dialog and descriptor. Confirming writes the
 * chosen object through PropertiesCommands.ChangeProperty and closes the dialog; the extra footer
 * button creates a new object and assigns it instead. GetFilterFunctions returns two mutually
 * recursive predicates, one for objects and one for child collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public static class GeneralElementPickerProvider
    {
        /// <summary>
        /// Pairs the object and collection predicates produced by GetFilterFunctions; the two
        /// delegates take their string and bool arguments in different orders.
        /// </summary>
        public struct FilterFunctions
        {
            public Func<AbstractObject, string, bool, bool> ObjectFilter { get; internal set; }
            public Func<AbstractObject, CollectionMetadata, bool, string, bool> CollectionFilter { get; internal set; }
        }

        public static (IDialogPresenter, IFilteredObjectTreePresenter) CreateGeneralPickerEditor<ObjectType>(
            string id,
            IAggregatorPresenter aggregatorPresenter,
            string windowTitle,
            IObject obj,
            IModelObjectPropertyDescriptor prop,
            Func<AbstractObject, string, bool, bool> objectFilter,
            Func<AbstractObject, CollectionMetadata, bool, string, bool> collectionFilter,
            string filterPlaceholder,
            Triplet<MessageDefinition, bool, Action> bannerDetails,
            string elementsName
            ) where ObjectType : class, IObject
        {
            var absObj = obj.AsAbstractObject;
            var propDescriptor = prop.AsPropertyDescriptor;
            // A non-zero help topic is used only for destination properties, and it later controls
            // whether the footer offers a Help action.
            var helpTopicId = propDescriptor is IDestinationPropertyDescriptor ? 15012 : 0;

            var linksIndirectlyCreated = new Stack<AbstractObject>();
            var goToDestinationIndirectlyCreated = Guid.Empty;

            // The current property value preselects the tree, but only if it is of ObjectType and
            // the descriptor still accepts it; otherwise the picker opens with nothing selected.
            var selectedElement = propDescriptor.GetValue(obj) as ObjectType;
            if (!prop.AsPropertyDescriptor.CanConvertToModel(obj, selectedElement))
            {
                selectedElement = null;
            }

            var (dialogWindowView, dialogView, treeView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ITreeView>(
                (ITopLevelView)aggregatorPresenter.GetView(),
                windowTitle,
                null);

            treeView.IsPadded = true;
            dialogView.Type = DialogType.GoTo;

            // The tree presenter's identifier combines this class name with elementsName, so each
            // kind of element gets its own identifier.
            var (dialog, generalElementPicker) = PresenterFactory.Current.CreateDialogEditorWindow<IFilteredObjectTreePresenter>(id, aggregatorPresenter, dialogWindowView,
                (dco) => PresenterFactory.Current.CreateFilteredObjectTreePresenter($"{nameof(GeneralElementPickerProvider)}/{elementsName}", dco, treeView, filterPlaceholder, objectFilter, collectionFilter, helpTopicId, elementsName)
            );

            var selection = ((ICommandTarget)selectedElement).ToEnumerable();
            generalElementPicker.AddRoots(prop.GetPredefinedValuesRoot(obj).AndCheckNotNull().ToEnumerable());
            generalElementPicker.Selection = selection;

            // Keeps the captured selection in step with the user's clicks, then refreshes the
            // footer so that the Confirm state is evaluated again by CanConfirmSelection.
            generalElementPicker.SelectionChangedByUser += () =>
            {
                selection = generalElementPicker.Selection;
                dialogView.RefreshFooter();
            };

            string footerActionLabel = string.Empty;
            // The extra "create" button is offered only when the object kind names a kind to
            // create for an empty property and that kind is allowed at runtime here; otherwise
            // footerActionLabel stays empty.
            AbstractObjectKind emptyPropKind = absObj.AbstractObjectKind.GetKindToCreateForEmptyProperty(absObj, propDescriptor);
            if (emptyPropKind != null && emptyPropKind.IsAllowedInRuntimeKind(obj.AsAbstractObject))
            {
                dialog.ReadOnlyMode = false;
                // With no label override this gives Resources.CreateNew, a space, Resources.New
                // and the display name; with an override, the override replaces CreateNew and an
                // ellipsis is appended.
                footerActionLabel = $"{(emptyPropKind.LabelOverrideForCreateOperation ?? Resources.CreateNew)} {Resources.New}{emptyPropKind.DisplayName}{(StringUtils.IsEmpty(emptyPropKind.LabelOverrideForCreateOperation) ? "" : "…")}";
            }

            // The footer is rebuilt on each request, so Confirm is enabled or disabled from the
            // selection as it stands at that moment.
            DialogViewGetFooterActionsEventHandler getDialogFooterActions = () => ElementPickerProvider.GetDialogFooterActions(CanConfirmSelection(), true, helpTopicId != 0, extraButtonLabel: footerActionLabel).ToArray();
            DialogViewFooterActionTriggeredEventHandler footerActionTriggered = (selectedActionId) =>
            {
                switch (selectedActionId)
                {
                    case DialogFooterElementConstants.CustomActionConfirm:
                    {
                        // Confirm is checked again here because the footer action can arrive even
                        // when the selection no longer converts to the property's type.
                        if (CanConfirmSelection())
                        {
                            ConfirmSelection();
                        }

                        break;
                    }
                    case DialogFooterElementConstants.CustomActionCancel:
                        dialog.Close(false);
                        break;
                    case DialogFooterElementConstants.CustomActionHelp:
                        aggregatorPresenter.ShowHelpTopic(helpTopicId);
                        break;
                    case DialogFooterElementConstants.CustomActionExtraButton:
                        CreateAndSelectElement(emptyPropKind);
                        break;
                    default:
                        break;
                }
            };

            // Dismissing the banner runs the optional third item of bannerDetails, if one was
            // given.
            DialogViewBannerDismissedEventHandler dismissBanner = () => bannerDetails?.Third?.Invoke();

            DialogViewGetBannerInfoEventHandler getBannerInfo = () =>
            {
                // A banner is described only when bannerDetails was supplied; its first item gives
                // the text and severity, and its second gives whether it can be dismissed.
                return bannerDetails != default(Triplet<MessageDefinition, bool, Action>)
                    ? new BannerInfo
                    {
                        message = bannerDetails.First.Detail,
                        messageType = GetBannerMessageType(bannerDetails.First.Type),
                        canDismiss = bannerDetails.Second,
                    }
                    : default;
            };

            // Covers confirmation raised by the tree itself, as well as by the footer button, and
            // is guarded by the same check.
            generalElementPicker.SelectionConfirmed += () =>
            {
                if (CanConfirmSelection())
                {
                    ConfirmSelection();
                }
            };

            dialogView.GetFooterActions += getDialogFooterActions;
            dialogView.FooterActionTriggered += footerActionTriggered;
            dialogView.BannerDismissed += dismissBanner;
            dialogView.GetBannerInfo += getBannerInfo;

            dialogView.RefreshFooter();

            // The banner is refreshed only when details exist, while the footer is always
            // refreshed once so its initial buttons appear.
            if (bannerDetails != null)
            {
                dialogView.RefreshBanner();
            }

            return (dialog, generalElementPicker);

            // Any message type not listed, like the three error kinds, falls back to an error
            // banner.
            BannerMessageType GetBannerMessageType(MessageType type)
            {
                return type switch
                {
                    MessageType.Error or MessageType.InternalError or MessageType.UserError => BannerMessageType.Error,
                    MessageType.Warning => BannerMessageType.Warning,
                    MessageType.Info => BannerMessageType.Info,
                    _ => BannerMessageType.Error,
                };
            }

            ObjectType GetSelectedObject()
            {
                // Uses the explicit selection first; if that yields nothing, it takes what
                // FirstIfSingleOrDefault yields from the unfiltered-argument leaf list, and a
                // result that is not ObjectType becomes null.
                return ((object)selection.FirstIfSingleOrDefault() ?? generalElementPicker.GetFilteredLeafObjects(null).FirstIfSingleOrDefault()) as ObjectType;
            }

            bool CanConfirmSelection()
            {
                var selectedObject = GetSelectedObject();
                if (selectedObject != null)
                {
                    // Confirmation needs a non-null object that the descriptor can convert for the
                    // edited object, so an empty or wrong-typed selection keeps Confirm disabled.
                    return propDescriptor.CanConvertToModel(absObj, selectedObject);
                }

                return false;
            }

            void OnGoToDestinationCreated(AbstractGoToDestinationNode node)
            {
                linksIndirectlyCreated.Push(node);
            }

            void OnLinkCreated(AbstractLink link)
            {
                linksIndirectlyCreated.Push(link);
            }

            void ConfirmSelection()
            {
                // When already inside a command, handlers for indirectly created go-to
                // destinations and links are attached only for the duration of the property
                // change; the finally block detaches them even if the change throws, so these
                // static events do not keep this dialog's closures.
                if (Command.IsInsideCommand(aggregatorPresenter))
                {
                    AbstractNodeKind.GoToDestinationIndirectlyCreated += OnGoToDestinationCreated;
                    DestinationPropertyDescriptor.LinkIndirectlyCreated += OnLinkCreated;
                    try
                    {
                        PropertiesCommands.ChangeProperty(absObj, propDescriptor, GetSelectedObject(), Guid.Empty, generalElementPicker);
                    }
                    finally
                    {
                        DestinationPropertyDescriptor.LinkIndirectlyCreated -= OnLinkCreated;
                        AbstractNodeKind.GoToDestinationIndirectlyCreated -= OnGoToDestinationCreated;
                    }
                }
                else
                {
                    PropertiesCommands.ChangeProperty(absObj, propDescriptor, GetSelectedObject(), goToDestinationIndirectlyCreated, generalElementPicker);
                }

                // The model-changed notification is raised before the dialog closes with a
                // positive result.
                aggregatorPresenter.OnEnvironmentChanged(EnvironmentChangeType.ModelChanged);
                dialog.Close(true);
            }

            void CreateAndSelectElement(AbstractObjectKind abstractObjectKind)
            {
                // The whole creation runs as one command labelled from the kind, and the command
                // result decides what becomes selected afterwards.
                Command.Execute(generalElementPicker.GetPresenterContext(), $"{abstractObjectKind.LabelOverrideForCreateOperation ?? Resources.CreateNew}{Resources.New}{abstractObjectKind.DisplayName}",
                () => {
                    var newObject = absObj.CreateNewObjectToSetInProperty(propDescriptor, abstractObjectKind, dialog.AsEditorPresenter());
                    if (newObject != null)
                    {
                        // The active editor is checked before the value is set, so that the later
                        // selection choice uses the editor that was active before the change.
                        var isCurrentPresenterEqualsProperties = aggregatorPresenter.ActiveEditor == aggregatorPresenter.PropertiesPresenter;
                        propDescriptor.SetValue(obj, newObject);
                        if(newObject is IObjectWithCustomCreateForProperty newObjectWithCustomProps)
                        {
                            newObjectWithCustomProps.CustomizeAfterCreateAndSetProperty(absObj, propDescriptor);
                        }

                        // If the properties panel was active, the property itself is selected;
                        // otherwise only the edited object is selected.
                        if (isCurrentPresenterEqualsProperties)
                        {
                            return CommandResult.Select(absObj, propDescriptor);
                        }

                        return CommandResult.Select(absObj);
                    }

                    // Returning null means nothing was created, so no selection result is
                    // produced.
                    return null;
                });

                // The dialog closes with a positive result whether or not an object was created.
                dialog.Close(true);
            }
        }

        /// <summary>
        /// Both predicates capture the object and property being edited, so the returned filters
        /// are valid only for that pair.
        /// </summary>
        public static FilterFunctions GetFilterFunctions<ObjectType>(AbstractObject objectInEdition, PropertyDescriptor propertyInEdition)
        {
            return new FilterFunctions()
            {
                ObjectFilter = IsObjectSelectable,
                CollectionFilter = IsCollectionSelectable,
            };

            bool IsObjectSelectable(AbstractObject element, string filterText, bool showDeletedObjects)
            {
                // Disabled nodes are hidden regardless of type.
                if (element is AbstractNode node && node.IsDisabled)
                {
                    return false;
                }

                // A folder is shown only if at least one of its entries would be shown, checked
                // recursively.
                if (element is AbstractModelFolder modelFolder)
                {
                    return modelFolder.Entries.Any(entry => IsObjectSelectable(entry.AsAbstractObject, filterText, showDeletedObjects));
                }

                if (propertyInEdition.CanConvertToModel(objectInEdition, element))
                {
                    // An element the property accepts is still hidden if the descriptor excludes
                    // it from the picker.
                    return !((IModelObjectPropertyDescriptor)propertyInEdition).ExcludeFromPicker(objectInEdition, element);
                }

                // For raisable-exception pickers, the three fixed exception keys are always shown
                // even when they fail the conversion check.
                if (typeof(ObjectType) == typeof(IUserRaisableException)
                    && (element.Key == FixedKeys.AllExceptions || element.Key == FixedKeys.UserException || element.Key == FixedKeys.SecurityException))
                {
                    return true;
                }

                // Containers that cannot hold ObjectType are pruned before their collections are
                // walked.
                if (!element.MayHaveChildrenOfType<ObjectType>())
                {
                    return false;
                }

                foreach (var collection in element.ChildCollections)
                {
                    // Collections with a custom view parent are skipped here and are reached
                    // through CustomViewCollections instead, so none is checked twice.
                    if (!collection.HasCustomViewParent && IsCollectionSelectable(element, collection, showDeletedObjects, filterText))
                        return true;
                }

                foreach (var customCollection in element.CustomViewCollections(true, filterText))
                {
                    if (IsCollectionSelectable(element, customCollection, showDeletedObjects, filterText))
                        return true;
                }

                return false;
            }

            bool IsCollectionSelectable(AbstractObject element, CollectionMetadata collection, bool showDeletedObjects, string filterText)
            {
                if (!collection.IsShownInContext(objectInEdition))
                {
                    return false;
                }

                // The system exceptions collection is always kept for UserException pickers,
                // before the context and type checks that follow.
                if (typeof(ObjectType) == typeof(UserException) && collection == ESpace.SystemExceptionsCollectionMetadata)
                {
                    return true;
                }

                // The system exceptions collection is exempt from the child-type check, so it
                // reaches the tree-group and content checks below.
                if (!element.MayHaveChildrenOfTypeInCollection<ObjectType>(collection)
                    && collection != ESpace.SystemExceptionsCollectionMetadata)
                {
                    return false;
                }

                // Under a tree group owner, showing deleted objects keeps only the collection
                // whose ESpaceTreeFolder equals the filter text; otherwise any collection with a
                // tree folder is hidden.
                if (element.AbstractObjectKind.IsESpaceTreeGroupOwner)
                {
                    if (showDeletedObjects)
                    {
                        if (filterText != collection.ESpaceTreeFolder)
                        {
                            return false;
                        }
                    }
                    else if (collection.ESpaceTreeFolder != null)
                    {
                        return false;
                    }
                }

                var objects = collection.GetCollection(element);
                // A collection is shown only if it exists and some child is selectable; children
                // are tested with a null filter text, so the text applies only at this level.
                return objects != null && objects.AsAbstractObjectEnumerable.Any(child => IsObjectSelectable(child, null, showDeletedObjects));
            }
        }
    }
}
