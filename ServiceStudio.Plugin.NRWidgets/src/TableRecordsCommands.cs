/*
 * Adds, moves and deletes table columns from a cell in a row, a header cell, or the table itself.
 * Each cell command finds the table as the cell's grandparent and passes the edit to the table's
 * widget descriptor, which it gets from the widget factory. It then reports the object that should
 * end up selected through the result's NewObjects. Row cell and header cell commands come in
 * matching pairs that call the same three static helpers, so a change to a helper affects both
 * kinds of cell. The move commands also check whether the cell can move, and they supply keyboard
 * shortcuts.
 */
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    /// <summary>
    /// Holds the private helpers shared by all cell commands, with the command classes nested
    /// inside it so the command framework can find them by their attributes.
    /// </summary>
    static class TableRecordsCommands
    {

        /// <summary>
        /// Passes the direction flag unchanged to the descriptor's MoveColumn and, when a table is
        /// found, returns the same cell it was given.
        /// </summary>
        static CustomCommandResult MoveColumn(ICustomWidget target, bool moveLeft)
        {
            // The result is created first, so every path returns a non-null result that may hold
            // no objects.
            var result = new CustomCommandResult();
            // A cell sits in a row whose parent is the table, so the grandparent is the table; a
            // missing table gives an empty result instead of an exception.
            var tableRecords = target?.GetParent()?.GetParent() as ICustomWidget;
            // When the target is null or its grandparent is not a custom widget, nothing is moved
            // and the empty result is returned.
            if (tableRecords != null)
            {
                // The descriptor is looked up from the factory on each call and is not kept
                // between commands.
                ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>().MoveColumn(tableRecords, target, moveLeft);
                // The moved cell is reported as the result so it stays the focused object after
                // the move.
                result.NewObjects.Add(target);
            }
            return result;
        }

        /// <summary>
        /// Turns the cell's position into an insertion index for the descriptor and returns the
        /// column object the descriptor creates.
        /// </summary>
        static CustomCommandResult AddNewColumn(ICustomWidget target, bool left)
        {
            var result = new CustomCommandResult();
            // Uses the same grandparent lookup as MoveColumn, so a cell outside a row inside a
            // table adds nothing.
            var tableRecords = target?.GetParent()?.GetParent() as ICustomWidget;
            if (tableRecords != null)
            {
                var descriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>();
                // A cell at index 2 inserts at 2 for left, pushing it right, and at 3 for right.
                var columnIndex = left ? target.GetIndexInParent() : target.GetIndexInParent() + 1;
                // The object returned by the descriptor becomes the command's result, so the new
                // column is what ends up selected.
                result.NewObjects.Add(descriptor.AddNewColumn(tableRecords, columnIndex));
            }
            return result;
        }

        /// <summary>
        /// Deletes the cell's column and picks a neighbouring cell in the same row, or the table,
        /// as the object to select afterwards.
        /// </summary>
        static CustomCommandResult DeleteColumn(ICustomWidget target)
        {
            var result = new CustomCommandResult();
            // This null check comes before any state is read, so a detached cell leaves the model
            // untouched.
            var tableRecords = target?.GetParent()?.GetParent() as ICustomWidget;
            if (tableRecords != null)
            {

                // The row is captured before the delete, because the target leaves it afterwards.
                var rowToCalcNewFoc = (target?.GetParent()) as IObjectWithWidgets;
                // The descriptor is fetched before the index is read, but the order only matters
                // in relation to the delete below.
                var descriptor = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>();
                // The index has to be read before the delete, because the target has no position
                // in the row once its column is removed.
                var newCellIndex = target.GetIndexInParent();
                // Focus moves to the previous cell: deleting index 3 focuses index 2, and deleting
                // index 0 focuses the new first cell at index 0.
                newCellIndex = newCellIndex == 0 ? 0 : newCellIndex - 1;
                // This runs only after the row and the focus index are captured, because both
                // depend on the cell still being in the row.
                descriptor.DeleteColumn(tableRecords, target);
                // When no cell remains at that index, such as after deleting the last column, the
                // table itself becomes the result.
                var prevChild = rowToCalcNewFoc.GetChildAtIndex(newCellIndex);              
                // The fallback to the table means the result never holds a null entry when the row
                // has no cell at the computed index.
                result.NewObjects.Add(prevChild ?? ((IModelObject) tableRecords));
            }
            return result;
        }

        /// <summary>
        /// Runs on the table widget itself, so the target is the table and no grandparent lookup is
        /// needed.
        /// </summary>
        [CustomCommand(Icon = "InsertColumnRight.ico", DisplayName = "Add New Column", OnlyShowIconInToolbar = true)]
        public class TableRecordsAddColumnRightCommand : CustomWidgetCommand<TableRecordsAddColumnRightCommand, TableRecordsDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                // Starts empty, so a failed add returns a result with no new objects.
                var result = new CustomCommandResult();
               // An index of -1 is passed as the column position when adding from the table
               // itself. A null return leaves the result empty.
               var newRecord = ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.GetWidgetDescriptor<ITableRecordsWidgetDescriptor>().AddNewColumn(target, -1);
                // Only a non-null column is reported, which keeps NewObjects free of null entries.
                if (newRecord != null)
                {
                    result.NewObjects.Add(newRecord);
                }
                return result;
            }
        }

        /// <summary>
        /// Row cell version of Move Column Left, and HeaderCellMoveLeftColumnCommand matches it.
        /// </summary>
        [CustomCommand(Icon = "MoveColumnLeft.ico", DisplayName = "Move Column Left", OnlyShowIconInToolbar = true)]
        public class RowCellMoveLeftColumnCommand : CustomWidgetCommand<RowCellMoveLeftColumnCommand, RowCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
               // A true flag asks MoveColumn for a move to the left.
               return MoveColumn(target, true);
            }
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                // The move is offered only when the cell can move before its sibling.
                return target.CanMoveBefore();
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.IShortcutKeysMappings mappings)
            {
                // The default shortcut pairs Down with Left for moving a column left; the Right
                // command below uses Up with Right.
                return mappings.ShortcutWithCustomMapping(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Down, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Left);
            }
        }

        /// <summary>
        /// Row cell version of Move Column Right, and HeaderCellMoveRightColumnCommand matches it.
        /// </summary>
        [CustomCommand(Icon = "MoveColumnRight.ico", DisplayName = "Move Column Right", OnlyShowIconInToolbar = true)]
        public class RowCellMoveRightColumnCommand : CustomWidgetCommand<RowCellMoveRightColumnCommand, RowCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return MoveColumn(target, false);
            }

            /// <summary>
            /// Uses CanMoveAfter, the counterpart of the Left command's CanMoveBefore check.
            /// </summary>
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return target.CanMoveAfter();
            }

            /// <summary>
            /// Uses the Up and Right pair, as opposed to Down and Left for the Left command.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.IShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Up, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Right);
            }
        }

        /// <summary>
        /// Inserts at the cell's own index, so the new column takes that position.
        /// </summary>
        [CustomCommand(Icon = "InsertColumnLeft.ico", DisplayName = "Add New Column Left", OnlyShowIconInToolbar = true)]
        public class RowCellAddLeftColumnCommand : CustomWidgetCommand<RowCellAddLeftColumnCommand, RowCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return AddNewColumn(target, true);
            }
        }

        /// <summary>
        /// Inserts at the cell's index plus one, so the new column follows the cell's column.
        /// </summary>
        [CustomCommand(Icon = "InsertColumnRight.ico", DisplayName = "Add New Column Right", OnlyShowIconInToolbar = true)]
        public class RowCellAddRightColumnCommand : CustomWidgetCommand<RowCellAddRightColumnCommand, RowCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return AddNewColumn(target, false);
            }
        }

        /// <summary>
        /// Has no InnerCanExecute override, so its availability comes from the base command.
        /// </summary>
        [CustomCommand(Icon = "DeleteColumn.ico", DisplayName = "Delete Column", OnlyShowIconInToolbar = true)]
        public class RowCellDeleteColumnCommand : CustomWidgetCommand<RowCellDeleteColumnCommand, RowCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return DeleteColumn(target);
            }

        }

        /// <summary>
        /// Header cell commands repeat the row cell commands, so a column can be edited from either
        /// kind of cell.
        /// </summary>
        [CustomCommand(Icon = "MoveColumnLeft.ico", DisplayName = "Move Column Left", OnlyShowIconInToolbar = true)]
        public class HeaderCellMoveLeftColumnCommand : CustomWidgetCommand<HeaderCellMoveLeftColumnCommand, HeaderCellDescriptor>
        {
            /// <summary>
            /// Calls the same helper as the row cell command, so a header cell also needs the table
            /// as its grandparent.
            /// </summary>
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return MoveColumn(target, true);
            }
            /// <summary>
            /// Uses the same move check as the row cell version, so both kinds of cell enable and
            /// disable together.
            /// </summary>
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return target.CanMoveBefore();
            }

            /// <summary>
            /// Uses the same shortcut pair as RowCellMoveLeftColumnCommand.
            /// </summary>
            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.IShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Down, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Left);
            }
        }

        [CustomCommand(Icon = "MoveColumnRight.ico", DisplayName = "Move Column Right", OnlyShowIconInToolbar = true)]
        public class HeaderCellMoveRightColumnCommand : CustomWidgetCommand<HeaderCellMoveRightColumnCommand, HeaderCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return MoveColumn(target, false);
            }

            /// <summary>
            /// Matches the row cell Right command, so a header cell can move right only under the
            /// same condition.
            /// </summary>
            protected override bool InnerCanExecute(ICustomWidget target)
            {
                return target.CanMoveAfter();
            }

            public override BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey GetShortcutKey(BridaNia.ServiceStudio.ShortcutKeys.IShortcutKeysMappings mappings)
            {
                return mappings.ShortcutWithCustomMapping(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Up, BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.Right);
            }
        }

        /// <summary>
        /// Inserts before the header cell's column, using the same index rule as the row cell
        /// version.
        /// </summary>
        [CustomCommand(Icon = "InsertColumnLeft.ico", DisplayName = "Add New Column Left", OnlyShowIconInToolbar = true)]
        public class HeaderCellAddLeftColumnCommand : CustomWidgetCommand<HeaderCellAddLeftColumnCommand, HeaderCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return AddNewColumn(target, true);
            }
        }

        /// <summary>
        /// Inserts after the header cell's column.
        /// </summary>
        [CustomCommand(Icon = "InsertColumnRight.ico", DisplayName = "Add New Column Right", OnlyShowIconInToolbar = true)]
        public class HeaderCellAddRightColumnCommand : CustomWidgetCommand<HeaderCellAddRightColumnCommand, HeaderCellDescriptor>
        {
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {
                return AddNewColumn(target, false);
            }
        }

        /// <summary>
        /// Deleting from a header cell removes the whole column, just as deleting from a row cell
        /// does.
        /// </summary>
        [CustomCommand(Icon = "DeleteColumn.ico", DisplayName = "Delete Column", OnlyShowIconInToolbar = true)]
        public class HeaderCellDeleteColumnCommand : CustomWidgetCommand<HeaderCellDeleteColumnCommand, HeaderCellDescriptor>
        {

            /// <summary>
            /// Focus afterwards goes to the previous cell in the header's parent, or to the table
            /// when no cell remains there.
            /// </summary>
            protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
            {               
                return DeleteColumn(target);
            }

        }

    }
}
