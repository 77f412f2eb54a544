/*
 * Manages the editor's bottom pane. It keeps three things: a list of tab descriptors held in a
 * fixed type order, the id of the selected tab, and an open or collapsed flag, all of which the
 * view reads back through GetBottomPaneInfo. The verify-messages and debugger tabs are built in
 * the constructor. Find-results, find-consumers and server-messages tabs are built on demand
 * through PresenterFactory, added with UpsertPane, selected, and the pane is then opened. Each
 * on-demand presenter's Closed event removes its tab and child presenter, and close requests from
 * the view are routed to that presenter's Close. Visibility changes raise
 * BottomPaneVisibilityChanged and, unless the view reported them, ask the view to refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
	/// <summary>
	/// Also acts as an IPendingStateProvider, reporting the pane's open state and tabs for
	/// diagnostics.
	/// </summary>
	public sealed class BottomPanePresenter : AbstractPresenter, IBottomPanePresenter, IPendingStateProvider
	{
		private const string VerifyMessagesPaneId = "verifyMessagesPane";
		private const string DebuggerPaneId = "debuggerPane";
		private const string FindResultsPaneId = "findResultsPane";
		private const string FindConsumersPaneId = "findConsumersPane";
		private const string ServerMessagesPaneId = "serverMessagesPane";
		private const string DebuggerLabel = "Debugger";
		private readonly IBottomPaneView view;
		/// <summary>
		/// Tab descriptors in display order, kept sorted by GetPaneOrder. Ids are unique because
		/// UpsertPane replaces an entry with the same id.
		/// </summary>
		private readonly List<ServiceStudio.View.PaneInfo> panes =
			new List<ServiceStudio.View.PaneInfo>();
		/// <summary>
		/// Find-results presenters keyed by tab id. With NewFindResults each search gets its own
		/// view name as key; otherwise all share "findResultsPane".
		/// </summary>
		private readonly IDictionary<string, IFindResultsPanePresenter> findResultsPanes =
			new Dictionary<string, IFindResultsPanePresenter>();
		/// <summary>
		/// An empty string means no tab is selected; RemovePane resets it to that when the selected
		/// tab is removed.
		/// </summary>
		private string selectedPaneId = "";
		/// <summary>
		/// At most one find-consumers and one server-messages presenter are held. A new one is
		/// created only after the previous one is closed, and each is set to null in its Closed
		/// handler.
		/// </summary>
		private IFindConsumersResultsPanePresenter findConsumersPanePresenter;
		private IServerMessagesPanePresenter serverMessagesPanePresenter;
		/// <summary>
		/// Last debugger icon and tooltip pushed to the tab, used to skip redundant view refreshes.
		/// </summary>
		private Icon currentDebuggerIcon;
		private string currentDebuggerToolTip;
		private bool isOpen;

		/// <summary>
		/// Because isOpen starts false, setting IsOpen to false raises no event and requests no
		/// view refresh. view.Load runs only after the panes exist and the view events are hooked,
		/// so a query from the view during loading finds a complete pane list.
		/// </summary>
		public BottomPanePresenter(
			string id,
			IPresenter parentPresenter,
			IBottomPaneView view) : base(id, parentPresenter, MergeContext.None, view)
		{
			this.view = view;
			CreatePanes();
			SubscribeViewEvents();
			IsOpen = false;
			OpenInBrowserUtils.BrowserOpened += OnBrowserOpened;
			view.Load();
		}

		public event Action<BottomPaneType> SelectedPaneChanged;

		public event Action BottomPaneVisibilityChanged;

		public bool IsOpen
		{
			get => isOpen;
			private set => SetIsOpen(
				value,
				false);
		}

		/// <summary>
		/// When fromView is true the view has already changed its own collapse state, so
		/// RefreshBottomPaneVisibility is skipped to avoid echoing the change back. Setting an
		/// unchanged value does nothing and raises no event.
		/// </summary>
		private void SetIsOpen(
			bool value,
			bool fromView)
		{
			if (isOpen == value)
			{
				return;
			}
			isOpen = value;
			BottomPaneVisibilityChanged?.Invoke();
			if (!fromView)
			{
				((IBottomPaneViewModule)view).RefreshBottomPaneVisibility();
			}
		}

		/// <summary>
		/// Maps the selected id to its presenter and returns it only if it is still a child
		/// presenter. The result is null for an empty or unknown id, or for a presenter already
		/// removed from the children.
		/// </summary>
		public AbstractPresenter SelectedPane
		{
			get
			{
				var selectedPresenter = GetPresenterOf(selectedPaneId);
				return ChildPresenters.SingleOrDefault(presenter => presenter == selectedPresenter);
			}
		}

		/// <summary>
		/// Prefers the selected tab when it is a find-results pane, otherwise takes the last
		/// find-results child, or null if there is none.
		/// </summary>
		public IFindResultsPanePresenter GetActiveFindResultsPane()
		{
			return SelectedPane as IFindResultsPanePresenter ?? ChildPresenters.OfType<IFindResultsPanePresenter>().LastOrDefault();
		}

		/// <summary>
		/// View events are unhooked before the base dispose. BrowserOpened is a static event, so
		/// keeping the handler attached would keep this presenter reachable.
		/// </summary>
		public override void Dispose()
		{
			((IBottomPaneViewModule)view).GetBottomPaneInfo -= GetBottomPaneInfo;
			((IBottomPaneViewModule)view).IsCollapsedChanged -= OnViewIsCollapsedChanged;
			((IBottomPaneViewModule)view).SelectedPaneChanged -= OnViewSelectedPaneChanged;
			((IBottomPaneViewModule)view).ClosePane -= OnViewClosePane;
			((IBottomPaneViewModule)view).CloseAllFindResults -= OnViewCloseAllFindResults;
			base.Dispose();
			OpenInBrowserUtils.BrowserOpened -= OnBrowserOpened;
		}

		/// <summary>
		/// When the pane differs from the selected one, the view selects it and SelectedPaneChanged
		/// is raised, but the open state is left as it is. Only reselecting the current pane opens
		/// a collapsed pane. GetIdOf throws for a view that belongs to no known pane.
		/// </summary>
		public void SelectPane(
			IView pane)
		{
			var paneId = GetIdOf(pane);
			if (paneId != selectedPaneId)
			{
				((IBottomPaneViewModule)view).SelectPane(paneId);
				selectedPaneId = paneId;
				SelectedPaneChanged?.Invoke(GetPaneType(paneId));
				return;
			}
			if (!IsOpen)
			{
				IsOpen = true;
			}
		}

		/// <summary>
		/// Find-results tabs are rejected because several can share that type. First throws
		/// InvalidOperationException when no tab of the type exists, for example ServerMessagesPane
		/// before GetServerMessagesPanePresenter has added it.
		/// </summary>
		public PaneInfo GetPaneStatus(
			BottomPaneType pane)
		{
			if (pane == BottomPaneType.FindResultsPane)
			{
				throw new ArgumentException(
					message: "Presenter.BottomPanePresenter.GetPaneStatus: Invalid pane type",
					paramName: nameof(pane));
			}
			return panes.First(info => (info.type == pane));
		}

		public PaneInfo GetPaneStatus(
			string paneId)
		{
			// Throws InvalidOperationException when no tab has this id.
			return panes.First(info => (info.id == paneId));
		}

		public void SetPaneStatus(
			IView panelView,
			Icon icon,
			string toolTip,
			string title)
		{
			// icon must be non-null because its URL is read. A view that has no tab makes GetIdOf
			// throw.
			UpdatePaneStatus(GetIdOf(panelView), icon.URL, toolTip, title);
		}

		public void TogglePaneVisibility()
		{
			IsOpen = !IsOpen;
		}

		public void RefreshDebuggerPaneIconAndToolTip()
		{
			var debuggerPane = DebuggerPanePresenter;
			debuggerPane.GetStatus(out Icon icon, out string toolTip);
			// Identical status is skipped, so the InnerRefreshView that runs on every refresh does
			// not trigger a RefreshInnerPanes each time.
			if (icon == currentDebuggerIcon && toolTip == currentDebuggerToolTip)
			{
				return;
			}
			currentDebuggerIcon = icon;
			currentDebuggerToolTip = toolTip;
			// Updates the debugger tab entry, stored under "debuggerPane", and refreshes the view.
			UpdatePaneStatus(
				"debuggerPane",
				icon.URL,
				toolTip,
				"Debugger"
			);
		}

		/// <summary>
		/// Prepares a view and tab id, creates the presenter for them, then registers, selects and
		/// opens its tab.
		/// </summary>
		public IFindResultsPanePresenter GetFindResultsPanePresenter(
			ESpace eSpace,
			string title,
			Func<IEnumerable<ServiceStudio.View.FindResultsPaneEntry>, Pair<int, int>> replacer,
			bool forFindUsages)
		{
			// With NewFindResults on, each call creates a fresh closable view whose ViewName
			// becomes the tab id. With it off, every existing find-results presenter is closed and
			// the single non-closable "findResultsPane" tab is reused.
			var findResultsView = PrepareFindResultsView();
			var dataGridView = findResultsView.Item1;
			var paneId = findResultsView.Item2;
			var canClose = findResultsView.Item3;
			var presenter = PresenterFactory.Current.CreateFindResultsPanePresenter(
				paneId,
				this,
				dataGridView,
				eSpace,
				replacer,
				forFindUsages,
				title
			);
			AddFindResultsPane(
				presenter,
				paneId,
				title,
				canClose
			);
			return presenter;
		}

		public IFindConsumersResultsPanePresenter GetFindConsumersResultsPanePresenter(
			AbstractObject target,
			ESpace eSpace,
			Action cancel,
			string title,
			IEnumerable<Pair<BridaNia.ObjectKeys.ObjectKey, string>> modules)
		{
			// Snapshotted to an array before closing. Closing happens before the field is
			// overwritten, so a Closed handler run during Close still sees the previous presenter.
			var existingPresenters = ChildPresenters.OfType<IFindConsumersResultsPanePresenter>().ToArray();
			existingPresenters.Apply(presenter => presenter.Close());
			findConsumersPanePresenter = PresenterFactory.Current.CreateFindConsumersResultsPanePresenter(
				"FindConsumersResultsPanePresenter",
				this,
				((IBottomPaneViewModule)view).FindConsumersPane.View,
				eSpace,
				target,
				cancel,
				modules
			);
			findConsumersPanePresenter.StatusChanged += OnFindConsumersStatusChanged;
			findConsumersPanePresenter.Closed += OnFindConsumersPaneClosed;
			// Uses the ExecuteTab type, so GetPaneOrder places it after server messages and before
			// find results. Whether it can close follows the NewFindResults flag.
			UpsertPane(new ServiceStudio.View.PaneInfo
			{
				id = "findConsumersPane",
				label = title,
				type = BottomPaneType.ExecuteTab,
				viewName = "findConsumersPane",
				icon = "img_findconsumersToolbar".ToIcon().URL,
				canClose = FeaturesProvider.Values.NewFindResults
			});
			selectedPaneId = "findConsumersPane";
			IsOpen = true;
			((IBottomPaneViewModule)view).RefreshInnerPanes();
			return findConsumersPanePresenter;
		}

		public void CloseServerMessagesPanePresenters()
		{
			serverMessagesPanePresenter?.Close();
		}

		public IServerMessagesPanePresenter GetServerMessagesPanePresenter(
			ESpace eSpace,
			int serverOperationId,
			string title,
			int numOfSteps)
		{
			// The previous server-messages presenter is closed before a new one replaces the
			// field.
			serverMessagesPanePresenter?.Close();
			// For example, operation 7 with title "Publish" gives
			// "ServerMessagesPanePresenter7PublishServerMessages".
			var presenterId = "ServerMessagesPanePresenter" + serverOperationId + title +
				"ServerMessages";
			serverMessagesPanePresenter = PresenterFactory.Current.CreateServerMessagesPanePresenter(
				presenterId,
				serverOperationId,
				this,
				((IBottomPaneViewModule)view).ServerMessagesPane.View,
				eSpace,
				numOfSteps
			);
			serverMessagesPanePresenter.Closed += OnServerMessagesPaneClosed;
			UpsertPane(new ServiceStudio.View.PaneInfo
			{
				id = "serverMessagesPane",
				type = BottomPaneType.ServerMessagesPane,
				viewName = "serverMessagesPane",
				label = title,
				canClose = false
			});
			selectedPaneId = "serverMessagesPane";
			IsOpen = true;
			((IBottomPaneViewModule)view).RefreshInnerPanes();
			return serverMessagesPanePresenter;
		}

		public IVerifyMessagesPanePresenter VerifyMessagesPanePresenter
		{
			get;
			private set;
		} = null;

		public IActivityPaneCommandTarget ActivityPanePresenter
		{
			get;
			private set;
		} = null;

		public IDebuggerPanePresenter DebuggerPanePresenter
		{
			get;
			private set;
		} = null;

		protected override void InnerRefreshView()
		{
			base.InnerRefreshView();
			// Only a selected find-consumers pane is refreshed here. The debugger status is
			// checked on every refresh, relying on its cache to stay cheap.
			var findConsumersPane = SelectedPane as IFindConsumersResultsPanePresenter;
			if (findConsumersPane != null)
			{
				findConsumersPane.Refresh();
			}
			RefreshDebuggerPaneIconAndToolTip();
		}

		private void CreatePanes()
		{
			// The verify status update follows the upsert because UpdatePane ignores ids not yet
			// in the list, so status pushed back before the tab existed would be dropped.
			VerifyMessagesPanePresenter = PresenterFactory.Current.CreateVerifyMessagesPanePresenter(
				"verifyMessagesPane",
				this,
				((IBottomPaneViewModule)view).VerifyMessagesPane.View
			);
			UpsertPane(new ServiceStudio.View.PaneInfo
			{
				id = "verifyMessagesPane",
				type = BottomPaneType.VerifyMessagesPane,
				viewName = "verifyMessagesPane",
				canClose = false
			});
			VerifyMessagesPanePresenter.UpdatePaneStatus();
			DebuggerPanePresenter = PresenterFactory.Current.CreateDebuggerPanePresenter(
				"debuggerPane",
				this,
				((IBottomPaneViewModule)view).DebuggerPane.View
			);
			UpsertPane(new ServiceStudio.View.PaneInfo
			{
				id = "debuggerPane",
				type = BottomPaneType.Debugging,
				viewName = "debuggerPane",
				label = "Debugger",
				canClose = false
			});
			// The activity presenter shares the debugger view and gets no tab of its own.
			ActivityPanePresenter = new ActivityPanePresenterNew(
				"activityPane",
				this,
				((IBottomPaneViewModule)view).DebuggerPane.View
			);
		}

		private void SubscribeViewEvents()
		{
			((IBottomPaneViewModule)view).GetBottomPaneInfo += GetBottomPaneInfo;
			((IBottomPaneViewModule)view).IsCollapsedChanged += OnViewIsCollapsedChanged;
			((IBottomPaneViewModule)view).SelectedPaneChanged += OnViewSelectedPaneChanged;
			((IBottomPaneViewModule)view).ClosePane += OnViewClosePane;
			((IBottomPaneViewModule)view).CloseAllFindResults += OnViewCloseAllFindResults;
		}

		/// <summary>
		/// Returns the view to bind, the tab id, and whether the tab can be closed.
		/// </summary>
		private (IDataGridView, string, bool) PrepareFindResultsView()
		{
			var newFindResults = FeaturesProvider.Values.NewFindResults;
			if (newFindResults)
			{
				var findResultsView = view.CreateFindResultsView();
				return new ValueTuple<IDataGridView, string, bool>
				(
					findResultsView,
					findResultsView.ViewName,
					true
				);
			}
			ChildPresenters.OfType<IFindResultsPanePresenter>().ToArray().Apply(presenter => presenter.Close());
			return new ValueTuple<IDataGridView, string, bool>
			(
				((IBottomPaneViewModule)view).FindResultsPane.View,
				"findResultsPane",
				false
			);
		}

		private void AddFindResultsPane(
			IFindResultsPanePresenter pane,
			string paneIdentifier,
			string title,
			bool canClose)
		{
			// The indexer replaces any presenter already stored under this id, such as the shared
			// "findResultsPane" id.
			findResultsPanes[paneIdentifier] = pane;
			pane.Closed += OnPaneClosed;
			UpsertPane(new ServiceStudio.View.PaneInfo
			{
				id = paneIdentifier,
				type = BottomPaneType.FindResultsPane,
				viewName = paneIdentifier,
				icon = "SU_TT_OutputProperty".ToIcon().URL,
				label = title,
				canClose = canClose
			});
			selectedPaneId = paneIdentifier;
			IsOpen = true;
			((IBottomPaneViewModule)view).RefreshInnerPanes();

			// This local function captures this pane and its id, so each registration unsubscribes
			// and removes only itself. The child check covers a presenter that has already been
			// removed.
			void OnPaneClosed()
			{
				pane.Closed -= OnPaneClosed;
				findResultsPanes.Remove(paneIdentifier);
				RemovePane(paneIdentifier);
				if (ChildPresenters.Any(presenter => presenter.Id == pane.Id))
				{
					RemoveChildPresenterById(pane.Id);
				}
				((IBottomPaneViewModule)view).RefreshInnerPanes();
			}
		}

		private void UpsertPane(
			ServiceStudio.View.PaneInfo paneInfo)
		{
			// A known id is replaced in place, keeping its position.
			var existingIndex = panes.FindIndex(a => a.id == paneInfo.id);
			if (existingIndex >= 0)
			{
				panes[existingIndex] = paneInfo;
				return;
			}
			// Example: for panes Verify(0), Debugging(1), FindResults(4), an ExecuteTab(3) goes in
			// at index 2, the first entry with a higher order. Tabs of equal order go after
			// existing ones, so find-results tabs keep their creation order.
			var insertIndex = panes.FindIndex(a => GetPaneOrder(a.type) > GetPaneOrder(paneInfo.type));
			if (insertIndex < 0)
			{
				panes.Add(paneInfo);
				return;
			}
			panes.Insert(insertIndex, paneInfo);
		}

		private static int GetPaneOrder(
			BottomPaneType paneType)
		{
			switch (paneType)
			{
				case BottomPaneType.VerifyMessagesPane:
					return 0;
				case BottomPaneType.Debugging:
					return 1;
				case BottomPaneType.ServerMessagesPane:
					return 2;
				case BottomPaneType.ExecuteTab:
					return 3;
				case BottomPaneType.FindResultsPane:
					return 4;
				default:
					// Any other type sorts after all known types.
					return 5;
			}
		}

		private void RemovePane(
			string paneId)
		{
			// An unknown id is ignored.
			var index = panes.FindIndex(a => a.id == paneId);
			if (index < 0)
			{
				return;
			}
			panes.RemoveAt(index);
			if (selectedPaneId == paneId)
			{
				selectedPaneId = "";
			}
		}

		private void UpdatePane(
			ServiceStudio.View.PaneInfo update)
		{
			var index = panes.FindIndex(a => a.id == update.id);
			if (index < 0)
			{
				return;
			}
			var existing = panes[index];
			// Merges into the stored entry. Id, type, viewName and canClose are kept, tooltip is
			// kept when the update's is null or empty, and label is kept when null. Icon is always
			// replaced, even with null.
			panes[index] = new ServiceStudio.View.PaneInfo
			{
				id = existing.id,
				type = existing.type,
				viewName = existing.viewName,
				tooltip = (BridaNia.RuntimeCommon.CollectionsExtensions.IsNullOrEmpty(update.tooltip) ? existing.tooltip : update.tooltip),
				icon = update.icon,
				label = (update.label ?? existing.label),
				canClose = existing.canClose
			};
		}

		private void OnViewSelectedPaneChanged(
			string paneId)
		{
			// Ids not in the list are ignored. The view is not told to select, since it reported
			// the change itself.
			if (panes.All(pane => pane.id != paneId))
			{
				return;
			}
			selectedPaneId = paneId;
			SelectedPaneChanged?.Invoke(GetPaneType(paneId));
		}

		private void OnViewClosePane(
			string paneId)
		{
			// Find-results ids are checked first. The server-messages tab is still closed here
			// even though its descriptor says it cannot close.
			if (findResultsPanes.TryGetValue(
				paneId,
				out var findResultsPane
			))
			{
				findResultsPane.Close();
				return;
			}
			// Closes the find-consumers presenter when its tab is closed.
			if (paneId == "findConsumersPane")
			{
				findConsumersPanePresenter?.Close();
				return;
			}
			if (paneId == "serverMessagesPane")
			{
				serverMessagesPanePresenter?.Close();
			}
		}

		private void OnViewCloseAllFindResults()
		{
			// Copied first because each Closed handler removes its entry from findResultsPanes,
			// which would break a live enumeration of the dictionary.
			var presenters = findResultsPanes.Values.ToArray();
			for (int num = 0; num < presenters.Length; num++)
			{
				presenters[num].Close();
			}
		}

		private BottomPaneInfo GetBottomPaneInfo()
		{
			BottomPaneInfo result = default(BottomPaneInfo);
			bool flag = !IsOpen;
			result.collapsed = flag;
			result.selectedPaneId = selectedPaneId;
			// The view gets a copy of the list, not the list itself.
			result.panesInfo = panes.ToArray();
			return result;
		}

		private void OnViewIsCollapsedChanged(
			bool isCollapsed)
		{
			SetIsOpen(
				!isCollapsed,
				true
			);
		}

		private void UpdatePaneStatus(
			string paneId,
			string iconUrl,
			string toolTip,
			string label)
		{
			// A null label keeps the stored label, as UpdatePane merges fields.
			UpdatePane(
				new ServiceStudio.View.PaneInfo
				{
					id = paneId,
					tooltip = toolTip,
					label = label,
					icon = iconUrl
				}
			);
			((IBottomPaneViewModule)view).RefreshInnerPanes();
		}

		private string GetIdOf(
			IView paneView)
		{
			if (paneView == VerifyMessagesPanePresenter?.View)
			{
				return "verifyMessagesPane";
			}
			if (paneView == DebuggerPanePresenter?.View)
			{
				return "debuggerPane";
			}
			if (paneView == findConsumersPanePresenter?.View)
			{
				return "findConsumersPane";
			}
			// The server-messages view is looked up among the child presenters rather than through
			// the field.
			var serverMessagesView = ChildPresenters.OfType<IServerMessagesPanePresenter>().FirstOrDefault()?.View;
			if (serverMessagesView != null && paneView == serverMessagesView)
			{
				return "serverMessagesPane";
			}
			var findResultsEntry = findResultsPanes.FirstOrDefault(
				entry => entry.Value.View == paneView
			);
			if (findResultsEntry.Value != null)
			{
				return findResultsEntry.Key;
			}
			// Reached for a view that matches none of the known panes.
			throw new ArgumentOutOfRangeException(
				message: "Presenter.BottomPanePresenter.GetIdOf",
				paramName: nameof(paneView)
			);
		}

		private IPresenter GetPresenterOf(
			string paneId)
		{
			if (paneId == "verifyMessagesPane")
			{
				return VerifyMessagesPanePresenter;
			}
			if (paneId == ("debuggerPane"))
			{
				return DebuggerPanePresenter;
			}
			if (paneId == ("findConsumersPane"))
			{
				return findConsumersPanePresenter;
			}
			if (paneId == ("serverMessagesPane"))
			{
				return serverMessagesPanePresenter;
			}
			if (findResultsPanes.TryGetValue(
				    paneId,
				    out var findResultsPane
			    ))
			{
				return findResultsPane;
			}
			// An empty or unknown id yields null.
			return null;
		}

		private BottomPaneType GetPaneType(
			string paneId)
		{
			var index = panes.FindIndex(a => a.id == paneId);
			if (index < 0)
			{
				// Unknown ids fall back to VerifyMessagesPane.
				return BottomPaneType.VerifyMessagesPane;
			}
			var paneInfo = panes[index];
			return paneInfo.type;
		}

		private void OnBrowserOpened(
			ITopLevelPresenter topLevelPresenter)
		{
			// Reacts only to browsers opened for this presenter's own top-level aggregator. The
			// pane collapses unless debug sessions are open.
			if (topLevelPresenter != Aggregator)
			{
				return;
			}
			if (!DebuggerManager.HasOpenDebugSessions(Aggregator))
			{
				IsOpen = false;
			}
		}

		DiagnosticsInfo IPendingStateProvider.CreatePendingState()
		{
			// Reports "True" or "False", the tab count, and the selected id, which is empty when
			// nothing is selected.
			return new DiagnosticsInfo
			{
				Name = "vio.BottomPanePresenter.Tab.Open",
				Properties = new Dictionary<string, string>
				{
					{
						"value",
						IsOpen.ToString()
					},
					{
						"num_tabs",
						panes.Count.ToString()
					},
					{
						"open_tab",
						selectedPaneId
					}
				}
			};
		}

		private void OnFindConsumersPaneClosed()
		{
			RemovePane(
				"findConsumersPane"
			);
			// The field is nulled last because MatchesFindConsumersPresenter reads its Id.
			findConsumersPanePresenter.Closed -= OnFindConsumersPaneClosed;
			findConsumersPanePresenter.StatusChanged -= OnFindConsumersStatusChanged;
			bool flag = ChildPresenters.Any(MatchesFindConsumersPresenter);
			if (flag)
			{
				RemoveChildPresenterById(findConsumersPanePresenter.Id);
			}
			findConsumersPanePresenter = null;
			((IBottomPaneViewModule)view).RefreshInnerPanes();
		}

		private bool MatchesFindConsumersPresenter(
			AbstractPresenter presenter)
		{
			// Valid only while findConsumersPanePresenter is non-null.
			return presenter.Id == findConsumersPanePresenter.Id;
		}

		private void OnFindConsumersStatusChanged(
			Icon icon,
			string toolTip,
			string title)
		{
			UpdatePaneStatus(
				"findConsumersPane",
				icon.URL,
				toolTip,
				title
			);
		}

		private void OnServerMessagesPaneClosed()
		{
			RemovePane("serverMessagesPane");
			serverMessagesPanePresenter.Closed -= OnServerMessagesPaneClosed;
			((IBottomPaneViewModule)view).RefreshInnerPanes();
			// The field is nulled only after this check, because MatchesServerMessagesPresenter
			// reads its Id.
			bool flag = ChildPresenters.Any(MatchesServerMessagesPresenter);
			if (flag)
			{
				RemoveChildPresenterById(serverMessagesPanePresenter.Id);
			}
			serverMessagesPanePresenter = null;
		}

		private bool MatchesServerMessagesPresenter(
			AbstractPresenter presenter)
		{
			// Valid only while serverMessagesPanePresenter is non-null.
			return presenter.Id == serverMessagesPanePresenter.Id;
		}
	}
}
