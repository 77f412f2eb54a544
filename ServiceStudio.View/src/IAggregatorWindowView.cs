using System;
using System.Collections.Generic;
using System.Threading;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {

	/// <summary>
	/// Represents the abstraction of a window which contains an Aggregator view.
	/// </summary>
	public interface IAggregatorWindowView : IView, IDisposable {
		/// <summary>
		/// The tab currently selected in the window; changes are reported through
		/// SelectedViewChanged.
		/// </summary>
		ITopLevelView SelectedView { get; set; }

		/// <summary>
		/// When the flag is true the new aggregator gets its own thread.
		/// </summary>
		IAggregatorView CreateAggregatorView(bool createNewThreadForNewAggregator = false);

		IServerPageTopLevelView CreateServerView();

		IBridaNiaBrowserView CreateBridaNiaBrowserView(Uri forgeAddress);

		bool IsBridaNiaBrowserTabHeaderVisible { get; set; }

		void RemoveAggregator(IAggregatorView aggregatorView);

		/// <summary>
		/// A null index lets the implementation choose where to place the aggregator.
		/// </summary>
		void InsertAggregator(IAggregatorView aggregatorView, int? index);

		void MoveAggregator(IAggregatorView aggregatorView, int targetIndex);

		/// <summary>
		/// Returns the tab position of the given view within this window.
		/// </summary>
		int GetTopLevelViewTabIndex(ITopLevelView view);

		/// <summary>
		/// Window geometry is read only; Scaling is the display scale factor to apply to these
		/// values.
		/// </summary>
		int Left { get; }

		int Top { get; }

		int Width { get; }

		int Height { get; }

		double Scaling { get; }

		bool IsMaximized { get; }

		bool IsActive { get; }

		void Restore();

		event Action OpenNotificationsHubRequested;

		event Action<ITopLevelView> SelectedViewChanged;

		/// <summary>
		/// Supplies menu items for the given interaction type when a menu is built.
		/// </summary>
		event Func<InteractionType, IEnumerable<InteractionItem>> GetMenuItems;

		/// <summary>
		/// Called when the view window is closing.
		/// </summary>
		event Func<CancellationToken, bool> Closing;

		/// <summary>
		/// Called when the user cancels the close operation.
		/// </summary>
		event Action ClosureCanceled;

		/// <summary>
		/// Requests the window to shutdown. ShutdownRequested is usually triggered by the application.
		/// </summary>
		event Action ShutdownRequested;

		/// <summary>
		/// Requests the window to cancel a pending shutdown operation.
		/// </summary>
		event Action ShutdownCancelled;

		/// <summary>
		/// This event is triggered whenever the clipboard changes.
		/// </summary>
		void OnClipboardChanged();

		/// <summary>
		/// Shows the window.
		/// </summary>
		void Show();

		void Close();
	}
}
