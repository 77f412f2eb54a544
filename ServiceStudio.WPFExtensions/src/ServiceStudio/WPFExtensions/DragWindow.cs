/*
 * Shows a small borderless, topmost, click-through window that follows the mouse during a
 * drag-and-drop. The window displays the dragged object, or a preview set through SetPreview and
 * SetPreviewTemplate, with an optional Copy or Link badge. Show hooks the drag source's
 * QueryContinueDrag when there is a source, otherwise the owner's PreviewDragOver. Each of those
 * events calls Update, which resizes the badge area, moves the window to the mouse and picks the
 * cursor. Hide removes that hook, closes the window and drops every reference, so one instance
 * serves a single drag. The Overlay value decides the badge image and whether the cursor shows No.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Avalon.Windows;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions
{
    internal class DragWindow
    {
        /// <summary>
        /// Win32 extended window styles that SourceInitialized ORs into the window: layered plus
        /// transparent makes mouse hits pass through to whatever lies beneath.
        /// </summary>
        private const int WS_EX_TRANSPARENT = 0x20;
        private const int WS_EX_LAYERED = 0x80000;

        /// <summary>
        /// Only Copy and Link have a badge icon, so None and Forbidden get the lookup's default and
        /// show no badge.
        /// </summary>
        private static readonly Dictionary<OverlayType, BitmapImage> OverlayImages = new Dictionary<OverlayType, BitmapImage>
        {
            { OverlayType.Copy, new BitmapImage(new Uri("pack://application:,,,/ServiceStudio.WPFExtensions;component/Images/Copy.ico")) },
            { OverlayType.Link, new BitmapImage(new Uri("pack://application:,,,/ServiceStudio.WPFExtensions;component/Images/Link.ico")) }
        };

        private UIElement dragSource;
        private IDragSourceMediator dragSourceMediator;
        /// <summary>
        /// Public and writable; Hide sets both this and Owner to null.
        /// </summary>
        public object ObjectBeingDragged;
        public Window Owner;
        private Window dragDropWindow;
        private OverlayType overlay;

        /// <summary>
        /// Holds the badge; Update sizes it to the preview's first Grid or Image, so its
        /// bottom-left alignment puts the badge at the preview's corner.
        /// </summary>
        private Decorator overlayImageWrapper = new Decorator
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Bottom
        };

        /// <summary>
        /// The -20 left margin shifts the 32x32 badge 20 units left of its wrapper's edge.
        /// </summary>
        private Image overlayImage = new Image
        {
            Width = 32,
            Height = 32,
            HorizontalAlignment = HorizontalAlignment.Left,
            VerticalAlignment = VerticalAlignment.Bottom,
            Margin = new Thickness(-20, 0, 0, 0)
        };

        /// <summary>
        /// Shows the dragged object or the SetPreview content, using the SetPreviewTemplate
        /// template; Update resets its Margin each time.
        /// </summary>
        private ContentPresenter contentPresenter = new ContentPresenter
        {
            Margin = new Thickness(0),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        public DragWindow(UIElement dragSource, IDragSourceMediator dragSourceMediator, object objectBeingDragged, Window owner)
        {
            // The source and its mediator must be given together or both left null; both null
            // means the drag is tracked only through the owner's PreviewDragOver.
            DebugExtensions.MustBeEqualTo(dragSource == null, dragSourceMediator == null);

            this.dragSource = dragSource;
            this.dragSourceMediator = dragSourceMediator;
            this.ObjectBeingDragged = objectBeingDragged;
            this.Owner = owner;

            // Not hit-testable, not focusable and not activated on show, so the drag window never
            // takes focus or input from the drop targets beneath it.
            this.dragDropWindow = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                AllowDrop = false,
                Background = null,
                IsHitTestVisible = false,
                SizeToContent = SizeToContent.WidthAndHeight,
                Topmost = true,
                ShowInTaskbar = false,
                Focusable = false,
                ShowActivated = false
            };
            // The extended styles can only be changed once a native handle exists, which is why
            // this hooks SourceInitialized.
            this.dragDropWindow.SourceInitialized += SourceInitialized;

            this.contentPresenter.Content = objectBeingDragged;
            this.overlayImageWrapper.Child = this.overlayImage;

            // The presenter is added first, so the badge wrapper renders on top of it in the same
            // cell.
            Grid grid = new Grid { Opacity = 1 };
            grid.Children.Add(this.contentPresenter);
            grid.Children.Add(this.overlayImageWrapper);

            this.dragDropWindow.Content = grid;
            this.dragDropWindow.ForceCursor = true;

            // Goes through the setter, so with no drag source the overlay stays None; with a
            // source it starts as Forbidden.
            this.Overlay = OverlayType.Forbidden;
        }

        /// <summary>
        /// Decides which event Show and Hide use and whether Overlay can be changed.
        /// </summary>
        public bool HasDragSource { get { return this.dragSource != null; } }

        /// <summary>
        /// When true, Update centers the window on the mouse and uses the SizeAll cursor unless the
        /// overlay is Forbidden; otherwise the window's top-left sits at the mouse.
        /// </summary>
        public bool ReplaceCursor { get; set; }

        public OverlayType Overlay
        {
            get { return this.overlay; }
            set
            {
                // Without a drag source the overlay stays at its default None.
                if (!this.HasDragSource)
                {
                    return;
                }

                if (this.overlay != value)
                {
                    this.overlay = value;
                    this.overlayImage.Source = OverlayImages.GetValueOrDefault(this.overlay);
                }
            }
        }

        private void SourceInitialized(object sender, EventArgs e)
        {
            // Runs once the native handle exists; the cast expects an HWND-based presentation
            // source.
            HwndSource source = (HwndSource)PresentationSource.FromVisual(this.dragDropWindow);
            IntPtr handle = source.Handle;

            int extendedStyle = Win32.GetWindowLong(handle, Win32.GWL.EXSTYLE).ToInt32();
            // Keeps the existing extended styles and adds layered and transparent.
            Win32.SetWindowLong(handle, Win32.GWL.EXSTYLE, new IntPtr(extendedStyle | WS_EX_LAYERED | WS_EX_TRANSPARENT));

            // One-shot handler: it detaches itself after the first run.
            this.dragDropWindow.SourceInitialized -= SourceInitialized;

            // When the device-to-DIP matrix isn't identity, the content is laid out through it,
            // scaling the preview by that matrix.
            if (DpiHelper.TransformFromDeviceMatrix != Matrix.Identity)
            {
                ((FrameworkElement)this.dragDropWindow.Content).LayoutTransform = new MatrixTransform(DpiHelper.TransformFromDeviceMatrix);
            }
        }

        public void Show()
        {
            // Exactly one of the two hooks is attached, matching the one Hide removes.
            if (this.dragSource != null)
            {
                this.dragSource.QueryContinueDrag += OnDragSourceQueryContinueDrag;
            }
            else
            {
                this.Owner.PreviewDragOver += OnOwnerPreviewDragOver;
            }

            // Update runs before the window is shown, so it first appears already placed at the
            // mouse with the right cursor.
            Update();
            this.dragDropWindow.Show();
        }

        public void Hide()
        {
            if (this.dragSource != null)
            {
                this.dragSource.QueryContinueDrag -= OnDragSourceQueryContinueDrag;
            }
            else
            {
                this.Owner.PreviewDragOver -= OnOwnerPreviewDragOver;
            }

            // Every reference is cleared, so the instance cannot be shown or updated again
            // afterwards.
            this.dragDropWindow.Close();
            this.dragDropWindow = null;
            this.dragSource = null;
            this.dragSourceMediator = null;
            this.ObjectBeingDragged = null;
            this.Owner = null;
        }

        public void Update()
        {
            // Builds the presenter's template so its visual children exist for the searches below.
            this.contentPresenter.ApplyTemplate();

            // The badge area takes the size of the preview's first Grid plus its margins, e.g. a
            // 100-wide grid with margins 4 and 6 gives 110. An Image is tried only if no Grid is
            // found; with neither, the old size stays.
            Grid grid = WpfExtensions.FindFirstVisualChild<Grid>(this.contentPresenter);
            if (grid != null)
            {
                this.overlayImageWrapper.Width = grid.ActualWidth + grid.Margin.Left + grid.Margin.Right;
                this.overlayImageWrapper.Height = grid.ActualHeight + grid.Margin.Top + grid.Margin.Bottom;
            }
            else
            {
                Image image = WpfExtensions.FindFirstVisualChild<Image>(this.contentPresenter);
                if (image != null)
                {
                    this.overlayImageWrapper.Width = image.ActualWidth + image.Margin.Left + image.Margin.Right;
                    this.overlayImageWrapper.Height = image.ActualHeight + image.Margin.Top + image.Margin.Bottom;
                }
            }

            // Cursor-replacing mode centers the badge with a -2 offset and no content margin. The
            // other mode gives the preview a 16 left and 16 bottom margin and the badge a 12 left
            // and 8 bottom margin.
            if (this.ReplaceCursor)
            {
                this.overlayImageWrapper.HorizontalAlignment = HorizontalAlignment.Center;
                this.overlayImageWrapper.VerticalAlignment = VerticalAlignment.Bottom;
                this.overlayImageWrapper.Margin = new Thickness(-2, 0, 0, 0);
                this.contentPresenter.Margin = new Thickness(0);
            }
            else
            {
                this.overlayImageWrapper.HorizontalAlignment = HorizontalAlignment.Left;
                this.overlayImageWrapper.VerticalAlignment = VerticalAlignment.Bottom;
                this.overlayImageWrapper.Margin = new Thickness(12, 0, 0, 8);
                this.contentPresenter.Margin = new Thickness(16, 0, 0, 16);
            }

            double left;
            double top;
            // Example: a mouse at (500, 300) and a 120x80 window give (440, 260) when replacing
            // the cursor, and (500, 300) otherwise.
            Point mousePosition = WpfExtensions.GetMousePosition();
            if (this.ReplaceCursor)
            {
                left = mousePosition.X - this.dragDropWindow.ActualWidth / 2;
                top = mousePosition.Y - this.dragDropWindow.ActualHeight / 2;
            }
            else
            {
                left = mousePosition.X;
                top = mousePosition.Y;
            }

            this.dragDropWindow.Left = left;
            this.dragDropWindow.Top = top;

            // Forbidden wins over ReplaceCursor: a blocked drop always shows the No cursor.
            if (this.overlay == OverlayType.Forbidden)
            {
                Mouse.SetCursor(Cursors.No);
            }
            else if (this.ReplaceCursor)
            {
                Mouse.SetCursor(Cursors.SizeAll);
            }
            else
            {
                Mouse.SetCursor(Cursors.Arrow);
            }
        }

        private void OnOwnerPreviewDragOver(object sender, DragEventArgs e)
        {
            // Owner-only drags are refreshed on each PreviewDragOver the owner receives.
            Update();
        }

        private void OnDragSourceQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            // The overlay changes only for this one Update and is restored in finally, so the
            // value set by the caller survives.
            OverlayType previousOverlay = this.overlay;
            try
            {
                // A Forbidden detach-window drag shows as allowed once the mouse leaves the owner.
                // E.g. an owner at (100, 50) sized 800x600 spans x 100–900 and y 50–650, so a
                // mouse at (950, 200) switches the cursor from No to Arrow or SizeAll. The field
                // is written directly, bypassing the setter, so the badge image is unchanged.
                if (this.overlay == OverlayType.Forbidden && this.dragSourceMediator.IsDetachWindowDrag(this.ObjectBeingDragged))
                {
                    Point mousePosition = WpfExtensions.GetMousePosition();
                    Rect ownerBounds = new Rect(this.Owner.Left, this.Owner.Top, this.Owner.ActualWidth, this.Owner.ActualHeight);
                    if (!ownerBounds.Contains(mousePosition))
                    {
                        this.overlay = OverlayType.None;
                    }
                }

                Update();
            }
            finally
            {
                this.overlay = previousOverlay;
            }
        }

        public void SetPreview(object preview)
        {
            // A null preview restores the dragged object itself.
            if (preview == null)
            {
                preview = this.ObjectBeingDragged;
            }

            // Reference comparison: content is reassigned only when a different object is passed.
            if (this.contentPresenter.Content != preview)
            {
                this.contentPresenter.Content = preview;
            }
        }

        public void SetPreviewTemplate(DataTemplate template)
        {
            if (this.contentPresenter.ContentTemplate != template)
            {
                this.contentPresenter.ContentTemplate = template;
            }
        }

        /// <summary>
        /// Forbidden selects the No cursor; Copy and Link also select a badge icon.
        /// </summary>
        public enum OverlayType
        {
            None,
            Copy,
            Link,
            Forbidden,
        }
    }
}
