/*
 * Implements the data set editor's commands. The context-menu commands act on attribute columns:
 * delete, group by, hide, filter, edit formula and add attribute. The toolbar commands act on a
 * whole data set: add filter, add source and add dynamic sort. Each command is a nested class over
 * a registry base and supplies a target type, an optional applicability check, display text and an
 * InnerExecute that returns a CommandResult selecting or opening the new object, or null. The
 * single-attribute and multi-selection group-by commands share one static helper that inserts a
 * GroupBy operation and redirects the referers of the local root to it. Most attribute commands
 * reach the owning table operation through FindParent and add local operations to it.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Commands.DataSets
{
    /// <summary>
    /// Static container only; every command lives as a nested sealed class, and the group-by helper
    /// is shared by two of them.
    /// </summary>
    public static class DataSetCommands
    {
        /// <summary>
        /// Creates the first data table of a data set through the new-child base, which uses the
        /// kind below to know what it creates.
        /// </summary>
        public sealed class AddDataTable : NewObjectChildCommand<AddDataTable, AbstractDataSet>
        {
            protected override AbstractObjectKind AbstractObjectKind => AbstractDataTableKind<DataTable.Kind>.Instance;
            protected override CommandResult InnerExecute(AbstractDataSet target)
            {
                // The table is constructed with the data set as owner, and the result selects it
                // so the user lands on the new table.
                return CommandResult.SelectNew(new DataTable(target));
            }
        }


        /// <summary>
        /// Uses the shared delete and alternative-delete shortcut mappings, so the usual delete
        /// keys in the editor trigger this command.
        /// </summary>
        [Command(InteractionType.DataSetEditorContextMenu, Icon = "ServiceStudio.Common/Images/Delete.ico")]
        public sealed class DeleteDataTableAttribute : AutoRegistryCommand<DeleteDataTableAttribute, AttributeReference>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override string GetDisplayName(AttributeReference target, IPresenter targetPresenter)
            {
                return "Delete";
            }

            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                return "Delete Attribute";
            }

            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // Only attributes belonging to a calculated attribute can be deleted; any other
                // attribute is left as it is and nothing is selected.
                if (target.Parent is CalculatedAttribute calcAttribute)
                {
                    calcAttribute.Delete();
                }
                // Returns null whether or not a calculated attribute was deleted.
                return null;
            }
        }


        [Command(InteractionType.DataSetEditorContextMenu)]
        public sealed class GroupByDataTableAttribute : AutoRegistryCommand<GroupByDataTableAttribute, AttributeReference>
        {
            protected override string GetDisplayName(AttributeReference target, IPresenter targetPresenter)
            {
                return "Group by";
            }

            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                return "Group by attribute";
            }

            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // Wraps the single reference in a one-element sequence so the shared helper
                // handles both the single and multi-selection cases.
                return ExecuteGroupByDataTableAttributes(target.ToEnumerable());
            }
        }



        [Command(InteractionType.DataSetEditorContextMenu)]
        public sealed class GroupByDataTableAttributes : AutoRegistryCommand<GroupByDataTableAttributes, MultipleSelectionCommandTarget>
        {

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
            {
                if (target.Objects.All(obj => obj is AttributeReference))
                {
                    // Applies only when every selected item is an attribute reference and they all
                    // come from the same data table, because one group-by is built over a single
                    // source.
                    return target.Objects.Cast<AttributeReference>().Select(attrRef => attrRef.FindParent<DataTable>()).Distinct().IsSingle();
                }
                return false;
            }

            protected override string GetDisplayName(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return "Group by";
            }

            protected override string GetDescription(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return "Group by attributes";
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // The cast is sound only because InnerAppliesTo accepted only attribute references
                // from one table.
                return ExecuteGroupByDataTableAttributes(target.Objects.Cast<AttributeReference>());
            }
        }

        /// <summary>
        /// Requires at least one reference, since First is read twice, and all references from the
        /// same table. For example, selecting columns A and B of a table creates one GroupBy,
        /// redirects the root's referers to it, adds two group-by attributes in that order and
        /// selects their visible preview attributes.
        /// </summary>
        private static CommandResult ExecuteGroupByDataTableAttributes(IEnumerable<AttributeReference> attributeRefs)
        {
            // The group-by is inserted after the local root operation, so the new group operation
            // becomes the source seen by everything downstream.
            var localTableOp = attributeRefs.First().FindParent<ITableOperation>().GetLocalScopeRootOperation();
            // The group is owned by the data table that is the parent of the attribute's table
            // operation; the cast throws if that parent is not a DataTable.
            var groupOp = new GroupBy((DataTable)attributeRefs.First().FindParent<ITableOperation>().Parent);
            // Assigned before the referers are collected, which is why the loop below has to
            // filter out groupOp itself.
            groupOp.SourceOperation = localTableOp;
            // Every referer except the new group is redirected to the group; leaving out the group
            // itself avoids a self-reference, and ToArray keeps the list stable while references
            // are replaced.
            foreach (var referer in localTableOp.Object.Referers.Where(r => r != groupOp).Cast<IReferer>().ToArray())
            {
                referer.ReplaceReferences(localTableOp.Object, groupOp);
            }
            // Gathers the attributes to select across every new group-by attribute; it stays empty
            // if none of their preview attributes is visible.
            var attrRefs = new List<AttributeReference>();
            foreach (var attributeRef in attributeRefs)
            {
                // One group-by attribute per selected column, in selection order; only the visible
                // preview attributes end up selected.
                var groupByAttr = new GroupByAttribute(groupOp, null);
                // Bound by the attribute's full name in scope, not by the reference object itself.
                groupByAttr.SetOriginalAttribute(attributeRef.FullNameInScope);
                attrRefs.AddRange(groupByAttr.PreviewAttributes.Where(attr => attr.IsVisible));
            }
            // Selects the collected preview attributes, which can be an empty list.
            return CommandResult.Select(attrRefs);
        }



        [Command(InteractionType.DataSetEditorContextMenu, "Hide")]
        public sealed class HideDataTableAttribute : AutoRegistryCommand<HideDataTableAttribute, AttributeReference>
        {
            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                return "Hide Attribute";
            }

            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // Only the visibility flag changes; the attribute itself stays in the table.
                target.IsVisible = false;
                
                return null;
            }
        }


        [Command(InteractionType.DataSetEditorContextMenu, "Hide")]
        public sealed class HideDataTableAttributes : AutoRegistryCommand<HideDataTableAttributes, MultipleSelectionCommandTarget>
        {

            protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
            {
                return
                    target.Objects.All(obj => obj is AttributeReference);
            }


            protected override string GetDescription(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return "Hide Attributes";
            }

            protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target, IPresenter targetPresenter)
            {
                // Assumes every object is an attribute reference, which InnerAppliesTo guarantees;
                // each one is hidden through the single-attribute command.
                foreach (var attribute in target.Objects)
                {
                    // Goes through the single command's Instance and Execute rather than setting
                    // IsVisible directly, so each item takes that command's execution path.
                    HideDataTableAttribute.Instance.Execute(attribute, targetPresenter);
                }

                return null;
            }
        }

        [Command(InteractionType.DataSetEditorContextMenu, "Condition...",
            ParentDisplayName = "Filter by", ParentIcon = "ServiceStudio.Framework/Images/Filter.png")]
        public sealed class FilterDataTableAttribute : AutoRegistryCommand<FilterDataTableAttribute, AttributeReference>
        {
            /// <summary>
            /// Returns null when the attribute has no filter information. Otherwise it walks up
            /// from the left side of the filter expression to the Filter that owns it.
            /// </summary>
            private Filter GetExistingFilter(AttributeReference target)
            {
                var filterInfo = target.GetExistingFilterInformation();
                if (filterInfo != null)
                    return filterInfo.LeftSide.OwnerExpression.FindParent<Filter>();
                return null;
            }

            /// <summary>
            /// Yields the verb prefix for the description; like GetExistingFilter, it recomputes
            /// the filter information on each call.
            /// </summary>
            private string GetActionDisplayName(AttributeReference target)
            {
                if (target.GetExistingFilterInformation() != null)
                    return "Edit";
                return "Add";
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, AttributeReference target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // Looked up again here, independently of the description and execution paths.
                var filterInfo = target.GetExistingFilterInformation();
                // Highlighted only for an existing condition filter; enumerate-style filters keep
                // the default look.
                if (filterInfo != null && !filterInfo.IsEnumerateFilter)
                {
                    interactionItem.IsBold = true;
                    interactionItem.Icon = Filter.ConditionPropertyDescriptor.Icon;
                }
            }

            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                // For example, an attribute that already has a filter gets "Edit DataTable
                // Filter", and one without gets "Add DataTable Filter".
                return GetActionDisplayName(target) + " DataTable Filter";
            }

            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // An existing filter is reused, so repeated use edits the same condition instead
                // of stacking filters.
                var filter = GetExistingFilter(target);
                if (filter == null)
                {
                    // Adds the filter as a local operation of the attribute's own table operation.
                    filter = target.FindParent<ITableOperation>().AddLocal(combineOp => new Filter(combineOp));
                    // Pre-fills the left side, so an attribute whose full name is Orders.Id starts
                    // with "Orders.Id = " and the user types only the value.
                    filter.SetCondition(target.FullNameInScope + " = ");
                }
                // Opens the condition editor for both the new and the existing filter.
                return CommandResult.Open(filter, Filter.ConditionPropertyDescriptor);
            }
        }


        [Command(InteractionType.DataSetEditorContextMenu, "Edit Formula...")]
        public sealed class EditDataTableAttributeFormula : AutoRegistryCommand<EditDataTableAttributeFormula, AttributeReference>
        {

            protected override bool InnerAppliesTo(AttributeReference target)
            {
                // Limits the command to attributes nested inside a calculated attribute, the only
                // ones with a formula to edit.
                return target.IsInside<CalculatedAttribute>();
            }

            protected override Icon GetIcon(AttributeReference target, IPresenter targetPresenter)
            {
                return CalculatedAttribute.ValuePropertyDescriptor.Icon;
            }



            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                return "Edit Formula";
            }

            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // Opens the value formula of the enclosing calculated attribute, not of the
                // reference.
                return CommandResult.Open(target.FindParent<CalculatedAttribute>(), CalculatedAttribute.ValuePropertyDescriptor);
            }
        }


        [Command(InteractionType.DataSetEditorContextMenu, "New Attribute...", "ServiceStudio.Framework/Images/StructureAttribute.ico")]
        public sealed class AddDataTableAttributeToTheRight : AutoRegistryCommand<AddDataTableAttributeToTheRight, AttributeReference>
        {


            protected override string GetDescription(AttributeReference target, IPresenter targetPresenter)
            {
                return "Add Attribute";
            }


            protected override CommandResult InnerExecute(AttributeReference target, IPresenter targetPresenter)
            {
                // Adds the calculated attribute as a local operation of the clicked column's table
                // operation, with a null second argument.
                var newAttr = target.FindParent<ITableOperation>().AddLocal(combineOp => new CalculatedAttribute(combineOp, null));
                // Places the new column's preview attributes right after the clicked column
                // instead of at the end.
                newAttr.Parent.MovePreviewAttributesAfter(newAttr.PreviewAttributes, target);
                // Opens the new attribute's formula editor straight away.
                return CommandResult.Open(newAttr, CalculatedAttribute.ValuePropertyDescriptor);
            }
        }


        [Command(InteractionType.DataSetEditorToolbar, "Add Filter")]
        public sealed class AddFilter : AutoRegistryCommand<AddFilter, AbstractDataSet>
        {

            protected override CommandResult InnerExecute(AbstractDataSet target, IPresenter targetPresenter)
            {
                // The filter is added with an empty condition, and its condition editor is opened
                // for the user to fill.
                return CommandResult.Open(target.Table.AddFilter(""), Filter.ConditionPropertyDescriptor);
            }
        }


        [Command(InteractionType.DataSetEditorToolbar, "Add Source")]
        public sealed class AddSource : AutoRegistryCommand<AddSource, AbstractDataSet>
        {

            protected override CommandResult InnerExecute(AbstractDataSet target, IPresenter targetPresenter)
            {
                // A data set without a table gets one made here, so the source has somewhere to
                // go.
                var currentTable = target.Table;

                // This new table is kept only in currentTable and is not read back through
                // target.Table on the next line.
                if (currentTable == null)
                    currentTable = new DataTable(target);

                // Built on target.Table, which may still be null when the table was only just
                // created above.
                var newSource = new ServiceStudio.Model.DataSetOperations.AddSource(target.Table, null);

                // Cancelling the picker rolls back the whole command, including any table created
                // above.
                if (!ServiceStudio.Runtime.Instance.ShowPickerFor(targetPresenter.Aggregator, newSource, ServiceStudio.Model.DataSetOperations.AddSource.SourcePropertyDescriptor, true))
                {
                    // Rollback runs through the presenter's aggregator; null is then returned, so
                    // nothing is selected.
                    Command.RollbackCurrentCommand(targetPresenter.Aggregator);
                    return null;
                }

                //No need to internally migrate the target if this is the first datasource
                if (currentTable.DetailsRootOperation == null)
                {
                    // Without a details root, the picked source simply becomes the table's root
                    // operation.
                    currentTable.RootOperation = newSource;
                }
                else
                {
                    // Keeps the picked source, then deletes the temporary AddSource operation so
                    // it can be re-added below together with its dependencies.
                    var newDataSource = newSource.Source;
                    newSource.Delete();

                    // The first source of a data set without sources becomes the target, and only
                    // then does it get an is-active filter.
                    var newSourceAsTarget = !target.HasSources;

                    // Checked again against target.Table; if it is still null, another table is
                    // created.
                    if (target.Table == null)
                        currentTable = new DataTable(target);
                    // newSource now refers to the operation returned here, so the lines that
                    // follow act on it rather than on the deleted temporary.
                    newSource = currentTable.AddDataSourceAndDependencies(newDataSource, newSourceAsTarget);
                    if (newSourceAsTarget)
                        currentTable.TryAddIsActiveFilter(newSource);
                }
                // always show attributes of new sources (that could've been activated because of dependencies)
                newSource.ShowAllPreviewAttributes();

                // Selects whichever operation newSource ends up holding in either branch.
                return CommandResult.Select(newSource);
            }
        }

        [Command(InteractionType.DataSetEditorToolbar, "Add Dynamic Sort")]
        public sealed class AddDynamicSort : AutoRegistryCommand<AddDynamicSort, AbstractDataSet>
        {

            protected override CommandResult InnerExecute(AbstractDataSet target, IPresenter targetPresenter)
            {
                // Assumes the data set already has a table with a root operation; the sort is
                // added as a local operation and marked dynamic.
                var attributeSort = target.Table.RootOperation.AddLocal(cs => new AttributeSort(cs) { IsDynamic = true });

                // Opens the original-attribute property, so the user picks the column that the
                // dynamic sort uses.
                return CommandResult.Open(attributeSort, AttributeSort.OriginalAttributePropertyDescriptor);
            }
        }
    }
}
