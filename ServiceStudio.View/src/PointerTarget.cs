namespace ServiceStudio.View;

using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;

/// <summary>
/// Represents the target of a pointer on the screen
/// </summary>
public abstract class PointerTarget {
	/// <summary>
	/// Gets the view owning this pointer target
	/// </summary>
	public readonly IView OwnerView;

	/// <summary>
	/// Gets the target object
	/// </summary>
	public readonly object Target;

	/// <summary>
	/// Refresh - Called first after setting Left, Top, Width, Height and orientation.
	/// </summary>
	// New value must be updated on inherited classes, so that view can check if something really changed
	protected abstract bool InnerRefresh();

	/// <summary>
	/// Public API to access the Left property of the target
	/// </summary>
	public double Left { get; protected set; }

	/// <summary>
	/// Public API to access the Top property of the target
	/// </summary>
	public double Top { get; protected set; }

	/// <summary>
	/// Public API to access the Width property of the target
	/// </summary>
	public double Width { get; protected set; }

	/// <summary>
	/// Public API to access the Height property of the target
	/// </summary>
	public double Height { get; protected set; }

	/// <summary>
	/// Gets/set the left offset of the pointer (used as animation speed modifier)
	/// </summary>
	public double LeftOffset { get { return leftOffset; } set { leftOffset = value; Refresh(); } }

	/// <summary>
	/// Gets/set the top offset of the pointer (used as animation speed modifier)
	/// </summary>
	public double TopOffset { get { return topOffset; } set { topOffset = value; Refresh(); } }

	/// <summary>
	/// Indicates if the pointer was yet initialized
	/// </summary>
	public bool IsInitialized { get { return (Left != 0) || (Top != 0) || (Width != 0) || (Height != 0); } }

	/// <summary>
	/// Indicates if the pointer is visible
	/// </summary>
	public bool IsVisible { get; set; }

	/// <summary>
	/// Indicates the pointer orientation
	/// </summary>
	public PointerOrientation Orientation { get; set; }

	/// <summary>
	/// Creates a PointerTarget
	/// </summary>
	/// <param name="ownerView">View owning this pointer target</param>
	/// <param name="target">Target for this pointer</param>
	/// <param name="orientation"> Orientation for this pointer</param>
	public PointerTarget(IView ownerView, object target, PointerOrientation orientation) {
		// The owner view is required because Refresh and IsStillValid dereference it; a null
		// target is allowed and simply yields a null model target.
		OwnerView = ownerView.AndCheckNotNull();
		Target = target;
		Orientation = orientation;
	}

	/// <summary>
	/// Last values reported to subscribers; they start at zero, so the first refresh that places
	/// the pointer anywhere non-zero raises a notification.
	/// </summary>
	private double previousLeft;
	private double previousTop;
	private double previousWidth;
	private double previousHeight;
	private PointerOrientation previousOrientation;
	private bool notificationsStopped;
	private double leftOffset;
	private double topOffset;

	/// <summary>
	/// Notification that position or size or order of a pointer have changed
	/// </summary>
	public event Action<bool /* lookAsDifferentTarget */> PositionOrSizeOrOrientationChanged;

	/// <summary>
	/// Notification that context menu of a target changed
	/// </summary>
	public event Action ContextMenuChanged;

	/// <summary>
	/// Notifies subscribers that the context menu of the target changed
	/// </summary>
	protected void NotifyContextMenuChanged() {
		ContextMenuChanged?.Invoke();
	}

	/// <summary>
	/// Notifies subscribers if the Left, Top, Width, Height and Orientation of the pointer changed
	/// </summary>
	
	protected void NotifyIfSomethingChanged(bool lookAsDifferentTarget) {
		// Every changed field is copied into its previous value before the single notification, so
		// a later call with the same geometry stays silent.
		bool notify = false;

		if (previousLeft != Left) {
			previousLeft = Left;
			notify = true;
		}
		if (previousTop != Top) {
			previousTop = Top;
			notify = true;
		}
		if (previousWidth != Width) {
			previousWidth = Width;
			notify = true;
		}
		if (previousHeight != Height) {
			previousHeight = Height;
			notify = true;
		}
		if (previousOrientation != Orientation) {
			previousOrientation = Orientation;
			notify = true;
		}

		if (notify) {
			// Subscribers receive one event per call even when several of the five values changed
			// together.
			PositionOrSizeOrOrientationChanged?.Invoke(lookAsDifferentTarget);
		}
	}

	/// <summary>
	/// Stops the notifications of this pointer target
	/// </summary>
	public virtual void StopNotifications() {
		// Clearing the event drops all subscribers, and the flag makes IsStillValid report false
		// from now on, so the next Refresh raises NotValidAnyMore.
		notificationsStopped = true;
		PositionOrSizeOrOrientationChanged = null;
	}

	/// <summary>
	/// Notification that this pointer target is no longer valid, meaning that it no longer exists on the screen
	/// </summary>
	public event Action NotValidAnyMore;

	/// <summary>
	/// Gets the model object behind the target
	/// </summary>
	public object GetModelTarget() {
		// Unwraps the known view wrappers so validity is checked against the underlying model
		// object rather than the on-screen item.
		ToolEntry toolEntry = Target as ToolEntry;
		if (toolEntry != null) {
			return toolEntry.Kind;
		}
		TreeViewNode<AbstractObject> abstractObjectTreeViewNode = Target as TreeViewNode<AbstractObject>;
		if (abstractObjectTreeViewNode != null) {
			return abstractObjectTreeViewNode.Object;
		}
		var widgetPointerLocationTriplet = Target as Triplet<AbstractWidget, BridaNia.Model.Implementation.Enumerations.PointerLocation, int?>;
		// A triplet without a widget falls through and the triplet itself is returned.
		if (widgetPointerLocationTriplet != null && widgetPointerLocationTriplet.First != null) {
			return widgetPointerLocationTriplet.First;
		}
		return Target;
	}

	/// <summary>
	/// Returns true if the pointer target is still valid
	/// </summary>
	public virtual bool IsStillValid() {
		// Checked first so nothing below touches a disposed view.
		if (OwnerView.IsDisposed) {
			return false;
		}

		if (notificationsStopped) {
			return false;
		}
		AbstractObject obj = GetModelTarget() as AbstractObject;
		// A model object that is no longer loaded means the target has vanished from the screen.
		if (obj != null && !obj.IsLoaded) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Refresh this pointer target
	/// </summary>
	/// <returns>False if pointer is no longer valid, meaning that some action must be done to stop triggering notifications from it (namely removing it from the references list)</returns>
	public bool Refresh() {
		bool result = IsStillValid();

		if (result) {
			// Any exception thrown while measuring is handled by the runtime and treated as false,
			// which invalidates the target.
			result = Runtime.SafeExecute(ExceptionType.WidgetPositionRefreshing, _ => false, InnerRefresh, OwnerView.GetPresenterContext());
		}

		if (!result) {
			// The handlers fire at most once; clearing the event afterwards keeps repeated failed
			// refreshes from notifying again.
			if (NotValidAnyMore != null) {
				NotValidAnyMore();
				NotValidAnyMore = null;
			}

			return false;
		}
		return true;
	}
}
