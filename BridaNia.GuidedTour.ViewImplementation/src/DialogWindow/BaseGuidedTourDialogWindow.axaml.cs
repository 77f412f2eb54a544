/*
 * A guided-tour dialog window that keeps a separate pointer window beside it and follows a target
 * control, moving the dialog and pointer again whenever that target reports a change in position,
 * size or orientation. PointToTarget subscribes to the target's event, and the handler calls
 * SetDialogAndPointerPosition with the current ActivePointer and Target. That method subscribes
 * again through PointToTarget and then hands off to InnerSetDialogAndPointerPosition.
 * ActivePointer, Target and DialogPosition are shared state, and NilPointer is their reset value.
 * The positioning calls throw unless the window has a platform implementation and is initialized,
 * so it must be shown before any owner-relative or target placement.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Platform;
using BridaNia.GuidedTour.ViewImplementation.Pointers;
using BridaNia.GuidedTour.Framework;

namespace BridaNia.GuidedTour.ViewImplementation.DialogWindow
{
    public class BaseGuidedTourDialogWindow : Window
    {
        internal PointerWindow PointerWindow;
        /// <summary>
        /// Starts at the shared NilPointer and is only ever reassigned to another pointer, never to
        /// null, so reading PointerType on it needs no null check.
        /// </summary>
        public GuidedTourPointer ActivePointer { get; private set; } = NilPointer;
        private const GuidedTourPointer.GuidedTourPointerType DefaultPointerType =
            GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer;

        public BaseGuidedTourDialogWindow(
            GuidedTourPointer.GuidedTourPointerType pointerType = GuidedTourPointer.GuidedTourPointerType.None)
        {
            InitializeComponent();
            // None never reaches the pointer window: it falls back to the coach-mark dialog type, so
            // PointerWindow is never null and ClosePointer can always close it.
            PointerWindow = pointerType == GuidedTourPointer.GuidedTourPointerType.None
                ? new PointerWindow(GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer)
                : new PointerWindow(pointerType);

            // GetObservable emits the current value on subscription and then on every change. The
            // handler ignores that value and always sets the top padding to a fixed 24, keeping
            // the other three sides.
            this.GetObservable(ExtendClientAreaTitleBarHeightHintProperty).Subscribe(e =>
            {
                Padding = new Avalonia.Thickness(
                    Padding.Left,
                    24,
                    Padding.Right,
                    Padding.Bottom
                );
            });
            // Runs after the markup has loaded, so sizing to content and centering apply on top of
            // whatever the XAML set.
            SetupWindowDimensions();
        }

        public BaseGuidedTourDialogWindow(Window owner,
            GuidedTourPointer.GuidedTourPointerType pointerType = GuidedTourPointer.GuidedTourPointerType.None) :
            this(pointerType)
        {
            // ParentWindow is get-only and assigned only here. The other constructors leave it
            // null, which SetDialogStartupLocation treats as having no owner.
            ParentWindow = owner;
        }

        public BaseGuidedTourDialogWindow() : this(GuidedTourPointer.GuidedTourPointerType.None)
        {
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private void SetupWindowDimensions()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// Registered with inherits true, so a value set on an ancestor flows down unless it is set
        /// locally. The default is 24.
        /// </summary>
        private static readonly StyledProperty<int>
            OwnerBoundsMarginProperty =
                AvaloniaProperty.Register<BaseGuidedTourDialogWindow, int>(
                    nameof(OwnerBoundsMargin),
                    defaultValue: 24,
                    inherits: true);

        public int OwnerBoundsMargin
        {
            get { return GetValue(OwnerBoundsMarginProperty); }
            set { SetValue(OwnerBoundsMarginProperty, value); }
        }

        /// <summary>
        /// Inherits in the same way as OwnerBoundsMargin. The default is 32.
        /// </summary>
        private static readonly StyledProperty<int>
            PointerMarginFromDialogProperty =
                AvaloniaProperty.Register<BaseGuidedTourDialogWindow, int>(
                    nameof(PointerMarginFromDialog),
                    defaultValue: 32,
                    inherits: true);

        public int PointerMarginFromDialog
        {
            get { return GetValue(PointerMarginFromDialogProperty); }
            set { SetValue(PointerMarginFromDialogProperty, value); }
        }

        /// <summary>
        /// Position is already in device pixels, while Bounds is in device-independent units, so
        /// the size is scaled by DesktopScaling. For example, 400 by 300 at scaling 1.5 gives 600
        /// by 450. Without a platform implementation the scale falls back to 1.
        /// </summary>
        internal PixelRect DialogRect => new PixelRect(Position,
            PixelSize.FromSize(Bounds.Size, PlatformImpl?.DesktopScaling ?? 1));

        /// <summary>
        /// Same conversion for the owner. It reads ParentWindow directly, so it needs an owner to
        /// have been passed in.
        /// </summary>
        internal PixelRect OwnerRect => new PixelRect(ParentWindow.Position,
            PixelSize.FromSize(ParentWindow.Bounds.Size, ParentWindow.PlatformImpl?.DesktopScaling ?? 1));

        /// <summary>
        /// One shared instance, so every reset points at the same None object.
        /// </summary>
        private static readonly GuidedTourPointer NilPointer = new GuidedTourPointer
        {
            PointerType = GuidedTourPointer.GuidedTourPointerType.None,
            PointerPosition = GuidedTourPointer.GuidedTourPointerPosition.Top,
            PointerPositionTopOffset = 0,
            PointerPositionLeftOffset = 0
        };

        private void OnPositionOrSizeOrOrientationChanged(bool obj)
        {
            // The bool argument is ignored. The stored pointer is simply reapplied to the stored
            // target.
            SetDialogAndPointerPosition(ActivePointer, Target);
        }

        private void DestroyPointer()
        {
            // With no target this returns at once, so ActivePointer is left unchanged rather than
            // reset to NilPointer.
            if (Target == null)
            {
                return;
            }

            // Unsubscribing before clearing Target stops a detached target from still driving this
            // dialog. The pointer window itself stays open, because ClosePointer handles that.
            Target.PositionOrSizeOrOrientationChanged -= OnPositionOrSizeOrOrientationChanged;
            ActivePointer = NilPointer;
            Target = null;
        }

        /// <summary>
        /// Closing the dialog also closes its pointer window and resets the active pointer to None.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The target is detached first, so no change event can reposition the pointer while it
            // is being closed.
            DestroyPointer();
            ClosePointer();
        }

        public GuidedTourPointerTarget Target { get; private set; }
        public GuidedTourDialogPosition DialogPosition { get; private set; }
        public Window ParentWindow { get; }

        public void ShowWindow()
        {
            // Returns silently when there is no platform implementation, for example after the
            // window has closed.
            if (PlatformImpl == null)
            {
                return;
            }

            this.InnerShowDialog(ActivePointer);
        }
        public void ClosePointer()
        {
            // Resets the pointer but leaves any Target subscription in place.
            ActivePointer = NilPointer;
            PointerWindow.Close();
        }

        public void ShowPointer()
        {
            // Same as the typed overload called with CoachMarkDialogPointer.
            ActivePointer = new GuidedTourPointer
            {
                PointerType = GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer,
                PointerPosition = GuidedTourPointer.GuidedTourPointerPosition.Top,
                PointerPositionTopOffset = 0,
                PointerPositionLeftOffset = 0
            };
            // Each call builds a fresh PointerWindow, and whatever InnerShowPointer returns
            // becomes the new PointerWindow.
            PointerWindow = this.InnerShowPointer(ActivePointer,
                new PointerWindow(GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer));
        }

        public void ShowPointer(GuidedTourPointer.GuidedTourPointerType pointerType)
        {
            ActivePointer = new GuidedTourPointer
            {
                PointerType = pointerType,
                PointerPosition = GuidedTourPointer.GuidedTourPointerPosition.Top,
                PointerPositionTopOffset = 0,
                PointerPositionLeftOffset = 0
            };
            PointerWindow = this.InnerShowPointer(ActivePointer, new PointerWindow(pointerType));
        }

        public void ShowPointer(GuidedTourPointer newPointer)
        {
            ActivePointer = newPointer;
            // The window type is taken from newPointer, so newPointer must not be null.
            PointerWindow = this.InnerShowPointer(ActivePointer, new PointerWindow(newPointer.PointerType));
        }

        public void ShowActivePointer()
        {
            // Reuses the existing PointerWindow and discards the return value, unlike the
            // ShowPointer overloads.
            this.InnerShowPointer(ActivePointer, PointerWindow);
        }

        public void SetDialogStartupLocation(GuidedTourDialogPosition newDialogPosition)
        {
            DialogPosition = newDialogPosition;
            // The position is stored before any early return, so RefreshPointerAndDialogPosition
            // can reapply it later. There is no owner-relative placement without an owner, for
            // Center, or for the pointers that carry the dialog along.
            if (ParentWindow == null || DialogPosition == GuidedTourDialogPosition.Center ||
                ActivePointer.PointerType == GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached ||
                ActivePointer.PointerType == GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer)
            {
                return;
            }

            // This check comes after the early return, so Center or owner-less calls succeed even
            // before the window is shown.
            if ((PlatformImpl == null || !IsInitialized))
            {
                throw new Exception("The guided tour window must be shown before setting position.");
            }

            this.InnerSetDialogStartupLocation(DialogPosition);
        }

        public void SetDialogAndPointerPosition(GuidedTourPointer pointerInfo, GuidedTourPointerTarget target)
        {
            // Runs before the checks, so a null or uninitialized target already leaves NilPointer
            // and no Target in place.
            PointToTarget(target, pointerInfo);

            if (this.IsPointerPositionNone())
            {
                DestroyPointer();
                return;
            }

            // By this point the target is already subscribed, so if this throws, Target and
            // ActivePointer stay set.
            if ((PlatformImpl == null || !IsInitialized))
            {
                throw new Exception("The guided tour window must be shown before setting position.");
            }

            this.InnerSetDialogAndPointerPosition(pointerInfo.PointerType, target);
        }

        internal void PointToTarget(GuidedTourPointerTarget target, GuidedTourPointer pointerInfo)
        {
            // Clearing the old target first keeps the handler from being subscribed twice or left
            // on a previous target. A null or uninitialized target leaves the None pointer and no
            // target.
            DestroyPointer();
            if (target == null || !target.IsInitialized)
            {
                return;
            }

            ActivePointer = pointerInfo;
            Target = target;
            Target.PositionOrSizeOrOrientationChanged += OnPositionOrSizeOrOrientationChanged;
        }

        public void RefreshPointerAndDialogPosition()
        {
            // The pointer goes first because SetDialogStartupLocation decides whether to skip
            // owner placement from ActivePointer.PointerType, and this call can change it, for
            // instance to NilPointer when Target is null.
            SetDialogAndPointerPosition(ActivePointer, Target);
            SetDialogStartupLocation(DialogPosition);
        }
    }
}
