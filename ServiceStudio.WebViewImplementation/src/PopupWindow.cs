using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives.PopupPositioning;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Borderless window that shows a popup view beside a target control (Popup). It is placed
    /// from the target's screen position, an offset, an anchor on the target and a gravity, and it
    /// sizes itself to its content.
    /// </summary>
    internal class PopupWindow : Window
    {
        private Control target;
        private Point offset;
        private PopupAnchor anchor;
        private PopupGravity gravity;

        public PopupWindow()
        {
            SystemDecorations = SystemDecorations.None;
            ShowInTaskbar = false;
            CanResize = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.Manual;
        }

        public void ConfigurePosition(Control target, Point offset, PopupAnchor anchor, PopupGravity gravity)
        {
            this.target = target;
            this.offset = offset;
            this.anchor = anchor;
            this.gravity = gravity;
        }

        /// <summary>
        /// Shows the window owned by the target's window, at the configured place.
        /// </summary>
        public void ShowPopup()
        {
            var owner = target != null ? TopLevel.GetTopLevel(target) as Window : null;
            Opened += (_, _) => Position = ComputePosition();
            Position = ComputePosition();
            if (owner != null)
            {
                Show(owner);
            }
            else
            {
                Show();
            }
        }

        private PixelPoint ComputePosition()
        {
            if (target == null)
            {
                return Position;
            }
            var bounds = target.Bounds;
            var x = offset.X;
            var y = offset.Y;
            if ((anchor & PopupAnchor.Right) != 0) x += bounds.Width;
            if ((anchor & PopupAnchor.Bottom) != 0) y += bounds.Height;
            var point = target.PointToScreen(new Point(x, y));
            var scaling = RenderScaling;
            var width = (int)(Bounds.Width * scaling);
            var height = (int)(Bounds.Height * scaling);
            var left = (gravity & PopupGravity.Left) != 0 ? point.X - width : point.X;
            var top = (gravity & PopupGravity.Top) != 0 ? point.Y - height : point.Y;
            return new PixelPoint(left, top);
        }
    }
}
