/*
 * Bit flags naming the kinds of environment change, so one long value can carry several changes at
 * once and a listener can test for the ones it cares about. Each single flag takes its own bit,
 * from 1 up to 1L << 36, and three named masks combine some of them.
 */
using System;

namespace ServiceStudio.View {
	/// <summary>
	/// Flags lets values be joined with | and printed as a list of names; test bits with (value
	/// &amp; flag) != 0, because HasFlag(None) is always true.
	/// </summary>
	[Flags]
	public enum EnvironmentChangeType : long {
		None = 0,
		ModelChanged = 1,
		SelectedObjectChanged = 2,
		SelectedPropertyChanged = 4,
		OpenEditorsChanged = 8,
		ServerOperationStateChanged = 0x10,
		ContentEditorModeChanged = 0x20,
		ContextMenuOpenedOrClosed = 0x40,
		DoingDragDropChanged = 0x80,
		ServerMessagePaneOpenedOrClosed = 0x100,
		FindResultsChanged = 0x200,
		ModalPresenterOpenedOrClosed = 0x400,
		FileDialogOpenedOrClosed = 0x800,
		TreeNodeExpandedOrCollapsed = 0x1000,
		ContentEditorVisualizationChanged = 0x2000,
		BrowserNavigated = 0x4000,
		SelectedFolderChanged = 0x8000,
		SelectedESpaceTreeChanged = 0x10000,
		ViewStateChanged = 0x20000,
		/// <summary>
		/// Worked value: 0x1 | 0x2 | 0x4 | 0x8 | 0x10 | 0x8000 | 0x10000 = 0x1801F; BrowseChanges
		/// below is 0x1800E.
		/// </summary>
		ChangesAffectingAppliesTo = ModelChanged | SelectedObjectChanged | SelectedPropertyChanged | OpenEditorsChanged | ServerOperationStateChanged | SelectedFolderChanged | SelectedESpaceTreeChanged,
		BrowseChanges = SelectedObjectChanged | SelectedPropertyChanged | OpenEditorsChanged | SelectedFolderChanged | SelectedESpaceTreeChanged,
		/// <summary>
		/// All ORs just these six flags into 0x205E0.
		/// </summary>
		All = ContentEditorModeChanged | ContextMenuOpenedOrClosed | DoingDragDropChanged | ServerMessagePaneOpenedOrClosed | ModalPresenterOpenedOrClosed | ViewStateChanged,
		// chosen: the tree holds no value for this
		AppSection = 1L << 18,
		ApplicationDetailsChange = 1L << 19,
		Connection = 1L << 20,
		DisplayedPlatformElement = 1L << 21,
		ESpaces = 1L << 22,
		Environment = 1L << 23,
		General = 1L << 24,
		LogIn = 1L << 25,
		MenuEnabled = 1L << 26,
		ModulesConfigurationUpdated = 1L << 27,
		P4 = 1L << 28,
		Parameters = 1L << 29,
		ProcessingFinished = 1L << 30,
		References = 1L << 31,
		/// <summary>
		/// From here on, shifts must use 1L: an int 1 &lt;&lt; 32 would wrap back to 1, which is
		/// ModelChanged.
		/// </summary>
		RefreshLocalPreview = 1L << 32,
		Security = 1L << 33,
		ServerUnavailable = 1L << 34,
		ShowingStandaloneBubble = 1L << 35,
		Undone = 1L << 36
	}
}
