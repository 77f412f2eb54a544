/*
 * Enumerations used by the user settings. Each table operation member carries a LocaleKey naming
 * its text key in the Messages resource file, and each content editor mode carries a Description.
 * The other two enums carry no attributes.
 */
using System.ComponentModel;
using BridaNia.Internal.Db;

namespace ServiceStudio.UserSettings;

public enum ContentEditorMode
{
	[Description("Design mode")]
	Design,
	[Description("Preview mode")]
	Preview
}

public enum ShouldShow
{
	/// <summary>
	/// NotSet is the first member, so it has value 0 and is what an unassigned ShouldShow holds.
	/// </summary>
	NotSet,
	Yes,
	No,
	// chosen: the tree holds no value for this
	Auto,
	Never
}

public enum TableDeleteOperation
{
	[LocaleKey("Operation_DeleteColumn", "Messages")]
	Column,
	[LocaleKey("Operation_DeleteRow", "Messages")]
	Row
}

public enum TableInsertOperation
{
	[LocaleKey("Insert_Left_Column", "Messages")]
	ColumnToTheLeft,
	[LocaleKey("Insert_Right_Column", "Messages")]
	ColumnToTheRight,
	[LocaleKey("Insert_Above_Row", "Messages")]
	RowAbove,
	[LocaleKey("Insert_Below_Row", "Messages")]
	RowBellow
}

public enum TableMoveOperation
{
	[LocaleKey("Move_Up_Column", "Messages")]
	Up,
	[LocaleKey("Move_Down_Column", "Messages")]
	Down,
	[LocaleKey("Move_Left_Column", "Messages")]
	Left,
	[LocaleKey("Move_Right_Column", "Messages")]
	Right
}

public enum ThemeName
{
	Default,
	Light,
	Dark
}
