/*
 * Turns user actions in the data set editor view, such as selections, drag reorders, button
 * toggles and context menu choices, into changes on the data set model. Most handlers first
 * resolve a view id to a model object with GetObject and return quietly when nothing is found.
 * They then run the change inside Command.Execute with a label and the presenter context, or hand
 * it to a registered command through AutoRegistryType. ExecuteInteraction is the central switch on
 * DSInteractionKind: it packs the selection into an AttributeCommandContext whose methods do the
 * work. The preview helpers decide which preview attributes become visible, using the shared
 * dataSet, datasetVO and view fields.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.View;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DataSetCommands = ServiceStudio.Commands.DataSets.DataSetCommands;
using NavigationCommands = ServiceStudio.Presenter.Commands.NavigationCommands;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IPendingStateProvider
    {
        #region Private Methods

        #region Interface commands

        /// <summary>
        /// Shows the preview attributes of the reference's local scope that come before it in
        /// display order. If all of those were hidden, it also shows the preview attributes of the
        /// enclosing group-by scope, when the root is a table operation with one.
        /// </summary>
        private void RefreshScopedPreview(string attrRef)
        {
            var displayOrder = new DisplayOrderComparer { reference = this.GetObject<AttributeReference>(attrRef) };

            // An id that does not resolve to an AttributeReference leaves the preview unchanged.
            if (displayOrder.reference == null)
            {
                return;
            }

            var root = displayOrder.reference.GetLocalScopeRootOperation();
            var missing = root.PreviewAttributes.Where(displayOrder.IsBeforeInDisplayOrder);
            // Where is deferred, so this must be evaluated before ShowPreviewAttributes makes the
            // attributes visible, or the flag would read the new state. All returns true on an
            // empty sequence, so having no earlier attributes also counts as hidden and leads to
            // the parent scope being shown.
            bool wasDisabled = missing.All(a => !a.IsVisible);
            this.ShowPreviewAttributes(missing);
            if (wasDisabled && (root as AbstractTableOperation)?.TryGetParentScopeGroupByOperation() is { } parent)
            {
                this.ShowPreviewAttributes(parent.GetLocalScopeRootOperation().PreviewAttributes);
            }
        }

        /// <summary>
        /// While edit data is available and at least one selected key is valid, the selection goes
        /// to DispatchInteraction instead of model commands. Otherwise ids map to attribute
        /// references and unresolved ones are dropped. For example, ["a1","x"] where x is not an
        /// attribute reaches ExecuteInteraction as [a1].
        /// </summary>
        private void HandleAttributeSelection(string id, DSInteractionKind kind, string[] selectedIds, string propertyName)
        {
            if (isEditDataAvailable && !GetValidSelectedKeys(selectedIds).IsNullOrEmpty())
            {
                DispatchInteraction(kind, selectedIds);
                return;
            }

            // A lone selected id that is not an attribute reference stops here. With two or more
            // ids, non-attributes are filtered out instead.
            if (selectedIds.Length == 1 && !this.HasObject<AttributeReference>(selectedIds.Single()))
            {
                return;
            }

            ExecuteInteraction(dataSet, kind, NonNullExtensions.WhereNotNull(selectedIds.Select(FindAttributeReference)).ToArray(), propertyName);
        }

        /// <summary>
        /// Handles only the three kinds that apply while editing data rows. Any other kind passes
        /// through the switch with no effect.
        /// </summary>
        private void DispatchInteraction(DSInteractionKind interactionKind, string[] selectedIds)
        {
            switch (interactionKind)
            {
                case DSInteractionKind.AddFilterGroupInBetween:
                    ReplaceAttributes(selectedIds);
                    break;
                case DSInteractionKind.AddJoinSubPropertyInBetween:
                    SetSelectedAttributes(selectedIds);
                    break;
                case DSInteractionKind.AddRow:
                    AutoRegistryType<DataSetEditorCommands.AddRow>.Instance.Execute(dataSet, this);
                    break;
            }
        }

        private void AddCalculatedAttribute(string emptyString)
        {
            // Name editing in the view is stopped before the new calculated attribute is added to
            // the details root operation.
            view.StopEditingSelectionName();
            AutoRegistryType<DataSetEditorCommands.NewCalculatedAttribute>.Instance.Execute(dataSet.Table.DetailsRootOperation, this);
        }

        private void LogTelemetryEvent()
        {
            Runtime.Instance.LogToTelemetry("efb0b85e-2a67-4731-bc5f-62ec97fcef35");
        }

        private void NotifyEnvironmentChange()
        {
            Aggregator.NotifyEnvironmentChanged(EnvironmentChangeType.RefreshLocalPreview);
        }

        private void ShowPreferences()
        {
            // The dialog is told whether the parent presenter's aggregator is sandboxed.
            PreferencesDialogProvider.ShowPreferencesDialog(PresenterExtensions2.IsSandboxed(ParentPresenter.Aggregator));
        }

        /// <summary>
        /// propertyName carries the new name, which is written through the name property descriptor
        /// inside one labelled command. A null current name appears as "null" in the command label.
        /// </summary>
        private void RenameObject(string id, string propertyName)
        {
            var obj = GetObject<AbstractObject>(id);
            var nameHolder = obj as IObjectWithWritableName;
            Command.Execute(GetPresenterContext(), $"Rename {obj.Name ?? "null"}", () =>
            {
                return nameHolder.NamePropertyDescriptor.SetValue(obj, propertyName);
            });
        }

        /// <summary>
        /// The view supplies the drop position as a double, and the cast truncates it, so 2.7
        /// becomes index 2. An unknown filter id is ignored.
        /// </summary>
        private void ReorderFilterTo(string filterId, double dropFilterIndex)
        {
            Filter filter = GetObject<Filter>(filterId);

            if (filter is not null)
            {
                DataSetEditorCommands.ReorderFilter(GetPresenterContext(), filter, (int)dropFilterIndex);
            }
        }

        /// <summary>
        /// Same pattern as filters: the join is looked up, the drop index is truncated to int, and
        /// an unknown id does nothing.
        /// </summary>
        private void ReorderJoinTo(string joinConditionId, double dropJoinIndex)
        {
            JoinCondition joinCondition = GetObject<JoinCondition>(joinConditionId);

            if (joinCondition is not null)
            {
                DataSetEditorCommands.ReorderJoin(GetPresenterContext(), joinCondition, (int)dropJoinIndex);
            }
        }

        /// <summary>
        /// Group sorts and ordinary sorts occupy separate parts of the list, so the drop index is
        /// translated according to the kind of the dragged sort, which is read from its view data.
        /// </summary>
        private void ReorderSortTo(string sortId, double dropSortIndex)
        {
            AttributeSort sort = GetObject<AttributeSort>(sortId);
            if (sort is null)
            {
                return;
            }

            TryGetViewData<DSSort>(sortId, out var viewSort, out _);
            if (viewSort.isGroupSort)
            {
                // A group sort's index is capped at the last position in its parent's Sorts. For
                // example, with 3 sorts a drop at 5 becomes 2.
                dropSortIndex = Math.Min(dropSortIndex, sort.Parent.Sorts.Count - 1);
            }
            else
            {
                //Adjust the drop position index to be 0 based by subtracting the number of group sorts
                int groupSortsQuantity = datasetVO.table.sorts.IndexOf((x) => !x.isGroupSort);
                //Truncate the at 0 because when readjusting it can drop inside the group sorts area
                dropSortIndex = Math.Max(0, dropSortIndex - groupSortsQuantity);
            }
            // With view sorts [g, g, n, n], the first non-group sort is at 2, so a drop at 3
            // becomes 1 and a drop at 1 becomes max(0, -1) = 0 before the cast to int.
            DataSetEditorCommands.ReorderSort(GetPresenterContext(), sort, (int)dropSortIndex);
        }

        private void RaiseNameEdited(string temporaryEventName)
        {
            // Raises the nameEdited event only when a handler is subscribed.
            this.nameEdited?.Invoke(temporaryEventName);
        }

        #endregion Interface commands

        #region Buttons

        /// <summary>
        /// An unknown join id is ignored. Otherwise the join type is set inside a labelled command.
        /// </summary>
        private void ChangeJoinKind(string joinConditionId, DSJoinKind joinType)
        {
            var joinCondition = GetObject<JoinCondition>(joinConditionId);

            if (joinCondition is null)
            {
                return;
            }

            Command.Execute(GetPresenterContext(), "Change join type", () =>
            {
                // The cast maps DSJoinKind to JoinType by underlying integer value, so both enums
                // must keep matching values.
                JoinCondition.JoinTypePropertyDescriptor.SetValue(joinCondition, (BridaNia.Model.Implementation.Enumerations.JoinType)joinType);
            });
        }

        /// <summary>
        /// targetId becomes the left source and sourceId the right source. An empty id, or an
        /// object that is not a DataSource, sets that side to null.
        /// </summary>
        private void EditJoinCondition(string joinConditionId, string targetId, string sourceId)
        {
            var joinCondition = GetObject<JoinCondition>(joinConditionId);

            if (joinCondition is null)
            {
                return;
            }

            var target = string.IsNullOrEmpty(targetId) ? null : GetObject<AbstractObject>(targetId);
            var source = string.IsNullOrEmpty(sourceId) ? null : GetObject<AbstractObject>(sourceId);

            Command.Execute(GetPresenterContext(), "Set attribute name", () =>
            {
                joinCondition.LeftSource = target as DataSource;
                joinCondition.RightSource = source as DataSource;
                return null;
            });
        }

        private void ChangeSortDirection(string sortId, DSSortDirection newDirection)
        {
            var sort = GetObject<AttributeSort>(sortId);

            if (sort is null)
            {
                return;
            }

            // Debug check: only static sorts are expected to have their direction changed here.
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(sort.IsDynamic);

            Command.Execute(GetPresenterContext(), "Set sort direction", () =>
            {
                // Descending maps to Descending, and every other DSSortDirection maps to
                // Ascending. The sort is selected afterwards.
                AttributeSort.SortPropertyDescriptor.SetValue(sort, newDirection == DSSortDirection.Descending ? BridaNia.Model.Implementation.Enumerations.Sort.Descending : BridaNia.Model.Implementation.Enumerations.Sort.Ascending);
                return CommandResult.Select(sort);
            });
        }

        /// <summary>
        /// The typed text is normalized with FixLiteral. The property changes only when the
        /// normalized text differs from the current test value, so re-entering the same value
        /// records no change.
        /// </summary>
        private void SetImplicitParameterValue(string implicitParameterId, string testValue)
        {
            var implicitParameter = GetObject<DataSetImplicitParameter>(implicitParameterId);
            if (implicitParameter != null)
            {
                var testValueAsNumeric = implicitParameter.FixLiteral(testValue);
                if (implicitParameter.TestValue?.GetText() != testValueAsNumeric)
                {
                    // Keeps the raw typed text under the key (id, normalized value). TryAdd leaves
                    // an existing entry for the same pair untouched.
                    cachedValueByKeyPair.TryAdd((implicitParameterId, testValueAsNumeric), testValue);

                    PropertiesCommands.ChangeProperty(implicitParameter, DataSetImplicitParameter.TestValuePropertyDescriptor, testValueAsNumeric, Guid.NewGuid(), this);
                }

                // Editing stops whether or not the value changed.
                view.StopEditingSelectionName();
            }
        }

        #endregion Buttons

        #region Contextual Menu

        /// <summary>
        /// Passing null attributes sends AddFilter and SortAscending to their registered commands
        /// on the whole data set. Kinds that read the attributes need a selection instead.
        /// </summary>
        private void ExecuteInteractionWithoutAttributes(string id, DSInteractionKind interactionType, string commandName)
        {
            ExecuteInteraction(dataSet, interactionType, null, commandName);
        }

        /// <summary>
        /// Shows the details root preview attributes, and also the group-by scope's attributes when
        /// the table view model had no attributes beforehand.
        /// </summary>
        private void RefreshGroupingPreview(string id)
        {
            var table = dataSet.Table;
            var tableVO = datasetVO.table;
            // Captured before ShowPreviewAttributes runs, so it reflects the view model as it was
            // before this refresh.
            bool noAttributes = tableVO.attributes.IsEmpty();
            var groupBy = table.RootOperation.TryGetLocalScopeGroupByOperation();
            ShowPreviewAttributes(table.DetailsRootOperation.PreviewAttributes);
            if (noAttributes && groupBy != null)
            {
                ShowPreviewAttributes(groupBy.GetLocalScopeRootOperation().PreviewAttributes);
            }
        }

        #endregion Contextual Menu

        private CommandResult TryAddSource()
        {
            // TryEnter does not block. If another thread holds commandLock, no source is added and
            // null is returned. The finally block releases the lock even when the command throws.
            if (System.Threading.Monitor.TryEnter(this.commandLock))
            {
                try
                {
                    return AutoRegistryType<DataSetCommands.AddSource>.Instance.Execute(dataSet, this);
                }
                finally
                {
                    System.Threading.Monitor.Exit(this.commandLock);
                }
            }

            return null;
        }

        private void OpenAttributeProperty(AttributeReference attributeProperty)
        {
            if (attributeProperty is not null)
            {
                // Debug check that the attribute belongs to a calculated attribute, whose default
                // property is then opened.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBe<CalculatedAttribute>(attributeProperty.Parent);
            }
            view.StopEditingSelectionName();
            // The attribute is selected in the view by its key before the parent's default
            // property opens.
            view.SelectedObjects = new[] { attributeProperty.Key.ToString() };

            AutoRegistryType<NavigationCommands.OpenDefaultProperty>.Instance.Execute(attributeProperty.Parent, this);
        }

        private void ClearSelection()
        {
            view.SelectedObjects = Array.Empty<string>();
        }

        private void ShowPreviewAttributes(IEnumerable<AttributeReference> attributeReferences)
        {
            // Only attributes kept by SelectLeadingAttributes are shown. If none remain,
            // ShowAttributes is not run at all.
            var attributesToShow = SelectLeadingAttributes(attributeReferences).ToArray();

            if (attributesToShow.IsEmpty())
            {
                return;
            }

            DataSetEditorCommands.ShowAttributes(GetPresenterContext(), attributesToShow, true);
        }

        private bool IsGroupByAttribute(AttributeReference attrReference) => attrReference.Parent is GroupByAttribute;

        #region DataSet Methods

        /// <summary>
        /// Bundles the selected attributes, data set, presenter, kind and value into one context.
        /// Each kind then runs either a context method inside a labelled command or a registered
        /// command. An unrecognized kind throws.
        /// </summary>
        private void ExecuteInteraction(AbstractDataSet dataSetObj, DSInteractionKind interactionKind, AttributeReference[] attrRefs, string propertyName)
        {
            var context = new AttributeCommandContext
            {
                Attributes = attrRefs,
                DataSet = dataSetObj,
                Presenter = this,
                InteractionKind = interactionKind,
                Value = propertyName,
            };
            // The dispatch wrapper is only used by HideAttributes, which needs the selection
            // projected to table attributes.
            var dispatch = new InteractionDispatch { Context = context };

            switch (interactionKind)
            {
                case DSInteractionKind.ShowAttributes:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7537), context.SelectAndApply);
                    return;
                case DSInteractionKind.HideAttributes:
                    // attrRefs must be non-null for this kind. The projection is deferred, so it
                    // runs when RefreshTable enumerates it inside the command.
                    dispatch.SelectedAttributes = attrRefs.Select(context.ToTableAttribute);
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7553), dispatch.RefreshTable);
                    return;
                case DSInteractionKind.AddGroupBy:
                    AutoRegistryType<DataSetEditorCommands.AddGroupBy>.Instance.Execute(CommandExtensions.ToCommandTarget(attrRefs, null), this);
                    return;
                case DSInteractionKind.GroupByAttributes:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7595), context.GroupSelectedAttributes);
                    return;
                case DSInteractionKind.AddSum:
                case DSInteractionKind.AddAverage:
                case DSInteractionKind.AddMin:
                case DSInteractionKind.AddMax:
                    // The four aggregate kinds share one regrouping method, and the enum name, for
                    // example "AddSum", serves as the command label.
                    Command.Execute(GetPresenterContext(), interactionKind.ToString(), context.RegroupSelectedAttributes);
                    return;
                case DSInteractionKind.AddCount:
                    AutoRegistryType<DataSetEditorCommands.AddCount>.Instance.Execute(CommandExtensions.ToCommandTarget(attrRefs, null), this);
                    return;
                case DSInteractionKind.AddCalculatedAttribute:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7586), context.ExecuteOnSingleAttribute);
                    return;
                case DSInteractionKind.OpenCalculatedAttribute:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7612), context.ExecuteOnSingleAttributeKind);
                    return;
                case DSInteractionKind.AddFilter:
                case DSInteractionKind.AddInvertedFilter:
                    // Without attributes, a filter is added to the data set as a whole. With
                    // attributes, the context applies it to a single attribute in the chosen mode.
                    if (attrRefs == null)
                    {
                        AutoRegistryType<DataSetCommands.AddFilter>.Instance.Execute(dataSet, this);
                        return;
                    }
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7631), context.ExecuteOnSingleAttributeMode);
                    return;
                case DSInteractionKind.RenameAttribute:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7620), context.RenameSingleAttribute);
                    return;
                case DSInteractionKind.SortAscending:
                    // Same fallback as filters: with no attributes, a sort is added through the
                    // registered AddSort command.
                    if (attrRefs == null)
                    {
                        AutoRegistryType<DataSetEditorCommands.AddSort>.Instance.Execute(dataSetObj, this);
                        return;
                    }
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7659), context.SortSingleAttributeAscending);
                    return;
                case DSInteractionKind.SortDescending:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7179), context.SortSingleAttributeDescending);
                    return;
                case DSInteractionKind.MoveAttribute:
                    Command.Execute(GetPresenterContext(), StringResources.LookupString(7210), context.MoveSingleAttribute);
                    return;
                case DSInteractionKind.RefreshPreview:
                    // Preview data refreshes directly, outside any labelled command.
                    RefreshPreviewData();
                    CommandResult.Select(dataSet);
                    return;
                case DSInteractionKind.AddSource:
                    TryAddSource();
                    return;
                case DSInteractionKind.AddDynamicSort:
                    AutoRegistryType<DataSetCommands.AddDynamicSort>.Instance.Execute(dataSetObj, this);
                    return;
                case DSInteractionKind.AddRow:
                    AutoRegistryType<DataSetEditorCommands.AddRow>.Instance.Execute(dataSetObj, this);
                    return;
                case DSInteractionKind.GetHelp:
                    // Help opens only when a top-level presenter exists and its guided assistance
                    // is available. Otherwise this kind does nothing.
                    if (TopLevelPresenter != null && TopLevelPresenter.GuidedAssistanceProvider.IsAvailable())
                    {
                        var entryPointContext = new GuidedAssistanceEntryPointContext
                        {
                            EntryPoint = GuidedAssistanceEntryPointType.ContextMenu,
                            TargetArea = StringResources.LookupString(7225),
                            TargetObjectKind = dataSetObj.KindDisplayName(),
                            TargetObjectName = null,
                            TargetObjectDisplayName = StringResources.LookupString(7234),
                        };
                        TopLevelPresenter.GuidedAssistanceProvider.ShowGetHelpDialog(entryPointContext);
                    }
                    return;
                default:
                    // The kind's name is appended to the message, so the failing value shows in
                    // the exception.
                    throw new InvalidOperationException(StringResources.LookupString(7263) + interactionKind.ToString());
            }
        }

        private CommandResult AddCalculatedAttributeAfter(AttributeReference attrRef, DSInteractionKind interaction)
        {
            // The new calculated attribute is added locally to the nearest table operation above
            // attrRef. Its preview attributes are then moved directly after attrRef, so it appears
            // next to the attribute it was created from.
            ITableOperation newAttributeOperation = attrRef.FindParent<ITableOperation>();
            var att = newAttributeOperation.AddLocal((CombineSources combineOp) => new CalculatedAttribute(combineOp, NewAttributeLabel));
            ((AbstractTableOperation)att.Parent).MovePreviewAttributesAfter(att.PreviewAttributes, attrRef);
            // Preview attributes that belong to a CombineSources operation are excluded, and
            // exactly one attribute must remain, otherwise Single throws.
            return CommandResult.SelectNew(att.PreviewAttributes.Where((concreteAtt) => !(concreteAtt.FindParent<ITableOperation>() is CombineSources)).Single());
        }

        private CommandResult OpenCalculatedAttribute(AttributeReference attrRef, DSInteractionKind _interaction)
        {
            // Opens the Value property of the calculated attribute that contains the given
            // reference.
            return CommandResult.Open(attrRef.FindParent<CalculatedAttribute>(), CalculatedAttribute.ValuePropertyDescriptor);
        }

        #endregion DataSet Methods

        #endregion Private Methods
    }
}
