using System;

namespace ServiceStudio.View {

	/// <summary>
	/// A wrapper for the lower dock layout that contains the Toolbox, Workspace, Explorer, Properties and Editor views.
	/// </summary>
	public interface IAggregatorView : ITopLevelView, IView, IDisposable, IDropTargetSubject {

		/// <summary>
		/// Gets a wrapper for the lower dock layout that contains the Toolbox, Workspace, Explorer, Properties and Editor views.
		/// </summary>
		/// <value>The workspace view.</value>
		IWorkspaceView WorkspaceView { get; }

		/// <summary>
		/// Gets the top pane view.
		/// </summary>
		/// <value>The top pane view.</value>
		ITopPaneView TopPaneView { get; }

		/// <summary>
		/// Gets the bottom pane view.
		/// </summary>
		/// <value>The bottom pane view.</value>
		IBottomPaneView BottomPaneView { get; }

		/// <summary>
		/// Gets the right pane view.
		/// </summary>
		/// <value>The right pane view.</value>
		IRightPaneView RightPaneView { get; }

		/// <summary>
		/// Gets the left pane view.
		/// </summary>
		/// <value>The left pane view.</value>
		ILeftPaneView LeftPaneView { get; }

		/// <summary>
		/// Gets the message banner view.
		/// </summary>
		/// <value>The message banner view.</value>
		IMessageBannerView MessageBannerView { get; }

		/// <summary>
		/// Gets the multiple editors view.
		/// </summary>
		/// <value>The multiple editors view.</value>
		IMultipleEditorsView MultipleEditorsView { get; }

		/// <summary>
		/// Gets the status bar view.
		/// </summary>
		/// <value>The status bar view.</value>
		IStatusBarView StatusBarView { get; }

		/// <summary>
		/// Gets whether the aggregator is enabled or not.
		/// </summary>
		/// <value>Whether the aggregator is enabled or not.</value>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Called when the aggregator view closes.
		/// </summary>
		event Action Closing;

		/// <summary>
		/// Called when doing drag drop changes.
		/// </summary>
		event Action DoingDragDropChanged;

		/// <summary>
		/// Called when the bottom pane visibility is requested.
		/// </summary>
		event Func<bool> BottomPaneVisibilityRequested;

		/// <summary>
		/// Called when the left pane visibility is requested.
		/// </summary>
		event Func<LeftPaneState> LeftPaneVisibilityRequested;

		/// <summary>
		/// Called when workspace panes info is requested
		/// </summary>
		event Func<WorkspacePanesInfo> WorkspacePanesInfoRequested;

		/// <summary>
		/// Called when workspace panes info changes
		/// </summary>
		event Action<WorkspacePanesInfo> WorkspacePanesInfoChanged;

		/// <summary>
		/// Updates the bottom pane visibility.
		/// </summary>
		void UpdateBottomPaneVisibility();

		/// <summary>
		/// Updates the left pane visibility.
		/// </summary>
		void UpdateLeftPaneVisibility();

		/// <summary>
		/// Refreshes the panes info.
		/// </summary>
		void RefreshPanesInfo();
	}
}
