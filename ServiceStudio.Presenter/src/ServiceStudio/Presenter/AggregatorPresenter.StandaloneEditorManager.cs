/*
 * Turns the outcome of an editor command into what the user sees: it adds a newly opened module to
 * the trees, selects the result's objects, opens the editors or property the result asks for, and
 * starts in-place editing of a new object. ProcessCommandResult is the entry point. When a module
 * is opened it replaces the result with one that selects that module. It then lets the topmost
 * modal editor, then the standalone editors, claim the result, and otherwise passes it to
 * OpenMergeResults or OpenObjectsInEditors. OpenObjectsInEditors uses SelectAndActivateObjects and
 * OpenEditorForObject, and ends with StartInPlaceEditingOfNewObject for a single new object. All
 * steps read and change the owner presenter's shared state: the active editor, the tree
 * presenters, the open root modules and the modal and standalone editor lists.
 */
#pragma warning disable CA1416

using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorDropTarget, IAggregatorPresenterWithPublishSupport
    {
        internal partial class StandaloneEditorManager : IPropertyEditPresenter
        {
            /// <summary>
            /// After a module opens, the result that carries on selects it, so the trees and the
            /// editors show the new module.
            /// </summary>
            private static CommandResult ProcessOSUpdateNeeded(ESpace eSpace)
            {
                return CommandResult.Select(eSpace);
            }

            /// <summary>
            /// Predicate used when choosing the target editor in SelectAndActivateObjects; it
            /// dereferences SelectedEditor, so callers check that it is set before calling.
            /// </summary>
            private bool IsShownInSelectedEditor(AbstractObject obj)
            {
                return owner.multipleEditorsPresenter.SelectedEditor.IsShown(obj);
            }

            /// <summary>
            /// esSpace receives the module that this result opened, so the caller can see it; it is
            /// left unchanged when no module is opened. The result is ignored when it is null, is
            /// the abort result, or arrives while the owner is closing or closed.
            /// </summary>
            private void ProcessCommandResult(CommandResult commandResult, ref ESpace esSpace)
            {
                if (commandResult == null || commandResult == CommandResult.AbortCommandResult)
                    return;
                if (owner.hasClosed || owner.closing)
                    return;
                if (commandResult.ObjectsOrPropertyShouldBeOpened)
                {
                    DebugExtensions.MustBeFalse(commandResult.Objects.IsEmpty());
                    // SingleOrDefault yields null when no module is among the objects and throws
                    // when there is more than one.
                    var eSpace = commandResult.Objects.OfType<ESpace>().SingleOrDefault();
                    if (eSpace != null && commandResult.Property == null)
                    {
                        // A module that is already open ends processing here, so its feedback
                        // message is not shown and nothing is selected.
                        if (owner.RootSpaces.Contains(eSpace))
                            return;
                        esSpace = eSpace;
                        foreach (var treePresenter in owner.TreePresenters)
                        {
                            // One tab never receives the new module, and a second tab receives it
                            // only when the module allows tests; every other tab always receives
                            // it.
                            if (treePresenter.Tab != StringResources.LookupString(23433) && (treePresenter.Tab != StringResources.LookupString(23431) || eSpace.AllowTests))
                            {
                                treePresenter.AddRoots(eSpace.ToEnumerable());
                                // The module is selected in the tree only when it is not the sole
                                // open root.
                                if (!owner.RootSpaces.IsSingle())
                                {
                                    treePresenter.Selection = ((ICommandTarget)eSpace).ToEnumerable();
                                }

                                // The |= keeps a tree read-only once any read-only module has been
                                // added to it.
                                treePresenter.ReadOnlyMode |= eSpace.ReadOnlyMode;
                            }
                        }

                        var eSpaceState = new ESpaceState();
                        owner.eSpaceStateManager.Register(eSpace, eSpaceState);
                        // Service modules start on the third tab in the ordered tab names, other
                        // modules on the second.
                        SetSelectedTreeId(eSpace.IsServiceEspace ? EspaceTreeTabHelper.GetOrderedTabNames().Third() : EspaceTreeTabHelper.GetOrderedTabNames().Second());
                        owner.SetCurrentSpace(eSpace);
                        var verifyMessagesPane = owner.bottomPanePresenter.VerifyMessagesPanePresenter;
                        verifyMessagesPane.RefreshView();
                        verifyMessagesPane.HighlightLastMessage();
                        // From here on the result is the select result for the module. If building
                        // it fails, the error is logged as nonfatal, the result becomes null and
                        // processing stops at the next check.
                        commandResult = Safe.Function(() => ProcessOSUpdateNeeded(eSpace)).ExecuteWithSilentErrorHandling("ProcessOSUpdateNeeded", ExceptionType.Nonfatal);
                        if (Command.IsInsideCommand(owner))
                            Command.ResetCurrentCommandBeginState(owner);
                        owner.View.IsEnabled = true;
                        if (commandResult == null)
                            return;
                    }
                }

                if (commandResult.FeedbackMessage != null)
                    Runtime.Instance.ShowMessage(owner, commandResult.FeedbackMessage);
                var property = commandResult.Property;
                var objects = commandResult.Objects;
                // A property may only accompany exactly one object.
                DebugExtensions.MustBeTrue(property == null || objects.IsSingle());
                Pair<AbstractObject, PropertyDescriptor> objectAndPropertyToOpen = null;
                var singleObject = objects.FirstIfSingleOrDefault();
                if (singleObject != null)
                {
                    var selectAncestor = commandResult.TargetSelectableAncestor != null;
                    // The returned pair holds the object to select in First and, in Second, the
                    // object and property to open, or null when there is none. The last argument
                    // is false when the result targets a selectable ancestor.
                    var ownerAndProperty = PresenterExtensions.ResolvePropertyOwnerCore(singleObject, property, commandResult.MergeContext, false, !selectAncestor);
                    var propertyOwner = ownerAndProperty.First;
                    if (selectAncestor)
                    {
                        DebugExtensions.MustBeTrue(commandResult.TargetSelectableAncestor.IsUserVisible, "The CommandResult asks to select an ancestor, but the ancestor is not user visible so it can't be selected. " + "The command is likely trying to set the targetSelectableAncestor to a read only AbstractObject.");
                    }
                    else
                    {
                        var isUserVisible = propertyOwner.IsUserVisible;
                        DebugExtensions.MustBeTrue(isUserVisible, "The CommandResult asks to select " + propertyOwner.Key + " of type " + propertyOwner.GetType() + " in espace of type " + propertyOwner.OwnerESpace.ESpaceType);
                    }

                    // The selection collapses to the resolved owner. For example, a result naming
                    // one object together with a property may end up selecting that property's
                    // owner instead.
                    objects = new[] { propertyOwner };
                    objectAndPropertyToOpen = ownerAndProperty.Second;
                }

                foreach (var obj in objects)
                {
                    DebugExtensions.MustBeTrue(obj.IsLoaded, "Object loaded must be true.");
                    DebugExtensions.MustBeTrue(owner.RootSpaces.Contains(obj.OwnerESpace) || ESpaceInstances.IsUnregisteredESpace(obj.OwnerESpace), "The ESpace should always be open at this point.");
                }

                // Trees are synced one object at a time, before any editor is opened.
                if (commandResult.ShouldSyncWithOtherPresenters)
                {
                    foreach (var obj in objects)
                    {
                        SelectObjectInTree(obj, commandResult.AllowToChangeESpaceTreeTab, commandResult.MergeContext, commandResult.ObjectsOrPropertyShouldBeOpened);
                    }
                }

                // A property that the properties pane cannot show is reached by opening its
                // object's own editor, and only when the editor registry has an element for that
                // object.
                if (objectAndPropertyToOpen != null && !objectAndPropertyToOpen.Second.IsVisibleInProperties(objectAndPropertyToOpen.First))
                {
                    DebugExtensions.MustBeSet(singleObject);
                    if (EditorRegistry.FindElement(singleObject, null, commandResult.MergeContext) != null)
                    {
                        OpenEditorForObject(singleObject, null, null, false, commandResult.MergeContext);
                    }
                }

                // The topmost modal editor gets the first chance. Standalone editors are tried
                // next in list order, and the first one that returns true stops the search.
                var handled = modalEditors.LastOrDefault()?.HandleCommandComplete(commandResult) ?? false;
                if (!handled)
                {
                    foreach (var editor in standaloneEditors)
                    {
                        if (editor.HandleCommandComplete(commandResult))
                        {
                            handled = true;
                            break;
                        }
                    }
                }

                // When the feature flag is on, merge results only open editors and skip the
                // selection and tree syncing done by OpenObjectsInEditors.
                var openOnlyInMergeWindow = commandResult.MergeContext.IsMerge() && FeaturesProvider.Values.OpenMergeCommandResultsOnlyInMergeWindow;
                if (!handled)
                {
                    if (openOnlyInMergeWindow)
                    {
                        OpenMergeResults(objects, objectAndPropertyToOpen, commandResult);
                    }
                    else
                    {
                        OpenObjectsInEditors(objects, objectAndPropertyToOpen, commandResult.ObjectsOrPropertyShouldBeOpened, commandResult.ShouldSyncWithOtherPresenters,
                            commandResult.ObjectIsNew, commandResult.AllowToChangeESpaceTreeTab, commandResult.ESpaceTreeFolders, commandResult.TextSelection, commandResult.CaretPosition,
                            commandResult.MergeContext, commandResult.SkipActivatePresenter, commandResult.PathToTargetFromSelectableAncestor, commandResult.TargetSelectableAncestor,
                            commandResult.ExpandDescendants);
                    }
                }

                // Size properties also make the companion editor visible, except in merge-only
                // mode.
                if (property is ISizePropertyDescriptor && !openOnlyInMergeWindow)
                {
                    owner.propertiesPresenter.UpdateCompanionEditorVisibility(true);
                }
            }

            /// <summary>
            /// With no objects, only the tree folders are selected, and only when there are some.
            /// When expandPanelIfClosed is set, each object is handled on its own; otherwise the
            /// whole set is selected in one call.
            /// </summary>
            private void OpenObjectsInEditors(IEnumerable<AbstractObject> objects, Pair<AbstractObject, PropertyDescriptor> objectAndPropertyToOpen, bool expandPanelIfClosed,
                bool syncPresenters, bool objectIsNew, bool allowToChangeESpaceTreeTab, IEnumerable<Triplet<AbstractObject, CollectionMetadata, string>> esTreeFolders, TextSelection textSelection,
                bool? optionalCaretPosition, MergeContext mergeContext, bool skipActivatePresenter, string[] pathToTargetFromSelectableAncestorContainer,
                AbstractObject targetSelectableAncestorContainer, bool expandDescendants)
            {
                if (objects.IsEmpty())
                {
                    if (!esTreeFolders.IsEmpty())
                    {
                        SelectAndActivateObjects(Enumerable.Empty<AbstractObject>(), null, esTreeFolders, true, syncPresenters, textSelection, optionalCaretPosition, objectIsNew,
                            allowToChangeESpaceTreeTab, pathToTargetFromSelectableAncestorContainer, targetSelectableAncestorContainer, expandDescendants);
                    }

                    return;
                }

                if (expandPanelIfClosed)
                {
                    // Opening objects one by one never carries tree folders.
                    DebugExtensions.MustBeEmpty(esTreeFolders);
                    foreach (var obj in objects)
                    {
                        if (objectAndPropertyToOpen == null)
                        {
                            OpenEditorForObject(obj, null, textSelection, true, mergeContext);
                            // An object that is still not loaded after its editor opens stops the
                            // loop, and in-place editing is skipped too.
                            if (!obj.IsLoaded)
                                return;
                            SelectAndActivateObjects(obj.ToEnumerable(), objectAndPropertyToOpen, Enumerable.Empty<Triplet<AbstractObject, CollectionMetadata, string>>(), false, syncPresenters,
                                textSelection, optionalCaretPosition, objectIsNew, allowToChangeESpaceTreeTab, pathToTargetFromSelectableAncestorContainer, targetSelectableAncestorContainer, expandDescendants);
                        }
                        else
                        {
                            // The object is selected before its property editor opens, so the
                            // property is shown for the selected object.
                            SelectAndActivateObjects(obj.ToEnumerable(), objectAndPropertyToOpen, Enumerable.Empty<Triplet<AbstractObject, CollectionMetadata, string>>(), !skipActivatePresenter, syncPresenters,
                                textSelection, optionalCaretPosition, objectIsNew, allowToChangeESpaceTreeTab, pathToTargetFromSelectableAncestorContainer, targetSelectableAncestorContainer, expandDescendants);
                            OpenEditorForObject(objectAndPropertyToOpen.First, objectAndPropertyToOpen.Second, textSelection, false, mergeContext);
                        }
                    }
                }
                else
                {
                    SelectAndActivateObjects(objects, objectAndPropertyToOpen, esTreeFolders, !skipActivatePresenter, syncPresenters, textSelection, optionalCaretPosition, objectIsNew,
                        allowToChangeESpaceTreeTab, pathToTargetFromSelectableAncestorContainer, targetSelectableAncestorContainer, expandDescendants);
                }

                if (!objectIsNew)
                    return;
                // Single throws unless there is exactly one object; SelectAndActivateObjects
                // asserts this for new objects.
                var newObject = objects.Single();
                var activeEditor = owner.ActiveEditor as AbstractEditorWithSelectionPresenter;
                if (activeEditor == null)
                    return;
                // In-place editing starts only when the new object is the sole selection of the
                // active editor, or when it was reached through a selectable ancestor.
                if (activeEditor.Selection?.FirstIfSingleOrDefault() == newObject || targetSelectableAncestorContainer != null)
                {
                    StartInPlaceEditingOfNewObject(newObject);
                }
            }

            /// <summary>
            /// Only opens editors and never changes the selection. With no property, only the first
            /// object gets an editor.
            /// </summary>
            private void OpenMergeResults(IEnumerable<AbstractObject> objects, Pair<AbstractObject, PropertyDescriptor> objectAndPropertyToOpen,
                CommandResult commandResult)
            {
                if (!commandResult.ObjectsOrPropertyShouldBeOpened)
                    return;
                if (objectAndPropertyToOpen == null)
                {
                    var firstObject = objects.First();
                    OpenEditorForObject(firstObject, null, commandResult.TextSelection, true, commandResult.MergeContext);
                }
                else
                {
                    OpenEditorForObject(objectAndPropertyToOpen.First, objectAndPropertyToOpen.Second, commandResult.TextSelection, false, commandResult.MergeContext);
                }
            }

            private void StartInPlaceEditingOfNewObject(AbstractObject obj)
            {
                // Nothing starts while a recorded playback is running.
                if (Runtime.Instance.Playbacker.IsRunning)
                    return;
                if (obj is IWidgetWithEditableText widgetWithText)
                {
                    // The whole text gets selected; for text of length 5 the selection is (0, 5).
                    owner.ActiveEditor.TextSelection = new TextSelection(0, widgetWithText.Text.Length);
                    return;
                }

                // A new locale opens the translations dialog instead of an inline editor.
                if (obj is Locale locale)
                {
                    AutoRegistryType<global::ServiceStudio.Presenter.Commands.TranslationCommands.DisplayTranslationsDialog>.Instance.Execute(locale, owner);
                    return;
                }

                if (!owner.ActiveEditor.SupportsInPlaceTextEditing)
                    return;
                // Cases are tried in order and the first match wins. An object with a writable
                // label gets label editing even if it also has a writable name.
                switch (obj)
                {
                    case IObjectWithWritableLabel objectWithLabel:
                        if (!objectWithLabel.LabelPropertyDescriptor.IsReadOnly(objectWithLabel))
                        {
                            LabelCommands.StartLabelEditingOnNewObject(objectWithLabel, owner.ActiveEditor);
                        }

                        return;
                    // An object with an optional name skips this case and may still match a later
                    // case.
                    case IObjectWithWritableName objectWithName when !objectWithName.NameIsOptional:
                        if (RenameCommands.ShouldStartRenameOnNewObject(objectWithName))
                        {
                            RenameCommands.StartRenameOnNewObject(objectWithName, owner.ActiveEditor);
                        }

                        return;
                    case Comment comment:
                        if (!comment.IsReadOnly)
                        {
                            CommentCommands.StartCommentEditingOnNewComment(comment, owner.ActiveEditor);
                        }

                        return;
                    case AttributeReference attributeReference:
                        {
                            // The rename check runs on the name target, but the rename itself
                            // starts on the attribute reference.
                            var nameEditionTarget = attributeReference.NameEditionTarget;
                            if (nameEditionTarget != null && !nameEditionTarget.NameIsOptional && RenameCommands.ShouldStartRenameOnNewObject(nameEditionTarget))
                            {
                                RenameCommands.StartRenameOnNewObject(attributeReference, owner.ActiveEditor);
                            }
                        }

                        return;
                }
            }

            /// <summary>
            /// Selects the objects in the trees and editors and, when asked, brings a panel
            /// forward. expandPanelIfClosed is cleared by each step that already showed the result,
            /// so later steps neither expand nor activate a second panel.
            /// </summary>
            private void SelectAndActivateObjects(IEnumerable<AbstractObject> objects, Pair<AbstractObject, PropertyDescriptor> objectAndPropertyToOpen,
                IEnumerable<Triplet<AbstractObject, CollectionMetadata, string>> esTreeFolders, bool expandPanelIfClosed, bool syncPresenters, TextSelection textSelection,
                bool? optionalCaretPosition, bool objectIsNew, bool allowToChangeESpaceTreeTab, string[] pathToTargetFromSelectableAncestorContainer,
                AbstractObject targetSelectableAncestorContainer, bool expandDescendants)
            {
                DebugExtensions.MustBeTrue(objectAndPropertyToOpen == null || objects.IsSingle());
                DebugExtensions.MustBeTrue(!objectIsNew || objects.IsSingle());
                // A link's target node property is dropped, so the link is just selected and no
                // property is opened.
                if (objectAndPropertyToOpen != null && objects.IsSingle() && objectAndPropertyToOpen.Second == AbstractLink.TargetNodePropertyDescriptor)
                    objectAndPropertyToOpen = null;
                // A dialog that is already editing this property gets the text selection and
                // focus, and no panel is expanded later.
                if (objectAndPropertyToOpen != null && textSelection != null)
                {
                    foreach (var dialogPresenter in standaloneEditors.OfType<IDialogEditorWindowPresenter>())
                    {
                        if (dialogPresenter.IsInEdition(objectAndPropertyToOpen.First, objectAndPropertyToOpen.Second))
                        {
                            dialogPresenter.TextSelection = textSelection;
                            dialogPresenter.Activate();
                            expandPanelIfClosed = false;
                            break;
                        }
                    }
                }

                var commandTargets = PresenterExtensions.FilterCommandTargets(objects, false);
                IEnumerable<ICommandTarget> selectedTargets;
                // With a path, selection starts at the ancestor container and walks the path; the
                // filtered targets are not passed in that case.
                if (!pathToTargetFromSelectableAncestorContainer.IsNullOrEmpty())
                {
                    selectedTargets = SelectObjects(allowToChangeESpaceTreeTab, targetSelectableAncestorContainer.ToEnumerable(), esTreeFolders,
                        pathToTargetFromSelectableAncestorContainer, expandDescendants);
                }
                else
                {
                    selectedTargets = SelectObjects(allowToChangeESpaceTreeTab, commandTargets, esTreeFolders, null, expandDescendants);
                }

                // && binds tighter than ||. The selected editor is the target when the trees
                // selected nothing, or when it is the active editor and shows any of the targets.
                // Otherwise the selected tree is the target.
                AbstractEditorWithSelectionPresenter targetEditor = selectedTargets.IsEmpty() ||
                                                                    owner.ActiveEditor == owner.multipleEditorsPresenter.SelectedEditor && owner.multipleEditorsPresenter.SelectedEditor != null &&
                                                                    commandTargets.Any(IsShownInSelectedEditor)
                    ? owner.multipleEditorsPresenter.SelectedEditor
                    : owner.SelectedTreePresenter.AsPresenter;

                // The standalone-editor fallback is used only when exactly one standalone editor
                // hosts the property.
                var propertyEditor = objectAndPropertyToOpen != null
                    ? FindEditorForProperty(objectAndPropertyToOpen.First, objectAndPropertyToOpen.Second) ??
                      standaloneEditors.FirstIfSingleOrDefault(e => e.HostsProperty(objectAndPropertyToOpen.First, objectAndPropertyToOpen.Second))
                    : null;
                if (propertyEditor != null)
                {
                    // The property editor is focused directly when the properties pane cannot show
                    // the property, when the object is an entity index or index attribute, or when
                    // the editor is a dialog.
                    if (!objectAndPropertyToOpen.Second.IsVisibleInProperties(objectAndPropertyToOpen.First) || objectAndPropertyToOpen.First is AbstractEntityIndex ||
                        objectAndPropertyToOpen.First is AbstractEntityIndexAttribute || propertyEditor is IDialogEditorWindowPresenter)
                    {
                        propertyEditor.Activate();
                        propertyEditor.SelectInside(objectAndPropertyToOpen, textSelection);
                        expandPanelIfClosed = false;
                    }
                }

                if (syncPresenters && SelectObjectsAndProperty(targetEditor, commandTargets, objectAndPropertyToOpen, textSelection, expandPanelIfClosed))
                    expandPanelIfClosed = false;
                // Expansion here needs either a new object, or a tree selection that holds no
                // folder and differs from the objects. The text selection is passed only when no
                // property is being opened.
                if (SelectObjectsInEditor(objects, expandPanelIfClosed &&
                                                   (objectIsNew || !selectedTargets.Any(target => target is AbstractObjectFolder) && !selectedTargets.OfType<AbstractObject>().SequenceEqual(objects)),
                        objectAndPropertyToOpen == null ? textSelection : null, optionalCaretPosition))
                    expandPanelIfClosed = false;
                // When nothing else showed the result, the selected tree is activated, provided it
                // selected something.
                if (expandPanelIfClosed && !selectedTargets.IsEmpty())
                {
                    owner.SelectedTreePresenter.Activate();
                }
            }
        }
    }
}
