/*
 * Holds compile-time string constants that give the resource paths of shared images. Each value
 * joins a private folder prefix with a file name, so every path is itself a constant. The names
 * mix .ico and .png files, so a caller loading them must accept both formats.
 */
namespace ServiceStudio.Common {
	public static class CommonIcons {
		/// <summary>
		/// Private prefix shared by every icon path below. Changing it moves all of them at once,
		/// so the image files must move with it.
		/// </summary>
		const string Namespace = "ServiceStudio.Common/Images/";
		public const string BridaNia = Namespace + "BridaNia.ico";
		public const string ServiceStudio = Namespace + "ServiceStudio.ico";
		public const string Save = Namespace + "Save.png";
		public const string Help = Namespace + "Help.ico";
		public const string GrayHelp = Namespace + "HelpMenuGrey.ico";
		public const string Delete = Namespace + "Delete.ico";
		public const string Copy = Namespace + "Copy.ico";
		public const string Cut = Namespace + "Cut.ico";
		public const string Paste = Namespace + "Paste.ico";
		public const string Edit = Namespace + "Edit.png";
		public const string MoveUp = Namespace + "MoveUp.ico";
		public const string MoveDown = Namespace + "MoveDown.ico";
		public const string MoveLeft = Namespace + "MoveLeft.ico";
		public const string MoveRight = Namespace + "MoveRight.ico";
		public const string SortAscending = Namespace + "SortAscending.ico";
		public const string SortDescending = Namespace + "SortDescending.ico";
		public const string Properties = Namespace + "Properties.ico";
		public const string ClosedFolder = Namespace + "ClosedFolder.ico";
		public const string OpenFolder = Namespace + "OpenFolder.ico";
		public const string Run = Namespace + "Run.ico";
		public const string Close = Namespace + "Close.ico";
		public const string Installer = Namespace + "Installer.ico";
		public const string Refresh = Namespace + "Refresh.ico";
		public const string Excel = Namespace + "Excel.ico";

		/// <summary>
		/// A .png like Save and Edit, unlike most entries here.
		/// </summary>
		public const string Feedback = Namespace + "Feedback.png";
	}
}
