/*
 * Presenter-side commands for the data set editor, written either as attributed command classes or
 * as static methods that wrap a model change in Command.Execute. Most return a CommandResult
 * telling the editor what to select or open once the change is made. Reorder, delete and show
 * methods edit joins, sorts, filters, data sources and attribute visibility. Verify-message
 * commands remove a sort or a group-by attribute flagged by specific verification messages.
 * Group-by and count commands both go through BuildGroupByResult, which finds or creates a GroupBy
 * operation and adds grouped or aggregated attributes to it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Verify;
using ServiceStudio.View;

namespace ServiceStudio.Presenter.Commands
{
    public static class DataSetEditorCommands
    {
        /// <summary>Where the data set editor's own commands are offered.</summary>
        private static class CommandTargets
        {
            /// <summary>
            /// Lets the editor-only commands below share one interaction type, the data set
            /// editor's context menu.
            /// </summary>
            public const InteractionType JustDataSets = InteractionType.DataSetEditorContextMenu;
        }

        //
        // Command definitions
        //

        [Command(InteractionType.DataSetEditorToolbar, "Add attribute")]
        public sealed class NewCalculatedAttribute : AutoRegistryCommand<NewCalculatedAttribute, ITableOperation>
        {
            protected override CommandResult InnerExecute(ITableOperation target)
            {
                // AddLocal builds the calculated attribute inside the table operation; Single
                // throws unless the new attribute exposes exactly one visible preview attribute,
                // which is then selected for editing.
                return CommandResult.SelectNew(target.AddLocal(c => new CalculatedAttribute(c, null)).PreviewAttributes.Single(a => a.IsVisible));
            }
        }
        
        /// <summary>
        /// newPos is passed to MoveChildTo as the target index among the join's siblings in its
        /// parent; the sort and filter variants below follow the same pattern.
        /// </summary>
        public static void ReorderJoin(PresenterContext context, JoinCondition join, int newPos)
        {
            Command.Execute(context, "ReorderJoin", () => join.Parent.MoveChildTo(join, newPos, false));
        }

        public static void ReorderSort(PresenterContext context, AttributeSort sort, int newPos)
        {
            Command.Execute(context, "ReorderSort", () => sort.Parent.MoveChildTo(sort, newPos, false));
        }

        public static void ReorderFilter(PresenterContext context, Filter filter, int newPos)
        {
            Command.Execute(context, "ReorderFilter", () => filter.Parent.MoveChildTo(filter, newPos, false));
        }

        public static void DeleteAttributes(PresenterContext context, IEnumerable<AttributeReference> attrRefs)
        {
            // The first loop deletes only parents not of type AddSource; the second hides every
            // reference, including those whose parents were just deleted. First() throws if
            // attrRefs is empty.
            Command.Execute(context, "DeleteAttributes", () =>
                {
                    // Deletes all AttributeReference parents, that were created locally on the view
                    foreach (var attrRef in attrRefs.Where(attrRef => !(attrRef.Parent is AddSource)))
                        attrRef.Parent.AsAbstractObject.Delete();
                    // Hide AttributeReferences from source aggregates
                    foreach (var attrRef in attrRefs)
                        attrRef.IsVisible = false;
                    // Select source AbstractDataSet, so that it doesn't get closed
                    return CommandResult.Select(attrRefs.First().FindParent<AbstractDataSet>());
                }
            );
        }

        public static void DeleteDataSource(PresenterContext context, DataSource dsource)
        {
            // Nothing changes unless both the data source and its source operation exist; the
            // operation is deleted before the data source that holds it.
            Command.Execute(context, "DeleteDataSource", () =>
                {
                    // Remove aggregate
                    if (dsource != null && dsource.SourceOperation != null)
                    {
                        dsource.SourceOperation.AsAbstractObject.Delete();
                        dsource.Delete();
                    }
                }
            );
        }

        public static void ShowAttributes(PresenterContext context, IEnumerable<AttributeReference> attrRefsToShow, bool updateSelection = true)
        {
            // The display name given to Command.Execute differs from the method name.
            Command.Execute(context, "Show hidden Attributes", () =>
                {
                    foreach (var attrRef in attrRefsToShow)
                        attrRef.IsVisible = true;

                    // With updateSelection false, the command returns no result instead of
                    // selecting the shown references.
                    if (!updateSelection)
                        return null;

                    return CommandResult.Select(attrRefsToShow);
                }
            );
        }

        [Command(InteractionType.VerifyMessageContextMenu | InteractionType.Menu,
         Icon = "ServiceStudio.Common/Images/Delete.ico"
        )]
        public sealed class StopSortingByAttribute : VerifyMessageCommand<StopSortingByAttribute, AbstractObject>
        {
            /// <summary>
            /// The command is offered only for these two messages: a sort on a constant expression
            /// and a duplicated sort expression.
            /// </summary>
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    yield return VerifyMessageId.InvalidAttribute_SortConstantExpression;
                    yield return VerifyMessageId.InvalidAttribute_SortDuplicatedExpression;
                }
            }

            protected override string GetDisplayName(AbstractObject obj)
            {
                // Builds the label from two localized strings placed around the object's display
                // name.
                return StringResources.LookupString(288965) + obj.DisplayName + StringResources.LookupString(289003);
            }

            protected override bool InnerAppliesTo(AbstractObject obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, string[] parameters)
            {
                // Restricts the command to calculated and group-by attributes, even though the
                // generic target is any AbstractObject.
                return obj is CalculatedAttribute || obj is GroupByAttribute;
            }

            /// <summary>
            /// Walks up to the table operation, takes its local scope root and casts it to
            /// CombineSources, which throws if the root is another type. Single then requires
            /// exactly one sort whose original object is obj. That sort is deleted and obj stays
            /// selected.
            /// </summary>
            protected override CommandResult InnerExecute(AbstractObject obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, string[] parameters)
            {
                ((CombineSources)obj.FindParent<ITableOperation>().GetLocalScopeRootOperation()).Sorts.Single(attrSort => attrSort.GetOriginalObject() == obj).Delete();
                return CommandResult.Select(obj);
            }
        }

        [Command(InteractionType.VerifyMessageContextMenu | InteractionType.Menu,
         Icon = "ServiceStudio.Common/Images/Delete.ico"
        )]
        public sealed class RemoveGroupByAttribute : VerifyMessageCommand<RemoveGroupByAttribute, GroupByAttribute>
        {
            protected override IEnumerable<VerifyMessageId> VerifyMessageIds
            {
                get
                {
                    // The command is offered only for group-by attributes that lack an attribute
                    // reference, including the same-name variant.
                    yield return VerifyMessageId.InvalidGroup_NoAttributeReference;
                    yield return VerifyMessageId.InvalidGroup_NoAttributeReference_SameName;
                }
            }

            protected override string GetDisplayName(GroupByAttribute obj)
            {
                // Uses the original object's display name rather than the group-by attribute's own
                // name.
                return StringResources.LookupString(289001) + obj.GetOriginalObject().DisplayName + StringResources.LookupString(289022);
            }

            protected override CommandResult InnerExecute(GroupByAttribute obj, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor prop, string[] parameters)
            {
                // The parent data set is looked up before obj is deleted, and that data set is
                // then opened as the result.
                var dataSet = obj.FindParent<AbstractDataSet>();
                obj.Delete();
                return CommandResult.Open(dataSet);
            }
        }

        [Command(CommandTargets.JustDataSets, 
         "Refresh Preview Data",
         Icon = "Refresh.ico",
         ShortcutGroup = ShortcutGroup.Neutral,
         ShortcutPosition = 5,
         ShortcutDescription = "Refresh Aggregate's data preview")]
        public sealed class RefreshPreviewData : AutoRegistryCommand<RefreshPreviewData, AbstractObject>
        {
            protected override bool InnerAppliesTo(AbstractObject target, IPresenter targetPresenter)
            {
                // Keeps the base checks and additionally requires the presenter to be a data set
                // editor, which the cast in InnerExecute depends on.
                return base.InnerAppliesTo(target, targetPresenter) && targetPresenter is IDataSetEditorPresenter;
            }

            protected override CommandResult InnerExecute(AbstractObject target, IPresenter targetPresenter)
            {
                ((IDataSetEditorPresenter) targetPresenter).RefreshPreviewData();
                // Returns no result, so refreshing the preview does not change the selection.
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.RefreshPreviewDataShortcutKey;
            }
        }

        [Command(CommandTargets.JustDataSets, "Add Row")]
        public sealed class AddRow : AutoRegistryCommand<AddRow, AbstractDataSet>
        {
            protected override bool InnerAppliesTo(AbstractDataSet target, IPresenter targetPresenter)
            {
                // Requires the concrete DataSetEditorPresenter rather than the interface, because
                // ReloadAttributesView is called on that class.
                return base.InnerAppliesTo(target, targetPresenter) && targetPresenter is DataSetEditorPresenter;
            }

            protected override CommandResult InnerExecute(AbstractDataSet target, IPresenter targetPresenter)
            {
                (targetPresenter as DataSetEditorPresenter).ReloadAttributesView(((AbstractEntity)target.GetParent()).EntityAttributes);
                return null;
            }
        }

        [Command(CommandTargets.JustDataSets, "Add Sort")]
        public sealed class AddSort : AutoRegistryCommand<AddSort, AbstractDataSet>
        {
            protected override CommandResult InnerExecute(AbstractDataSet target, IPresenter targetPresenter)
            {
                var dataTable = target.Table;
                // With no table, or with the picker cancelled, the data set itself is reselected
                // and nothing is added.
                if (dataTable != null)
                {
                    // Shows an attribute picker over the table's root elements; a null return
                    // means no attribute was chosen.
                    var chosenAttribute = AttributeReferenceProvider.CallPicker(AttributeReferenceProvider.GetRootElements(dataTable), targetPresenter.Aggregator(), dataTable);
                    if (chosenAttribute == null)
                        return CommandResult.Select(target);

                    // New sorts always start ascending; the created AttributeSort is selected.
                    return CommandResult.Select(AddAttributeSortOperation(targetPresenter, chosenAttribute, Sort.Ascending));
                }
                return CommandResult.Select(target);
            }

            private static AttributeSort AddAttributeSortOperation(IPresenter presenter, AttributeReference attr, Sort sort)
            {
                // Delegates to the editor presenter and passes the table operation that owns the
                // chosen attribute.
                return ((IDataSetEditorPresenter)presenter).AddLocalAttributeSortOperation(attr, attr.FindParent<ITableOperation>(), sort);
            }
        }

        #region GroupBy Commands

        public static class GroupByCommands
        {
            internal static CommandResult BuildGroupByResult(IEnumerable<AttributeReference> attributeRef, InteractionKind kind)
            {
                // Drops references already produced by a GroupBy operation, so only ungrouped
                // attributes are grouped or aggregated.
                var attrRefs = attributeRef.Where(attr => !(attr.FindParent<ITableOperation>() is GroupBy));

                // If no eligible references remain, the command is aborted.
                if (attrRefs.IsNullOrEmpty()) return CommandResult.AbortCommandResult;
                // The first reference decides the operation and its local scope root, so all
                // references are assumed to come from the same scope.
                var originalCombineSources = attrRefs.First().FindParent<ITableOperation>();
                var source = originalCombineSources.GetLocalScopeRootOperation();

                GroupBy oper;
                // Reuses a GroupBy already present in the parent scope; only when none exists is a
                // new one created.
                if ((oper = source.TryGetParentScopeGroupByOperation()) == null)
                {
                    // The new GroupBy reads from the scope root and is attached to the operation's
                    // parent, cast to DataTable. Every other referer of the root is then
                    // redirected to it. ToArray takes a snapshot, so ReplaceReferences does not
                    // alter the sequence while the loop runs.
                    oper = new GroupBy((DataTable)originalCombineSources.Parent) { SourceOperation = source };
                    // reset references
                    foreach (var referer in source.Object.Referers.Where(x=>!ReferenceEquals(x, oper)).Cast<IReferer>().ToArray()) 
                        referer.ReplaceReferences(source.Object, oper);
                }

                var result = new List<AttributeReference>();

                if (kind.IsAggregationInteraction())
                {
                    foreach (var attr in attrRefs)
                    {
                        // Each reference gets its own aggregate attribute in oper, linked to the
                        // source through its full name in scope.
                        var aggregateAttribute = new AggregateAttribute(oper, null);
                        aggregateAttribute.SetOriginalAttribute(attr.FullNameInScope);
                        // Count attributes are named just "Count". Other kinds are named as the
                        // calculated name prefix followed by the kind's name.
                        if (kind == InteractionKind.Count)
                        {
                            aggregateAttribute.SetName(kind.ToString());
                        }
                        else
                        {
                            aggregateAttribute.SetName($"{((IObjectWithCalculatedName)aggregateAttribute).NamePrefix}{kind}");
                        }
                        // The aggregation type is derived from the interaction kind.
                        aggregateAttribute.AggregationType = kind.ToAggregationType();

                        result.AddRange(aggregateAttribute.PreviewAttributes.Where(a => a.IsVisible));
                    }
                }
                else if (kind.IsOneOf(InteractionKind.GroupBy, InteractionKind.PivotBy))
                {
                    foreach (var attr in attrRefs)
                    {
                        var groupByAttribute = new GroupByAttribute(oper, null);
                        var expFullName = attr.FullNameInScope;
                        // Pivot keeps the bracketed name: a full name of Orders.Id becomes
                        // [Orders.Id]. The pivot attribute is also named as its prefix plus "By",
                        // while a plain group-by keeps its default name.
                        if (kind == InteractionKind.PivotBy)
                            expFullName = $"[{expFullName}]";
                        groupByAttribute.SetOriginalAttribute(expFullName);
                        if (kind == InteractionKind.PivotBy)
                            groupByAttribute.SetName($"{((IObjectWithCalculatedName)groupByAttribute).NamePrefix}By");

                        result.AddRange(groupByAttribute.PreviewAttributes.Where(a => a.IsVisible));

                        // The source reference is hidden, so the grouped column takes its place in
                        // the preview.
                        attr.IsVisible = false;
                    }
                }
                // Selects every visible preview attribute created. For a kind outside both
                // branches the list is empty, though a GroupBy may already have been created and
                // referers redirected.
                return CommandResult.Select(result);
            }
        }

        public abstract class GroupByCommand<ConcreteType> : AutoRegistryCommand<ConcreteType, ICommandTarget> where ConcreteType : GroupByCommand<ConcreteType>, new()
        {
            protected override CommandResult InnerExecute(ICommandTarget target, IPresenter targetPresenter)
            {
				// Every target object is cast to AttributeReference, which throws on any other
				// type. Interaction picks the branch taken in BuildGroupByResult.
				return GroupByCommands.BuildGroupByResult(target.ToObjects().Cast<AttributeReference>(), Interaction);
            }

            /// <summary>
            /// Each concrete command supplies its kind, which decides both naming and aggregation
            /// type.
            /// </summary>
            protected abstract InteractionKind Interaction { get; }
        }

        [Command(CommandTargets.JustDataSets, "Group by")]
        public sealed class AddGroupBy : GroupByCommand<AddGroupBy>
        {
            /// <summary>
            /// Takes the group-by branch: adds grouped attributes and hides their sources.
            /// </summary>
            protected override InteractionKind Interaction => InteractionKind.GroupBy;
        }

        [Command(CommandTargets.JustDataSets, "Count")]
        public sealed class AddCount : GroupByCommand<AddCount>
        {
            /// <summary>
            /// Takes the aggregation branch, producing attributes named "Count".
            /// </summary>
            protected override InteractionKind Interaction => InteractionKind.Count;
        }

        #endregion
    }
}
