/*
 * Builds the context-menu commands for the query test outputs grid. GetCommands accepts only a
 * QueryRecordAttributeCommandTarget. It may first emit commands for the clicked header, then walks
 * each top-level output record with a non-null Record and emits hide or show record commands plus
 * a show command for each hidden attribute. The groupIndex handed to each command shifts its menu
 * group through the Order override. Hidden state is read from and changed through the
 * IQueryTestOutputsDataGridPresenter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.QueryEditors;

namespace ServiceStudio.Presenter.Commands;

/// <summary>
/// A command provider that hides/shows query records/attributes in the query test dialog.
/// </summary>
public sealed class QueryTestOutputsCommandProvider :
    AutoRegistryCommandProvider<QueryTestOutputsCommandProvider>
{
    public override bool AppliesTo(InteractionType interactionType)
    {
        // All bits of the context-menu flag must be present, so a combined interaction type that
        // includes it also matches.
        return (interactionType & InteractionType.QueryTestOutputsDataGridContextMenu) == InteractionType.QueryTestOutputsDataGridContextMenu;
    }

    protected override IEnumerable<ICommand> GetCommands(ICommandTarget target, IPresenter targetPresenter)
    {
        // Counts menu groups; each increment moves later commands into a higher group through
        // ShowOrHideCommand.Order.
        int groupIndex = 0;
        var presenter = targetPresenter as IQueryTestOutputsDataGridPresenter;
        var commandTarget = target as QueryRecordAttributeCommandTarget;
        // Any other target type yields no commands at all.
        if (commandTarget == null)
        {
            yield break;
        }

        var query = commandTarget.Query;
        var topQueryRecord = commandTarget.SelectedHeaderQueryRecord;
        if (topQueryRecord != null)
        {
            _ = commandTarget.SelectedHeaderAttribute;
            // Hides the clicked attribute with no parent name in group 0, ahead of everything
            // else.
            yield return new ShowOrHideAttributeTopLevelCommand(commandTarget, false);

            // The pre-increment passes 1 here, and the increment below leaves groupIndex at 2. The
            // per-record commands then start in a group of their own.
            foreach (var command in GetShowOrHideRecordCommands(query, topQueryRecord, null, presenter, ++groupIndex))
            {
                yield return command;
            }
            groupIndex++;
        }

        // TOP LEVEL RECORD STRUCTURES
        var records =
            (query is SimpleQuery ? ((SimpleQuery)query).QueryRecords.Cast<AbstractQueryRecord>() : ((AdvancedQuery)query).OutputStructure.Cast<AbstractQueryRecord>())
            .Where(record => record.Record != null);
        // records comes from QueryRecords for a SimpleQuery and otherwise from OutputStructure
        // with the query cast to AdvancedQuery. Entries whose Record is null are dropped.
        foreach (var record in records)
        {
            // Becomes the submenu parent name; for example "A.B" turns into "A in B".
            var parentDisplayName = ToXmlWithHtmlFormatting(record.DisplayName);
            // Record commands for every record share the current groupIndex.
            foreach (var command in GetShowOrHideRecordCommands(query, record, parentDisplayName, presenter, groupIndex))
            {
                yield return command;
            }

            bool isRecordHidden = presenter.IsQueryRecordHidden(record);
            var attributes =
                record.Record.GetAttributes().Where(attr => presenter.IsAttributeHidden(record, attr));
            // attributes is lazy, so both Any() and the loop below run the filter again against
            // the presenter's current state.
            bool hasHiddenAttributes = attributes.Any();
            // A hidden record that has no hidden attributes still falls through; its attribute
            // loop then runs over an empty sequence.
            if (!isRecordHidden && !hasHiddenAttributes)
            {
                continue; // no hidden attribute so it won't do anything
            }
            if (hasHiddenAttributes)
            {
                // Puts this record's attribute show commands in a new group. Because groupIndex
                // never goes back down, later records' commands also land in this raised group or
                // higher.
                groupIndex++;
            }
            foreach (var attribute in attributes)
            {
                // -1 marks that no grid row or column applies to these generated targets.
                var attributeTarget = new QueryRecordAttributeCommandTarget(query, record, attribute, -1, -1);
                var attributeCommand =
                    new ShowOrHideAttributeCommand(attributeTarget, parentDisplayName, true, groupIndex);
                yield return attributeCommand;
            }
        }
    }

    private static string ToXmlWithHtmlFormatting(string str)
    {
        // Only replaces each dot with " in "; no other escaping is done.
        return str.Replace(".", " in ");
    }

    /// <summary>
    /// Yields at most two commands: Hide when the record is visible, and Show when it is hidden or
    /// has hidden attributes. A visible record with one hidden attribute therefore gets both. A
    /// null parentDisplayName selects the top-level variants.
    /// </summary>
    private static IEnumerable<ShowOrHideRecordCommand> GetShowOrHideRecordCommands(
        AbstractQuery query, AbstractQueryRecord record, string? parentDisplayName,
        IQueryTestOutputsDataGridPresenter presenter, int groupIndex)
    {
        // The attribute is null because record commands read only SelectedHeaderQueryRecord.
        var commandTarget = new QueryRecordAttributeCommandTarget(query, record, null, -1, -1);
        bool isParentHidden = presenter.IsQueryRecordHidden(record);
        bool hasParentHiddenChildren = presenter.HasHiddenAttributes(record);
        if (!isParentHidden)
        {
            if (parentDisplayName == null)
            {
                yield return new ShowOrHideRecordTopLevelCommand(commandTarget, false, groupIndex);
            }
            else
            {
                yield return new ShowOrHideRecordCommand(commandTarget, parentDisplayName, false,
                    groupIndex);
            }
        }

        if (isParentHidden || hasParentHiddenChildren) // If it has no hidden children, this command does basically nothing
        {
            if (parentDisplayName == null)
            {
                yield return new ShowOrHideRecordTopLevelCommand(commandTarget, true, groupIndex);
            }
            else
            {
                yield return new ShowOrHideRecordCommand(commandTarget, parentDisplayName, true,
                    groupIndex);
            }
        }
    }


    /// <summary>
    /// Base command that shows or hides a query record or one of its attributes.
    /// </summary>
    [Command(InteractionType.QueryTestOutputsDataGridContextMenu)]
    public abstract class ShowOrHideCommand : ParameterizedCommand<QueryRecordAttributeCommandTarget>
    {
        /// <summary>
        /// Null for the top-level variants; it is handed back as the menu parent name.
        /// </summary>
        protected readonly string parentDisplayName; // may be null
        protected readonly bool show;
        protected readonly QueryRecordAttributeCommandTarget commandTarget;
        /// <summary>
        /// Added to the group order in the Order getter.
        /// </summary>
        protected int groupIndex;

        protected abstract string GetDisplayName();

        public ShowOrHideCommand(QueryRecordAttributeCommandTarget target, string parentDisplayName,
            bool show, int groupIndex)
        {
            this.commandTarget = target;
            this.parentDisplayName = parentDisplayName;
            this.show = show;
            this.groupIndex = groupIndex;
        }

        public override InteractionItemOrder Order
        {
            // The group order is offset by groupIndex while the in-group order is kept; a setter
            // call goes to the base property.
            get => new InteractionItemOrder(order.GroupOrder + groupIndex, order.InGroupOrder);
            set => base.Order = value;
        }

        protected override string GetParentDisplayName(QueryRecordAttributeCommandTarget target,
            IPresenter targetPresenter)
        {
            return parentDisplayName;
        }

        protected override string GetDisplayName(QueryRecordAttributeCommandTarget obj, IPresenter targetPresenter)
        {
            // Starts with Show or Hide depending on show, adds a quote and then the subclass's
            // name with dots replaced.
            return (show ? "Show" : "Hide") + " \"" + ToXmlWithHtmlFormatting(GetDisplayName());
        }
    }

    /// <summary>
    /// A command that shows or hides a query record attribute
    /// </summary>
    public class ShowOrHideAttributeCommand : ShowOrHideCommand
    {
        public ShowOrHideAttributeCommand(QueryRecordAttributeCommandTarget target,
            string parentDisplayName, bool show, int groupIndex) : base(target, parentDisplayName, show,
            groupIndex)
        {
        }

        protected override string GetDisplayName()
        {
            // Uses the attribute's name as referenced from the selected record, so the same
            // attribute can read differently under different records.
            return commandTarget.SelectedHeaderAttribute.GetDisplayNameUsedInReference(
              commandTarget.SelectedHeaderQueryRecord);
        }

        protected override CommandResult InnerExecute(QueryRecordAttributeCommandTarget target,
            IPresenter targetPresenter)
        {
            var presenter = (IQueryTestOutputsDataGridPresenter)targetPresenter;
            // Acts on this one attribute of the selected record; the presenter keeps the hidden
            // state.
            if (show)
            {
                presenter.ShowQueryRecordAttributes(commandTarget.SelectedHeaderQueryRecord,
                    commandTarget.SelectedHeaderAttribute.ToEnumerable());
            }
            else
            {
                presenter.HideQueryRecordAttributes(commandTarget.SelectedHeaderQueryRecord,
                    commandTarget.SelectedHeaderAttribute.ToEnumerable());
            }
            // Returns no CommandResult in either branch.
            return null;
        }
    }

    /// <summary>
    /// A command that shows or hides an attribute from the top level list.
    /// This way, it's not contextual with a parent record.
    /// </summary>
    public sealed class ShowOrHideAttributeTopLevelCommand : ShowOrHideAttributeCommand
    {
        /// <summary>
        /// No parent name and group 0, so it appears at the top of the menu.
        /// </summary>
        public ShowOrHideAttributeTopLevelCommand(QueryRecordAttributeCommandTarget target, bool show) : base(target,
            null, show, 0)
        {
        }
    }


    /// <summary>
    /// A command that shows or hides a query record
    /// </summary>
    public class ShowOrHideRecordCommand : ShowOrHideCommand
    {
        public ShowOrHideRecordCommand(QueryRecordAttributeCommandTarget target, string parentDisplayName,
            bool show, int groupIndex) : base(target, parentDisplayName, show, groupIndex)
        {
        }

        protected override string GetDisplayName()
        {
            // For example, a record shown as "Orders" gives the name "Record Orders".
            return "Record " + commandTarget.SelectedHeaderQueryRecord.DisplayName;
        }

        protected override CommandResult InnerExecute(QueryRecordAttributeCommandTarget target,
            IPresenter targetPresenter)
        {
            var presenter = (IQueryTestOutputsDataGridPresenter)targetPresenter;
            if (show)
            {
                // Record commands pass the record with an empty attribute sequence, unlike
                // attribute commands, which pass a single attribute.
                presenter.ShowQueryRecordAttributes(commandTarget.SelectedHeaderQueryRecord,
                    Enumerable.Empty<AbstractAttribute>());
            }
            else
            {
                presenter.HideQueryRecordAttributes(commandTarget.SelectedHeaderQueryRecord,
                    Enumerable.Empty<AbstractAttribute>());
            }
            return null;
        }
    }

    /// <summary>
    /// A command that shows or hides a record from the top level list.
    /// This way, it's not contextual with a parent record.
    /// </summary>
    public sealed class ShowOrHideRecordTopLevelCommand : ShowOrHideRecordCommand
    {
        /// <summary>
        /// A null parent name is what places this command at the top level.
        /// </summary>
        public ShowOrHideRecordTopLevelCommand(QueryRecordAttributeCommandTarget target,
            bool show, int groupIndex) : base(target, null, show, groupIndex)
        {
        }
    }
}
