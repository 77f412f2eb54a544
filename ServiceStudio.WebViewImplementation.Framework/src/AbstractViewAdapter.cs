/*
 * Adapts a React-based web view to the studio's IExtendedWebView contract by forwarding events in
 * both directions between the view's plugins and the presenter side. InitializePlugins subscribes
 * private handlers to the ViewFramework, notifications, tooltip and drag-drop plugins. Those
 * handlers update cached view state (scroll, selection, text selection, object in edition) and
 * then raise the public events, mostly through private delegate fields. Work aimed at the
 * presenter is posted to the view's contextual dispatcher frame, while context menus and pointer
 * targets are built on the Avalonia UI thread. Reload unsubscribes everything before subscribing
 * again, and Dispose tears down the plugins once.
 */
using ContextualDispatcher;
using BridaNia.RuntimeCommon;
using Avalonia.Controls;
using Avalonia.Threading;
using ReactViewControl;
using BridaNia.GuidedTour.Framework;
using BridaNia.Model.DependenciesProviders;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.View.Notifications;
using ServiceStudio.WebViewImplementation.Framework.Tooltip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Input;
using Avalonia.Interactivity;
using WebViewControl;

namespace ServiceStudio.WebViewImplementation.Framework
{
	/// <summary>
	/// Base class for concrete view adapters; subclasses supply Load and may override the context
	/// menu and dispatcher hooks.
	/// </summary>
	abstract class AbstractViewAdapter : IExtendedWebView
	{
		#region Overrideable settings

		/// <summary>
		/// Plugin name handed to the telemetry and user event trackers when plugins are
		/// initialized; the base value is null.
		/// </summary>
		protected virtual string Plugin => null;
		#endregion

		#region Fields

		/// <summary>
		/// Set by the ExtendedReactView constructor, or by Initialize from the module's Host;
		/// nearly every member reads it.
		/// </summary>
		private ExtendedReactView reactView;
		private bool readOnlyMode;

		private DragSourceMediator dragSourceMediator;
		private DropTargetMediator dropTargetMediator;
		/// <summary>
		/// Captured from the ViewFramework Loaded callback and exposed through
		/// IWebView.TelemetryInteractionArea; null until the view reports loading.
		/// </summary>
		private string telemetryInteractionArea;
		private TooltipMediator tooltipMediator;

		/// <summary>
		/// Tracker handles created in InitializePlugins and released only in Dispose.
		/// </summary>
		private IDisposable telemetryTracker;
		private IDisposable userEventTracker;

		/// <summary>
		/// Private delegate fields back the explicit add/remove events below, so the handlers here
		/// can invoke them directly.
		/// </summary>
		private CustomResourceRequestedHandler customResourceRequested;
		private Action<string[]> selectionChanged;
		private Action scrollPositionChanged;
		private Action viewLoaded;
		private Action activated;
		private Action deactivated;
		private Action windowDeactivated;
		private Func<ShortcutKey, bool> keyPressed;
		private Func<IEnumerable<InteractionItem>> contextMenuOpening;
		private Action contextMenuOpened;
		private Action contextMenuClosed;
		private Func<PresenterContext> presenterContextRequested;
		private Action viewStateChanged;
		private Func<string, ViewTooltipData?> tooltipRequested;
		private Action zoomedIn;
		private Action zoomedOut;
		private Action viewFocused;
		private Action<string> objectInEditionChanged;
		private Action<ServiceStudio.View.TextSelection> textSelectionChanged;
		private Action textSelectionStarted;
		private Action textSelectionEnded;

		#endregion

		#region Events

		public event Func<TelemetryParameters> CustomTelemetryRequested;
		public event Func<Notification[]> NotificationsRequested;
		public event Action<Guid> NotificationDismissRequested;
		public event Action<Guid> NotificationActionClicked;
		/// <summary>
		/// Subscribers supply resources that OnCustomResourceRequested converts into
		/// ReactViewControl resources.
		/// </summary>
		public event CustomResourceRequestedHandler CustomResourceRequested { add { customResourceRequested += value; } remove { customResourceRequested -= value; } }
		/// <summary>
		/// These forwarders attach handlers to the current mediator instance, so they need
		/// InitializePlugins to have run first, and they stay with that instance if a later
		/// InitializePlugins replaces it.
		/// </summary>
		public event DragSourceRequestedEventHandler DragSourceRequested { add { dragSourceMediator.DragSourceRequested += value; } remove { dragSourceMediator.DragSourceRequested -= value; } }
		public event DragStartRequestedEventHandler DragStartRequested { add { dragSourceMediator.DragStartRequested += value; } remove { dragSourceMediator.DragStartRequested -= value; } }
		public event Action<string[]> SelectionChanged { add { selectionChanged += value; } remove { selectionChanged -= value; } }
		public event Action ScrollPositionChanged { add { scrollPositionChanged += value; } remove { scrollPositionChanged -= value; } }
		public event Action ViewLoaded { add { viewLoaded += value; } remove { viewLoaded -= value; } }
		public event Action Activated { add { activated += value; } remove { activated -= value; } }
		public event Action Deactivated { add { deactivated += value; } remove { deactivated -= value; } }
		/// <summary>
		/// Each add turns window lost-focus notifications on in the ViewFramework plugin, and each
		/// remove turns them off, whatever other handlers remain subscribed.
		/// </summary>
		public event Action WindowDeactivated { add { windowDeactivated += value; Component.WithPlugin<ViewFramework>().EnableWindowLostFocusNotifications(enable: true); } remove { windowDeactivated -= value; Component.WithPlugin<ViewFramework>().EnableWindowLostFocusNotifications(enable: false); } }
		/// <summary>
		/// Asked before KeyPressed in HandleShortcutKeyPress; a true result means the key is
		/// handled and nothing after it runs.
		/// </summary>
		private event Func<ShortcutKey, bool> shouldBeHandledByNativeMenu;
		public event Func<ShortcutKey, bool> ShouldBeHandledByNativeMenu { add { shouldBeHandledByNativeMenu += value; } remove { shouldBeHandledByNativeMenu -= value; } }
		public event Func<ShortcutKey, bool> KeyPressed { add { keyPressed += value; } remove { keyPressed -= value; } }
		public event Func<IEnumerable<InteractionItem>> ContextMenuOpening { add { contextMenuOpening += value; } remove { contextMenuOpening -= value; } }
		public event Action ContextMenuOpened { add { contextMenuOpened += value; } remove { contextMenuOpened -= value; } }
		public event Action ContextMenuClosed { add { contextMenuClosed += value; } remove { contextMenuClosed -= value; } }
		public event Func<PresenterContext> PresenterContextRequested { add { presenterContextRequested += value; } remove { presenterContextRequested -= value; } }
		public event Action ViewStateChanged { add { viewStateChanged += value; } remove { viewStateChanged -= value; } }
		public event Func<string, ViewTooltipData?> TooltipRequested { add { tooltipRequested += value; } remove { tooltipRequested -= value; } }
		public event Action ZoomInRequested { add { zoomedIn += value; } remove { zoomedIn -= value; } }
		public event Action ZoomOutRequested { add { zoomedOut += value; } remove { zoomedOut -= value; } }
		public event Action ViewFocused { add { viewFocused += value; } remove { viewFocused -= value; } }
		public event Action<string> ObjectInEditionChanged { add { objectInEditionChanged += value; } remove { objectInEditionChanged -= value; } }
		public event Action<ServiceStudio.View.TextSelection> TextSelectionChanged { add { textSelectionChanged += value; } remove { textSelectionChanged -= value; } }
		public event Action TextSelectionStarted { add { textSelectionStarted += value; } remove { textSelectionStarted -= value; } }
		public event Action TextSelectionEnded { add { textSelectionEnded += value; } remove { textSelectionEnded -= value; } }
		/// <summary>
		/// Drop-side events are forwarded to the DropTargetMediator created in InitializePlugins,
		/// with the same ordering rule as the drag source events.
		/// </summary>
		public event PresenterDropTargetRequestedEventHandler PresenterDropTargetRequested { add { dropTargetMediator.PresenterDropTargetRequested += value; } remove { dropTargetMediator.PresenterDropTargetRequested -= value; } }
		public event ViewDropTargetRequestedEventHandler ViewDropTargetRequested { add { dropTargetMediator.ViewDropTargetRequested += value; } remove { dropTargetMediator.ViewDropTargetRequested -= value; } }
		public event HighlightRequestedEventHandler HighlightRequested { add { dropTargetMediator.HighlightRequested += value; } remove { dropTargetMediator.HighlightRequested -= value; } }
		public event DragLeaveRequestedEventHandler DragLeaveRequested { add { dropTargetMediator.DragLeaveRequested += value; } remove { dropTargetMediator.DragLeaveRequested -= value; } }
		public event DropRequestedEventHandler DropRequested { add { dropTargetMediator.DropRequested += value; } remove { dropTargetMediator.DropRequested -= value; } }
		public event DragDropRequestedEventHandler DragDropRequested { add { dropTargetMediator.DragDropRequested += value; } remove { dropTargetMediator.DragDropRequested -= value; } }
		/// <summary>
		/// Static, so one subscription hears clipboard updates reported by every adapter instance.
		/// </summary>
		public static event Action ClipboardUpdated;

		#endregion

		#region Constructors

		/// <summary>
		/// Component is assigned before Initialize runs, because Initialize and InitializePlugins
		/// resolve plugins through it.
		/// </summary>
		protected AbstractViewAdapter(IViewModule module)
		{
			Component = module;
			// Initialize casts module.Host to ExtendedReactView, so a host of any other type
			// throws here.
			Initialize(module);
		}

		/// <summary>
		/// Builds the adapter around an existing view and takes the module from its MainModule.
		/// </summary>
		protected AbstractViewAdapter(ExtendedReactView reactView)
		{
			this.reactView = reactView;
			// Lets the view pull extra telemetry lazily, which resolves to
			// CustomTelemetryRequested at call time.
			this.reactView.SetCustomTelemetryGetter(GetCustomTelemetry);
			Component = reactView.MainModule;
			this.InitializePlugins();
			this.reactView.FilesDragging += this.OnFilesDragging;
			this.reactView.TextDragging += this.OnTextDragging;
			// Window-level hooks follow the view's attachment, so keyboard and activation handling
			// only track the window the view currently sits in.
			this.reactView.AttachedToVisualTree += this.OnReactViewAttachedToVisualTree;
			this.reactView.DetachedFromVisualTree += this.OnReactViewDetachedFromVisualTree;
		}
		#endregion

		#region Initialization / Reload / Dispose

		public void Activate()
		{
			// Focus is delegated to the ViewFramework plugin rather than to the Avalonia control.
			Component.WithPlugin<ViewFramework>().Focus();
		}
		public void Dispose()
		{
			// The flag is set before InnerDispose, so a second call, even one made during
			// disposal, does nothing.
			if (!IsDisposed)
			{
				IsDisposed = true;

				InnerDispose();

				telemetryTracker?.Dispose();
				userEventTracker?.Dispose();
			}
		}

		protected virtual void Initialize(IViewModule module)
		{
			reactView = (ExtendedReactView)module.Host;
			InitializePlugins();
		}

		/// <summary>
		/// Unsubscribes before Initialize subscribes again, so each plugin event keeps a single
		/// copy of each handler, and then calls the subclass Load.
		/// </summary>
		protected virtual void Reload(IViewModule module)
		{
			ResetPluginEvents();
			Initialize(module);
			Load();
		}


		private TelemetryParameters GetCustomTelemetry()
		{
			return CustomTelemetryRequested?.Invoke();
		}

		public void RefreshNotifications()
		{
			Component.WithPlugin<NotificationsProvider>().RefreshNotifications();
		}

		/// <summary>
		/// Converts presenter notifications into the shape the view expects; with no subscriber or
		/// a null result it returns an empty array instead of null.
		/// </summary>
		private ViewNotification[] OnGetNotifications()
		{
			Notification[] views = NotificationsRequested?.Invoke();
			// Ids become Guid strings that OnNotificationDismissed and OnNotificationActionClicked
			// parse back, timestamps are milliseconds since the Unix epoch (a Local or Unspecified
			// DateTime is read with the local offset), and null Actions become an empty array.
			return views == null ? Array.Empty<ViewNotification>() : views.Select(n => new ViewNotification
			{
				id = n.Id.ToString(),
				title = n.Title,
				message = n.Message,
				icon = n.Icon,
				isNew = n.IsNew,
				isDisabled = n.IsDisabled,
				timestamp = new DateTimeOffset(n.DateTime).ToUnixTimeMilliseconds(),
				actions = n.Actions?.Select(a => new ViewNotificationAction
				{
					id = a.Id.ToString(),
					label = a.Label,
					isVisible = a.IsVisible
				}).ToArray() ?? Array.Empty<ViewNotificationAction>(),
				duration = ToViewNotificationDuration(n.Duration)
			}).ToArray();
		}

		/// <summary>
		/// Long and Persistent map one-to-one; every other value, including Short, becomes Short.
		/// </summary>
		private static ViewNotificationDuration ToViewNotificationDuration(NotificationDuration duration) => duration switch
		{
			NotificationDuration.Long => ViewNotificationDuration.Long,
			NotificationDuration.Persistent => ViewNotificationDuration.Persistent,
			_ => ViewNotificationDuration.Short
		};

		/// <summary>
		/// Guid.Parse throws FormatException if the view sends back an id that is not a Guid
		/// string.
		/// </summary>
		private void OnNotificationDismissed(string id)
		{
			NotificationDismissRequested?.Invoke(Guid.Parse(id));
		}

		private void OnNotificationActionClicked(string actionId)
		{
			NotificationActionClicked?.Invoke(Guid.Parse(actionId));
		}

		/// <summary>
		/// Subscribes every plugin callback this adapter relies on and creates fresh drag source
		/// and drop target mediators over the view's binary store; ResetPluginEvents must mirror
		/// each subscription made here.
		/// </summary>
		private void InitializePlugins()
		{
			ViewFramework viewFramework = Component.WithPlugin<ViewFramework>();
			// Trackers are created again on every call, so Reload replaces the handles kept in
			// these fields.
			telemetryTracker = TelemetryTracker.InitializeTrackerFor(Component, Plugin);
			userEventTracker = UserEventTracker.InitializeTrackerFor(Component, Plugin);
			viewFramework.Loaded += OnViewLoaded;
			viewFramework.HandleShortcutKeyPress += OnShortcutKeyPress;
			viewFramework.HandleSpecialMouseButtonClick += OnSpecialMouseButtonClicked;
			viewFramework.HandleErrorEvent += OnHandleErrorEvent;
			viewFramework.HandleContextMenuOpen += ShowContextMenu;
			viewFramework.GotFocus += OnGotFocus;
			viewFramework.LostFocus += OnLostFocus;
			viewFramework.WindowLostFocus += OnWindowLostFocus;
			viewFramework.ScrollPositionChanged += OnScrollPositionChanged;
			viewFramework.SelectionChanged += OnSelectionChanged;
			viewFramework.ObjectInEditionChanged += OnObjectInEditionChanged;
			viewFramework.TextSelectionChanged += OnTextSelectionChanged;
			viewFramework.TextSelectionStarted += OnTextSelectionStarted;
			viewFramework.TextSelectionEnded += OnTextSelectionEnded;
			viewFramework.GetState += OnStateRequested;
			viewFramework.ClipboardUpdated += OnClipboardUpdated;
			viewFramework.ZoomIn += OnZoomIn;
			viewFramework.ZoomOut += OnZoomOut;
			viewFramework.ViewFocused += OnViewFocused;
			Component.WithPlugin<UIElementInfoProvider>().TriggerStateChange += OnViewStateChanged;
			Component.CustomResourceRequested += OnCustomResourceRequested;
			DragDropMediator dragDropMediator = Component.WithPlugin<DragDropMediator>();
			// Both mediators share the DragDropMediator plugin and the view's BinaryStore, which
			// supplies binary content for drag data.
			dragSourceMediator = new DragSourceMediator(dragDropMediator, reactView.BinaryStore);
			dropTargetMediator = new DropTargetMediator(dragDropMediator, reactView.BinaryStore);
			// The drop side asks this adapter for presenter context through GetPresenterContext
			// whenever a drop target is evaluated.
			dropTargetMediator.GetPresenterContext += OnGetPresenterContext;
			tooltipMediator = Component.WithPlugin<TooltipMediator>();
			tooltipMediator.TooltipShown += OnTooltipShown;
			NotificationsProvider notificationsProvider = Component.WithPlugin<NotificationsProvider>();
			notificationsProvider.GetNotifications += OnGetNotifications;
			notificationsProvider.Dismiss += OnNotificationDismissed;
			notificationsProvider.ActionClicked += OnNotificationActionClicked;
		}

		/// <summary>
		/// Reverses InitializePlugins subscription by subscription; the mediator checks guard the
		/// case where the fields were never assigned.
		/// </summary>
		private void ResetPluginEvents()
		{
			ViewFramework viewFramework = Component.WithPlugin<ViewFramework>();
			viewFramework.Loaded -= OnViewLoaded;
			viewFramework.HandleShortcutKeyPress -= OnShortcutKeyPress;
			viewFramework.HandleSpecialMouseButtonClick -= OnSpecialMouseButtonClicked;
			viewFramework.HandleErrorEvent -= OnHandleErrorEvent;
			viewFramework.HandleContextMenuOpen -= ShowContextMenu;
			viewFramework.GotFocus -= OnGotFocus;
			viewFramework.LostFocus -= OnLostFocus;
			viewFramework.WindowLostFocus -= OnWindowLostFocus;
			viewFramework.ScrollPositionChanged -= OnScrollPositionChanged;
			viewFramework.SelectionChanged -= OnSelectionChanged;
			viewFramework.ObjectInEditionChanged -= OnObjectInEditionChanged;
			viewFramework.TextSelectionChanged -= OnTextSelectionChanged;
			viewFramework.TextSelectionStarted -= OnTextSelectionStarted;
			viewFramework.TextSelectionEnded -= OnTextSelectionEnded;
			viewFramework.GetState -= OnStateRequested;
			viewFramework.ClipboardUpdated -= OnClipboardUpdated;
			viewFramework.ZoomIn -= OnZoomIn;
			viewFramework.ZoomOut -= OnZoomOut;
			viewFramework.ViewFocused -= OnViewFocused;
			Component.WithPlugin<UIElementInfoProvider>().TriggerStateChange -= OnViewStateChanged;
			Component.CustomResourceRequested -= OnCustomResourceRequested;
			if (dropTargetMediator != null)
				dropTargetMediator.GetPresenterContext -= OnGetPresenterContext;
			if (tooltipMediator != null)
				tooltipMediator.TooltipShown -= OnTooltipShown;
			NotificationsProvider notificationsProvider = Component.WithPlugin<NotificationsProvider>();
			notificationsProvider.GetNotifications -= OnGetNotifications;
			notificationsProvider.Dismiss -= OnNotificationDismissed;
			notificationsProvider.ActionClicked -= OnNotificationActionClicked;
		}

		/// <summary>
		/// The module behind the view; ComponentName and every WithPlugin lookup go through it.
		/// </summary>
		protected IViewModule Component { get; }
		AbstractExtendedReactView IExtendedWebView.ReactView { get { return reactView; } }

		public virtual Control Control
		{
			get { return reactView; }
		}

		/// <summary>
		/// Never null: the setter turns null into an empty array, and OnSelectionChanged does the
		/// same for view updates.
		/// </summary>
		public string[] SelectedObjects
		{
			get { return selectedObjects; }
			set { selectedObjects = value ?? new string[] { }; }
		}

		/// <summary>
		/// A null assignment falls back to ViewConstants.TextSelectionDefault, the same value the
		/// field starts with.
		/// </summary>
		public ServiceStudio.View.TextSelection TextSelection
		{
			get { return textSelection; }
			set { textSelection = value ?? ViewConstants.TextSelectionDefault; }
		}

		/// <summary>
		/// Both scroll flags start true and change only when the view reports a scroll position.
		/// </summary>
		public bool HasHorizontalScroll { get; private set; } = true;
		public bool HasVerticalScroll { get; private set; } = true;
		public double HorizontalScrollPosition { get; set; }
		public double VerticalScrollPosition { get; set; }
		/// <summary>
		/// Reported back to the view in OnStateRequested; it starts at 1.
		/// </summary>
		public double ZoomValue { get; set; } = 1;
		public bool IsViewLoaded { get; private set; }
		/// <summary>
		/// Icon and Caption are accepted but ignored, and Caption always reads as an empty string.
		/// </summary>
		public Icon Icon { set { } }
		public string Caption { get { return String.Empty; } set { } }

		public bool IsDisposed { get; private set; }

		public string ComponentName { get { return Component?.NativeObjectName; } }

		#endregion

		#region API methods

		/// <summary>
		/// Runs the action in the view's contextual dispatcher frame and returns the Task from
		/// Post.
		/// </summary>
		public System.Threading.Tasks.Task AsyncExecuteInView(Action action)
		{
			return this.ContextualDispatcher.Post(action, ContextualDispatcherFrameId);
		}

		public void ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems)
		{
			// Places the menu at the control's top-left corner, coordinate (0, 0), with no token.
			ShowContextMenu(contextMenuItems, 0, 0);
		}

		/// <summary>
		/// A token of -1 is the default, and the same value is used for menus the view requests
		/// itself.
		/// </summary>
		public void ShowContextMenu(IEnumerable<InteractionItem> contextMenuItems, double x, double y, double token = -1)
		{
			ShowContextMenu(contextMenuItems, x, y, token, new TelemetryInfo());
		}

		internal void ShowContextMenu(
			IEnumerable<InteractionItem> contextMenuItems,
			double x,
			double y,
			double token,
			TelemetryInfo targetTelemetry)
		{
			// The items are materialized on the caller's thread before the UI-thread hop, so the
			// enumerable is read exactly once.
			InteractionItem[] contextMenuItemsArray = contextMenuItems.ToArray();

			// With no items the method returns early, so any menu already open stays open.
			if (contextMenuItemsArray.IsEmpty())
			{
				return;
			}

			// Building and opening the menu must happen on the Avalonia UI thread; it is queued at
			// Input priority.
			Dispatcher.UIThread.AsyncExecuteInUIThread(
				() => InnerShowContextMenu(contextMenuItemsArray, x, y, token, targetTelemetry),
				DispatcherPriority.Input);
		}
		/// <summary>
		/// Replaces any open menu, notifies the subclass hook, builds the items, anchors the menu
		/// at (x, y) and tags it for telemetry before opening it on the control.
		/// </summary>
		protected void InnerShowContextMenu(
			InteractionItem[] contextMenuItems,
			double x,
			double y,
			double token,
			TelemetryInfo targetTelemetry)
		{
			if (Control.ContextMenu != null && Control.ContextMenu.IsOpen)
				Control.ContextMenu.Close();

			// The hook runs on the contextual dispatcher, not the UI thread, with coordinates
			// truncated to int (12.7 becomes 12).
			this.ContextualDispatcher.Post(() => OnBeforeContextMenuOpened((int)x, (int)y), ContextualDispatcherFrameId);

			ContextMenu contextMenu = CreateContextMenu(token);
			contextMenu.ItemsSource =
				MenuBuilder.Instance.BuildMenu(
					contextMenuItems,
					action => this.ContextualDispatcher.Post(action, ContextualDispatcherFrameId)).ToArray();
			// The handlers must be attached before Open so that the Opened notification is not
			// missed.
			SubscribeContextMenuEventHandlers(contextMenu);
			Control.ContextMenu = contextMenu;
			// A 1 by 1 rect at (x, y), anchored top-left with bottom-right gravity, makes the menu
			// open down and to the right of the point.
			contextMenu.PlacementAnchor = PopupAnchor.TopLeft;
			contextMenu.PlacementGravity = PopupGravity.BottomRight;
			contextMenu.Placement = PlacementMode.AnchorAndGravity;
			contextMenu.PlacementRect = new Avalonia.Rect(x, y, 1, 1);
			// Telemetry and user event properties get the same area, type and label, so both
			// trackers attribute clicks to the target that was right-clicked.
			TelemetryProperties.SetInteractionArea(contextMenu, targetTelemetry.area);
			TelemetryProperties.SetType(contextMenu, targetTelemetry.type);
			TelemetryProperties.SetLabel(contextMenu, targetTelemetry.label);
			UserEventProperties.SetInteractionArea(contextMenu, targetTelemetry.area);
			UserEventProperties.SetTargetType(contextMenu, targetTelemetry.type);
			UserEventProperties.SetLabel(contextMenu, targetTelemetry.label);
			contextMenu.Open(Control);
		}
		/// <summary>
		/// Subclasses may route posted work to another dispatcher; by default the view's dispatcher
		/// is used.
		/// </summary>
		protected virtual IContextualDispatcher ContextualDispatcher
		{
			get
			{
				return this.reactView.ContextualDispatcher;
			}
		}

		protected virtual Guid ContextualDispatcherFrameId
		{
			get
			{
				return this.reactView.ContextualDispatcherFrameId;
			}
		}
		/// <summary>
		/// Hook for subclasses that need a specialised menu; the token passed in is the one given
		/// to ShowContextMenu.
		/// </summary>
		protected virtual ContextMenu CreateContextMenu(double token)
		{
			return new ContextMenu();
		}

		/// <summary>
		/// React targets are built directly; context menu targets are built on the UI thread; any
		/// other enum value throws InvalidEnumArgumentException.
		/// </summary>
		public PointerTarget TryGetUIElementPointerTarget(string element, PointerTargetType targetType = PointerTargetType.React)
		{
			return targetType switch
			{
				PointerTargetType.React => new ReactPointerTarget(this, Component, element),
				PointerTargetType.ContextMenu => TryGetContextMenuPointerTarget(element),
				_ => throw new System.ComponentModel.InvalidEnumArgumentException()
			};
		}

		private PointerTarget TryGetContextMenuPointerTarget(string element)
		{
			ContextMenuPointerTarget pointer = null;
			// The pointer is read right after this call, so the result relies on ExecuteInUIThread
			// running the lambda before it returns; otherwise null is returned.
			Dispatcher.UIThread.ExecuteInUIThread(() => pointer = new ContextMenuPointerTarget(this, element), DispatcherPriority.Input);
			return pointer;
		}

		/// <summary>
		/// Both element helpers delegate to the UIElementInfoProvider plugin by element key.
		/// </summary>
		public string TryGetUIElementValue(string element)
		{
			return Component.WithPlugin<UIElementInfoProvider>().GetElementValue(element);
		}

		public void FocusUIElement(string element)
		{
			Component.WithPlugin<UIElementInfoProvider>().FocusElement(element);
		}

		#endregion

		#region Abstract methods

		/// <summary>
		/// Implemented by subclasses; Reload and IWebView.Load both call it.
		/// </summary>
		protected abstract void Load();
		#endregion

		#region Properties

		private string objectInEdition = string.Empty;
		/// <summary>
		/// Never null: a null assignment or a null id from the view is stored as an empty string.
		/// </summary>
		public string ObjectInEdition {
			get { return objectInEdition; }
			set { objectInEdition = value ?? string.Empty; }
		}

		private string[] selectedObjects = new string[] { };
		private ServiceStudio.View.TextSelection textSelection = ViewConstants.TextSelectionDefault;

		/// <summary>
		/// The value is pushed into the drop target mediator so drops follow the mode, and it is
		/// also reported in the view state.
		/// </summary>
		public bool ReadOnlyMode
		{
			get { return readOnlyMode; }
			set {
				readOnlyMode = value;
				dropTargetMediator.IsReadOnly = value;
			}
		}

		/// <summary>
		/// Only the explicit interface exposes the area captured when the view loaded.
		/// </summary>
		string IWebView.TelemetryInteractionArea
		{
			get {
				return telemetryInteractionArea;
			}
		}

		string IWebView.ViewName { get; }

		#endregion

		#region Virtual methods

		/// <summary>
		/// Empty hooks that subclasses override to react before a menu opens and after it closes.
		/// </summary>
		protected virtual void OnBeforeContextMenuOpened(int x, int y)
		{
		}

		protected virtual void OnAfterContextMenuClosed()
		{
		}

		/// <summary>
		/// The area is stored immediately, but the loaded state waits for the Avalonia control to
		/// be initialized, either now or when Initialized fires.
		/// </summary>
		private void OnViewLoaded(string interactionArea)
		{
			telemetryInteractionArea = interactionArea;
			Dispatcher.UIThread.AsyncExecuteInUIThread(() =>
			{
				if (reactView.IsInitialized)
				{
					LoadView();
				}
				else
				{
					reactView.Initialized += (sender, args) => LoadView();
				}
			});
		}

		/// <summary>
		/// IsViewLoaded becomes true at once, while ViewLoaded subscribers run later on the
		/// contextual dispatcher.
		/// </summary>
		private void LoadView()
		{
			IsViewLoaded = true;
			if (viewLoaded != null)
			{
				this.ContextualDispatcher.Post(viewLoaded, ContextualDispatcherFrameId);
			}
		}

		/// <summary>
		/// Keyboard and special mouse buttons are both turned into ShortcutKey values so they share
		/// a single dispatch path.
		/// </summary>
		private bool OnShortcutKeyPress(double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
		{
			ShortcutKey shortcutKey = KeyboardHelpers.GetShortcutKey(keyCode, ctrlDown, altDown, shiftDown, metaDown);
			return HandleShortcutKeyPress(shortcutKey);
		}

		private bool OnSpecialMouseButtonClicked(MouseButton button)
		{
			ShortcutKey shortcutKey = MouseHelpers.GetShortcutKey(button);
			return HandleShortcutKeyPress(shortcutKey);
		}

		/// <summary>
		/// Image load failures are reported as crash telemetry marked as solved and written to the
		/// general logger if one exists; every other script error becomes a generic "JS Error"
		/// statistic carrying the message and the stack.
		/// </summary>
		private void OnHandleErrorEvent(string message, string stack, JsErrorType errorType)
		{
			if (errorType == JsErrorType.ImageLoadFailed)
			{
				ImageLoadFailedException imageLoadFailedException = new ImageLoadFailedException(message, stack);
				SSTelemetry.Error.Crash(imageLoadFailedException, false, ExceptionType.ImageLoadFailedError.ToString(), null, CrashExperience.Solved.ToString(), null);
				Providers.Instance?.GetGeneralLogger()?.LogException(imageLoadFailedException);
			}
			else
			{
				TelemetryParameters parameters = new TelemetryParameters();
				parameters.Add("message", message);
				parameters.Add("stack", stack);
				SSTelemetry.Statistics.Generic("JS Error", parameters);
			}
		}

		private bool HandleShortcutKeyPress(ShortcutKey shortcutKey)
		{
			// A key with no mapping is reported as unhandled, so the editor keeps its default
			// behaviour for it.
			if (shortcutKey == ShortcutKey.NoShortcutKey)
			{
				return false;
			}

			// Opening developer tools does not consume the key, so the same key continues through
			// the checks below.
			if (Runtime.Instance.SupportMode || Runtime.Instance.DebugMode)
			{
				if (shortcutKey == ShortcutKeysMappings.Current.OpenDeveloperToolsShortcutKey)
				{
					reactView.ShowDeveloperTools();
				}
			}
			
			// With several subscribers to a Func delegate only the last one's return value counts,
			// and a null result compares as not handled.
			if (shouldBeHandledByNativeMenu?.Invoke(shortcutKey) == true)
			{
				return true;
			}
			if (keyPressed?.Invoke(shortcutKey) == true)
			{
				return true;
			}
			// Edit commands are the fallback after the native menu and KeyPressed subscribers both
			// decline; for example, a copy key no one claims runs EditCommands.Copy in the
			// browser.
			if (GetEditCommands(shortcutKey, out Action<EditCommands> editionBehavior))
			{
				editionBehavior(reactView.EditCommands);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Looks the key up in the static table shared by all adapters; it returns false for keys
		/// that have no edit action.
		/// </summary>
		public bool GetEditCommands(ShortcutKey shortcutKey, out Action<EditCommands> editionBehavior)
		{
			return editionBehaviorByShortcutKey.Value.TryGetValue(shortcutKey, out editionBehavior);
		}

		/// <summary>
		/// Unlike HandleShortcutKeyPress, this runs the edit command directly, skipping the native
		/// menu and KeyPressed checks.
		/// </summary>
		public void ExecuteEditionCommandInBrowser(ShortcutKey shortcutKey)
		{
			if (GetEditCommands(shortcutKey, out Action<EditCommands> editCommand))
			{
				editCommand(reactView.EditCommands);
			}
		}

		/// <summary>
		/// Called when the view asks for a menu; the items come from ContextMenuOpening, and with
		/// no subscriber nothing is shown.
		/// </summary>
		private void ShowContextMenu(double x, double y, TelemetryInfo targetTelemetry)
		{
			if (contextMenuOpening == null)
				return;

			ShowContextMenu(contextMenuOpening(), x, y, -1, targetTelemetry);
		}

		/// <summary>
		/// Built once, on first use, from the mappings current at that time, so later mapping
		/// changes do not reach the table.
		/// </summary>
		private static Lazy<Dictionary<ShortcutKey, Action<EditCommands>>> editionBehaviorByShortcutKey =
			new(() =>
			{
				ShortcutKeysMappings keysMappings = ShortcutKeysMappings.Current;
				Dictionary<ShortcutKey, Action<EditCommands>> editionBehaviors = new();

				void AddCommand(ShortcutKey key, Action<EditCommands> editAction)
				{
					// Unmapped keys are skipped; keys that are mapped must be distinct, because
					// Dictionary.Add throws on a duplicate and the lazy build would then fail.
					if (key != ShortcutKey.NoShortcutKey)
					{
						editionBehaviors.Add(key, editAction);
					}
				}

				AddCommand(keysMappings.CopyShortcutKey, editCommands => editCommands.Copy());
				AddCommand(keysMappings.CopyAlternativeShortcutKey, editCommands => editCommands.Copy());
				AddCommand(keysMappings.PasteShortcutKey, editCommands => editCommands.Paste());
				AddCommand(keysMappings.PasteAlternativeShortcutKey, editCommands => editCommands.Paste());
				AddCommand(keysMappings.CutShortcutKey, editCommands => editCommands.Cut());
				AddCommand(keysMappings.CutAlternativeShortcutKey, editCommands => editCommands.Cut());
				AddCommand(keysMappings.SelectAllElementsShortcutKey, editCommands => editCommands.SelectAll());
				AddCommand(keysMappings.UndoShortcutKey, editCommands => editCommands.Undo());
				AddCommand(keysMappings.RedoShortcutKey, editCommands => editCommands.Redo());

				return editionBehaviors;
			});

		private void OnClipboardUpdated()
		{
			ClipboardUpdated?.Invoke();
		}

		private void OnGotFocus()
		{
			activated?.Invoke();
		}

		private void OnLostFocus()
		{
			deactivated?.Invoke();
		}

		private void OnWindowLostFocus()
		{
			windowDeactivated?.Invoke();
		}

		/// <summary>
		/// The cached values are updated before subscribers run, so handlers read the new position
		/// through the public properties.
		/// </summary>
		private void OnScrollPositionChanged(double scrollX, double scrollY, bool hasHorizontalScroll, bool hasVerticalScroll)
		{
			HasHorizontalScroll = hasHorizontalScroll;
			HasVerticalScroll = hasVerticalScroll;
			HorizontalScrollPosition = scrollX;
			VerticalScrollPosition = scrollY;
			scrollPositionChanged?.Invoke();
		}

		private void OnSelectionChanged(string[] ids)
		{
			// Subscribers receive the same array instance that SelectedObjects returns.
			selectedObjects = ids ?? new string[] { };
			selectionChanged?.Invoke(selectedObjects);
		}

		private void OnObjectInEditionChanged(string id)
		{
			objectInEdition = id ?? string.Empty;
			objectInEditionChanged?.Invoke(objectInEdition);
		}

		private void OnTextSelectionChanged(double startRow, double endRow, double startColumn, double endColumn)
		{
			// Positions arrive as doubles and are truncated to int; for example, 4.9 becomes 4.
			textSelection = new ServiceStudio.View.TextSelection((int)startRow, (int)endRow, (int)startColumn, (int)endColumn);
			textSelectionChanged?.Invoke(textSelection);
		}

		private void OnTextSelectionStarted()
		{
			textSelectionStarted?.Invoke();
		}

		private void OnTextSelectionEnded()
		{
			textSelectionEnded?.Invoke();
		}

		/// <summary>
		/// Snapshot the view requests to restore or persist itself, built from the cached values
		/// and ZoomValue.
		/// </summary>
		private State OnStateRequested()
		{
			return new State
			{
				horizontalScroll = HorizontalScrollPosition,
				verticalScroll = VerticalScrollPosition,
				zoom = ZoomValue,
				selectedObjects = selectedObjects,
				textSelection = new TextSelection { startRow = textSelection.RowStart, endRow = textSelection.RowEnd, startCol = textSelection.ColumnStart, endCol = textSelection.ColumnEnd },
				objectInEdition = objectInEdition,
				isReadOnly = ReadOnlyMode
			};
		}

		/// <summary>
		/// Returns null when there is no subscriber or the subscriber has no resource for the key.
		/// </summary>
		private ReactViewControl.Resource OnCustomResourceRequested(string resourceKey, params string[] options)
		{
			ViewResource viewResource = customResourceRequested?.Invoke(resourceKey, options);
			return viewResource != null ? new ReactViewControl.Resource(viewResource.Content, viewResource.Extension) : null;
		}

		private PresenterContext OnGetPresenterContext()
		{
			return GetPresenterContext();
		}

		/// <summary>
		/// Gets the presenter-specific context.
		/// This context will be passed (along with drop location) to the presenter every time
		/// the user drags elements over a location of the presenter which accepts them.
		/// </summary>
		public PresenterContext GetPresenterContext()
		{
			return presenterContextRequested?.Invoke();
		}

		/// <summary>
		/// Files and text dragged out of the view start a drag through the drag source mediator;
		/// text carries only its content, with the other three arguments null.
		/// </summary>
		private void OnFilesDragging(string[] fileNames)
		{
			var files = new ServiceStudio.DragDrop.DraggedFiles(fileNames);
			this.dragSourceMediator.StartDragging(files);
		}

		private void OnTextDragging(string textContent)
		{
			var text = new ServiceStudio.DragDrop.DraggedText(textContent, null, null, null);
			this.dragSourceMediator.StartDragging(text);
		}

		/// <summary>
		/// The screenshot methods only act when the concrete adapter implements
		/// IScreenshotableView; Png stays Png and any other type is requested as Svg.
		/// </summary>
		public virtual void RequestImage(ServiceStudio.View.ImageFileType imageFileType)
		{
			if (!(this is IScreenshotableView)) {
				return;
			}

			var viewFramework = Component.WithPlugin<ViewFramework>();
			ImageFileType requestedImageFileType = imageFileType == ServiceStudio.View.ImageFileType.Png ? ImageFileType.Png : ImageFileType.Svg;
			viewFramework.RequestScreenshot(requestedImageFileType);
		}

		public virtual string TryGetImage()
		{
			// Returns null for non-screenshotable adapters, and otherwise whatever the plugin
			// currently holds.
			return this is IScreenshotableView
				? Component.WithPlugin<ViewFramework>().TryGetScreenshot()
				: null;
		}

		public virtual void CancelImageRequest()
		{
			if (this is not IScreenshotableView) {
				return;
			}

			Component.WithPlugin<ViewFramework>().CancelScreenshotRequest();
		}

		void IWebView.Load()
		{
			Load();
		}

		/// <summary>
		/// Both binary helpers go to the view's BinaryStore, the same store the drag mediators use.
		/// </summary>
		public string GetBinaryPath(byte[] binaryContent)
		{
			return reactView.BinaryStore.GetBinaryPath(binaryContent);
		}

		public void SaveInBinaryStore<TOwner>(TOwner objectId, byte[] binaryContent, string extension = null) where TOwner : class
		{
			reactView.BinaryStore.StoreContent(objectId, binaryContent, extension);
		}

		/// <summary>
		/// Isolates each teardown step, so one failure is logged with its name and the remaining
		/// steps still run.
		/// </summary>
		private static void DisposeSafely(string what, Action dispose)
		{
			try
			{
				dispose();
			}
			catch (Exception ex)
			{
				Providers.Instance.GetGeneralLogger().LogException(ex, $"Disposing {what} failed");
			}
		}

		/// <summary>
		/// Removes the resource handler and disposes the mediators and plugins; subclasses that
		/// override it should call the base so these steps still run.
		/// </summary>
		protected virtual void InnerDispose()
		{
			DisposeSafely("CustomResourceRequested", () => Component.CustomResourceRequested -= OnCustomResourceRequested);
			DisposeSafely(nameof(dragSourceMediator), () => dragSourceMediator?.Dispose());
			DisposeSafely(nameof(dropTargetMediator), () => dropTargetMediator?.Dispose());
			DisposeSafely(nameof(ViewFramework), () => Component.WithPlugin<ViewFramework>()?.Dispose());
			DisposeSafely(nameof(TooltipMediator), () => tooltipMediator?.Dispose());
			DisposeSafely(nameof(LayoutManager), () => Component.WithPlugin<LayoutManager>()?.Dispose());
		}

		private void OnContextMenuOpened()
		{
			this.ContextualDispatcher.Post(() => contextMenuOpened?.Invoke(), ContextualDispatcherFrameId);
		}

		private void OnContextMenuClosed()
		{
			// Closed subscribers run before the subclass hook, and both run on the contextual
			// dispatcher.
			this.ContextualDispatcher.Post(() =>
			{
				contextMenuClosed?.Invoke();
				OnAfterContextMenuClosed();
			}, ContextualDispatcherFrameId);
		}

		private void OnTooltipShown(TooltipData tooltipData, double x, double y)
		{
			// Tooltips without a key are ignored, and one is shown only when a TooltipRequested
			// subscriber returns a value.
			if (!string.IsNullOrEmpty(tooltipData.key))
			{
				// Check if there is a request to show this tooltip
				ViewTooltipData? viewTooltipData = tooltipRequested?.Invoke(tooltipData.key);

				if (viewTooltipData.HasValue)
				{
					TooltipServiceProvider.Instance.ShowTooltip(
						reactView, viewTooltipData.Value, x, y);
				}
			}
		}

		private void OnReactViewDetachedFromVisualTree(object sender, Avalonia.VisualTreeAttachmentEventArgs e)
		{
			if (e.Root is WindowBase window)
			{
				window.Activated -= OnWindowActivated;
				window.KeyDown -= OnWindowKeyDown;
			}
		}

		private void OnReactViewAttachedToVisualTree(object sender, Avalonia.VisualTreeAttachmentEventArgs e)
		{
			if (e.Root is WindowBase window)
			{
				window.Activated += OnWindowActivated;
				window.KeyDown += OnWindowKeyDown;
			}
		}

		/// <summary>
		/// Any key pressed in the window first pulls focus back to the view, then shortcut handling
		/// runs on the contextual dispatcher.
		/// </summary>
		private void OnWindowKeyDown(object sender, KeyEventArgs e)
		{
			FocusReactView();
			this.ContextualDispatcher.Post(() =>
			{
				return HandleShortcutKeyPress(e.Key.GetShortcutKey(e.KeyModifiers));
			}, ContextualDispatcherFrameId);
		}

		private void OnWindowActivated(object sender, EventArgs e)
		{
			FocusReactView();
		}

		private void OnZoomIn()
		{
			zoomedIn?.Invoke();
		}

		private void OnZoomOut()
		{
			zoomedOut?.Invoke();
		}

		private void OnViewFocused()
		{
			viewFocused?.Invoke();
		}

		private void OnViewStateChanged()
		{
			viewStateChanged?.Invoke();
		}

		private void FocusReactView()
		{
			// Focus is only taken when the view is visible and not grayed out; enabling it first
			// lets Focus succeed.
			if (reactView.IsEffectivelyVisible && !reactView.IsGrayedOut)
			{
				reactView.IsEnabled = true;
				reactView.Focus();
			}
		}

		private void HandleContextMenuOpened(object sender, RoutedEventArgs e)
		{
			OnContextMenuOpened();
		}

		private void HandleContextMenuClosed(object sender, RoutedEventArgs e)
		{
			// Handlers are detached so the closed menu no longer references this adapter.
			ContextMenu contextMenu = (ContextMenu)sender;
			UnsubscribeContextMenuEventHandlers(contextMenu);
			OnContextMenuClosed();
			// Control.ContextMenu is cleared only if it still holds this menu, since a newer menu
			// may already have replaced it.
			if (Control.ContextMenu == contextMenu)
				Control.ContextMenu = null;
		}

		private void SubscribeContextMenuEventHandlers(ContextMenu contextMenu)
		{
			contextMenu.Opened += HandleContextMenuOpened;
			contextMenu.Closed += HandleContextMenuClosed;
		}

		private void UnsubscribeContextMenuEventHandlers(ContextMenu contextMenu)
		{
			contextMenu.Opened -= HandleContextMenuOpened;
			contextMenu.Closed -= HandleContextMenuClosed;
		}

		#endregion
	}
}
