/*
 * Two editor commands add a column to an editable table widget, one on the left and one on the
 * right. Each command's InnerExecute passes its target widget and table descriptor to the shared
 * AddColumn helper, differing only in the left flag. AddColumn puts the objects from CreateColumn
 * into the command result's NewObjects.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.Widgets
{
	static class EditableTableCommands
	{
		static CustomCommandResult AddColumn(ICustomWidget widget, EditableTableDescriptor tableDescriptor, bool left)
		{
			var commandResult = new CustomCommandResult();
			// Only NewObjects is filled. Everything CreateColumn yields is added, so an empty
			// sequence gives a result with no new objects.
			commandResult.NewObjects.AddRange(tableDescriptor.CreateColumn(widget, null, null, left));
			return commandResult;
		}

		[CustomCommand(Icon = "InsertColumnBefore.ico", DisplayName = "Add Column Left")]
		public class EditableTableAddColLeftCommand : CustomWidgetCommand<EditableTableAddColLeftCommand, EditableTableDescriptor>
		{
			/// <summary>
			/// Passing true sets AddColumn's left parameter; the Right command passes false.
			/// </summary>
			protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
				=> AddColumn(target, TargetDescriptor, true);
		}

		[CustomCommand(Icon = "InsertColumnAfter.ico", DisplayName = "Add Column Right")]
		public class EditableTableAddColRightCommand : CustomWidgetCommand<EditableTableAddColRightCommand, EditableTableDescriptor>
		{
			protected override CustomCommandResult InnerExecute(ICustomWidget target, CustomCommandArgs args)
				=> AddColumn(target, TargetDescriptor, false);
		}
	}
}
