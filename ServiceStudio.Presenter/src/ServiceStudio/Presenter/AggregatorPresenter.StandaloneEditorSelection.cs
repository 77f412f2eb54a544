/*
 * Keeps the element tree, the open editors and the properties panel of the aggregator presenter's
 * standalone editor manager pointing at the same model objects. SelectObjectInTree climbs from an
 * object to an ancestor that has a docked editor. It selects the object reached in the tree
 * through SelectObjects, then opens the intermediate editors from the outermost inward with
 * OpenEditorForObject and SelectObjectsInEditor. SelectObjects and ApplySelection push objects and
 * local collections into the selected tree presenter, while ShowCommonCaption switches the
 * selected tree when the names agree. SelectObjectsAndProperty feeds the properties presenter, and
 * the refresh methods re-sync selections unless activeOperationCount is above zero.
 */
namespace ServiceStudio.Presenter;

#region

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.ScriptNodes;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion

public partial class AggregatorPresenter : AbstractPresenter, ServiceStudio.DragDrop.IAggregatorDropTarget, ServiceStudio.DragDrop.IDropTarget, IAggregatorPresenter, ServiceStudio.ServerCommunications.IAggregatorPresenterWithPublishSupport, ServiceStudio.ServerCommunications.IBaseTopLevelPresenterWithPublishSupport, IBaseTopLevelPresenter, ICommandTarget, IBasePresenter, ServiceStudio.Common.Observability.ICustomTelemetryProvider, IBaseAggregatorPresenter, ServiceStudio.PluginAPI.Model.IContext, IPresenter, ITopLevelPresenter, IEditorPresenterHost, ITelemetryInteractionProvider
{
    internal partial class StandaloneEditorManager : IPropertyEditPresenter
    {
        /// <summary>
        /// Collects in objectsToSelectInTree each ancestor it climbs to, closest first, until an
        /// editor or tree-shown object ends the walk. It then selects the object reached in the
        /// tree and opens editors from the outermost collected object inward, each selecting the
        /// next inner object, so a nested object becomes reachable through its chain of editors.
        /// Does nothing during a merge.
        /// </summary>
        private void SelectObjectInTree(AbstractObject nodeInstance, bool selectInTree, MergeContext mergeContext, bool selectInPropertiesEditor)
        {
            if (mergeContext.IsMerge())
            {
                return;
            }

            // Widgets shown in the tree are not walked up: only an owner that is a content node of
            // either node model gets its editor opened, and the method stops either way.
            if (nodeInstance is AbstractWidget widget && widget.AbstractObjectKind.IsShownInESpaceTree)
            {
                var widgetOwner = widget.Owner;
                if (widgetOwner is ServiceStudio.Model.Nodes.AbstractContentNode || widgetOwner is ServiceStudio.Model.NRNodes.AbstractContentNode)
                {
                    OpenEditorForObject(widget.Owner.AsAbstractObject, null, null, true, mergeContext);
                }
                return;
            }

            // Index 0 is the closest ancestor climbed to and the last index is the outermost.
            var objectsToSelectInTree = new List<AbstractObject>();
            var currentAbstractObject = nodeInstance;
            while (true)
            {
                var currentTreeEditorAndNode = EditorRegistry.FindElement(currentAbstractObject, null, mergeContext);
                // Ends the walk at a read-only editor, or at a docked editor once at least one
                // ancestor has been collected; for the starting object a docked editor is handled
                // by the checks below.
                if (!objectsToSelectInTree.IsEmpty() && currentTreeEditorAndNode != null && currentTreeEditorAndNode.EditorType.IsDocked(mergeContext) ||
                    currentTreeEditorAndNode != null && currentTreeEditorAndNode.IsReadOnly)
                {
                    break;
                }

                // Pointers are excluded here even when shown in the tree, so they fall through to
                // the climbing steps.
                if (currentAbstractObject.AbstractObjectKind.IsShownInESpaceTree &&
                    currentAbstractObject is not AbstractPointer)
                {
                    // Stops without collecting when any editor is currently selected, or when this
                    // object has a docked editor and either is an ancestor already climbed to or
                    // selectInPropertiesEditor is set.
                    if (owner.multipleEditorsPresenter.SelectedEditor != null ||
                        (selectInPropertiesEditor || nodeInstance != currentAbstractObject) &&
                        currentTreeEditorAndNode != null && currentTreeEditorAndNode.EditorType.IsDocked(mergeContext))
                    {
                        break;
                    }

                    // Otherwise the parent is collected only if it exists and has a docked editor;
                    // in every case the walk ends here.
                    var parent = currentAbstractObject.GetParent();
                    if (parent == null)
                    {
                        break;
                    }
                    var parentTreeEditorPresenter = EditorRegistry.FindElement(parent, null, mergeContext);
                    if (parentTreeEditorPresenter == null || !parentTreeEditorPresenter.EditorType.IsDocked(mergeContext))
                    {
                        break;
                    }

                    objectsToSelectInTree.Add(parent);
                    break;
                }

                // An object not shown in the tree that already has its own docked editor needs no
                // further ancestors.
                if (currentTreeEditorAndNode != null && currentTreeEditorAndNode.EditorType.IsDocked(mergeContext))
                {
                    break;
                }

                // Kinds flagged this way are stepped over, so the climb lands on the grandparent
                // or higher while the flag holds.
                while (currentAbstractObject.AbstractObjectKind.OpenGrandParentInsteadOfParentWhenSelecting)
                {
                    currentAbstractObject = currentAbstractObject.GetParent();
                }

                // In this walk a widget's container is its owner rather than its model parent.
                if (currentAbstractObject is AbstractWidget aWidget)
                {
                    currentAbstractObject = aWidget.Owner.AsAbstractObject;
                }
                else
                {
                    currentAbstractObject = currentAbstractObject.GetParent();
                }
                // The object climbed to is recorded before the next iteration tests it.
                objectsToSelectInTree.Add(currentAbstractObject);
            }

            // With an empty list the starting object needed no ancestor editor, so nothing is
            // opened or selected.
            if (!objectsToSelectInTree.IsEmpty())
            {
                // The last object climbed to may not be shown in the tree; climbing on to the
                // first tree-shown ancestor gives the node to select.
                while (!currentAbstractObject.AbstractObjectKind.IsShownInESpaceTree)
                {
                    currentAbstractObject = currentAbstractObject.GetParent();
                }

                // Tree selection is skipped while any modal editor is open, and when the selected
                // editor already edits that object, so the same node is not reselected.
                if (modalEditors.IsEmpty())
                {
                    if (owner.multipleEditorsPresenter.SelectedEditor == null ||
                        owner.multipleEditorsPresenter.SelectedEditor.ObjectInEdition != currentAbstractObject)
                    {
                        // updateCaption receives selectInTree, so the selected tree is only
                        // switched when the caller asked for tree selection.
                        SelectObjects(selectInTree, currentAbstractObject.ToEnumerable(), Enumerable.Empty<Triplet<AbstractObject, CollectionMetadata, string>>());
                    }
                }

                // If the closest ancestor has a non-modal editor kind and an editor is already
                // open for its property (the default property for an advanced query), the chain is
                // already open and nothing more is done.
                var nextAbstractObjectToOpen = objectsToSelectInTree[0];
                var nextProperty = nextAbstractObjectToOpen is AdvancedQuery ? nextAbstractObjectToOpen.DefaultProperty : null;
                var blockingParent = EditorRegistry.FindElement(nextAbstractObjectToOpen, nextProperty, mergeContext);
                if (blockingParent != null && !blockingParent.EditorType.IsModal(mergeContext) && FindEditorForProperty(nextAbstractObjectToOpen, nextProperty) != null)
                {
                    return;
                }

                // Opens from the outermost ancestor inward and skips modal or editor-less entries.
                // With list [A, B, C], C's editor opens and selects B, then B's opens and selects
                // A, then A's opens with nothing further to select.
                for (var i = objectsToSelectInTree.Count - 1; i >= 0; i--)
                {
                    nextAbstractObjectToOpen = objectsToSelectInTree[i];
                    // Unlike the check above, the default property is only used when the merge
                    // context is none.
                    nextProperty = nextAbstractObjectToOpen is AdvancedQuery && mergeContext.IsNone() ? nextAbstractObjectToOpen.DefaultProperty : null;
                    blockingParent = EditorRegistry.FindElement(nextAbstractObjectToOpen, nextProperty, mergeContext);
                    if (blockingParent == null || blockingParent.EditorType.IsModal(mergeContext))
                    {
                        continue;
                    }

                    if (FindEditorForProperty(nextAbstractObjectToOpen, nextProperty) == null)
                    {
                        OpenEditorForObject(nextAbstractObjectToOpen, nextProperty, null, true, mergeContext);
                    }

                    if (i > 0)
                    {
                        // SelectObjectsInEditor acts on whichever editor is selected at that
                        // moment; activate is false, so focus is not moved at each step.
                        SelectObjectsInEditor(objectsToSelectInTree[i - 1].ToEnumerable(), false, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Carries the arguments of one open request so ShowModalEditorMessage can be passed as a
        /// parameterless delegate.
        /// </summary>
        private sealed class OpenEditorContext
        {
            public StandaloneEditorManager Manager;
            public MergeContext EditMergeContext;
            public AbstractObject ObjectToEdit;
            public PropertyDescriptor Property;
            public TextSelection TextSelection;
            public IPropertyMergeEditor EditorElement;

            /// <summary>
            /// Opens the modal editor found for the object and property; it shows itself.
            /// </summary>
            internal void ShowModalEditorMessage()
            {
                EditorElement.CreateEditorPresenter(Manager.owner, EditMergeContext, ObjectToEdit, Property, TextSelection, false);
            }
        }

        /// <summary>
        /// Binds the selected canvas editor so its visibility and selection tests can be passed to
        /// Any and All as method groups.
        /// </summary>
        private sealed class EditorSelectionContext
        {
            public AbstractCanvasEditorPresenter Editor;

            internal bool CanSelect(AbstractObject obj) => Editor.IsShown(obj);

            internal bool IsSelected(AbstractObject obj) => Editor.Selection.Contains(obj);
        }

        /// <summary>
        /// Predicates for SelectObjects; TreePresenter must be assigned before IsShownInTree runs,
        /// which SelectObjects does before enumerating its targets.
        /// </summary>
        private sealed class SelectObjectsContext
        {
            public StandaloneEditorManager Owner;
            public IESpaceTreePresenter TreePresenter;

            internal bool IsValidObject(AbstractObject obj) => obj != null;

            /// <summary>
            /// A local collection counts as valid only when the triplet and its owning object are
            /// both non-null.
            /// </summary>
            internal bool IsValidCollection(Triplet<AbstractObject, CollectionMetadata, string> collection) => collection?.First != null;

            internal bool IsShownInTree(AbstractObject obj) => ((IAbstractObjectTreeEditorPresenter)TreePresenter).IsShown(obj);
        }

        /// <summary>
        /// Holds the property request for SelectObjectsAndProperty; IsSelectable drops null
        /// objects.
        /// </summary>
        private sealed class PropertySelectionContext
        {
            public StandaloneEditorManager Owner;
            public Pair<AbstractObject, PropertyDescriptor> PropertyToSelect;
            public IESpaceTreePresenter TreePresenter;

            internal bool IsSelectable(AbstractObject obj) => obj != null;
        }

        /// <summary>
        /// Subscribers to the open-editor request get the first chance to handle it; otherwise the
        /// method looks up the registered editor for the object and property. Modal editors are not
        /// created here. Non-modal ones get a presenter, and when selectInTree is false that
        /// presenter's selection is cleared.
        /// </summary>
        private void OpenEditorForObject(AbstractObject itemInEdition, PropertyDescriptor property, TextSelection textSelection, bool selectInTree, MergeContext mergeContext)
        {
            var context = new OpenEditorContext
            {
                Manager = this,
                EditMergeContext = mergeContext,
                ObjectToEdit = itemInEdition,
                Property = property,
                TextSelection = textSelection
            };
            var openEditorRequested = new OpenEditorRequestedEventArgs(context.ObjectToEdit, context.Property);
            owner.RaiseOpenEditorRequested(openEditorRequested);
            // A handled request stops the method before any registry lookup.
            if (openEditorRequested.Handled)
            {
                return;
            }

            // Only the no-merge context is accepted past this point.
            context.EditMergeContext.MustBeEqualTo(MergeContext.None);
            context.EditorElement = EditorRegistry.FindElement(context.ObjectToEdit, context.Property, context.EditMergeContext);
            if (context.EditorElement != null)
            {
                // A modal editor is opened through the change notifier, which runs it with
                // environment notifications suspended, and the method returns.
                if (context.EditorElement.EditorType.IsModal(context.EditMergeContext))
                {
                    owner.changeNotifier.RemoveCloseAction(context.ShowModalEditorMessage);
                    return;
                }

                // Presenters that are not AbstractEditorWithSelectionPresenter are still created
                // but get no selection handling.
                var editor = context.EditorElement.CreateEditorPresenter(owner, context.EditMergeContext, context.ObjectToEdit, context.Property, context.TextSelection, false) as AbstractEditorWithSelectionPresenter;
                if (editor == null)
                {
                    return;
                }

                if (!selectInTree)
                {
                    editor.Selection = Enumerable.Empty<ICommandTarget>();
                }
            }
        }

        /// <summary>
        /// Returns whether the objects end up selected in the currently selected editor. The result
        /// is false with no selected editor, when the selection reads back empty, or when an
        /// inactive editor did not take every object. textSelection takes precedence over
        /// selectAfter.
        /// </summary>
        private bool SelectObjectsInEditor(IEnumerable<AbstractObject> objects, bool activate, TextSelection textSelection, bool? selectAfter)
        {
            var context = new EditorSelectionContext();
            context.Editor = owner.multipleEditorsPresenter.SelectedEditor;
            if (context.Editor == null)
            {
                return false;
            }

            // When the editor shows none of the objects its selection is left alone; success is
            // reported only if FirstIfSingleOrDefault yields the object being edited.
            if (!objects.Any(context.CanSelect))
            {
                return objects.FirstIfSingleOrDefault() == context.Editor.ObjectInEdition;
            }

            // The selection is read back after assignment rather than assumed to hold the objects.
            context.Editor.Selection = objects.Cast<ICommandTarget>();
            if (context.Editor.Selection.IsEmpty())
            {
                return false;
            }

            if (textSelection != null)
            {
                context.Editor.TextSelection = textSelection;
            }
            else if (selectAfter.HasValue)
            {
                // The cast and Single require the selected editor to be a UiEditorPresenter with
                // exactly one selected item, which must be a widget.
                var uiEditor = (UiEditorPresenter)owner.multipleEditorsPresenter.SelectedEditor;
                uiEditor.SelectWidget((AbstractWidget)uiEditor.Selection.Single(), selectAfter.Value ? RelativePosition.After : RelativePosition.Before);
            }

            // For the active editor the check of which objects were kept is skipped.
            if (context.Editor == owner.ActiveEditor)
            {
                return true;
            }

            // An inactive editor reports failure when any requested object is missing from its
            // selection.
            if (!objects.All(context.IsSelected))
            {
                return false;
            }

            // Activation is skipped when the request is just the object being edited itself.
            if (objects.FirstIfSingleOrDefault() != context.Editor.ObjectInEdition && activate)
            {
                context.Editor.Activate();
            }

            return true;
        }

        /// <summary>
        /// Names come from the objects and from the third element of each collection triplet, with
        /// empties dropped and duplicates merged; two objects both named Orders give the one name
        /// Orders, which is passed to SetSelectedTreeId.
        /// </summary>
        private void ShowCommonCaption(IEnumerable<AbstractObject> abstractObjects, IEnumerable<Triplet<AbstractObject, CollectionMetadata, string>> localCollections)
        {
            var locale = abstractObjects.Select(CachedSelectors.Instance.GetObjectName)
                .Concat(localCollections.Select(CachedSelectors.Instance.GetCollectionName))
                .Where(CachedSelectors.Instance.IsNotEmpty)
                .Distinct()
                .FirstIfSingleOrDefault();
            if (locale == null)
            {
                // Used when FirstIfSingleOrDefault yields null, meaning no common name.
                locale = StringResources.LookupString(23084);
            }

            var locality = locale;
            // The comparison uses the same lookup as the fallback, so only a real common name
            // reaches SetSelectedTreeId.
            if (locality != StringResources.LookupString(23084))
            {
                SetSelectedTreeId(locality);
            }
        }

        /// <summary>
        /// Selects the given objects and local collections in the selected tree.
        /// </summary>
        /// <param name="updateCaption">whether to update the selected tree from the common name of the objects</param>
        /// <param name="abstractObjects">sequence of model abstractions to use as Selection source</param>
        /// <param name="localCollections">Each triplet in the enumeration represents:
        /// The first element of the triplet is the AbstractObject that holds the property of the next element
        /// The second element of the triplet is a property of the first element that is a collection
        /// The third element is the name of the first element</param>
        /// <param name="navigationPathNames"></param>
        /// <param name="expand">whether to expand the selected nodes</param>
        /// <returns>the selection applied to the tree</returns>
        private IEnumerable<ICommandTarget> SelectObjects(bool updateCaption, IEnumerable<AbstractObject> abstractObjects, IEnumerable<Triplet<AbstractObject, CollectionMetadata, string>> localCollections, string[] navigationPathNames = null, bool expand = false)
        {
            // The caption step works on null-filtered inputs and runs before TreePresenter is set,
            // since only the later target filtering needs it.
            var context = new SelectObjectsContext { Owner = this };
            if (updateCaption)
            {
                var validObjects = abstractObjects.Where(context.IsValidObject);
                var validCollections = localCollections.Where(context.IsValidCollection);

                ShowCommonCaption(validObjects, validCollections);
            }

            context.TreePresenter = owner.SelectedTreePresenter;
            // targets is deferred, so the visibility test and folder creation run again on each
            // enumeration below. Objects not shown in the tree are dropped, and each local
            // collection becomes a folder target.
            var targets = abstractObjects.Where(context.IsShownInTree).Cast<ICommandTarget>()
                .Concat(localCollections.Select(CachedSelectors.Instance.ToCommandTarget));
            if (targets.IsEmpty())
            {
                return Enumerable.Empty<ICommandTarget>();
            }

            // A multi-select tree takes every target; a single-select tree takes only what
            // FirstIfSingleOrDefault returns and gets an empty result when that is null.
            if (((ITreeEditorPresenter)context.TreePresenter).AllowMultipleSelection)
            {
                var selection = targets.Cast<ICommandTarget>();
                return ApplySelection(context.TreePresenter, selection, expand, navigationPathNames);
            }

            var first = targets.FirstIfSingleOrDefault();
            if (first == null)
            {
                return Enumerable.Empty<ICommandTarget>();
            }

            // The selection is set here, and ApplySelection sets it again when no navigation paths
            // are given.
            var newSelection = first.ToEnumerable();
            ((IPresenterWithSelection)context.TreePresenter).Selection = newSelection;
            return ApplySelection(context.TreePresenter, newSelection, expand, navigationPathNames);
        }

        /// <summary>
        /// With no paths the whole selection is applied. With paths, only the target from
        /// FirstIfSingleOrDefault is resolved through SetSelectionFromNodePath, and that result
        /// becomes the returned selection. When expand is set, each AbstractObject in the result
        /// that has a node in this tree is expanded.
        /// </summary>
        private IEnumerable<ICommandTarget> ApplySelection(IESpaceTreePresenter treePresenter, IEnumerable<ICommandTarget> selection, bool expand = false, string[] extraSelectionPaths = null)
        {
            var noExtraSelectionPaths = extraSelectionPaths.IsNullOrEmpty();
            if (noExtraSelectionPaths)
            {
                ((IPresenterWithSelection)treePresenter).Selection = selection;
            }
            else
            {
                var first = selection.FirstIfSingleOrDefault();
                // Without such a target the tree is left untouched and the input selection is
                // returned as it is.
                if (first != null)
                {
                    selection = ((ITreeEditorPresenter<AbstractObject>)treePresenter).SetSelectionFromNodePath(first, extraSelectionPaths).ToEnumerable();
                }
            }

            if (expand)
            {
                // Items that are not AbstractObject, or have no node in this tree, are skipped.
                foreach (var aSelectedItem in selection)
                {
                    if (aSelectedItem is AbstractObject abstractObject)
                    {
                        var nodeForObject = ((ITreeEditorPresenter<AbstractObject>)treePresenter).GetNode(abstractObject, false);
                        if (nodeForObject != null)
                        {
                            ((ITreeEditorPresenter<AbstractObject>)treePresenter).ExpandNode(nodeForObject, true);
                        }
                    }
                }
            }

            return selection;
        }

        /// <summary>
        /// Updates the tree selection from the editor, then gives the non-null objects to the
        /// properties panel. Returns false when no objects remain, or when propertyToSelect is null
        /// or not visible for its object, in which case the selected property is cleared. Otherwise
        /// it selects the property, optionally activates the panel and returns true.
        /// </summary>
        public bool SelectObjectsAndProperty(AbstractEditorWithSelectionPresenter editor, IEnumerable<AbstractObject> objects, Pair<AbstractObject, PropertyDescriptor> propertyToSelect, TextSelection textSelection, bool activate)
        {
            var context = new PropertySelectionContext
            {
                Owner = this,
                PropertyToSelect = propertyToSelect,
                TreePresenter = owner.SelectedTreePresenter
            };
            UpdateTreeSelection(editor);
            owner.propertiesPresenter.SelectedObjects = objects.Where(context.IsSelectable);
            if (owner.propertiesPresenter.SelectedObjects.IsEmpty())
            {
                return false;
            }

            if (context.PropertyToSelect == null || !context.PropertyToSelect.Second.IsVisibleInProperties(context.PropertyToSelect.First))
            {
                owner.propertiesPresenter.SelectedProperty = null;
                return false;
            }

            owner.propertiesPresenter.SelectedProperty = context.PropertyToSelect == null ? null : ((IPropertiesBasePresenter)owner.propertiesPresenter).GetProperty(context.PropertyToSelect.First, context.PropertyToSelect.Second);
            if (activate)
            {
                ((IPropertiesBasePresenter)owner.propertiesPresenter).AsPresenter.Activate();
            }

            // The text selection is only forwarded when GetProperty resolved a property.
            if (owner.propertiesPresenter.SelectedProperty != null)
            {
                ((IEditorPresenter)owner.propertiesPresenter).TextSelection = textSelection;
            }

            return true;
        }

        /// <summary>
        /// Interface entry point; forwards every argument unchanged.
        /// </summary>
        bool IPropertyEditPresenter.TryEditProperty(AbstractEditorWithSelectionPresenter editor, IEnumerable<AbstractObject> objects, Pair<AbstractObject, PropertyDescriptor> propertyToSelect, TextSelection textSelection, bool activate)
        {
            return SelectObjectsAndProperty(editor, objects, propertyToSelect, textSelection, activate);
        }

        /// <summary>
        /// Resolves which object and property own the value, with no merge context, before
        /// comparing with what the editor edits.
        /// </summary>
        private static bool IsPropertyInEdition(AbstractEditorPresenter editor, AbstractObject abstractObject, PropertyDescriptor property)
        {
            return IsEditingPropertyOrChild(editor, abstractObject.ResolvePropertyOwner(property, MergeContext.None));
        }

        /// <summary>
        /// True when the editor's own resolved object and property equal the given pair under ==,
        /// or when any ChildPresenters entry of type AbstractEditorPresenter matches the filter.
        /// </summary>
        private static bool IsEditingPropertyOrChild(AbstractEditorPresenter editor, Pair<AbstractObject, Pair<AbstractObject, PropertyDescriptor>> objectProperty)
        {
            var filter = new PropertyDescriptorFilter { ObjectProperty = objectProperty };
            if (editor.ObjectInEdition.ResolvePropertyOwner(editor.PropertyInEdition, MergeContext.None) == filter.ObjectProperty)
            {
                return true;
            }

            return editor.ChildPresenters.OfType<AbstractEditorPresenter>().Any(filter.MatchesEditor);
        }

        /// <summary>
        /// The request is dropped, not queued, while activeOperationCount reads above zero;
        /// Interlocked.Read gives an atomic 64-bit read. Otherwise the tree's selection update runs
        /// through RunWithBusyCounter.
        /// </summary>
        public void RefreshTreeLater(ITreeEditorPresenter treePresenter)
        {
            var context = new TreeRefreshContext { TreePresenter = treePresenter, Owner = this };
            if (Interlocked.Read(ref activeOperationCount) > 0L)
            {
                return;
            }

            RunWithBusyCounter(context.UpdateSelection);
        }

        /// <summary>
        /// Starts from the selected editor's object, or the eSpace's object when that is null, and
        /// raises it to the nearest ancestor that some tree presenter shows. Returns null when no
        /// editor is selected, and the editor's own object when no ancestor is shown.
        /// </summary>
        public AbstractObject GetAndSelectCurrentObject(bool select)
        {
            var context = new CurrentObjectContext();
            var selectedEditor = owner.multipleEditorsPresenter.SelectedEditor;
            if (selectedEditor == null)
            {
                return null;
            }

            context.TargetObject = selectedEditor.ObjectInEdition ?? owner.OwnerESpace.ObjectInEdition;
            while (!owner.TreePresenters.Any(context.IsShownIn))
            {
                context.TargetObject = context.TargetObject.GetParent();
                if (context.TargetObject == null)
                {
                    return selectedEditor.ObjectInEdition;
                }
            }

            if (select)
            {
                ShowCommonCaption(context.TargetObject.ToEnumerable(), Enumerable.Empty<Triplet<AbstractObject, CollectionMetadata, string>>());
            }

            var treePresenter = owner.SelectedTreePresenter;
            // The selection moves only when the object belongs to the selected tree's tab and is
            // not already first in its selection; ActivateAndBlink runs only when select is true.
            if (context.TargetObject.GetESpaceTreeTab() == ((IAbstractObjectTreeEditorPresenter)treePresenter).Tab &&
                ((IPresenterWithSelection)treePresenter).Selection.FirstOrDefault() != context.TargetObject)
            {
                ((IPresenterWithSelection)treePresenter).Selection = ((ICommandTarget)context.TargetObject).ToEnumerable();
                if (select)
                {
                    ((ITreeEditorPresenter)treePresenter).ActivateAndBlink();
                }
            }

            return context.TargetObject;
        }

        /// <summary>
        /// Same guard as RefreshTreeLater, but it runs the presenter's selection sync instead.
        /// </summary>
        public void RefreshEditorLater(IPresenterWithEditorWithSelectionPresenter presenter)
        {
            var context = new EditorRefreshContext { Presenter = presenter, Owner = this };
            if (Interlocked.Read(ref activeOperationCount) > 0L)
            {
                return;
            }

            RunWithBusyCounter(context.SyncSelection);
        }

        /// <summary>
        /// Forces read-only properties when any ad hoc node in the selection is read-only; a
        /// selection with no such node, including an empty one, turns it off.
        /// </summary>
        private void UpdateReadOnlyMode(IEnumerable<ICommandTarget> selection)
        {
            var adhocNodes = selection.OfType<IObjectInAdhocTreeNode>();
            owner.propertiesPresenter.ForceReadOnlyMode = adhocNodes.Any(CachedSelectors.Instance.IsReadOnlyNode);
        }

        /// <summary>
        /// Redraws the tree node of the object that was current on the previous call and of the one
        /// current now, each in the first tree presenter that has a node for it. The current object
        /// is then kept through a weak reference, or null when none is loaded, so the next call can
        /// redraw the previous node without keeping the object alive.
        /// </summary>
        public void RefreshModifiedNodes()
        {
            // A collected or unloaded previous object is skipped.
            if (lastObjectRef.TryGetTarget(out var lastObject) && lastObject != null && lastObject.IsLoaded)
            {
                foreach (var treePresenter in owner.TreePresenters)
                {
                    var node = ((ITreeEditorPresenter<AbstractObject>)treePresenter).GetNode(lastObject, false);
                    if (node != null)
                    {
                        ((ITreeEditorPresenter<AbstractObject>)treePresenter).ForceRefreshNode(node);
                        break;
                    }
                }
            }

            var currentObject = owner.multipleEditorsPresenter.SelectedEditor?.ObjectInEdition;
            if (currentObject != null && currentObject.IsLoaded)
            {
                foreach (var treePresenter in owner.TreePresenters)
                {
                    var node = ((ITreeEditorPresenter<AbstractObject>)treePresenter).GetNode(currentObject, false);
                    if (node != null)
                    {
                        ((ITreeEditorPresenter<AbstractObject>)treePresenter).ForceRefreshNode(node);
                        break;
                    }
                }
            }
            else
            {
                currentObject = null;
            }

            lastObjectRef = new WeakReference<AbstractObject>(currentObject);
        }

        /// <summary>
        /// Single throws unless exactly one standalone editor matches the id, so an unknown or
        /// duplicated id raises an exception instead of closing nothing.
        /// </summary>
        public void CloseStandaloneEditor(string editorId)
        {
            var context = new CloseEditorContext { EditorId = editorId };
            standaloneEditors.Single(context.MatchesId).Close();
        }

        /// <summary>
        /// The selectors the selection code hands to LINQ, made once.
        /// </summary>
        private sealed class CachedSelectors
        {
            public static readonly CachedSelectors Instance = new CachedSelectors();

            /// <summary>
            /// Names from here feed ShowCommonCaption, which drops null or empty ones through
            /// IsNotEmpty.
            /// </summary>
            internal string GetObjectName(AbstractObject obj)
            {
                return obj.Name;
            }

            /// <summary>The third element of a local collection triplet is its name.</summary>
            internal string GetCollectionName(Triplet<AbstractObject, CollectionMetadata, string> collection)
            {
                return collection.Third;
            }

            internal bool IsNotEmpty(string name)
            {
                return !string.IsNullOrEmpty(name);
            }

            /// <summary>A local collection is shown in the tree as a folder of its owner's collection.</summary>
            internal ICommandTarget ToCommandTarget(Triplet<AbstractObject, CollectionMetadata, string> collection)
            {
                return new AbstractObjectFolder(collection.Third, collection.Second.ToEnumerable(), collection.First);
            }

            internal bool IsReadOnlyNode(IObjectInAdhocTreeNode node)
            {
                return node.IsReadOnly;
            }

            internal ICommandTarget GetWrappedTarget(ICommandTargetWrapper wrapper)
            {
                return wrapper.WrappedCommandTarget;
            }

            internal AbstractObject GetAdhocNodeObject(IObjectInAdhocTreeNode node)
            {
                return node.Object;
            }

            internal bool HasSelectionPresenter(IPresenterWithEditorWithSelectionPresenter presenter)
            {
                return presenter.SelectionPresenter != null;
            }
        }
    }
}
