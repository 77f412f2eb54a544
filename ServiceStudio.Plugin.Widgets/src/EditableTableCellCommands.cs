/*
 * Defines the editor commands that act on an editable table cell: move its column left or right,
 * add a column on either side, and delete its column. Each command receives a cell, climbs two
 * parents to reach the table, and delegates to the table's EditableTableDescriptor, which does the
 * actual column work. Only the move commands override InnerCanExecute, using the cell's own
 * CanMoveBefore and CanMoveAfter checks. The add and delete commands report widgets back to the
 * editor through CustomCommandResult.NewObjects.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.Widgets
{
    internal static class EditableTableCellCommands
    {
        private static void MoveColumn(ICustomWidget cell, bool left)
        {
            // A cell's parent is the header or body placeholder and that placeholder's parent is
            // the table, so this cast assumes the cell sits directly inside one of the table's
            // placeholders.
            var widget = (ICustomWidget) cell.GetParent().GetParent();
            ((EditableTableDescriptor)widget.GetCustomObjectDescriptor()).MoveColumn(widget, cell, left);
        }

        /// <summary>
        /// Asks the descriptor to build a new column next to the clicked cell, then moves the new
        /// widgets to the cell's position; the flag is inverted, so Add Column Left passes true
        /// here and false to MoveWidgetsToTargetPosition.
        /// </summary>
        private static IEnumerable<IWidget> AddColumn(ICustomWidget cell, bool left)
        {
            var widget = (ICustomWidget)cell.GetParent().GetParent();
            var desc = (EditableTableDescriptor)widget.GetCustomObjectDescriptor();
            var widgets = new List<IWidget>();
            widgets.AddRange(desc.CreateColumn(widget, null, cell, false).Cast<IWidget>());
            widgets.MoveWidgetsToTargetPosition(cell, !left);
            // The result keeps only widgets in the clicked cell's own placeholder, so clicking a
            // body cell reports just the new body cell and not the new header cell created with
            // it.
            IModelObject placeholder = cell.GetParent();
            return widgets.Where(w => w.GetParent() == placeholder);
        }

        /// <summary>
        /// Returns whatever widget the descriptor's DeleteColumn gives back, which the delete
        /// command then reports.
        /// </summary>
        private static ICustomWidget DeleteColumn(ICustomWidget cell)
        {
            var widget = (ICustomWidget)cell.GetParent().GetParent();
            return ((EditableTableDescriptor)widget.GetCustomObjectDescriptor()).DeleteColumn(widget, cell);
        }

        [CustomCommand(DisplayName = "Move Column Left", Icon = "MoveLeft.ico")]
        public class EditableTableMoveColLeftCommand : CustomWidgetCommand<EditableTableMoveColLeftCommand, EditableTableCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                MoveColumn(target, true);
                return new CustomCommandResult();
            }
            /// <summary>
            /// The move is offered only when the cell can move before its sibling; Move Column
            /// Right uses CanMoveAfter in the same way.
            /// </summary>
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return target.CanMoveBefore();
            }

            public override ShortcutKey GetShortcutKey(IShortcutKeysMappings mappings)
            {
                // Returns the shortcut resolved from the user's mappings, with a custom mapping
                // and a fallback key.
                return mappings.ShortcutWithCustomMapping(ShortcutKey.VK_l, ShortcutKey.VK_N);
            }
        }

        [CustomCommand(DisplayName = "Move Column Right", Icon = "MoveRight.ico")]
        public class EditableTableMoveColRightCommand : CustomWidgetCommand<EditableTableMoveColRightCommand, EditableTableCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                MoveColumn(target, false);
                return new CustomCommandResult();
            }

            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return target.CanMoveAfter();
            }

            public override ShortcutKey GetShortcutKey(IShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(ShortcutKey.VK_r, ShortcutKey.VK_S);
            }
        }

        [CustomCommand(DisplayName = "Add Column Left", Icon = "InsertColumnBefore.ico")]
        public class EditableTableCellAddColLeftCommand : CustomWidgetCommand<EditableTableCellAddColLeftCommand, EditableTableCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                var result = new CustomCommandResult();
                result.NewObjects.AddRange(AddColumn(target, true));
                return result;
            }
        }

        [CustomCommand(DisplayName = "Add Column Right", Icon = "InsertColumnAfter.ico")]
        public class EditableTableCellAddColRightCommand : CustomWidgetCommand<EditableTableCellAddColRightCommand, EditableTableCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                var result = new CustomCommandResult();
                result.NewObjects.AddRange(AddColumn(target, false));
                return result;
            }
        }

        [CustomCommand(DisplayName = "Delete Column", Icon = "DeleteColumn.ico")]
        public class EditableTableDeleteCommand : CustomWidgetCommand<EditableTableDeleteCommand, EditableTableCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // The collection initializer adds the single widget returned by DeleteColumn to
                // NewObjects.
                return new CustomCommandResult 
                {
                    NewObjects = { DeleteColumn(target) }
                };
            }
        }
    }
}
