/*
 * Builds a modal dialog for picking a writable variable as the value of an expression property,
 * with a scope tree presenter hosted in a dialog window. CreateVariablePickerEditor creates the
 * view and tree presenter and preselects a variable. It derives that variable from the property's
 * current value, from auto-assign rules, or from the enclosing record widget. It then subscribes
 * local functions to tree and footer events. These functions share the captured selection,
 * selectedScopeEntry and newElementToCreate: each user selection change recomputes
 * selectedScopeEntry and refreshes the footer. Confirming runs PickVariable, which writes the
 * property and closes the dialog, while the extra footer button creates a new element instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public static class VariablePickerProvider
    {
        const string SEARCH_LABEL = "Search variables";
        const string NEW_VARIABLE = "New Variable";
        const string GENERIC_VARIABLES_TYPE_DISPLAY = "variables";

        /// <summary>
        /// Returns the dialog presenter and its tree presenter. The handlers attached below keep
        /// working after return because they are closures over these locals, so later events always
        /// read the latest selection and selectedScopeEntry.
        /// </summary>
        public static (IDialogPresenter, IScopeTreePresenter) CreateVariablePickerEditor(string presenterId, AbstractPresenter parentPresenter, MergeContext mergeContext, AbstractObject obj, PropertyDescriptor prop)
        {
            string editorTitle = StringUtils.F(Resources.PresenterBuilder_DialogEditor_ChooseElement, prop.GetDisplayNameWithGroup(obj));
            (IDialogWindowView dialog, IDialogView dialogView, ITreeView treeView) = ViewImplementationProvider.Instance.CreateDialogWindowView<ITreeView>((ITopLevelView)parentPresenter.Aggregator.GetView(), editorTitle, null);
            ((ITreeViewModule)treeView).IsPadded = true;
            ((IDialogViewModule)dialogView).Type = DialogType.WithDynamicHeaderAndDynamicFooter;
            string aggregatorType = "variables";

            var scopeTreePresenterTuple = PresenterFactory.Current.CreateDialogEditorWindow<ScopeTreePresenter>(presenterId, parentPresenter, dialog, (IPresenter hostPresenter) =>
            {
                return (ScopeTreePresenter)PresenterFactory.Current.CreateScopeTreePresenter(aggregatorType, hostPresenter, mergeContext, treeView, GetScopeEntryRootFromTargetProperty(obj, prop), InteractionType.None, obj.FindParentOrSelf<Assign>(), true, SEARCH_LABEL, false, NEW_VARIABLE, true);
            });
            var editor = scopeTreePresenterTuple.Item1;
            var treePresenter = scopeTreePresenterTuple.Item2;
            var aggregator = treePresenter.Aggregator;
            IEnumerable<ICommandTarget> selection = Enumerable.Empty<ICommandTarget>();

            // GetSelection may expand a record node in the tree, so it runs inside
            // DelayGlobalRefreshesIn. The result is then assigned to the tree as its selection.
            aggregator.DelayGlobalRefreshesIn(() => selection = GetSelection(obj, prop, GetScopeEntryRootFromTargetProperty(obj, prop), treePresenter));
            treePresenter.Selection = selection;

            // Must run after selection is set because GetSelectedVariable reads the captured
            // selection. A null result leaves the confirm action disabled in the footer.
            ScopeEntry selectedScopeEntry = GetSelectedVariable();

            // May be null, in which case GetSelectButtonFooter offers no New Variable button.
            AbstractObjectKind newElementToCreate = obj.AbstractObjectKind.GetKindToCreateForEmptyProperty(GetScopeEntryOwner(obj), prop);

            // Subscribed only after the initial selection and selectedScopeEntry are in place.
            treePresenter.SelectionChangedByUser += HandleSelectionChanged;
            treePresenter.SelectionConfirmed += HandleSelectionConfirmed;

            ((IDialogViewModule)dialogView).GetFooterActions += GetSelectButtonFooter;
            ((IDialogViewModule)dialogView).FooterActionTriggered += HandleFooterActionTriggered;
            ((IDialogViewModule)dialogView).RefreshFooter();

            return (editor, treePresenter);

            // For a wrapper descriptor the scope comes from the wrapped ObjectForScope; any other
            // descriptor uses the scope of obj itself.
            static ScopeEntryRoot GetScopeEntryRootFromTargetProperty(AbstractObject obj, PropertyDescriptor prop)
            {
                return prop switch
                {
                    IWrapperPropertyDescriptor wrapperProp => wrapperProp.ObjectForScope.Scope,
                    _ => obj.Scope
                };
            }

            // Returns the first entry of the first auto-assignable pair for this assign and
            // assignment, or null when no pair is found.
            static ScopeEntry GetFirstAutoAssignableVariable(Assign assign, Assignment current)
            {
                Pair<ScopeEntry, ScopeEntry> pair = PropertyDescriptor.GetFirstAutoAssignablePair(assign, current, true, true);
                return pair != null ? pair.First : null;
            }


            // For a custom object the scope entries are owned by its DefaultCustomProperty; any
            // other object owns them itself.
            static AbstractObject GetScopeEntryOwner(AbstractObject obj)
            {
                return obj switch
                {
                    ICustomObject customObjWithChildren => customObjWithChildren.DefaultCustomProperty,
                    _ => obj
                };
            }

            // Chooses the entry to preselect in priority order: the variable already in the
            // property, then a rule based on the object's kind, then the longest scope entry
            // matched from the existing expression. Returns an empty sequence when all of them
            // give null.
            static IEnumerable<ICommandTarget> GetSelection(AbstractObject obj, PropertyDescriptor prop, ScopeEntryRoot scope, ScopeTreePresenter presenter)
            {
                IEnumerable<ICommandTarget> selection = Enumerable.Empty<ICommandTarget>();
                AbstractExpression existingExpression = (AbstractExpression)prop.GetValue(obj);
                // Keeps the current variable only when the expression is a plain variable and its
                // entry is writable. A read-only entry yields null and falls through to the
                // kind-based rules below.
                ScopeEntry scopeEntryToSelect = existingExpression?.TryGetSingleVariableScopeEntry() is { IsReadOnly: false } readableScopeEntry && existingExpression.IsAVariable ? readableScopeEntry : null;
                
                if (scopeEntryToSelect is null)
                {
                    switch (obj)
                    {
                        case Assign assign:
                            // For an Assign the descriptor is cast to
                            // AssignmentWrapperPropertyDescriptor, so any other descriptor type
                            // throws here.
                            scopeEntryToSelect = GetFirstAutoAssignableVariable(assign, ((AssignmentWrapperPropertyDescriptor)prop).WrappedObject);
                            break;
                        case Assignment assignment:
                            scopeEntryToSelect = GetFirstAutoAssignableVariable(assignment.Parent, assignment);
                            break;
                        case AbstractWidget widgetInsideRecordList when obj is AbstractWidget:
                            // Uses the widget itself when it behaves as a composite widget,
                            // otherwise its nearest such parent. When neither exists, nothing is
                            // chosen in this step.
                            if ((widgetInsideRecordList.BehavesAs<ICompositeWidget>() ? widgetInsideRecordList : widgetInsideRecordList.FindParentWidgetThatBehavesAs<ICompositeWidget>()) is { } currentWidget)
                            {
                                scopeEntryToSelect = ScopeUtils.GetRuntimeRecordVariable(currentWidget, scope);
                            }
                            break;
                    }
                }

                if (scopeEntryToSelect is null)
                {
                    // Last fallback, also reached when the existing expression is null or not a
                    // plain variable.
                    scopeEntryToSelect = presenter.TryGetExpressionLongestScopeEntry(existingExpression);
                }

                if (scopeEntryToSelect is not null)
                {
                    selection = scopeEntryToSelect.ToEnumerable<ICommandTarget>();
                    // Record-typed entries have their tree node expanded so their fields are
                    // visible. When GetNode returns null, nothing is expanded.
                    if (scopeEntryToSelect.Type is AbstractRecord)
                    {
                        var recordNode = presenter.GetNode(scopeEntryToSelect, false);
                        if (recordNode is not null)
                        {
                            recordNode.IsExpanded = true;
                        }
                    }
                }

                return selection;
            }
            // Takes the selection only through FirstIfSingleOrDefault. Otherwise it falls back to
            // the same call over visible, non-folder, writable leaf nodes that have a parent. Any
            // result that is not a writable ScopeEntry becomes null.
            ScopeEntry GetSelectedVariable()
            {
                ICommandTarget selectedTarget = selection.FirstIfSingleOrDefault();
                if (selectedTarget is null)
                {
                    selectedTarget = treePresenter.GetFilteredLeafObjects(node => node.IsVisible && !node.IsFolder && !node.IsReadOnly && node.Parent != null).FirstIfSingleOrDefault();
                }

                ScopeEntry selectedVariable = selectedTarget as ScopeEntry;

                if (selectedVariable?.IsReadOnly == false)
                {
                    return selectedVariable;
                }

                return null;
            }

            // Inside an already running command the property is changed directly with Guid.Empty.
            // Otherwise a new undoable command is opened, and the change happens only when
            // CreateMissingSuggestionDependencies returns true. In both cases the environment is
            // notified and the dialog closes with true.
            void PickVariable()
            {
                bool isInsideMenuCommand = Command.IsInsideCommand(aggregator);
                if (isInsideMenuCommand)
                {
                    PropertiesCommands.ChangeProperty(obj, prop, selectedScopeEntry, Guid.Empty, treePresenter);
                }
                else
                {
                    string undoLabel = prop.GetChangeCommandDisplayName(obj, selectedScopeEntry);
                    Command.Execute(treePresenter.GetPresenterContext(), undoLabel, () =>
                    {
                        if (selectedScopeEntry.CreateMissingSuggestionDependencies(treePresenter))
                        {
                            PropertiesCommands.ChangeProperty(obj, prop, selectedScopeEntry, Guid.NewGuid(), treePresenter);
                        }
                    });
                }
                aggregator.OnEnvironmentChanged(EnvironmentChangeType.None);
                editor.Close(true);
            }

            void AddNewVariable()
            {
                var concreteStandaloneAggregatorPresenter = aggregator.Concrete();
                var commandRepeatId = concreteStandaloneAggregatorPresenter.GetModalStandaloneEditorCommandRepeatId();

                // The command label is LabelOverrideForCreateOperation when set, otherwise
                // "Create", followed by the kind's display name.
                Command.Execute(treePresenter.GetPresenterContext(), (newElementToCreate.LabelOverrideForCreateOperation ?? "Create") + " " + newElementToCreate.DisplayName, () =>
                {
                    AbstractObject objToSetInProperty = obj.CreateNewObjectToSetInProperty(prop, newElementToCreate, treePresenter);

                    // The body always returns, so this loop acts as an if. A null created object
                    // makes the command return null without touching the property.
                    while (objToSetInProperty != null)
                    {
                        AbstractObject objToSearchInScope = GetScopeEntryOwner(obj);
                        objToSetInProperty.SetNameBasedOnPropertyOwner(objToSearchInScope);
                        // Read before SetValue. When the properties presenter is the active
                        // editor, the result selects the property as well as obj; otherwise it
                        // selects only obj.
                        bool pickAfterCreate = aggregator.ActiveEditor == aggregator.PropertiesPresenter;
                        prop.SetValue(obj, objToSetInProperty);
                        return pickAfterCreate ? CommandResult.Select(obj, prop) : CommandResult.Select(obj);
                    }
                    
                    return null;
                }, commandRepeatId, false, false);

                editor.Close(true);
            }

            // Fired by the tree's confirm gesture. It does nothing while no writable variable is
            // selected.
            void HandleSelectionConfirmed()
            {
                if (selectedScopeEntry is not null)
                {
                    PickVariable();
                }
            }

            // Keeps the captured state in step with the user's choice so the footer and later
            // confirms see the new variable.
            void HandleSelectionChanged()
            {
                selection = treePresenter.Selection;
                selectedScopeEntry = GetSelectedVariable();
                ((IDialogViewModule)dialogView).RefreshFooter();
            }

            DialogFooterAction[] GetSelectButtonFooter()
            {
                // Confirm is enabled only when a writable variable is selected. The extra button
                // is labelled NEW_VARIABLE only when a kind to create exists.
                return ElementPickerProvider.GetDialogFooterActions(selectedScopeEntry is not null, true, true, null, newElementToCreate is not null ? NEW_VARIABLE : null).ToArray();
            }

            // Maps footer action ids to behaviour. Confirm follows the same rule as
            // HandleSelectionConfirmed, cancel closes with false, and the extra button creates a
            // new element.
            void HandleFooterActionTriggered(string actionId)
            {
                if (actionId == DialogFooterElementConstants.CustomActionConfirm)
                {
                    if (selectedScopeEntry is not null)
                    {
                        PickVariable();
                    }
                }
                else if (actionId == DialogFooterElementConstants.CustomActionCancel)
                {
                    editor.Close(false);
                }
                else if (actionId == DialogFooterElementConstants.CustomActionHelp)
                {
                    HelpCommands.ShowHelpTopic((IAggregatorPresenter)parentPresenter, 15002, ShortcutKeysMappings.Current.OpenDocumentationShortcutKey.GetDescription());
                }
                else if (actionId == DialogFooterElementConstants.CustomActionExtraButton)
                {
                    AddNewVariable();
                }
            }
        }
    }
}
