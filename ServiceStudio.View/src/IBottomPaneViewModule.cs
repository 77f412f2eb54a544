using JetBrains.Annotations;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a bottom pane module.
	/// </summary>
	[PublicAPI]
	public interface IBottomPaneViewModule {

		/// <summary>
		/// Gets the associated bottom pane view.
		/// </summary>
		/// <value>The bottom pane view.</value>
		IBottomPaneView View { get; }

		/// <summary>
		/// One grid module for each tool pane; the debugger pane has its own module type.
		/// </summary>
		IDataGridViewModule FindResultsPane { get; }
		IDataGridViewModule FindConsumersPane { get; }
		IDataGridViewModule VerifyMessagesPane { get; }
		/// <summary>
		/// Server messages use a grid module like find results do.
		/// </summary>
		IDataGridViewModule ServerMessagesPane { get; }
		IDebuggerPaneViewModule DebuggerPane { get; }

		/// <summary>
		/// Occurs when the info for the bottom pane is needed.
		/// </summary>
		event BottomPaneViewGetBottomPaneInfoEventHandler GetBottomPaneInfo;

		/// <summary>
		/// Occurs when 'IsCollapsed' changes.
		/// </summary>
		event BottomPaneViewIsCollapsedChangedEventHandler IsCollapsedChanged;

		/// <summary>
		/// Occurs when the selected pane in the bottom pane changes.
		/// </summary>
		event BottomPaneViewSelectedPaneChangedEventHandler SelectedPaneChanged;

		/// <summary>
		/// Occurs when a pane is closed.
		/// </summary>
		event BottomPaneViewClosePaneEventHandler ClosePane;

		/// <summary>
		/// Occurs when Close all results is invoked with the shortcut.
		/// </summary>
		event BottomPaneViewCloseAllFindResultsEventHandler CloseAllFindResults;

		/// <summary>
		/// Refreshes the bottom pane visibility.
		/// </summary>
		void RefreshBottomPaneVisibility();

		/// <summary>
		/// Refreshes the inner panes visibility.
		/// </summary>
		void RefreshInnerPanes();

		/// <summary>
		/// Updates the pane info.
		/// </summary>
		/// <param name="info">The info.</param>
		void UpdatePaneInfo(PaneInfo info);

		/// <summary>
		/// Selects a pane by its identifier.
		/// </summary>
		/// <param name="paneId">The pane identifier.</param>
		void SelectPane(string paneId);
	}
}
